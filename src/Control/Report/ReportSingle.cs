/*
 * Builds the pages of a report for one or more seismic test files: for each checked export item
 * whose path ends in .PST or .pst, it opens the file into one shared ParallelSeismicFile and
 * appends graph pages, an optional original-data table and a result table to _pageItems. The files
 * are handled one at a time, in the order of ExportItems. For each file, the header parameter
 * table is laid out first, and the extra lines its wrapped cells need shrink _graphHeight once,
 * through _bIsAdjustGraphHeight and _nExtandRowsNum. Graphs are saved as JPG files under
 * ImageTempDirectory, and the pages refer to them by path. _pstFileTmp is open only while
 * PrepareData runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using SOLVEZA.Control.Tool;
using SOLVEZA.Control.Utility;

namespace SOLVEZA.Control.Report
{
    public class ReportSingle : ReportBuilder
    {
        /// <summary>
        /// Exposes the list object itself, not a copy. It is null before the first PrepareData and
        /// after Dispose(true).
        /// </summary>
        public List<ReportPageItem> PageItems => _pageItems;

        /// <summary>
        /// Report pages in output order. A table that overflows its page adds continuation pages
        /// right after it.
        /// </summary>
        private List<ReportPageItem> _pageItems;

        /// <summary>
        /// One instance serves every file in a PrepareData run. Each OpenFile call replaces the
        /// previous file's content, and the field is closed and set to null when the run ends.
        /// </summary>
        private ParallelSeismicFile _pstFileTmp;

        /// <summary>
        /// Starting size in pixels. CaculateGraphSize overwrites both width and height for each
        /// file before any drawing, and AdjustParaTableRowsNum then lowers the height.
        /// </summary>
        private int _graphHeight = 888;

        private int _graphWidth = 554;

        /// <summary>
        /// Running counter used to number image files. It only ever increases in this class, so
        /// names stay distinct within one instance.
        /// </summary>
        private int _graphNo;

        /// <summary>
        /// Rows taken by the header parameter table. Table titles go on this row, column labels on
        /// the next, and data two rows below it.
        /// </summary>
        private int _nParaRowsNum;

        /// <summary>
        /// Set once the header table of the current file has shrunk the graph height. It is cleared
        /// for each file so the shrink happens once per file.
        /// </summary>
        private bool _bIsAdjustGraphHeight;

        /// <summary>
        /// Lines that wrapped header cells need beyond one per row, plus any merged result rows.
        /// They are subtracted from the first table page's capacity, and NewGraphPageItem resets
        /// the value to 0 after each graph page.
        /// </summary>
        private int _nExtandRowsNum;

        private bool isDisposed;

        public ReportSingle(List<ExportListItem> _exportItems)
            : base(_exportItems)
        {
        }

        /// <summary>
        /// Passes false, so the finalizer only sets isDisposed and leaves the page list alone.
        /// </summary>
        ~ReportSingle()
        {
            Dispose(false);
        }

        /// <summary>
        /// Returns false when there are no export items, and otherwise true only if at least one
        /// page was produced. Pages from an earlier run are cleared first, so calling it again
        /// rebuilds the report from scratch.
        /// </summary>
        public override bool PrepareData(ReportCarrierTypes carrierType)
        {
            base.PrepareData(carrierType);
            if (ExportItems == null || ExportItems.Count == 0)
            {
                return false;
            }
            if (_pageItems != null)
            {
                _pageItems.Clear();
            }
            _bIsAdjustGraphHeight = false;
            // The header row count is computed once per run. Every file uses it for its header
            // table and for the row where data starts.
            _nParaRowsNum = App.PrintContentSetting.CalculateTableRow();
            if (carrierType == ReportCarrierTypes.ExportToWord)
            {
                // Scales the starting size for Word output. The loop's CaculateGraphSize call
                // still replaces both values for each file that is handled.
                _graphWidth = (int)Math.Truncate(DrawImageTool.ScaleUIPixel(_graphWidth));
                _graphHeight = (int)Math.Truncate(DrawImageTool.ScaleUIPixel(_graphHeight));
            }
            _pageItems = new List<ReportPageItem>();
            _pstFileTmp = new ParallelSeismicFile();
            for (int i = 0; i < ExportItems.Count; i++)
            {
                // The && means a file is opened only for checked items. An item that fails to open
                // is skipped silently.
                if (ExportItems[i].IsChecked && GetPSTNodeFromFile(ExportItems[i].FilePath))
                {
                    // Recomputes the graph size for each file. This undoes the height cut that the
                    // previous file's header table applied.
                    App.PrintPageInfo.CaculateGraphSize(_nParaRowsNum, out _graphWidth, out _graphHeight);
                    _bIsAdjustGraphHeight = false;
                    AppendFile();
                }
            }
            _pstFileTmp.Close();
            _pstFileTmp = null;
            return _pageItems.Count != 0;
        }

        private bool GetPSTNodeFromFile(string szPath)
        {
            if (_pstFileTmp == null || string.IsNullOrEmpty(szPath))
            {
                return false;
            }
            if (!szPath.EndsWith(".PST") && !szPath.EndsWith(".pst"))
            {
                return false;
            }
            if (!_pstFileTmp.OpenFile(szPath, true))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Order matters: the header values feed every page, graph pages come first, then the
        /// original table if GraphItems[3] is checked, then the result table. A file with a null or
        /// empty result list adds no pages. PrepareData ignores the return value.
        /// </summary>
        private bool AppendFile()
        {
            List<DataElement> resultDataLst = _pstFileTmp.get_ResultDataLst();
            if (resultDataLst == null)
            {
                return false;
            }
            if (0 >= resultDataLst.Count)
            {
                return false;
            }
            // Sized to TableItemsCount. HeaderValuseFromFile writes slots 0 to 16, so the setting
            // must have at least 17 items.
            string[] headerValues = new string[App.PrintContentSetting.TableItemsCount];
            HeaderValuseFromFile(headerValues);
            GeneraterGraphPage(resultDataLst, headerValues);
            if (App.PrintContentSetting.GraphItems[3].IsChecked)
            {
                GeneraterOriginTable(resultDataLst, headerValues);
            }
            // With MergeResultData set, the trend lines go on the graph page instead.
            // GenerateResultTable still runs, but it returns at once when trend lines exist.
            if (!App.PrintContentSetting.MergeResultData)
            {
                GenerateTrendLineResultTable(headerValues);
            }
            GenerateResultTable(resultDataLst, headerValues);
            return true;
        }

        /// <summary>
        /// Six-column table of every data point, paged by row count. The first page loses
        /// _nExtandRowsNum rows to the header. For example, with MaxTableRowsNum 40, no extra rows,
        /// 5 header rows and 50 points, the first page holds 40 rows: the data starts at row 7, so
        /// 33 points fit. The remaining points go on continuation pages that have no header.
        /// </summary>
        private void GeneraterOriginTable(List<DataElement> dataEleTmp, string[] arrHeaderValues)
        {
            int rowsPerPage = App.PrintPageInfo.MaxTableRowsNum - _nExtandRowsNum;
            int totalRows = _nParaRowsNum + 2 + dataEleTmp.Count;
            int colsNum = 6;
            ReportPageItem reportPageItem = new ReportPageItem(Math.Min(rowsPerPage, totalRows), colsNum, GetLengthUnit());
            // Snapshot taken before FillParaTable. If this call is the first to shrink the graph
            // for the file, as happens when no graph page came first, the capacity is recomputed
            // with the new _nExtandRowsNum.
            bool bIsAdjustGraphHeight = _bIsAdjustGraphHeight;
            FillParaTable(arrHeaderValues, reportPageItem, colsNum);
            if (!bIsAdjustGraphHeight && _bIsAdjustGraphHeight && 0 < _nExtandRowsNum)
            {
                rowsPerPage = App.PrintPageInfo.MaxTableRowsNum - _nExtandRowsNum;
                reportPageItem.RowsPerPage = Math.Min(rowsPerPage, totalRows);
            }
            // Title cell spans all columns and uses style index 1, which is also used for the
            // other table titles.
            reportPageItem.CellItems.Add(NewDataCell(_nParaRowsNum, 0, 1, colsNum, CLanguageHelper.FromResourceDictionary("Report.Pst.OrigincDataTable"), 1));
            string[] titles = new string[6]
            {
                CLanguageHelper.FromResourceDictionary("Report.OriginTable.No"),
                CLanguageHelper.FromResourceDictionary("Report.OriginTable.Depth"),
                "Tp(us)",
                "Vp(m/s)",
                "Tpe(us)",
                "Vpe(m/s)"
            };
            FillDataTableLabel(colsNum, reportPageItem, titles);
            int rowIndex = _nParaRowsNum + 2;
            bool bPaged = false;
            for (int i = 0; i < dataEleTmp.Count; i++)
            {
                DataElement dataElement = dataEleTmp[i];
                for (int j = 0; j < colsNum; j++)
                {
                    reportPageItem.CellItems.Add(NewDataCell(rowIndex, j, 1, 1, GetCellValueForOriginTable(dataElement, i, j)));
                }
                rowIndex++;
                // When the page is full it is stored. Continuation pages carry no header, so they
                // get the full MaxTableRowsNum, and rowIndex restarts at 0.
                if (rowsPerPage <= rowIndex)
                {
                    bPaged = true;
                    _pageItems.Add(reportPageItem);
                    reportPageItem = null;
                    rowsPerPage = App.PrintPageInfo.MaxTableRowsNum;
                    reportPageItem = new ReportPageItem(Math.Min(rowsPerPage, dataEleTmp.Count - i), colsNum, GetLengthUnit());
                    rowIndex = 0;
                }
            }
            // Only a table that fit on a single page is marked as having a head.
            if (!bPaged)
            {
                reportPageItem.BHasHead = true;
            }
            reportPageItem.RequstAppendBlankLines(rowsPerPage);
            _pageItems.Add(reportPageItem);
        }

        /// <summary>
        /// Writes the column labels on the row below the title. When colSpans is given, it must be
        /// parallel to sTitle. The column index is the label's position i, not a sum of the spans.
        /// </summary>
        private void FillDataTableLabel(int nColsNum, ReportPageItem pageItem, string[] sTitle, int[] colSpans = null)
        {
            for (int i = 0; i < nColsNum; i++)
            {
                if (colSpans == null)
                {
                    pageItem.CellItems.Add(NewDataCell(_nParaRowsNum + 1, i, 1, 1, sTitle[i]));
                }
                else
                {
                    pageItem.CellItems.Add(NewDataCell(_nParaRowsNum + 1, i, 1, colSpans[i], sTitle[i]));
                }
            }
        }

        /// <summary>
        /// Same as FillDataTableLabel, but one row lower. It is used when a table sits under the
        /// graph row on a merged graph page, where the graph takes _nParaRowsNum and the title
        /// takes the row after it.
        /// </summary>
        private void FillDataTableLabel2(int nColsNum, ReportPageItem pageItem, string[] sTitle, int[] colSpans = null)
        {
            for (int i = 0; i < nColsNum; i++)
            {
                if (colSpans == null)
                {
                    pageItem.CellItems.Add(NewDataCell(_nParaRowsNum + 2, i, 1, 1, sTitle[i]));
                }
                else
                {
                    pageItem.CellItems.Add(NewDataCell(_nParaRowsNum + 2, i, 1, colSpans[i], sTitle[i]));
                }
            }
        }

        /// <summary>
        /// Maps a column to a formatted field. Column 0 is the 1-based point number, and times are
        /// shown without decimals. Any column outside 0 to 5 yields an empty string.
        /// </summary>
        private string GetCellValueForOriginTable(DataElement dataElement, int nRow, int nCol)
        {
            string result = "";
            switch (nCol)
            {
                case 0:
                    result = (nRow + 1).ToString();
                    break;
                case 1:
                    result = dataElement.Depth.ToString("0.00");
                    break;
                case 2:
                    result = dataElement.Tp.ToString("0");
                    break;
                case 3:
                    result = dataElement.Vp.ToString("0.00");
                    break;
                case 4:
                    result = dataElement.Tpe.ToString("0");
                    break;
                case 5:
                    result = dataElement.Vpe.ToString("0.00");
                    break;
            }
            return result;
        }

        /// <summary>
        /// Every cell built here holds text. Style 0 is the default, and callers pass 1 for title
        /// rows.
        /// </summary>
        private ParameterTableCellItem NewDataCell(int nRow, int nCol, int nRowSpans, int nColSpans, string strValue, int nCellStyle = 0)
        {
            ParameterTableCellItem parameterTableCellItem = new ParameterTableCellItem();
            parameterTableCellItem.RowIndex = nRow;
            parameterTableCellItem.ColumnIndex = nCol;
            parameterTableCellItem.RowSpans = nRowSpans;
            parameterTableCellItem.ColumnSpans = nColSpans;
            parameterTableCellItem.CellContent = strValue;
            parameterTableCellItem.ContentType = ParameterTableCellItem.IXREMEXCellContentType.Text;
            parameterTableCellItem.CellStyleIndex = nCellStyle;
            return parameterTableCellItem;
        }

        /// <summary>
        /// Result table built from judged points only. It is skipped when GraphItems[4] is
        /// unchecked or when trend lines exist, since GenerateTrendLineResultTable covers that
        /// case. It also returns when the list is empty.
        /// </summary>
        private void GenerateResultTable(List<DataElement> dataEleTmp, string[] arrHeaderValues)
        {
            if (!App.PrintContentSetting.GraphItems[4].IsChecked || HasTrendLine())
            {
                return;
            }
            if (dataEleTmp.Count <= 0)
            {
                return;
            }
            int rowsPerPage = App.PrintPageInfo.MaxTableRowsNum - _nExtandRowsNum;
            int totalRows = _nParaRowsNum + 2 + dataEleTmp.Count;
            int colsNum = 3;
            ReportPageItem reportPageItem = new ReportPageItem(Math.Min(rowsPerPage, totalRows), colsNum, GetLengthUnit());
            bool bIsAdjustGraphHeight = _bIsAdjustGraphHeight;
            FillParaTable(arrHeaderValues, reportPageItem, colsNum);
            if (!bIsAdjustGraphHeight && _bIsAdjustGraphHeight && 0 < _nExtandRowsNum)
            {
                rowsPerPage = App.PrintPageInfo.MaxTableRowsNum - _nExtandRowsNum;
                reportPageItem.RowsPerPage = Math.Min(rowsPerPage, totalRows);
            }
            reportPageItem.CellItems.Add(NewDataCell(_nParaRowsNum, 0, 1, colsNum, CLanguageHelper.FromResourceDictionary("Report.Pst.ResultDataTable"), 1));
            string[] titles = new string[3]
            {
                CLanguageHelper.FromResourceDictionary("Report.JudgeTable.No"),
                CLanguageHelper.FromResourceDictionary("Report.JudgeTable.DepthRange"),
                "Vp(m/s)"
            };
            FillDataTableLabel(colsNum, reportPageItem, titles);
            int rowIndex = _nParaRowsNum + 2;
            float depth = 0f;
            float prevDepth = 0f;
            float tp = 0f;
            float prevTp = 0f;
            float prevVp = 0f;
            bool bPaged = false;
            for (int i = 0; i < dataEleTmp.Count; i++)
            {
                DataElement dataElement = dataEleTmp[i];
                // Rows are written only for non-null points whose IsJudge is nonzero. Other points
                // are passed over, and they do not update the previous-point values.
                if (!(null == dataElement) && dataElement.IsJudge != 0)
                {
                    depth = dataElement.Depth;
                    tp = dataElement.Tp;
                    float vp = dataElement.Vp;
                    // The row number is the point's index in the full list, so numbers skip over
                    // unjudged points.
                    string strValue = (i + 1).ToString();
                    reportPageItem.CellItems.Add(NewDataCell(rowIndex, 0, 1, 1, strValue));
                    strValue = $"{prevDepth:N2}-{depth:N2}";
                    reportPageItem.CellItems.Add(NewDataCell(rowIndex, 1, 1, 1, strValue));
                    float velocity = prevVp;
                    // Interval velocity from the previous judged point, with depth in m and times
                    // in us. Example: going from 2.00 m at 1000 us to 4.00 m at 1500 us gives 2 *
                    // 1000000 / 500 = 4000.00 m/s. When either the depth or the time is unchanged,
                    // it shows the previous point's Vp instead, which is 0 for the first point.
                    if (!MyMath.Equal(depth - prevDepth, 0f) && !MyMath.Equal(prevTp, tp))
                    {
                        velocity = (depth - prevDepth) * 1000000f / (tp - prevTp);
                    }
                    strValue = velocity.ToString("0.00");
                    reportPageItem.CellItems.Add(NewDataCell(rowIndex, 2, 1, 1, strValue));
                    prevDepth = depth;
                    prevTp = tp;
                    prevVp = vp;
                    rowIndex++;
                    if (rowsPerPage <= rowIndex)
                    {
                        bPaged = true;
                        _pageItems.Add(reportPageItem);
                        reportPageItem = null;
                        rowsPerPage = App.PrintPageInfo.MaxTableRowsNum;
                        // The continuation page is sized from the points left in the whole list,
                        // unjudged ones included.
                        reportPageItem = new ReportPageItem(Math.Min(rowsPerPage, dataEleTmp.Count - i), colsNum, GetLengthUnit());
                        rowIndex = 0;
                    }
                }
            }
            if (!bPaged)
            {
                reportPageItem.BHasHead = true;
            }
            reportPageItem.RequstAppendBlankLines(rowsPerPage);
            _pageItems.Add(reportPageItem);
        }

        /// <summary>
        /// Result table with one row per trend line. It runs only when GraphItems[4] is checked and
        /// trend lines exist. The five fields span 1, 3, 3, 3 and 2 of the 12 columns.
        /// </summary>
        private void GenerateTrendLineResultTable(string[] arrHeaderValues)
        {
            if (!App.PrintContentSetting.GraphItems[4].IsChecked || !HasTrendLine())
            {
                return;
            }
            int rowsPerPage = App.PrintPageInfo.MaxTableRowsNum - _nExtandRowsNum;
            int trendLineCount = _pstFileTmp.TrendLines.TrendLineCount;
            int totalRows = _nParaRowsNum + 2 + trendLineCount;
            int colsNum = 12;
            ReportPageItem reportPageItem = new ReportPageItem(Math.Min(rowsPerPage, totalRows), colsNum, GetLengthUnit());
            bool bIsAdjustGraphHeight = _bIsAdjustGraphHeight;
            FillParaTable(arrHeaderValues, reportPageItem, colsNum);
            if (!bIsAdjustGraphHeight && _bIsAdjustGraphHeight && 0 < _nExtandRowsNum)
            {
                rowsPerPage = App.PrintPageInfo.MaxTableRowsNum - _nExtandRowsNum;
                reportPageItem.RowsPerPage = Math.Min(rowsPerPage, totalRows);
            }
            reportPageItem.CellItems.Add(NewDataCell(_nParaRowsNum, 0, 1, colsNum, CLanguageHelper.FromResourceDictionary("Report.Pst.ResultDataTable"), 1));
            string[] titles = new string[5];
            FillTrendLineTableTitle(titles);
            int[] colSpans = new int[5]
            {
                1,
                3,
                3,
                3,
                2
            };
            FillDataTableLabel(5, reportPageItem, titles, colSpans);
            int rowIndex = _nParaRowsNum + 2;
            int segmentNo = 1;
            AnalyzedTrendLine trendLines = _pstFileTmp.TrendLines;
            bool bPaged = false;
            for (int i = 0; i < trendLines.TrendLineCount; i++)
            {
                string strValue = (i + 1).ToString();
                reportPageItem.CellItems.Add(NewDataCell(rowIndex, 0, 1, colSpans[0], strValue));
                int lineType = (int)trendLines[i].LineType;
                // The type text comes from TrendTypeStr by line type. Lines of type 1 also get a
                // running segment number, so the second such line ends in "2".
                strValue = ParallelSeismicFile.TrendTypeStr[lineType];
                if (lineType == 1)
                {
                    strValue += $"{segmentNo++}";
                }
                reportPageItem.CellItems.Add(NewDataCell(rowIndex, 1, 1, colSpans[1], strValue));
                strValue = $"{trendLines[i].StartDepth:N2}-{trendLines[i].EndDepth:N2}";
                reportPageItem.CellItems.Add(NewDataCell(rowIndex, 2, 1, colSpans[2], strValue));
                strValue = $"{trendLines[i].mdStartDepth:N2}-{trendLines[i].mdEndDepth:N2}";
                reportPageItem.CellItems.Add(NewDataCell(rowIndex, 3, 1, colSpans[3], strValue));
                strValue = trendLines[i].LineSlope.ToString("0.00");
                reportPageItem.CellItems.Add(NewDataCell(rowIndex, 4, 1, colSpans[4], strValue));
                rowIndex++;
                if (rowsPerPage <= rowIndex)
                {
                    bPaged = true;
                    _pageItems.Add(reportPageItem);
                    reportPageItem = null;
                    reportPageItem = new ReportPageItem(Math.Min(rowsPerPage, trendLines.TrendLineCount - i), colsNum, GetLengthUnit());
                    rowIndex = 0;
                }
            }
            reportPageItem.RequstAppendBlankLines(rowsPerPage);
            if (!bPaged)
            {
                reportPageItem.BHasHead = true;
            }
            _pageItems.Add(reportPageItem);
        }

        private void FillTrendLineTableTitle(string[] sTitle)
        {
            sTitle[0] = CLanguageHelper.FromResourceDictionary("Report.ResultTable.No");
            sTitle[1] = CLanguageHelper.FromResourceDictionary("Report.ResultTable.Property");
            sTitle[2] = CLanguageHelper.FromResourceDictionary("Report.ResultTable.ActualDepthRange");
            sTitle[3] = CLanguageHelper.FromResourceDictionary("Report.ResultTable.CorrectedDepthRange");
            sTitle[4] = "Vpe(m/s)";
        }

        /// <summary>
        /// A null trend line object and one with a count of zero are both treated as having no
        /// trend lines.
        /// </summary>
        private bool HasTrendLine()
        {
            if (_pstFileTmp.TrendLines == null)
            {
                return false;
            }
            if (0 >= _pstFileTmp.TrendLines.TrendLineCount)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Word output is measured in points and other carriers in pixels, based on the carrier
        /// type that the base PrepareData records.
        /// </summary>
        private ReportPageItem.eLengthUnit GetLengthUnit()
        {
            if (_reportCarrierType == ReportCarrierTypes.ExportToWord)
            {
                return ReportPageItem.eLengthUnit.Point;
            }
            return ReportPageItem.eLengthUnit.Pixel;
        }

        /// <summary>
        /// With MergeGraph set, a single page of type 3 holds all the checked graphs side by side.
        /// Otherwise, each checked graph from 0 to 2 gets its own page.
        /// </summary>
        private void GeneraterGraphPage(List<DataElement> dataEleTmp, string[] arrHeaderValues)
        {
            if (App.PrintContentSetting.MergeGraph)
            {
                NewGraphPageItem(dataEleTmp, arrHeaderValues, 3);
                return;
            }
            for (int i = 0; i < 3; i++)
            {
                if (App.PrintContentSetting.GraphItems[i].IsChecked)
                {
                    NewGraphPageItem(dataEleTmp, arrHeaderValues, i);
                }
            }
        }

        /// <summary>
        /// Graph types 0 to 3 are valid. The page has the header rows plus one graph row. When
        /// result data is merged and trend lines exist, it also has a title row, a label row and
        /// one row per line: 5 header rows and 4 lines give 5 + 1 + 6 = 12 rows.
        /// </summary>
        private void NewGraphPageItem(List<DataElement> dataEleTmp, string[] arrHeaderValues, int nGraphType)
        {
            if (0 > nGraphType || 4 <= nGraphType)
            {
                return;
            }
            int rowsNum = _nParaRowsNum + 1;
            int colsNum = 12;
            int iResultDataLines = 0;
            if (App.PrintContentSetting.MergeResultData && App.PrintContentSetting.GraphItems[4].IsChecked)
            {
                iResultDataLines = ((!HasTrendLine()) ? iResultDataLines : (2 + _pstFileTmp.TrendLines.TrendLineCount));
                rowsNum = _nParaRowsNum + 1 + iResultDataLines;
            }
            ReportPageItem reportPageItem = new ReportPageItem(rowsNum, colsNum, GetLengthUnit());
            reportPageItem.IResultDataLines = iResultDataLines;
            // The result row count goes into the header's extra rows, so the graph is shrunk to
            // make room for the merged table. The graph is drawn after this call, so it uses the
            // reduced height.
            FillParaTable(arrHeaderValues, reportPageItem, colsNum, iResultDataLines);
            string imagePath = DrawGraph(dataEleTmp, nGraphType);
            reportPageItem.SetRowHeight(_nParaRowsNum, _graphHeight);
            reportPageItem.CellItems.Add(new ParameterTableCellItem
            {
                RowIndex = _nParaRowsNum,
                ColumnIndex = 0,
                ColumnSpans = colsNum,
                CellContent = imagePath,
                ContentType = ParameterTableCellItem.IXREMEXCellContentType.Image
            });
            if (App.PrintContentSetting.MergeResultData && App.PrintContentSetting.GraphItems[4].IsChecked)
            {
                FillResultDataTable(dataEleTmp, reportPageItem);
            }
            // Resetting this after the graph page means tables later on the same file get the full
            // first-page capacity. Their own FillParaTable calls cannot set it again, because the
            // height has already been adjusted.
            _nExtandRowsNum = 0;
            // FillResultDataTable may already have added this page when the merged table
            // overflowed, so the page is added only if it is not in the list yet.
            if (!_pageItems.Contains(reportPageItem))
            {
                _pageItems.Add(reportPageItem);
            }
        }

        private string DrawGraph(List<DataElement> dataEleTmp, int nGraphType)
        {
            // A merged graph splits the width among the checked graphs, with at least one.
            // Example: 554 px split among 3 graphs gives cells 184 px wide, since the quotient is
            // truncated.
            int graphCount = ((3 == nGraphType) ? App.PrintContentSetting.GetGraphCount() : 1);
            graphCount = ((graphCount == 0) ? 1 : graphCount);
            int graphcellW = (int)((double)_graphWidth * 1.0 / (double)graphCount);
            CDrawParameter cDrawParameter = new CDrawParameter();
            // Draw parameters are packed from the last data index and the total count. Each draw
            // helper then resets the end depth for its own graph.
            _pstFileTmp.PacketDrawParameter(dataEleTmp.Count - 1, dataEleTmp.Count, ref cDrawParameter);
            string path = NewGraphPath(_pstFileTmp.ProParameter.BoltNumber, nGraphType);
            WriteableBitmap[] bitmaps = new WriteableBitmap[3];
            if (nGraphType == 0 || 3 == nGraphType)
            {
                bitmaps[0] = DrawTrainWaveGraph(cDrawParameter, dataEleTmp, graphcellW);
            }
            if (nGraphType == 1 || 3 == nGraphType)
            {
                bitmaps[1] = DrawVelocityHistogram(cDrawParameter, graphcellW);
            }
            if (nGraphType == 2 || 3 == nGraphType)
            {
                bitmaps[2] = DrawDeepTimeGraph(cDrawParameter, graphcellW);
            }
            // Type 3 joins the bitmaps into one image. Any other type saves only its own bitmap as
            // a JPG at the path.
            if (3 <= nGraphType)
            {
                MergeAllGraph(bitmaps, 3, path);
            }
            else
            {
                DrawImageTool.GenerateImage(bitmaps[nGraphType], path, ImageFormat.JPG);
            }
            for (int i = 0; i < 3; i++)
            {
                bitmaps[i] = null;
            }
            bitmaps = null;
            return path;
        }

        /// <summary>
        /// Lays out the checked header items as text cells in rows that are nColsNum columns wide.
        /// Each item spans HeaderTableColumnSpan(i) * nColsNum / 3 columns. Each row's height grows
        /// to fit its tallest cell, and the extra lines are summed into extantRows. For example, a
        /// 12-column page gives spanUnit 4, so three items with a span of 1 fill a row.
        /// </summary>
        private void FillParaTable(string[] arrHeaderValues, ReportPageItem pageItem, int nColsNum, int iResultDataLines = 0)
        {
            int spanUnit = nColsNum / 3;
            int row = 0;
            int col = 0;
            int usedCols = 0;
            int extantRows = iResultDataLines;
            int maxLines = 1;
            for (int i = 0; i < App.PrintContentSetting.TableItemsCount; i++)
            {
                // Item 11 is never shown alone, because GetCellText joins its value into item 10.
                // Unchecked items take no space.
                if (11 == i || !App.PrintContentSetting.TableItems[i].IsChecked)
                {
                    continue;
                }
                // Item 16 always starts a new row unless it is already first in its row. A row
                // also ends once its spans fill the width.
                if ((16 == i && col != 0) || usedCols >= nColsNum)
                {
                    col = 0;
                    usedCols = 0;
                    pageItem.AdjustRowHeight(row, maxLines);
                    extantRows += maxLines - 1;
                    maxLines = 1;
                    row++;
                }
                int colSpan = App.PrintContentSetting.HeaderTableColumnSpan(i) * spanUnit;
                double cellWidth = pageItem.GetColumnWidth(col, colSpan);
                // Subtracts a margin from the available width. For Word, the width is in points,
                // so it is converted to pixels to match the font size used for measuring.
                cellWidth = ((_reportCarrierType != ReportCarrierTypes.ExportToWord) ? (cellWidth - 2.65) : PrintPageInfo.PointsToPixels(cellWidth - 2.0));
                string cellText = GetCellText(arrHeaderValues, i);
                float pixels = (float)PrintPageInfo.PointsToPixels(App.PrintPageInfo.NormalFontSize);
                int lineCount = ShareElement.MeasureLineCount(cellText, pixels, App.PrintPageInfo.NormalFontName, cellWidth);
                if (maxLines < lineCount)
                {
                    maxLines = lineCount;
                }
                // The measured line count is passed as the cell's row span. col counts cells
                // within the row, while usedCols counts the columns they cover.
                pageItem.CellItems.Add(NewDataCell(row, col, lineCount, colSpan, cellText));
                usedCols += colSpan;
                col++;
            }
            // The last header row is counted here, since the loop only counts a row when it moves
            // on to the next one.
            if (usedCols > 0)
            {
                pageItem.AdjustRowHeight(row, maxLines);
                extantRows += maxLines - 1;
            }
            AdjustParaTableRowsNum(extantRows);
        }

        /// <summary>
        /// Places the trend line table under the graph row on the same page. The title goes at
        /// _nParaRowsNum + 1, the labels one row lower, and the data from _nParaRowsNum + 3.
        /// Capacity uses this file's _nExtandRowsNum, which NewGraphPageItem resets only after this
        /// call.
        /// </summary>
        private void FillResultDataTable(List<DataElement> dataEleTmp, ReportPageItem pageItem)
        {
            if (!HasTrendLine())
            {
                return;
            }
            int rowsPerPage = App.PrintPageInfo.MaxTableRowsNum - _nExtandRowsNum;
            _ = _pstFileTmp.TrendLines.TrendLineCount;
            int colsNum = 12;
            _ = _bIsAdjustGraphHeight;
            pageItem.CellItems.Add(NewDataCell(_nParaRowsNum + 1, 0, 1, colsNum, CLanguageHelper.FromResourceDictionary("Report.Pst.ResultDataTable"), 1));
            string[] titles = new string[5];
            FillTrendLineTableTitle(titles);
            int[] colSpans = new int[5]
            {
                1,
                3,
                3,
                3,
                2
            };
            FillDataTableLabel2(5, pageItem, titles, colSpans);
            int rowIndex = _nParaRowsNum + 3;
            int segmentNo = 1;
            AnalyzedTrendLine trendLines = _pstFileTmp.TrendLines;
            bool bPaged = false;
            for (int i = 0; i < trendLines.TrendLineCount; i++)
            {
                string strValue = (i + 1).ToString();
                pageItem.CellItems.Add(NewDataCell(rowIndex, 0, 1, colSpans[0], strValue));
                int lineType = (int)trendLines[i].LineType;
                strValue = ParallelSeismicFile.TrendTypeStr[lineType];
                if (lineType == 1)
                {
                    strValue += $"{segmentNo++}";
                }
                pageItem.CellItems.Add(NewDataCell(rowIndex, 1, 1, colSpans[1], strValue));
                strValue = $"{trendLines[i].StartDepth:N2}-{trendLines[i].EndDepth:N2}";
                pageItem.CellItems.Add(NewDataCell(rowIndex, 2, 1, colSpans[2], strValue));
                strValue = $"{trendLines[i].mdStartDepth:N2}-{trendLines[i].mdEndDepth:N2}";
                pageItem.CellItems.Add(NewDataCell(rowIndex, 3, 1, colSpans[3], strValue));
                strValue = trendLines[i].LineSlope.ToString("0.00");
                pageItem.CellItems.Add(NewDataCell(rowIndex, 4, 1, colSpans[4], strValue));
                rowIndex++;
                if (rowsPerPage <= rowIndex)
                {
                    // A page that overflows is added here, and the last continuation page is added
                    // after the loop; the caller then skips the graph page already added.
                    bPaged = true;
                    _pageItems.Add(pageItem);
                    pageItem = null;
                    pageItem = new ReportPageItem(Math.Min(rowsPerPage, trendLines.TrendLineCount - i), colsNum, GetLengthUnit());
                    rowIndex = 0;
                }
            }
            // Without overflow, the table stays on the caller's page, and the caller adds that
            // page. After an overflow, the last continuation page is added here only if it holds
            // at least one row.
            if (bPaged && 0 < rowIndex)
            {
                _pageItems.Add(pageItem);
            }
        }

        private void AdjustParaTableRowsNum(int nExtantRowsNum)
        {
            if (!_bIsAdjustGraphHeight)
            {
                if (0 < nExtantRowsNum)
                {
                    _nExtandRowsNum = nExtantRowsNum;
                    _graphHeight -= (int)Math.Ceiling((double)nExtantRowsNum * PrintPageInfo.PointsToPixels(App.PrintPageInfo.LineHeight));
                }
                _bIsAdjustGraphHeight = true;
            }
        }

        /// <summary>
        /// When items 10 and 11 are both checked, item 10's cell shows one label followed by
        /// "value10/value11". Otherwise the cell shows the item name, with carriage returns turned
        /// into spaces, then ": " and the value. In both cases, the unit of item k is appended.
        /// </summary>
        private string GetCellText(string[] arrHeaderValues, int k)
        {
            string text = "";
            if (k == 10 && App.PrintContentSetting.TableItems[k + 1].IsChecked)
            {
                text = CLanguageHelper.FromResourceDictionary("Report.Single.MeasuredCorrectedDepth");
                text = text + arrHeaderValues[k] + "/" + arrHeaderValues[k + 1];
            }
            else
            {
                text = App.PrintContentSetting.TableItems[k].Name + ": ";
                text = text.Replace('\r', ' ');
                text += arrHeaderValues[k];
            }
            return text + App.PrintContentSetting.GetHeaderTableColumnUnit(k);
        }

        /// <summary>
        /// Fills slots 0 to 16 with project and experiment values. Slot 5 is always empty. Several
        /// slots are looked up by index in App lists, so each index must be in range.
        /// </summary>
        private void HeaderValuseFromFile(string[] arrHeaderValues)
        {
            ProjectParamerter proParameter = _pstFileTmp.ProParameter;
            arrHeaderValues[0] = proParameter.ProName;
            arrHeaderValues[1] = proParameter.TestDate;
            arrHeaderValues[2] = proParameter.TestUnits;
            arrHeaderValues[3] = proParameter.TestPerson;
            arrHeaderValues[4] = proParameter.BoltNumber;
            arrHeaderValues[5] = "";
            arrHeaderValues[6] = App.InstrumentModels[App.PSTConfig.InstrumentIndex];
            arrHeaderValues[7] = App.PileShapeLst[_pstFileTmp.ExperimentPara.PileShape];
            // Pile shape 0 shows a diameter. Any other shape shows length*width, for example
            // "1.2*0.8".
            if (_pstFileTmp.ExperimentPara.PileShape == 0)
            {
                arrHeaderValues[8] = _pstFileTmp.ExperimentPara.Diameter.ToString("");
            }
            else
            {
                arrHeaderValues[8] = _pstFileTmp.ExperimentPara.Length.ToString("") + "*";
                arrHeaderValues[8] += _pstFileTmp.ExperimentPara.Width.ToString("");
            }
            int concreteIndex = ShareElement.ConcreteGradeToIndex(_pstFileTmp.ExperimentPara.ConcreteGrade);
            arrHeaderValues[9] = App.ConcreteLst[concreteIndex];
            arrHeaderValues[10] = _pstFileTmp.ExperimentPara.PrePL.ToString("0.00");
            arrHeaderValues[11] = _pstFileTmp.ExperimentPara.ModifyPL.ToString("0.00");
            arrHeaderValues[12] = _pstFileTmp.ExperimentPara.Velocity.ToString("0.00");
            arrHeaderValues[13] = App.IntegrityLst[_pstFileTmp.ExperimentPara.IntegrityI];
            arrHeaderValues[14] = _pstFileTmp.ExperimentPara.BLVelocity.ToString("0.00");
            arrHeaderValues[15] = _pstFileTmp.ProParameter.Remark;
            arrHeaderValues[16] = _pstFileTmp.ExperimentPara.Description;
        }

        /// <summary>
        /// Returns null when its graph is unchecked. Otherwise it draws from JudgeLst, with the end
        /// depth set from its last index, at the file's graph height and 96 dpi.
        /// </summary>
        private WriteableBitmap DrawDeepTimeGraph(CDrawParameter drawPara, int _graphcellW)
        {
            if (!App.PrintContentSetting.GraphItems[2].IsChecked)
            {
                return null;
            }
            drawPara.ResetEndDepth(_pstFileTmp.JudgeLst.Count - 1, _pstFileTmp.FullDataCount());
            return DrawImageTool.DrawDeepTimeGraph(_pstFileTmp.JudgeLst, _pstFileTmp.TrendLines, _pstFileTmp.ShiftLayers, drawPara, _graphcellW, _graphHeight, true, 96, 96);
        }

        /// <summary>
        /// Like DrawDeepTimeGraph, but the end depth is set from JudgeLst.Count rather than Count -
        /// 1.
        /// </summary>
        private WriteableBitmap DrawVelocityHistogram(CDrawParameter drawPara, int _graphcellW)
        {
            if (!App.PrintContentSetting.GraphItems[1].IsChecked)
            {
                return null;
            }
            drawPara.ResetEndDepth(_pstFileTmp.JudgeLst.Count, _pstFileTmp.FullDataCount());
            return DrawImageTool.DrawVelocityHistogram(_pstFileTmp.JudgeLst, _pstFileTmp.TrendLines, _pstFileTmp.ShiftLayers, drawPara, _graphcellW, _graphHeight, true, 96, 96);
        }

        /// <summary>
        /// Draws from the data list passed in, not from JudgeLst. It returns null when its graph is
        /// unchecked.
        /// </summary>
        private WriteableBitmap DrawTrainWaveGraph(CDrawParameter drawPara, List<DataElement> dataEleTmp, int _graphcellW)
        {
            if (!App.PrintContentSetting.GraphItems[0].IsChecked)
            {
                return null;
            }
            drawPara.ResetEndDepth(dataEleTmp.Count - 1, dataEleTmp.Count);
            return DrawImageTool.DrawTrainWaveGraph(dataEleTmp, _pstFileTmp.TrendLines, _pstFileTmp.ShiftLayers, drawPara, _graphcellW, _graphHeight, true, 96, 96);
        }

        /// <summary>
        /// Builds a path like "{ImageTempDirectory}\{n}_{pile}_{Name}.jpg", where n is taken from
        /// _graphNo and then incremented, giving for example dir\0_B1_TrainWave.jpg. An invalid
        /// type returns an empty string without using a number.
        /// </summary>
        private string NewGraphPath(string strPileNo, int nGraphType)
        {
            if (0 > nGraphType || 4 <= nGraphType)
            {
                return "";
            }
            string[] graphNames = new string[4]
            {
                "TrainWave",
                "VelocityHistogram",
                "DeepTimeGraph",
                "MergeGraph"
            };
            string[] parts = new string[5]
            {
                ReportBuilder.ImageTempDirectory,
                "\\",
                null,
                null,
                null
            };
            int graphNo = _graphNo;
            _graphNo = graphNo + 1;
            parts[2] = graphNo.ToString();
            parts[3] = "_";
            parts[4] = strPileNo;
            return string.Concat(string.Concat(parts), "_", graphNames[nGraphType], ".jpg");
        }

        /// <summary>
        /// Pastes the non-null bitmaps left to right at y 0. The canvas width is the sum of their
        /// widths, and its height is the larger of _graphHeight and the tallest bitmap.
        /// </summary>
        private void MergeAllGraph(WriteableBitmap[] arrWriteableBitmaps, int nArrLen, string strImagePath)
        {
            int totalWidth = 0;
            int graphHeight = _graphHeight;
            for (int i = 0; i < nArrLen; i++)
            {
                if (arrWriteableBitmaps[i] != null)
                {
                    totalWidth += arrWriteableBitmaps[i].PixelWidth;
                    if (graphHeight < arrWriteableBitmaps[i].PixelHeight)
                    {
                        graphHeight = arrWriteableBitmaps[i].PixelHeight;
                    }
                }
            }
            WriteableBitmap writeableBitmap = DrawImageTool.CreateWriteableBitmap(totalWidth, graphHeight, 96, 96);
            int offsetX = 0;
            int ipixelY = 0;
            for (int j = 0; j < 3; j++)
            {
                if (arrWriteableBitmaps[j] != null)
                {
                    DrawImageTool.PasteToBitmap(arrWriteableBitmaps[j], writeableBitmap, offsetX, ipixelY);
                    offsetX += arrWriteableBitmaps[j].PixelWidth;
                }
            }
            DrawImageTool.GenerateImage(writeableBitmap, strImagePath, ImageFormat.JPG);
        }

        /// <summary>
        /// Releases the base class first, then this class's page list.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Dispose(Disposing: true);
        }

        /// <summary>
        /// The list is released only on an explicit Dispose and only once. isDisposed is set in
        /// every case, so any later call does nothing.
        /// </summary>
        protected void Dispose(bool Disposing)
        {
            if (!isDisposed && Disposing && _pageItems != null)
            {
                for (int i = 0; i < _pageItems.Count; i++)
                {
                    _pageItems[i] = null;
                }
                _pageItems.Clear();
                _pageItems = null;
            }
            isDisposed = true;
        }
    }
}
