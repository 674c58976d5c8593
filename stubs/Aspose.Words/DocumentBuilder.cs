// Stand-in for Aspose.Words.DocumentBuilder (paid, not served here): the cursor that
// src/ExportToWord.cs and src/Control/Report/ExportNormalToWord.cs write with. Own code written
// from those callers; only the members they call.
// The cursor is a paragraph: text, fields and pictures go to its end, and a table being built
// goes before it. Every MoveTo* resets the builder font to no direct formatting (the text then
// takes the styles), as Aspose takes the formatting found at the new cursor position.
using System.Collections.Generic;
using System.IO;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    public class DocumentBuilder
    {
        private readonly Document _doc;
        private Paragraph _paragraph;
        private Font _font = new Font();
        private readonly Stack<Font> _fontStack = new Stack<Font>();
        private Table _table;
        private Row _row;
        private Paragraph _afterTable;

        public DocumentBuilder(Document doc)
        {
            _doc = doc;
            MoveToDocumentStart();
        }

        public Font Font
        {
            get { return _font; }
        }

        /// <summary>
        /// The formatting of the paragraph at the cursor; a new paragraph starts with a copy of it.
        /// </summary>
        public ParagraphFormat ParagraphFormat
        {
            get { return _paragraph.ParagraphFormat; }
        }

        public PageSetup PageSetup
        {
            get { return CurrentSection.PageSetup; }
        }

        public Paragraph CurrentParagraph
        {
            get { return _paragraph; }
        }

        private Section CurrentSection
        {
            get
            {
                Node node = _paragraph;
                while (!(node is Section))
                    node = node.ParentNode;
                return (Section)node;
            }
        }

        public void PushFont()
        {
            _fontStack.Push(_font.Clone());
        }

        /// <summary>
        /// Brings back the last pushed font; on an empty stack it does nothing.
        /// </summary>
        public void PopFont()
        {
            if (_fontStack.Count > 0)
                _font = _fontStack.Pop();
        }

        public void Write(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            _paragraph.AppendChild(new Run(text, _font.Clone()));
        }

        public void Writeln(string text)
        {
            Write(text);
            InsertParagraph();
        }

        public Paragraph InsertParagraph()
        {
            Paragraph paragraph = NewParagraph();
            _paragraph.ParentNode.InsertAfter(paragraph, _paragraph);
            _paragraph = paragraph;
            return paragraph;
        }

        /// <summary>
        /// Writes a field by its code ("Page", "NumPages"); the viewer computes its result.
        /// </summary>
        public void InsertField(string fieldCode)
        {
            _paragraph.AppendChild(new Stubs.Words.FieldNode(fieldCode, _font.Clone()));
        }

        /// <summary>
        /// An inline picture of the given size in points. The file is read now.
        /// </summary>
        public Shape InsertImage(string fileName, double width, double height)
        {
            Shape shape = new Shape(File.ReadAllBytes(fileName), width, height);
            _paragraph.AppendChild(shape);
            return shape;
        }

        public Table StartTable()
        {
            _table = new Table();
            _row = null;
            _afterTable = _paragraph;
            _paragraph.ParentNode.InsertBefore(_table, _paragraph);
            return _table;
        }

        /// <summary>
        /// Adds a cell to the current row (a new row after EndRow) and moves the cursor into it.
        /// </summary>
        public Cell InsertCell()
        {
            if (_row == null)
            {
                _row = new Row();
                _table.AppendChild(_row);
            }
            Cell cell = new Cell();
            Paragraph paragraph = NewParagraph();
            cell.AppendChild(paragraph);
            _row.AppendChild(cell);
            _paragraph = paragraph;
            return cell;
        }

        public Row EndRow()
        {
            Row row = _row;
            _row = null;
            return row;
        }

        /// <summary>
        /// Moves the cursor back to the paragraph after the table.
        /// </summary>
        public Table EndTable()
        {
            Table table = _table;
            _table = null;
            _row = null;
            _paragraph = _afterTable;
            return table;
        }

        /// <summary>
        /// Moves to a cell of a table in the body of the current section. A negative table index
        /// counts from the end (-1 is the last table). Text is added at the end of the cell's
        /// first paragraph, whatever characterIndex says.
        /// </summary>
        public void MoveToCell(int tableIndex, int rowIndex, int columnIndex, int characterIndex)
        {
            List<Table> tables = new List<Table>();
            foreach (Node child in CurrentSection.Body.Children)
            {
                if (child is Table)
                    tables.Add((Table)child);
            }
            Table table = Stubs.Words.NodeList.At(tables, tableIndex);
            Cell cell = table.Rows[rowIndex].Cells[columnIndex];
            if (cell.FirstParagraph == null)
                cell.AppendChild(new Paragraph());
            MoveTo(cell.FirstParagraph);
        }

        public void MoveToSection(int sectionIndex)
        {
            Section section = (Section)_doc.Children[sectionIndex];
            MoveTo(section.Body.First<Paragraph>());
        }

        /// <summary>
        /// Moves into the header or footer of the current section, making it when missing.
        /// </summary>
        public void MoveToHeaderFooter(HeaderFooterType headerFooterType)
        {
            Section section = CurrentSection;
            HeaderFooter hf = section.GetHeaderFooter(headerFooterType);
            if (hf == null)
            {
                hf = new HeaderFooter(headerFooterType);
                hf.AppendChild(new Paragraph());
                section.AppendChild(hf);
            }
            MoveTo(hf.First<Paragraph>());
        }

        public void MoveToDocumentStart()
        {
            MoveTo(_doc.FirstSection.Body.First<Paragraph>());
        }

        public void MoveToDocumentEnd()
        {
            MoveTo(_doc.Last<Section>().Body.Last<Paragraph>());
        }

        private void MoveTo(Paragraph paragraph)
        {
            _paragraph = paragraph;
            _font = new Font();
        }

        private Paragraph NewParagraph()
        {
            Paragraph paragraph = new Paragraph();
            paragraph.ParagraphFormat = _paragraph.ParagraphFormat.Clone();
            return paragraph;
        }
    }
}
