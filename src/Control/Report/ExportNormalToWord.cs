/*
 * Exports report pages to a Word .doc file through Aspose.Words, one table per page. DoExportWord
 * sets up the document, page settings and headers, then GenerateReport passes each ReportPageItem
 * to NewPage. NewPage builds a table sized from the item's rows, columns and line height, fills
 * text or image cells and merges spanned columns. After each table the layout is refreshed and
 * measured, so that blank rows can be appended to fill the page and a paragraph inserted where the
 * page ends on a text line. ReportPageItem holds each page's grid geometry in pixels or points,
 * and ParameterTableCellItem describes one cell.
 */
using Aspose.Words.Tables;
using System;
using System.IO;
using System.Collections.Generic;
using Aspose.Words;
using System.Drawing;
using Aspose.Words.Layout;
using Aspose.Words.Drawing;

namespace SOLVEZA.Control.Report
{
    public class ExportNormalToWord : ExportToWord
    {
        /// <summary>
        /// Index of the page being measured by CalculateBlankLinesNum. It rises by one per NewPage
        /// call, so each table is expected to start its own page.
        /// </summary>
        int _nPageIndex = 0;
        /// <summary>
        /// Incremented once for each table inserted by NewPage.
        /// </summary>
        int _nPageTableCount = 0;
        /// <summary>
        /// Most recent table that had a last row. ShouldInsertParagraph measures this one instead
        /// when the current table's LastRow is null.
        /// </summary>
        Table _lastPageTable = null;

        /// <summary>
        /// Both guards return without writing anything, so nothing is created when the extension
        /// check fails or the list is empty. The empty-list guard also protects GenerateReport,
        /// which indexes the last item.
        /// </summary>
        public void DoExportWord(string fileName, List<ReportPageItem> pageItems)
        {
            if (!CheckExtNameVaild(fileName))
                return;
            if (pageItems.Count == 0 )
                return;

            CreateDocument();

            SetPageSetup(builder);
            SetPageInfo();
            HeadersFooters();

            builder.MoveToDocumentStart();

            GenerateReport(pageItems);

            // Always saved in the legacy binary .doc format, whatever extension the file name
            // carries.
            doc.Save(fileName, Aspose.Words.SaveFormat.Doc);
            // The fields are cleared only after saving, so they cannot be used again until
            // CreateDocument runs on the next export.
            builder = null;
            doc = null;
            if (File.Exists(fileName))
            {
                OpenCurWord(fileName);
            }
            // 导出 word 完毕后  图片文件夹生成的图片全部清空
            ReportBuilder.EmptyImageDirectory();
        }

        public ExportNormalToWord()
            : base()
        {
        }

        /// <summary>
        /// Only the final item is flagged as the last page, which changes how blank lines are
        /// counted in NewPage and ShouldInsertParagraph.
        /// </summary>
        private void GenerateReport(List<ReportPageItem> pageItems)
        {
            // 一个新的 PageTable对应一个页面
            for (int i = 0; i < pageItems.Count - 1; i++)
            {
                NewPage(pageItems[i]);
            }
            NewPage(pageItems[pageItems.Count - 1], true);
        }
        /// <summary>
        /// 插入页面表格及设置表格格式
        /// </summary>
        private void NewPage(ReportPageItem pageItem, bool isLastPage = false)
        {
            // 插入列
            float fCellWith = (float)pageItem.GetCellWidth();
            // The cell width and line height come in the item's own unit, pixels or points, which
            // decides the table geometry.
            float fLineHeight = (float)pageItem.LineHeight();
            Table pageTable = InsertTable(pageItem.RowsPerPage, pageItem.ColumnsPerPage, fLineHeight, fCellWith);
            SetTableFormat(pageTable, false);
            _nPageTableCount++;

            // Column positions are built up from ColumnSpans, not read from the item's
            // ColumnIndex. For example, spans 2 then 1 put the next cell at column 3.
            int nColumnIndex = 0;           // 当前插入列号
            int nRowIndex = -1;             // 当前插入的行号

            // 获取页面的单元格数据并插入
            foreach (ParameterTableCellItem item in pageItem.CellItems)
            {
                // Null entries are skipped without advancing the column position.
                if (item == null)
                {
                    continue;
                }
                // 如不属于同行，合并行内余下单元格
                if (nRowIndex != item.RowIndex)
                {
                    // On a row change, the rest of the previous row is merged into one cell. With
                    // 5 columns and the previous row ending at column 3, columns 3 and 4 are
                    // merged (span 2).
                    if (0 <= nRowIndex && nColumnIndex < pageItem.ColumnsPerPage)
                    {
                        MergeHorizontalCell(pageTable, nRowIndex, nColumnIndex, pageItem.ColumnsPerPage - nColumnIndex);
                    }
                    nRowIndex = item.RowIndex;
                   nColumnIndex = 0;
                }

                if (ParameterTableCellItem.IXREMEXCellContentType.Text == item.ContentType)
                {
                    SetCellText(pageTable, item.RowIndex, nColumnIndex, item.CellContent);
                }
                else
                {
                    // An image's box is the summed width of the columns it spans and the height of
                    // its row, so it fits the merged cell.
                    float fWidth = (float)pageItem.GetColumnWidth(nColumnIndex, item.ColumnSpans);
                    float fHeight = (float)pageItem.GetRowHeight(item.RowIndex);
                    InsertImage(pageTable, item.RowIndex, nColumnIndex, item.CellContent, fWidth, fHeight);
                }
                MergeHorizontalCell(pageTable, item.RowIndex, nColumnIndex, item.ColumnSpans);
                // A style index of 0 gives left alignment. Any other value gives centered
                // alignment.
                builder.ParagraphFormat.Alignment = item.CellStyleIndex == 0 ? ParagraphAlignment.Left : ParagraphAlignment.Center;
                nColumnIndex = nColumnIndex + item.ColumnSpans;
            }

            // The table and page layout are rebuilt here so that the layout collector and
            // enumerator used in CalculateBlankLinesNum see the newly added table.
            doc.UpdateTableLayout();
            doc.UpdatePageLayout();

            builder.MoveToDocumentEnd();
            // 是否追加空行
            bool bIsNeedAppendLines = pageItem.NeedAppendBlankLines > 0;
            bool bHasHead = pageItem.BHasHead;
            // On the last page, blank lines are appended only when more than one is needed, and no
            // trailing paragraph is inserted. On other pages, a paragraph is inserted when the
            // page ends on a text line.
            if (isLastPage)
            {
                bIsNeedAppendLines = pageItem.NeedAppendBlankLines - 1 > 0;
                ShouldInsertParagraph(pageTable, bIsNeedAppendLines, bHasHead, isLastPage);
            }
            else if (ShouldInsertParagraph(pageTable, bIsNeedAppendLines, bHasHead, isLastPage))
            {
                builder.InsertParagraph();
            }

            _nPageIndex++;
        }

        /// <summary>
        /// 判断当前页尾部是否增加空行
        /// </summary>
        /// <param name="pageTable"></param>
        /// <param name="bNeedAppendLines">是否有空行要补齐</param>
        /// <param name="bHasHead">是否有 word 标题</param>
        /// <param name="isLastPage">是否为最后一页</param>
        /// <returns></returns>
        private bool ShouldInsertParagraph(Table pageTable, bool bNeedAppendLines, bool bHasHead, bool isLastPage)
        {
            #region
            // 解决若第二十页出现表格带最后一行被截断的bug
            if (_lastPageTable == null)
            {
                // The first table is always measured as itself and becomes the fallback.
                _lastPageTable = pageTable;
            }
            else if (pageTable.LastRow == null)
            {
                // An empty table has no rows to measure, so the previous table is measured in its
                // place.
                pageTable = _lastPageTable;
            }
            else
            {
                _lastPageTable = pageTable;
            }
            #endregion
            int nRemainLines = 0;
            // This first measurement gives the rows still free on the page, and whether the page
            // ends on a text line.
            bool bIsLastRowHasBottomBorder = CalculateBlankLinesNum(pageTable, out nRemainLines);
            // 是否还有空行
            if (bNeedAppendLines)
            {
                if (isLastPage)
                {
                    // The last page fills one line fewer. For example, 4 remaining lines append 2
                    // rows here, against 3 on other pages.
                    nRemainLines = nRemainLines - 1;
                }
                // 增加缺失的空行
                AppendRows(pageTable, nRemainLines - 1);
                // The layout must be refreshed again before the second measurement, or the
                // appended rows would not be counted.
                doc.UpdateTableLayout();
                doc.UpdatePageLayout();
                builder.MoveToDocumentEnd();
                // 重新计算当前页行
                bIsLastRowHasBottomBorder = CalculateBlankLinesNum(pageTable, out nRemainLines);
            }
            // 当前页末尾为文本行时需插入段落
            return bIsLastRowHasBottomBorder;
        }

        /// <summary>
        /// 计算当前页最后一行是否已存在边框，计算当前页剩余行数
        /// </summary>
        /// <param name="pageTable"></param>
        /// <param name="nRemainLines">剩余行数</param>
        private bool CalculateBlankLinesNum(Table pageTable, out int nRemainLines)
        {
            // 当前页行数計算
            RectangleF rectF = GetCurrentPageRectF(pageTable);
            // The line height is the page column height divided by the configured lines per page.
            // For example, 700 over 35 gives 20.
            _docLineHeight = rectF.Height / App.PrintPageInfo.LineNumberPerPage;
            SkipToPageEntity(_layoutEnumerator, _nPageIndex);

            // The last layout child on the page marks where content ends. For example, a column
            // bottom of 750 and a content bottom of 690 give (750 - 690) / 20 = 3 remaining lines,
            // truncated toward zero.
            _layoutEnumerator.MoveLastChild();
            RectangleF rect = _layoutEnumerator.Rectangle;
            nRemainLines = (int)((rectF.Bottom - rect.Bottom) / _docLineHeight);

            // 最后一个元素为文本行时，剩余行数加一
            if (_layoutEnumerator.Kind == string.Empty && LayoutEntityType.Line == _layoutEnumerator.Type)
            {
                nRemainLines++;
                return true;
            }
            return false;
        }
        // 获取当前页的所占区域
        private RectangleF GetCurrentPageRectF(Table pageTable)
        {
            // With no usable row, cell, paragraph or layout entity, the full page rectangle from
            // GetPageRectangleF is used instead.
            if (pageTable.LastRow == null || pageTable.LastRow.FirstCell == null)
            {
                return GetPageRectangleF(_layoutEnumerator);
            }
            // The table's first paragraph is mapped to its layout entity. Climbing to its
            // enclosing Column gives the text area that the table sits in.
            Paragraph parag = pageTable.FirstRow.FirstCell.FirstParagraph;
            if (parag == null)
            {
                return GetPageRectangleF(_layoutEnumerator);
            }
            object entity = _layoutCollector.GetEntity(parag);
            if (entity == null)
            {
                return GetPageRectangleF(_layoutEnumerator);
            }
            _layoutEnumerator.Current = entity;
            _layoutEnumerator.MoveParent(LayoutEntityType.Column);
            return _layoutEnumerator.Rectangle;
        }
    }
    public class ReportPageItem
    {
        #region other
        /// <summary>
        /// Picks the unit of all row heights and column widths. Pixel values are truncated to whole
        /// numbers, while Point values are kept as doubles.
        /// </summary>
        public enum eLengthUnit
        {
            Pixel = 0,
            Point = 1,
        };
        #endregion

        #region Members
        private List<ParameterTableCellItem> _tableCellItems;

        /// <summary>
        /// Has one height per row, RowsPerPage long. It is rebuilt by ResetRowHeightArray.
        /// </summary>
        private double[] _arrRowHeights;
        // 每列宽度
        private double[] _arrColumnsWidths;
        // 单页行数
        private int _nRowsPerPage;
        // 单页列数
        private int _nColumnsPerPage;
        /// <summary>
        /// 行高、列宽使用的单位
        /// </summary>
        private eLengthUnit _lengthUnit;
        /// <summary>
        /// 需要补充的行数
        /// </summary>
        private int _nNeedAppendBlankLines;
        /// <summary>
        /// 实际有效行
        /// </summary>
        private int _iResultDataLines;
        /// <summary>
        /// 是否有 word 大标题
        /// </summary>
        private bool _bHasHead;
        #endregion
        #region Properties

        public List<ParameterTableCellItem> CellItems { get { return _tableCellItems; } }

        public double[] RowHeights { get { return _arrRowHeights; } }
        public double[] ColumnsWidths { get { return _arrColumnsWidths; } }
        public int RowsPerPage
        {
            get { return _nRowsPerPage; }
            // Resizing keeps the existing heights and gives any new rows the default line height.
            // The value is not stored directly.
            set { ResetRowHeightArray(value); }
        }
        public int ColumnsPerPage
        {
            get { return _nColumnsPerPage; }
        }
        public eLengthUnit LengthUnit
        {
            get { return _lengthUnit; }
            set { _lengthUnit = value; }
        }
        /// <summary>
        /// 需要补充的行数
        /// </summary>
        public int NeedAppendBlankLines
        {
            get { return _nNeedAppendBlankLines; }
            set { _nNeedAppendBlankLines = value; }
        }
        /// <summary>
        /// 有效行
        /// </summary>
        public int IResultDataLines
        {
            get { return _iResultDataLines; }
            set { _iResultDataLines = value; }
        }
        public bool BHasHead
        {
            get { return _bHasHead; }
            set { _bHasHead = value; }
        }
        #endregion
        #region Constructions

        /// <summary>
        /// 返回页面行
        /// </summary>
        /// <param name="nRowsPerPage">每页行数</param>
        /// <param name="nColumnsPerPage">每页列数</param>
        /// <param name="lengthUnit">长度单位</param>
        public ReportPageItem(int nRowsPerPage, int nColumnsPerPage, eLengthUnit lengthUnit)
        {
            // 所在行和所在列不能为负
            if (1 > nRowsPerPage || 1 > nColumnsPerPage)
            {
                // Rows and columns must each be at least 1, so the arrays below are never empty.
                throw new IndexOutOfRangeException();
            }
            _lengthUnit = lengthUnit;
            _tableCellItems = new List<ParameterTableCellItem>();
            _nColumnsPerPage = nColumnsPerPage;

            // _nRowsPerPage is still 0 here, so no old heights are copied and every row gets
            // LineHeight.
            ResetRowHeightArray(nRowsPerPage);
            // This relies on _lengthUnit and _nColumnsPerPage being set above, because
            // GetCellWidth uses both.
            ResetColumnWidthArray();
        }
        #endregion
        public double GetColumnWidth(int nColIndex, int nColSpans)
        {
            if (0 > nColIndex || _nColumnsPerPage <= nColIndex)
            {
                return 0;
            }
            double dblWidth = 0;
            // The span is clipped at the last column. With 4 columns of 100, index 2 with span 3
            // gives 200. A span of 0 or less gives 0.
            for (int i = nColIndex; i < _nColumnsPerPage && i < nColIndex + nColSpans; ++i)
            {
                dblWidth += _arrColumnsWidths[i];
            }

            return dblWidth;
        }
        public double GetRowHeight(int nRowIndex)
        {
            if (0 > nRowIndex || _nRowsPerPage <= nRowIndex)
            {
                return 0;
            }

            return _arrRowHeights[nRowIndex];
        }

        public double GetTableWidth()
        {
            if (_arrColumnsWidths == null)
            {
                return 0;
            }

            double dblWidth = 0;

            for (int i = 0; i < _nColumnsPerPage; ++i)
            {
                dblWidth += _arrColumnsWidths[i];
            }

            return dblWidth;
        }

        public double GetTableHeight()
        {
            if (_arrRowHeights == null)
            {
                return 0;
            }

            double dblHeight = 0;

            for (int i = 0; i < _nRowsPerPage; ++i)
            {
                dblHeight += _arrRowHeights[i];
            }

            // The height is never reported below MaxTableRowsNum standard lines, even when the
            // rows add up to less.
            return Math.Max(dblHeight, App.PrintPageInfo.MaxTableRowsNum * LineHeight());
        }

        /// <summary>
        /// 获取单元格的宽度
        /// </summary>
        /// <returns></returns>
        public double GetCellWidth()
        {
            double dbWidth;
            // 列宽自适应
            dbWidth = MainViewPageWidth() / _nColumnsPerPage;
            if (eLengthUnit.Pixel == _lengthUnit)
            {
                dbWidth = Math.Truncate(dbWidth);
            }

            return dbWidth;
        }
        /// <summary>
        ///  获取每行的单元格高度
        /// </summary>
        /// <returns></returns>
        public  double LineHeight()
        {
            // The configured line height is used directly as points. Pixel mode converts it and
            // truncates, so rows are whole pixels.
            if (eLengthUnit.Point == _lengthUnit)
            {
                return App.PrintPageInfo.LineHeight;
            }
            return Math.Truncate(PrintPageInfo.PointsToPixels(App.PrintPageInfo.LineHeight));
        }
        /// <summary>
        /// 获得page width
        /// </summary>
        /// <returns></returns>
        public  double MainViewPageWidth()
        {
            // The configured width is divided by 10 before CentimetersToPoints. For example, 210
            // becomes 21.0 centimeters.
            double dbWidth = PrintPageInfo.CentimetersToPoints(App.PrintPageInfo.MainViewPageWidth / 10.0);

            if (eLengthUnit.Point == _lengthUnit)
            {
                return dbWidth;
            }
            return PrintPageInfo.PointsToPixels(dbWidth);
        }
        // 获取页面高度
        public  double MainViewPageHeight()
        {
            double dbHeight = PrintPageInfo.CentimetersToPoints(App.PrintPageInfo.MainViewPageHeight / 10.0);

            if (eLengthUnit.Point == _lengthUnit)
            {
                return dbHeight;
            }

            return PrintPageInfo.PointsToPixels(dbHeight);
        }

        /// <summary>
        /// 计算需要增补的空行 外部传入当前结果所需的总行数
        /// </summary>
        /// <param name="nMaxTableLines"></param>
        public void RequstAppendBlankLines(int nMaxTableLines)
        {
            // The count is updated only when more lines are needed than the page has. For example,
            // 30 rows and 35 needed give 5. Otherwise the earlier value stays.
            if (_nRowsPerPage < nMaxTableLines)
            {
                _nNeedAppendBlankLines = nMaxTableLines - _nRowsPerPage;
            }
        }
        /// <summary>
        /// 调整行高
        /// </summary>
        /// <param name="nRow"></param>
        /// <param name="nRowSpans"></param>
        public void AdjustRowHeight(int nRow, int nRowSpans)
        {
            if (0 > nRow || _nRowsPerPage <= nRow)
            {
                return;
            }
            // 调整行高
            _arrRowHeights[nRow] = nRowSpans * LineHeight();
        }

        /// <summary>
        /// The input is always in pixels. It is converted to points only when the item works in
        /// points.
        /// </summary>
        public void SetRowHeight(int nRow, float fHeightPixel)
        {
            if (0 > nRow || _nRowsPerPage <= nRow)
            {
                return;
            }
            if (eLengthUnit.Pixel == _lengthUnit)
            {
                _arrRowHeights[nRow] = fHeightPixel;
            }
            else
            {
                _arrRowHeights[nRow] = PrintPageInfo.PixelsToPoints(fHeightPixel);
            }
        }

        // 析构函数 释放对资源
        ~ReportPageItem()
        {
            if (null != _tableCellItems)
            {
                _tableCellItems.Clear();
            }
            _tableCellItems = null;
        }

        #region 私有操作对象

        /// <summary>
        ///  调整行数
        /// </summary>
        /// <param name="nNewRowsNum"></param>
        private void ResetRowHeightArray(int nNewRowsNum)
        {
            // Zero rows clears the array. The getters and GetTableHeight then return 0.
            if (0 == nNewRowsNum)
            {
                _nRowsPerPage = nNewRowsNum;
                _arrRowHeights = null;
                return;
            }
            double[] pTempArray = new double[nNewRowsNum];

            double lineHeight = LineHeight();
            int i = 0;
            // Heights are kept for rows that exist in both sizes. Extra rows get the default line
            // height, and rows beyond the new count are dropped.
            for (; i < Math.Min(nNewRowsNum, _nRowsPerPage); ++i)
            {
                pTempArray[i] = _arrRowHeights[i];
            }
            for (; i < nNewRowsNum; ++i)
            {
                pTempArray[i] = lineHeight;
            }
            _arrRowHeights = null;
            _nRowsPerPage = nNewRowsNum;
            _arrRowHeights = pTempArray;
        } 
        /// <summary>
        /// 初始化列宽
        /// </summary>
        private void ResetColumnWidthArray()
        {
            if (0 >= _nColumnsPerPage)
            {
                return;
            }
            _arrColumnsWidths = null;
            // Every column starts at the same even share of the page width given by GetCellWidth.
            _arrColumnsWidths = new double[_nColumnsPerPage];
            double dblWidth = GetCellWidth();
            for (int i = 0; i < _nColumnsPerPage; ++i)
            {
                _arrColumnsWidths[i] = dblWidth;
            }
        }
        #endregion

    }
    public class ParameterTableCellItem
    {
        public enum IXREMEXCellContentType
        {
            Text = 0,
            Image = 1,
        }

        private int _nRowIndex;
        private int _nColumnIndex;
        /// <summary>
        /// Spans default to 1, so an item that is never configured covers exactly one column in
        /// NewPage.
        /// </summary>
        private int _nRowSpans = 1;
        private int _nColumnSpans = 1;
        private string _strCellContent = "";
        private IXREMEXCellContentType _contentType;
        private int _cellStyleIndex;
        public int RowIndex { get { return _nRowIndex; } set { _nRowIndex = value; } }
        public int ColumnIndex
        {
            get { return _nColumnIndex; }
            set { _nColumnIndex = value; }
        }
        public int RowSpans { get { return _nRowSpans; } set { _nRowSpans = value; } }
        public int ColumnSpans { get { return _nColumnSpans; } set { _nColumnSpans = value; } }
        public string CellContent { get { return _strCellContent; } set { _strCellContent = value; } }

        public IXREMEXCellContentType ContentType { get { return _contentType; } set { _contentType = value; } }

        /// <summary>
        /// A value of 0 means left alignment in NewPage. Any other value means centered.
        /// </summary>
        public int CellStyleIndex { get { return _cellStyleIndex; } set { _cellStyleIndex = value; } }

        public ParameterTableCellItem()
            : base()
        {
        }
    }
}
