// Stand-in for Aspose.Words.Tables (paid, not served here): Table, Row, Cell, their collections
// and formats, as used by src/ExportToWord.cs and src/Control/Report/ExportNormalToWord.cs.
// Own code written from those callers; only the members they call.
using System.Collections.Generic;

namespace Aspose.Words.Tables
{
    public class Table : CompositeNode
    {
        internal bool FixedColumnWidths;

        internal Table()
        {
        }

        public RowCollection Rows
        {
            get { return new RowCollection(this); }
        }

        public Row FirstRow
        {
            get { return First<Row>(); }
        }

        public Row LastRow
        {
            get { return Last<Row>(); }
        }

        /// <summary>
        /// Default cell margins of the table, in points.
        /// </summary>
        public double LeftPadding { get; set; } = 5.4;
        public double TopPadding { get; set; } = 0.0;
        public double RightPadding { get; set; } = 5.4;
        public double BottomPadding { get; set; } = 0.0;

        public bool AllowAutoFit { get; set; } = true;

        public Style Style { get; set; }

        public void AutoFit(AutoFitBehavior behavior)
        {
            FixedColumnWidths = behavior == AutoFitBehavior.FixedColumnWidths;
            if (FixedColumnWidths)
                AllowAutoFit = false;
        }

        public void ClearBorders()
        {
            foreach (Row row in Rows.Items)
            {
                foreach (Cell cell in row.Cells.Items)
                    cell.CellFormat.Borders.LineStyle = LineStyle.None;
            }
        }

        internal override Node CloneSelf()
        {
            Table copy = new Table();
            copy.FixedColumnWidths = FixedColumnWidths;
            copy.LeftPadding = LeftPadding;
            copy.TopPadding = TopPadding;
            copy.RightPadding = RightPadding;
            copy.BottomPadding = BottomPadding;
            copy.AllowAutoFit = AllowAutoFit;
            copy.Style = Style;
            return copy;
        }
    }

    public class Row : CompositeNode
    {
        private RowFormat _rowFormat = new RowFormat();

        public Row(Document doc)
        {
        }

        internal Row()
        {
        }

        public RowFormat RowFormat
        {
            get { return _rowFormat; }
        }

        public CellCollection Cells
        {
            get { return new CellCollection(this); }
        }

        public Cell FirstCell
        {
            get { return First<Cell>(); }
        }

        internal override Node CloneSelf()
        {
            Row copy = new Row();
            copy._rowFormat = _rowFormat.Clone();
            return copy;
        }
    }

    /// <summary>
    /// Cloned without children a cell has no paragraph; the writer then gives it an empty one.
    /// </summary>
    public class Cell : CompositeNode
    {
        private CellFormat _cellFormat = new CellFormat();

        internal Cell()
        {
        }

        public CellFormat CellFormat
        {
            get { return _cellFormat; }
        }

        public Paragraph FirstParagraph
        {
            get { return First<Paragraph>(); }
        }

        internal override Node CloneSelf()
        {
            Cell copy = new Cell();
            copy._cellFormat = _cellFormat.Clone();
            return copy;
        }
    }

    /// <summary>
    /// A live view of a table's rows: a negative index counts from the end, an index out of
    /// range gives null.
    /// </summary>
    public class RowCollection
    {
        internal readonly List<Row> Items = new List<Row>();

        internal RowCollection(Table table)
        {
            foreach (Node child in table.Children)
            {
                if (child is Row)
                    Items.Add((Row)child);
            }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public Row this[int index]
        {
            get { return Stubs.Words.NodeList.At(Items, index); }
        }
    }

    /// <summary>
    /// A live view of a row's cells: a negative index counts from the end, an index out of
    /// range gives null.
    /// </summary>
    public class CellCollection
    {
        internal readonly List<Cell> Items = new List<Cell>();

        internal CellCollection(Row row)
        {
            foreach (Node child in row.Children)
            {
                if (child is Cell)
                    Items.Add((Cell)child);
            }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public Cell this[int index]
        {
            get { return Stubs.Words.NodeList.At(Items, index); }
        }
    }

    public class RowFormat
    {
        public HeightRule HeightRule { get; set; } = HeightRule.Auto;

        /// <summary>
        /// In points; ignored while HeightRule is Auto.
        /// </summary>
        public double Height { get; set; }

        internal RowFormat Clone()
        {
            return (RowFormat)MemberwiseClone();
        }
    }

    public class CellFormat
    {
        private BorderCollection _borders = new BorderCollection();

        public BorderCollection Borders
        {
            get { return _borders; }
        }

        public PreferredWidth PreferredWidth { get; set; }
        public CellMerge HorizontalMerge { get; set; } = CellMerge.None;
        public CellMerge VerticalMerge { get; set; } = CellMerge.None;
        public CellVerticalAlignment VerticalAlignment { get; set; } = CellVerticalAlignment.Top;

        /// <summary>
        /// Cell margins in points.
        /// </summary>
        public double LeftPadding { get; set; } = 5.4;
        public double TopPadding { get; set; } = 0.0;
        public double RightPadding { get; set; } = 5.4;
        public double BottomPadding { get; set; } = 0.0;

        internal CellFormat Clone()
        {
            CellFormat copy = (CellFormat)MemberwiseClone();
            copy._borders = _borders.Clone();
            return copy;
        }
    }

    public sealed class PreferredWidth
    {
        internal readonly double Points;

        private PreferredWidth(double points)
        {
            Points = points;
        }

        public static PreferredWidth FromPoints(double points)
        {
            return new PreferredWidth(points);
        }
    }

    public enum CellMerge
    {
        None = 0,
        First = 1,
        Previous = 2,
    }

    public enum CellVerticalAlignment
    {
        Top = 0,
        Center = 1,
    }

    public enum AutoFitBehavior
    {
        FixedColumnWidths = 2,
    }
}

namespace Stubs.Words
{
    internal static class NodeList
    {
        /// <summary>
        /// Aspose's collection indexing: a negative index counts from the end; out of range is null.
        /// </summary>
        internal static T At<T>(List<T> items, int index) where T : class
        {
            if (index < 0)
                index += items.Count;
            if (index < 0 || index >= items.Count)
                return null;
            return items[index];
        }
    }
}
