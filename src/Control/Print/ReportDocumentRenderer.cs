/*
 * Renders report pages into a WPF FlowDocument and appends one styled Table block per page. Render
 * reads three styles and the line height from the document and gets a count from
 * App.PrintContentSetting. For each page item it then has App.PrintPageInfo compute the graph size
 * into fields, and only after that calls NewPage to build that page's table. NewPage groups cell
 * items into rows by RowIndex and pads short rows with a blank spanning cell. It then appends
 * blank rows shaped like the last row. The helpers read the fields that Render sets, so they
 * depend on Render having run its setup first.
 */
using System;
using System.Collections.Generic;
using SOLVEZA.Control.Print;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using SOLVEZA.Control.Report;

namespace SOLVEZA.Control.Print
{
    /// <summary>
    /// 报告书 打印
    /// </summary>
    public class ReportDocumentRenderer : IDocumentRenderer
    {
        /// <summary>
        /// Replaced by the document's LineHeight on each Render. Text blocks and tables then use it
        /// so that every line has the same height.
        /// </summary>
        private double _docLineHeight = 21.0d;
        /// <summary>
        /// Overwritten for each page by CaculateGraphSize before NewPage runs. InsertImage sizes
        /// every image on that page from this field and _graphWidth.
        /// </summary>
        private int _graphHeight = 888;
        private int _graphWidth = 554;

        /// <summary>
        /// Filled from the document's resources in Render. Blank cells, padding cells and cells
        /// with CellStyleIndex 0 all use this style.
        /// </summary>
        private Style _boderCellStyle;
        private Style _tableStyle;
        private Style _titleCellStyle;
        private int _pageNum;

#region IDocumentRenderer Members 
        /// <summary>
        /// 渲染打印文档
        /// </summary>
        /// <param name="doc">FlowDocument对象</param>
        /// <param name="data">打印数据参数, 项目数据组织对象 param:List<ReportPageItem></param>
        public void Render(FlowDocument doc, object data)
        {
            // A null document or null data ends the call without adding anything.
            if (doc == null || data == null) return;
            // Each lookup uses "as", so a missing key or a value that is not a Style leaves the
            // field null, and cells built with it get no style.
            _titleCellStyle = doc.Resources["TitleCellStyle"] as Style;
            _tableStyle = doc.Resources["HeaderTableStyle"] as Style;
            _boderCellStyle = doc.Resources["BorderedCellStyle"] as Style;

            _docLineHeight = doc.LineHeight;

            // Computed once per call and reused in the graph-size sum for every page.
            int colCount = App.PrintContentSetting.CalculateTableRow();

            // Data that is not a non-empty List<ReportPageItem> renders nothing.
            List<ReportPageItem> reportData = data as List<ReportPageItem>;
            if (reportData == null || reportData.Count <= 0) return;
            foreach (ReportPageItem pageItem in reportData)
            {
                // The first argument is colCount plus the page's IResultDataLines minus one; for
                // example 5 and 3 give 7. The results go straight into the fields that InsertImage
                // reads.
                App.PrintPageInfo.CaculateGraphSize(colCount + pageItem.IResultDataLines - 1, out _graphWidth,
                                                    out _graphHeight);
                // Must follow the size call, because images built inside NewPage take the size
                // that was just computed.
                NewPage(doc, pageItem);
            }
        }
#endregion IDocumentRenderer Members

        /// <summary>
        /// 插入下一页
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="pageItem"></param>
        private void NewPage(FlowDocument doc, ReportPageItem pageItem)
        {
            // A null page item adds no table.
            if (pageItem == null) return;

            var outTable = new Table
                               {
                                   LineHeight = _docLineHeight,
                                   Style = _tableStyle,
                               };

            var group = new TableRowGroup();
            TableRow tRow = null;

            // BeginInit is paired with EndInit further down, after all rows are added. The early
            // return inside the loop leaves the table out of the document.
            outTable.BeginInit();
            int nColumnsNum = pageItem.ColumnsPerPage;
            // One star column per ColumnsPerPage, all of equal width. For example, 4 per
            // page gives 4 columns, each a quarter of the width.
            AddColumns(outTable, nColumnsNum);

            // Starts at -1 so that a first cell with any other RowIndex opens a new row. If the
            // first cell's RowIndex is -1, no row is opened and the null check below ends NewPage.
            int rowIndex = -1;
            // Running total of ColumnSpans in the current row, used to work out how much padding
            // the row needs.
            int nCellColumnSpans = 0;
            // Cells must come grouped by RowIndex. A row closes whenever RowIndex changes, so an
            // index that reappears later starts a separate row.
            foreach (ParameterTableCellItem cellItem in pageItem.CellItems)
            {
                if (cellItem == null) continue;
                if (rowIndex != cellItem.RowIndex)
                {
                    if (tRow != null)
                    {
                        // Example: ColumnsPerPage 4 and spans 1 + 2 = 3 add one blank cell
                        // spanning 1. A row whose spans already reach or exceed the column count
                        // gets no padding.
                        if (nCellColumnSpans < pageItem.ColumnsPerPage)
                        {
                            // 补充删减的列
                            FillBlankColumns(tRow, pageItem.ColumnsPerPage - nCellColumnSpans);
                        }
                        group.Rows.Add(tRow);
                        tRow = null;
                    }
                    tRow = new TableRow();
                    rowIndex = cellItem.RowIndex;
                    nCellColumnSpans = 0;
                }

                if (tRow == null) return;

                // CellStyleIndex 0 selects the bordered style, and any other value selects the
                // title style.
                var cell =
                    new TableCell
                        {
                            ColumnSpan = cellItem.ColumnSpans,
                            Style = cellItem.CellStyleIndex == 0 ? _boderCellStyle : _titleCellStyle,
                        };

                double dCellHeight;
                double dCellWidth;

                // Only Text content is written as text. Every other content type treats
                // CellContent as an image path.
                if (cellItem.ContentType == ParameterTableCellItem.IXREMEXCellContentType.Text)
                {
                    dCellWidth = (float)pageItem.GetCellWidth();
                    dCellHeight = (float)pageItem.LineHeight();
                    SetCellText(cell, cellItem.CellContent, dCellHeight, dCellWidth, true);
                }
                else
                {
                    InsertImageToCell(cell, cellItem.CellContent);
                }

                // The span is added after the cell, so the total covers every cell placed in the
                // row so far.
                tRow.Cells.Add(cell);
                nCellColumnSpans += cellItem.ColumnSpans;
            }

            // The loop only closes a row when a new RowIndex appears, so the last row is padded
            // and added here.
            if (tRow != null)
            {
                if (nCellColumnSpans < pageItem.ColumnsPerPage)
                {
                    // 补充删减的列
                    FillBlankColumns(tRow, pageItem.ColumnsPerPage - nCellColumnSpans);
                }
                group.Rows.Add(tRow);
                tRow = null;
            }

            // The blank rows copy the column spans of the last row in the group, so with no rows
            // at all nothing is added. For example, 3 needed lines add 3 rows with a header and 4
            // without.
            if (pageItem.NeedAppendBlankLines > 0)
            {
                if (pageItem.BHasHead)
                    // 有表头补足的条数即pageItem.NeedAppendBlankLines
                    FillBlankRows(group.Rows, pageItem.NeedAppendBlankLines);
                else
                // 无表头行补足的条数需要加一
                    FillBlankRows(group.Rows, pageItem.NeedAppendBlankLines + 1);
            }

            outTable.RowGroups.Add(group);
            outTable.EndInit();

            // Each page's table is appended after the existing blocks, so pages appear in list
            // order.
            doc.Blocks.Add(outTable);
        }

        /// <summary>
        /// 插入列
        /// </summary>
        /// <param name="table">目标表格</param>
        /// <param name="nColumnsNum">插入列数</param>
        private void AddColumns(Table table, int nColumnsNum)
        {
            // A count of zero or less adds no columns.
            for (int i = 0; i < nColumnsNum; i++)
            {
                var column = new TableColumn {Width = new GridLength(1, GridUnitType.Star)};
                table.Columns.Add(column);
            }
        }

        /// <summary>
        /// 设置表格填充内容(Text)
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="strValue"></param>
        /// <param name="rowHeight">行高</param>
        /// <param name="colWidth">列宽</param>
        /// <param name="_allowWrap">Wrap判断</param>
        private void SetCellText(TableCell cell, string strValue, double rowHeight, double colWidth, bool _allowWrap = false)
        {
            if (cell == null) return;
            // Converts points to device-independent units at 96 per inch; for example, 12 pt gives
            // 12 * 96 / 72 = 16.
            var textBlock = new TextBlock
                                {
                                    FontSize = App.PrintPageInfo.NormalFontSize * 96 / 72,
                                    FontFamily = new FontFamily(App.PrintPageInfo.NormalFontName),
                                    LineHeight = _docLineHeight,
                                    Background = new SolidColorBrush(Colors.White),
                                    Text = strValue,
                                    TextWrapping = _allowWrap ? TextWrapping.Wrap : TextWrapping.NoWrap,
                                    LineStackingStrategy = LineStackingStrategy.BlockLineHeight,
                                };

            // The TextBlock is hosted inline inside a zero-padding Paragraph, because a TableCell
            // holds blocks rather than UI elements.
            cell.Blocks.Add(new Paragraph(
                                new InlineUIContainer(textBlock))
            {
                Padding = new Thickness(0),
            });
        }

        /// <summary>
        /// 设置表格填充内容(Image)
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="strImagePath"></param>
        private void InsertImageToCell(TableCell cell, string strImagePath)
        {
            // A null or empty path leaves the cell without content.
            BlockUIContainer imageBlock = InsertImage(strImagePath);
            if (imageBlock == null) return;
            cell.Blocks.Add(imageBlock);
        }

        /// <summary>
        /// 设置表格列宽
        /// </summary>
        /// <param name="table"></param>
        /// <param name="col"></param>
        /// <param name="width"></param>
        private void SetCellWidth(Table table, int col, double width)
        {
            if (table == null || table.Columns == null) return;
            // A null table or an index outside 0 to Count-1 leaves the columns unchanged.
            if (col < 0 || col >= table.Columns.Count) return;

            TableColumn tc = table.Columns[col];
            if (tc == null) return;

            // Replaces the column's star width with a fixed pixel width.
            tc.Width = new GridLength(width, System.Windows.GridUnitType.Pixel);
        }

        /// <summary>
        /// 加载图片
        /// </summary>
        /// <param name="strImgPath"></param>
        /// <returns></returns>
        private BlockUIContainer InsertImage(string strImgPath)
        {
            if (string.IsNullOrEmpty(strImgPath)) return null;

            // Takes its size from the fields that Render set for the current page, so every image
            // on a page gets the same size.
            var image = new System.Windows.Controls.Image
                            {
                                Width = _graphWidth,
                                Height = _graphHeight,
                                Source = DrawImageTool.GetImage(strImgPath),
                            };

            var container = new BlockUIContainer(image);

            return container;
        }

        /// <summary>
        /// 补充空行
        /// </summary>
        /// <param name="tableRows"></param>
        /// <param name="nNeedAppendBlankLines"></param>
        private void FillBlankRows(TableRowCollection tableRows, int nNeedAppendBlankLines)
        {
            // A collection with no rows has nothing to copy, so no blank rows are added.
            int rowCount = tableRows.Count;
            if (rowCount < 1)
                return;

            // The last row, including any padding cell it has, is the template for every blank
            // row. A row with spans 2 + 1 + 1 yields blank rows with the same three spans.
            TableCellCollection cells = tableRows[rowCount - 1].Cells;
            for (int i = 0; i < nNeedAppendBlankLines; i++)
            {
                var newRow = new TableRow();
                for (int j = 0; j < cells.Count; j++)
                {
                    var newCell =
                        new TableCell
                            {
                                ColumnSpan = cells[j].ColumnSpan,
                                Style = _boderCellStyle,
                            };
                    newRow.Cells.Add(newCell);
                }
                tableRows.Add(newRow);
            }
        }

        /// <summary>
        /// 补充删减的单元列
        /// </summary>
        /// <param name="tRow">目标行</param>
        /// <param name="nColSpans">删减单元列</param>
        private void FillBlankColumns(TableRow tRow, int nColSpans)
        {
            // One cell covers all the missing columns; for example, 2 missing columns give a
            // single cell with ColumnSpan 2.
            var newCell =
                new TableCell
                    {
                        ColumnSpan = nColSpans,
                        Style = _boderCellStyle,
                    };
            tRow.Cells.Add(newCell);
        }

        /// <summary>
        /// 将毫米转换为像素
        /// Utility method that converts millimeters to pixels
        /// </summary>
        /// <param name="dMillimeters">the millimeter value to convert to pixels</param>
        /// <returns>the pixel value</returns>
        public static double MillimetersToPixels(double dMillimeters)
        {
            // Divides by 25.4 mm per inch, multiplies by 96 units per inch, then truncates: 10 mm
            // gives 37.795…, which becomes 37.
            return Math.Truncate((dMillimeters / 25.4) * 96);
        }
    }
}
