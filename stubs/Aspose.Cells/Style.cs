// Stand-in for Aspose.Cells' Style, Font, Border and the enums src/ExportToExcel.cs uses (the paid
// spreadsheet library is not served here). Plain values; Cell.SetStyle copies them into the sheet.
using System.Collections.Generic;
using System.Drawing;

namespace Aspose.Cells
{
    public class Style
    {
        private readonly Font _font = new Font();
        private readonly BorderCollection _borders = new BorderCollection();

        internal Style()
        {
        }

        public TextAlignmentType HorizontalAlignment { get; set; }

        public TextAlignmentType VerticalAlignment { get; set; }

        public Font Font
        {
            get { return _font; }
        }

        /// <summary>
        /// A built-in number format id (1 "0", 2 "0.00", 49 "@").
        /// </summary>
        public int Number { get; set; }

        public BorderCollection Borders
        {
            get { return _borders; }
        }
    }

    public class Font
    {
        internal Font()
        {
            Name = "Calibri";
            Size = 11;
        }

        public string Name { get; set; }

        public int Size { get; set; }

        public bool IsBold { get; set; }
    }

    public class BorderCollection
    {
        private readonly Dictionary<BorderType, Border> _borders = new Dictionary<BorderType, Border>();

        internal BorderCollection()
        {
        }

        public Border this[BorderType borderType]
        {
            get
            {
                Border border;
                if (!_borders.TryGetValue(borderType, out border))
                {
                    border = new Border();
                    _borders.Add(borderType, border);
                }
                return border;
            }
        }
    }

    public class Border
    {
        internal Border()
        {
            Color = Color.Black;
        }

        public CellBorderType LineStyle { get; set; }

        public Color Color { get; set; }
    }

    /// <summary>
    /// Only General and Center exist here; Aspose.Cells also has Left, Right, Top, Bottom, Justify
    /// and more.
    /// </summary>
    public enum TextAlignmentType
    {
        General,
        Center
    }

    public enum BorderType
    {
        TopBorder,
        LeftBorder,
        BottomBorder,
        RightBorder
    }

    /// <summary>
    /// Only None and Thin exist here; Aspose.Cells also has Medium, Thick, Dashed, Dotted, Double
    /// and others.
    /// </summary>
    public enum CellBorderType
    {
        None,
        Thin
    }
}
