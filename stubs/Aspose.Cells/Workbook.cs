// Stand-in for Aspose.Cells (the paid spreadsheet library, not served here): only the members that
// src/ExportToExcel.cs calls. Own code written from that caller; the .xlsx is written by ClosedXML.
// Only real Aspose.Cells names are public here, so files that also import System.Drawing or
// System.Windows gain no ambiguity.
using System.Collections.Generic;
using ClosedXML.Excel;

namespace Aspose.Cells
{
    /// <summary>
    /// A workbook with one sheet ("Sheet1"), as a new Aspose workbook has.
    /// </summary>
    public class Workbook
    {
        private readonly XLWorkbook _book = new XLWorkbook();
        private readonly WorksheetCollection _worksheets;

        public Workbook()
        {
            _worksheets = new WorksheetCollection();
            _worksheets.Add(new Worksheet(_book.AddWorksheet("Sheet1")));
        }

        public WorksheetCollection Worksheets
        {
            get { return _worksheets; }
        }

        public void Save(string fileName, SaveFormat saveFormat)
        {
            // Xlsx is the only format the caller asks for.
            _book.SaveAs(fileName);
        }
    }

    public class WorksheetCollection
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        internal void Add(Worksheet sheet)
        {
            _sheets.Add(sheet);
        }

        public Worksheet this[int index]
        {
            get { return _sheets[index]; }
        }
    }

    public class Worksheet
    {
        private readonly IXLWorksheet _sheet;
        private readonly Cells _cells;

        internal Worksheet(IXLWorksheet sheet)
        {
            _sheet = sheet;
            _cells = new Cells(sheet);
        }

        public Cells Cells
        {
            get { return _cells; }
        }

        /// <summary>
        /// Freezes the top freezedRows rows and the left freezedColumns columns (the caller passes
        /// 1, 0, 1, 0: the header row).
        /// </summary>
        public void FreezePanes(int row, int column, int freezedRows, int freezedColumns)
        {
            _sheet.SheetView.Freeze(freezedRows, freezedColumns);
        }
    }

    public class Cells
    {
        private readonly IXLWorksheet _sheet;

        internal Cells(IXLWorksheet sheet)
        {
            _sheet = sheet;
        }

        /// <summary>
        /// Zero-based row and column, as in Aspose.
        /// </summary>
        public Cell this[int row, int column]
        {
            get { return new Cell(_sheet.Cell(row + 1, column + 1)); }
        }
    }

    public class Cell
    {
        private readonly IXLCell _cell;

        internal Cell(IXLCell cell)
        {
            _cell = cell;
        }

        public void PutValue(string stringValue)
        {
            _cell.Value = stringValue;
        }

        public void PutValue(double doubleValue)
        {
            _cell.Value = doubleValue;
        }

        /// <summary>
        /// Copies the style's current values into the cell; later changes to the style object do
        /// not reach this cell.
        /// </summary>
        public void SetStyle(Style style)
        {
            IXLStyle xs = _cell.Style;
            xs.Alignment.Horizontal = ToHorizontal(style.HorizontalAlignment);
            xs.Alignment.Vertical = ToVertical(style.VerticalAlignment);
            if (style.Font.Name != null)
                xs.Font.FontName = style.Font.Name;
            xs.Font.FontSize = style.Font.Size;
            xs.Font.Bold = style.Font.IsBold;
            xs.NumberFormat.NumberFormatId = style.Number;
            Border b = style.Borders[BorderType.TopBorder];
            xs.Border.TopBorder = ToLine(b.LineStyle);
            xs.Border.TopBorderColor = XLColor.FromColor(b.Color);
            b = style.Borders[BorderType.LeftBorder];
            xs.Border.LeftBorder = ToLine(b.LineStyle);
            xs.Border.LeftBorderColor = XLColor.FromColor(b.Color);
            b = style.Borders[BorderType.BottomBorder];
            xs.Border.BottomBorder = ToLine(b.LineStyle);
            xs.Border.BottomBorderColor = XLColor.FromColor(b.Color);
            b = style.Borders[BorderType.RightBorder];
            xs.Border.RightBorder = ToLine(b.LineStyle);
            xs.Border.RightBorderColor = XLColor.FromColor(b.Color);
        }

        private static XLAlignmentHorizontalValues ToHorizontal(TextAlignmentType t)
        {
            return t == TextAlignmentType.Center ? XLAlignmentHorizontalValues.Center : XLAlignmentHorizontalValues.General;
        }

        private static XLAlignmentVerticalValues ToVertical(TextAlignmentType t)
        {
            return t == TextAlignmentType.Center ? XLAlignmentVerticalValues.Center : XLAlignmentVerticalValues.Bottom;
        }

        private static XLBorderStyleValues ToLine(CellBorderType t)
        {
            return t == CellBorderType.Thin ? XLBorderStyleValues.Thin : XLBorderStyleValues.None;
        }
    }

    public class CellsFactory
    {
        public CellsFactory()
        {
        }

        public Style CreateStyle()
        {
            return new Style();
        }
    }

    public enum SaveFormat
    {
        Xlsx
    }
}
