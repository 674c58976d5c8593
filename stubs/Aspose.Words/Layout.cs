// Stand-in for Aspose.Words.Layout (paid, not served here): LayoutCollector and
// LayoutEnumerator as used by src/ExportToWord.cs and src/Control/Report/ExportNormalToWord.cs.
// No served library lays out pages, so this is a plain stand-in: every entity is one line on
// page 1 whose rectangle is the page body area from the first section's PageSetup, and every
// Move* call returns false. The callers' page loops then end (no padding rows are added).
using System.Drawing;

namespace Aspose.Words.Layout
{
    public class LayoutCollector
    {
        public LayoutCollector(Document doc)
        {
        }

        /// <summary>
        /// A token for the node (the node itself): never null for a node.
        /// </summary>
        public object GetEntity(Node node)
        {
            return node;
        }
    }

    public class LayoutEnumerator
    {
        private readonly Document _doc;

        public LayoutEnumerator(Document doc)
        {
            _doc = doc;
        }

        public object Current { get; set; }

        public int PageIndex
        {
            get { return 1; }
        }

        public LayoutEntityType Type
        {
            get { return LayoutEntityType.Line; }
        }

        public string Kind
        {
            get { return string.Empty; }
        }

        public string Text
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The page body area (inside the margins), in points.
        /// </summary>
        public RectangleF Rectangle
        {
            get
            {
                PageSetup ps = _doc.FirstSection.PageSetup;
                return new RectangleF((float)ps.LeftMargin, (float)ps.TopMargin,
                    (float)(ps.PageWidth - ps.LeftMargin - ps.RightMargin),
                    (float)(ps.PageHeight - ps.TopMargin - ps.BottomMargin));
            }
        }

        public void Reset()
        {
        }

        public bool MoveParent()
        {
            return false;
        }

        public bool MoveParent(LayoutEntityType types)
        {
            return false;
        }

        public bool MoveFirstChild()
        {
            return false;
        }

        public bool MoveLastChild()
        {
            return false;
        }

        public bool MoveNext()
        {
            return false;
        }

        public bool MovePrevious()
        {
            return false;
        }

        public bool MoveNextLogical()
        {
            return false;
        }

        public bool MovePreviousLogical()
        {
            return false;
        }
    }

    public enum LayoutEntityType
    {
        Page = 1,
        Column = 2,
        Line = 32,
        Span = 64,
    }
}
