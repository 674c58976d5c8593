// Stand-in for Aspose.Words (paid, not served here): the document node model used by
// src/ExportToWord.cs and src/Control/Report/ExportNormalToWord.cs - Node, CompositeNode,
// Document, Section, Body, HeaderFooter, Paragraph, Run. Own code written from those callers;
// Document.Save writes Word (.docx) content through DocumentFormat.OpenXml (Stubs.Words.DocxWriter).
using System;
using System.Collections.Generic;

namespace Aspose.Words
{
    public abstract class Node
    {
        internal CompositeNode ParentNode;

        /// <summary>
        /// Copies the node and its formatting; with isCloneChildren also a deep copy of the children.
        /// </summary>
        public Node Clone(bool isCloneChildren)
        {
            Node copy = CloneSelf();
            CompositeNode composite = this as CompositeNode;
            if (isCloneChildren && composite != null)
            {
                foreach (Node child in composite.Children)
                    ((CompositeNode)copy).AppendChild(child.Clone(true));
            }
            return copy;
        }

        internal abstract Node CloneSelf();
    }

    public abstract class CompositeNode : Node
    {
        internal readonly List<Node> Children = new List<Node>();

        public Node AppendChild(Node newChild)
        {
            Detach(newChild);
            newChild.ParentNode = this;
            Children.Add(newChild);
            return newChild;
        }

        /// <summary>
        /// A null refChild inserts at the beginning, as in Aspose.
        /// </summary>
        public Node InsertAfter(Node newChild, Node refChild)
        {
            Detach(newChild);
            newChild.ParentNode = this;
            Children.Insert(refChild == null ? 0 : Children.IndexOf(refChild) + 1, newChild);
            return newChild;
        }

        /// <summary>
        /// Index among the direct children only; -1 for any other node (a table in the body of a
        /// section is not a child of the Document).
        /// </summary>
        public int IndexOf(Node child)
        {
            return Children.IndexOf(child);
        }

        internal void InsertBefore(Node newChild, Node refChild)
        {
            Detach(newChild);
            newChild.ParentNode = this;
            Children.Insert(Children.IndexOf(refChild), newChild);
        }

        internal T First<T>() where T : Node
        {
            foreach (Node child in Children)
            {
                if (child is T)
                    return (T)child;
            }
            return null;
        }

        internal T Last<T>() where T : Node
        {
            for (int ii = Children.Count - 1; ii >= 0; --ii)
            {
                if (Children[ii] is T)
                    return (T)Children[ii];
            }
            return null;
        }

        private static void Detach(Node node)
        {
            if (node.ParentNode != null)
                node.ParentNode.Children.Remove(node);
            node.ParentNode = null;
        }
    }

    /// <summary>
    /// A new document holds one section whose body has one empty paragraph, and the styles
    /// "Normal" and "Table Normal".
    /// </summary>
    public class Document : CompositeNode
    {
        private readonly StyleCollection _styles = new StyleCollection();

        public Document()
        {
            AppendChild(new Section());
        }

        public StyleCollection Styles
        {
            get { return _styles; }
        }

        internal Section FirstSection
        {
            get { return First<Section>(); }
        }

        /// <summary>
        /// Every format writes Word 2007+ (.docx) content under the given name: no binary .doc
        /// writer is served. Word and LibreOffice recognise the file by its content.
        /// </summary>
        public void Save(string fileName, SaveFormat saveFormat)
        {
            new Stubs.Words.DocxWriter().Save(this, fileName);
        }

        /// <summary>
        /// No-op: the only fields are PAGE and NUMPAGES, which the viewer computes.
        /// </summary>
        public void UpdateFields()
        {
        }

        /// <summary>
        /// No-op: there is no layout engine (see Aspose.Words.Layout).
        /// </summary>
        public void UpdatePageLayout()
        {
        }

        /// <summary>
        /// No-op: table widths are written as given.
        /// </summary>
        public void UpdateTableLayout()
        {
        }

        internal override Node CloneSelf()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Children: one Body and the HeaderFooter nodes made by DocumentBuilder.MoveToHeaderFooter.
    /// </summary>
    public class Section : CompositeNode
    {
        internal readonly PageSetup PageSetup;

        internal Section()
        {
            PageSetup = new PageSetup();
            Body body = new Body();
            body.AppendChild(new Paragraph());
            AppendChild(body);
        }

        internal Body Body
        {
            get { return First<Body>(); }
        }

        internal HeaderFooter GetHeaderFooter(HeaderFooterType type)
        {
            foreach (Node child in Children)
            {
                HeaderFooter hf = child as HeaderFooter;
                if (hf != null && hf.HeaderFooterType == type)
                    return hf;
            }
            return null;
        }

        internal override Node CloneSelf()
        {
            throw new NotSupportedException();
        }
    }

    public class Body : CompositeNode
    {
        internal override Node CloneSelf()
        {
            return new Body();
        }
    }

    public class HeaderFooter : CompositeNode
    {
        internal readonly HeaderFooterType HeaderFooterType;

        internal HeaderFooter(HeaderFooterType type)
        {
            HeaderFooterType = type;
        }

        internal bool IsHeader
        {
            get { return HeaderFooterType == HeaderFooterType.HeaderPrimary; }
        }

        internal override Node CloneSelf()
        {
            return new HeaderFooter(HeaderFooterType);
        }
    }

    /// <summary>
    /// Children: Run, field (Stubs.Words.FieldNode) and Aspose.Words.Drawing.Shape nodes.
    /// </summary>
    public class Paragraph : CompositeNode
    {
        internal ParagraphFormat ParagraphFormat = new ParagraphFormat();

        internal override Node CloneSelf()
        {
            Paragraph copy = new Paragraph();
            copy.ParagraphFormat = ParagraphFormat.Clone();
            return copy;
        }
    }

    public class Run : Node
    {
        internal readonly string Text;
        internal readonly Font Font;

        internal Run(string text, Font font)
        {
            Text = text;
            Font = font;
        }

        internal override Node CloneSelf()
        {
            return new Run(Text, Font.Clone());
        }
    }
}

namespace Stubs.Words
{
    /// <summary>
    /// A field inserted by DocumentBuilder.InsertField (stands in for Aspose's FieldStart,
    /// FieldSeparator and FieldEnd nodes).
    /// </summary>
    internal class FieldNode : Aspose.Words.Node
    {
        internal readonly string Code;
        internal readonly Aspose.Words.Font Font;

        internal FieldNode(string code, Aspose.Words.Font font)
        {
            Code = code;
            Font = font;
        }

        internal override Aspose.Words.Node CloneSelf()
        {
            return new FieldNode(Code, Font.Clone());
        }
    }
}
