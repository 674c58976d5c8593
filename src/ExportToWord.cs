/*
 * Builds Word reports with Aspose.Words. DoExportCountInfo checks the target name, then creates a
 * document and builder. It applies page setup, page metrics and styles from App.PrintPageInfo and
 * App.PrintContentSetting, writes a title and a summary table with one row per sCountInfo, saves
 * the file and shell-opens it. The protected helpers share the doc, builder, table style and
 * graph-size fields, so the document and style must be created, and SetPageInfo called, before
 * tables sized from _fGraphWidth are drawn. Tables follow the builder sequence StartTable,
 * InsertCell, EndRow, EndTable, with SetCellFormat, SetRowFormat and SetTableFormat fixing
 * borders, widths and heights. Other helpers write headers, footers and page numbers or walk the
 * rendered page layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using Aspose;
using Aspose.Words;
using Aspose.Words.Tables;
using System.Windows;
using Aspose.Words.Drawing;
using System.Drawing.Printing;
using System.Printing;
using System.Windows.Controls;
using System.Drawing.Imaging;
using Aspose.Words.Layout;



namespace SOLVEZA
{
    public class ExportToWord
    {
        #region Private field
        int _pagenum;
        int _extRowCount;

        /// <summary>
        /// Document being built; DoExportCountInfo sets it to null after saving, so helpers that
        /// use it must run between creation and save.
        /// </summary>
        protected Aspose.Words.Document doc;

        /// <summary>
        /// Cursor-based writer over doc; every table and header helper writes at its current
        /// position, so the order of calls decides where content lands.
        /// </summary>
        protected Aspose.Words.DocumentBuilder builder;

        /// <summary>
        /// Filled by InitializedStyle for the current document and applied by SetTableFormat, so
        /// InitializedStyle must run after the document is created and before any table is
        /// formatted.
        /// </summary>
        protected Aspose.Words.Style _tableStyle;

        /// <summary>
        /// Created only by CreateDocument; GetPageIndex uses it with _layoutEnumerator to map the
        /// builder's paragraph to a rendered page.
        /// </summary>
        protected Aspose.Words.Layout.LayoutCollector _layoutCollector;

        protected Aspose.Words.Layout.LayoutEnumerator _layoutEnumerator;

        /// <summary>
        /// Width available for graphs and tables. SetPageInfo overwrites it from App.PrintPageInfo,
        /// and DoCountInfo splits it among the checked summary columns.
        /// </summary>
        float _fGraphWidth = 210.0f;

        /// <summary>
        /// Image height used by InsertImage; SetPageInfo also overwrites it.
        /// </summary>
        float _fGraphHeight = 297.0f;

        /// <summary>
        /// Minimum row height for summary rows and for rows added by AppendOneRow; SetPageInfo
        /// loads it from App.PrintPageInfo.LineHeight.
        /// </summary>
        protected float _docLineHeight = 15.0f;

        /// <summary>
        /// Table row count passed to CaculateGraphSizePoints, which derives the graph size from it.
        /// </summary>
        int _htablerowcount = 4;

        bool _isResetGraphHeight = true;

        /// <summary>
        /// Ten temporary bitmap paths, img_1.bmp to img_10.bmp, filled by the constructor.
        /// </summary>
        string[] tmpfilePathArr = new string[10];
        #endregion

        #region Protected field
        /// <summary>
        /// Path of the pile picture bitmap in the Temp folder, set by the constructor.
        /// </summary>
        protected string szPilePicPath = "";
        #endregion

        #region Constructor and Destructor
        /// <summary>
        /// The base is the process's current directory. The Temp folder is created if absent, so
        /// later writes to these paths have a directory to go into.
        /// </summary>
        public ExportToWord()
        {
            string exePath = System.Environment.CurrentDirectory + "\\Temp";
            szPilePicPath = exePath + "\\myAnlePilePic.bmp";
            if (!Directory.Exists(exePath))
                Directory.CreateDirectory(exePath);

            for (int ii = 0; ii < 10; ++ii)
            {
                string secPath = string.Format("\\img_{0}.bmp", ii + 1);
                tmpfilePathArr[ii] = exePath + secPath;
            }
        }
        #endregion

        #region public function
        /// <summary>
        /// Writes the summary table to a Word file and opens it. A name that fails
        /// CheckExtNameVaild returns silently with no file written. SetPageInfo must run before
        /// DoCountInfo because the column widths are fractions of _fGraphWidth.
        /// </summary>
        public void DoExportCountInfo(string fileName, List<sCountInfo> InfoLst)
        {
            if (!CheckExtNameVaild(fileName))
                return;

            doc = new Aspose.Words.Document();
            builder = new Aspose.Words.DocumentBuilder(doc);
            this.SetPageSetup(builder);
            SetPageInfo();

            InitializedStyle();
            builder.Font.Size = 11;
            builder.Font.Name = CLanguageHelper.FromResourceDictionary("Report.Font");
            builder.Font.Bold = false;
            // Saves the 11-point regular font so that PopFont below restores it after the 14-point
            // bold title.
            builder.PushFont();

            builder.Font.Size = 14;
            builder.Font.Name = CLanguageHelper.FromResourceDictionary("Report.Font");
            builder.Font.Bold = true;
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            builder.Writeln(CLanguageHelper.FromResourceDictionary("Report.Summary.Table"));
            builder.PopFont();

            // Clears the centred title alignment so the project line and the table start
            // left-aligned.
            builder.ParagraphFormat.ClearFormatting();
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Left;
            builder.Writeln(CLanguageHelper.FromResourceDictionary("Parameter.ProjectName") + ":" + App.PST_Project.ProName);

            DoCountInfo(InfoLst);

            // The builder and document are dropped after saving; the file is opened only if it
            // exists on disk.
            doc.Save(fileName, SaveFormat.Doc);
            builder = null;
            doc = null;
            if (File.Exists(fileName))
                OpenCurWord(fileName);
        }
        #endregion

        #region private function
        /// <summary>
        /// Emits a header row of titles and then one row per entry. Unchecked columns are skipped
        /// in both, which keeps headers and values aligned. Column order and widths come from
        /// AdjustInfoItemChecked, which maps setting items to table columns.
        /// </summary>
        void DoCountInfo(List<sCountInfo> InfoLst)
        {
            //每列是否列出
            bool[] isCheckeds = new bool[12];
            //每列的比例
            double[] wraidos = new double[12];
            AdjustInfoItemChecked(isCheckeds, wraidos);

            //信息
            string[] szTitle = new string[12];
            FillSummaryTableTitle(szTitle);

            // One buffer is reused for every data row. GenerateRowString overwrites slots 1 to 11
            // each time, and slot 0 gets the 1-based serial number.
            string[] szRow = new string[] { "", "", "", "", "", "", "", "", "", "", "", "" };

            //每页列数
            int nColumns = App.PrintContentSetting.CalculateCountInfoColumns();
            double fColW = (int)(_fGraphWidth * 1.0 / (double)nColumns + 0.5);
            builder.StartTable();

            //填充数据
            int mm = 0;
            // Runs Count+1 times: pass 0 writes the titles and pass ii writes InfoLst[ii-1]. An
            // empty list yields a header-only table.
            for (int ii = 0; ii < InfoLst.Count + 1 ; ++ii)
            {

                if (ii > 0)
                {
                    szRow[0] = ii.ToString();
                    GenerateRowString(InfoLst[ii-1], szRow);
                }
                for (int jj = 0; jj < 12; ++jj)
                {
                    if (!isCheckeds[jj])
                        continue;

                    // Each width is a share of the printable graph width. With every column
                    // checked, column 0 gets 1/36 of that width.
                    fColW = _fGraphWidth * wraidos[jj];
                    Cell cell = builder.InsertCell();
                    SetCellFormat(cell, fColW);

                    if (ii == 0)
                        builder.Write(szTitle[jj]);
                    else
                        builder.Write(szRow[jj]);
                }

                // Rows use AtLeast height, so long text makes a row taller than _docLineHeight
                // instead of being cut off.
                SetRowFormat(builder.EndRow(), _docLineHeight);
            }

            // Fixed column widths keep the computed preferred widths rather than letting Word
            // refit them.
            SetTableFormat(builder.EndTable(), false);
        }

        /// <summary>
        /// Fills titles in table-column order. The title of column 4 depends on setting item 3, the
        /// same flag that makes GenerateRowString write one or two depth values.
        /// </summary>
        private static void FillSummaryTableTitle(string[] szTitle)
        {
            szTitle[0] = CLanguageHelper.FromResourceDictionary("Report.Summary.No");
            szTitle[1] = CLanguageHelper.FromResourceDictionary("Report.Summary.PileNo");
            szTitle[2] = CLanguageHelper.FromResourceDictionary("Report.Summary.TestDate");
            szTitle[3] = CLanguageHelper.FromResourceDictionary("Report.Summary.ConstructioDate");
            if (App.PrintContentSetting.CountInfoItems[3].IsChecked)
                szTitle[4] = CLanguageHelper.FromResourceDictionary("Report.Summary.TestDepth");
            else
                szTitle[4] = CLanguageHelper.FromResourceDictionary("Report.Summary.ActualTestDepth");
            szTitle[5] = CLanguageHelper.FromResourceDictionary("Report.Summary.PileDiameter");
            szTitle[6] = CLanguageHelper.FromResourceDictionary("Report.Summary.ConcreteGrade");
            szTitle[7] = CLanguageHelper.FromResourceDictionary("Report.Summary.PileVelocity");
            szTitle[8] = CLanguageHelper.FromResourceDictionary("Report.Summary.BearingLayerVelocity");
            szTitle[9] = CLanguageHelper.FromResourceDictionary("Report.Summary.PileIntegrity");
            szTitle[10] = CLanguageHelper.FromResourceDictionary("Report.Summary.PileType");
            szTitle[11] = CLanguageHelper.FromResourceDictionary("Report.Summary.Remark");
        }

        /// <summary>
        /// Fills slots 1 to 11 from one entry; the caller sets slot 0. Both date strings must be at
        /// least 10 characters long, because Substring(0, 10) throws otherwise; only their first 10
        /// characters are kept.
        /// </summary>
        private void GenerateRowString(sCountInfo aInfo, string[] szValues)
        {
            if (szValues == null)
                return;

            szValues[1] = aInfo.BoltNumber;
            szValues[2] = aInfo.TestDate.Substring(0, 10);
            szValues[3] = aInfo.ContructDate.Substring(0, 10);
            // With setting item 3 checked, PileLength 12.5 and ModifyPL 12.3 give "12.50/12.30";
            // otherwise the cell shows only "12.50".
            if (App.PrintContentSetting.CountInfoItems[3].IsChecked)
                szValues[4] = string.Format("{0:F2}/{1:F2}", aInfo.PileLength, aInfo.ModifyPL);
            else
                szValues[4] = aInfo.PileLength.ToString("0.00");
            // Shape 0 prints one diameter. Any other shape prints Length*Width, so 800 and 600
            // give "800*600".
            if (aInfo.PileShapeI == 0)
            {
                szValues[5] = aInfo.Diameter.ToString();
            }
            else
            {
                szValues[5] = aInfo.Length.ToString() + "*" + aInfo.Width.ToString();
            }
            szValues[6] = aInfo.Concrete.ToString();
            szValues[7] = aInfo.Velocity.ToString("0.00");
            szValues[8] = aInfo.BLVelocity.ToString("0.00");
            // A null description becomes an empty cell; Remark is written as-is.
            szValues[9] = aInfo.Description == null ? "" : aInfo.Description;
            // LevelI is used directly as an index into App.IntegrityLst, so it must be within that
            // list's range.
            szValues[10] = App.IntegrityLst[aInfo.LevelI];
            szValues[11] = aInfo.Remark;
        }

        /// <summary>
        /// Reads which columns to show from PrintContentSetting and turns fixed weights into
        /// fractions of the width. Table columns don't follow setting item order: for example,
        /// table column 2 comes from item 8 and column 4 from item 2.
        /// </summary>
        private void AdjustInfoItemChecked(bool[] isCheckeds, double[] wraidos)
        {
            isCheckeds[0] = App.PrintContentSetting.CountInfoItems[0].IsChecked;
            isCheckeds[1] = App.PrintContentSetting.CountInfoItems[1].IsChecked;
            isCheckeds[2] = App.PrintContentSetting.CountInfoItems[8].IsChecked;
            isCheckeds[3] = App.PrintContentSetting.CountInfoItems[9].IsChecked;
            isCheckeds[4] = App.PrintContentSetting.CountInfoItems[2].IsChecked;
            isCheckeds[5] = App.PrintContentSetting.CountInfoItems[4].IsChecked;
            isCheckeds[6] = App.PrintContentSetting.CountInfoItems[11].IsChecked;
            isCheckeds[7] = App.PrintContentSetting.CountInfoItems[5].IsChecked;
            isCheckeds[8] = App.PrintContentSetting.CountInfoItems[10].IsChecked;
            isCheckeds[9] = App.PrintContentSetting.CountInfoItems[6].IsChecked;
            isCheckeds[10] = App.PrintContentSetting.CountInfoItems[7].IsChecked;
            isCheckeds[11] = App.PrintContentSetting.CountInfoItems[12].IsChecked;
            double ttotal = 0.0;
            // Weights: columns 0 and 10 get 1, columns 2, 3, 9 and 11 get 4, and the rest get 3.
            // Unchecked columns get 0 and add nothing to the total.
            for (int ii = 0; ii < 12; ++ii)
            {
                if (isCheckeds[ii])
                {
                    if (ii == 0 || ii == 10)
                        wraidos[ii] = 1.0;
                    else if (ii == 2 || ii == 3)
                        wraidos[ii] = 4.0;
                    else if (ii == 9 || ii == 11)
                        wraidos[ii] = 4.0;
                    else
                        wraidos[ii] = 3.0;
                }
                else
                    wraidos[ii] = 0.0;
                ttotal += wraidos[ii];
            }
            // Normalises the weights so the checked fractions sum to 1. With only columns 0, 1 and
            // 2 checked, the total is 1+3+4=8, so column 2 gets 4/8 of the width. If nothing is
            // checked, no division happens and every fraction stays 0.
            for (int ii = 0; ii < 12; ++ii)
            {
                if (isCheckeds[ii])
                    wraidos[ii] = wraidos[ii] / ttotal;
                else
                    wraidos[ii] = 0.0;
            }
        }

        /// <summary>
        /// Setup that also builds the layout collector and enumerator, which GetPageIndex needs;
        /// DoExportCountInfo does its own setup without them.
        /// </summary>
        protected void CreateDocument()
        {
            doc = new Aspose.Words.Document();
            builder = new Aspose.Words.DocumentBuilder(doc);
            _layoutCollector = new Aspose.Words.Layout.LayoutCollector(doc);
            _layoutEnumerator = new Aspose.Words.Layout.LayoutEnumerator(doc);
            InitializedStyle();
        }

        /// <summary>
        /// Loads the row count, the graph size in points and the line height from the print
        /// settings; later width and height calculations read these fields.
        /// </summary>
        protected void SetPageInfo()
        {
            _htablerowcount = App.PrintContentSetting.CalculateTableRow();
            App.PrintPageInfo.CaculateGraphSizePoints(_htablerowcount, out _fGraphWidth, out _fGraphHeight);
            _docLineHeight = (float)(App.PrintPageInfo.LineHeight);
        }

        /// <summary>
        /// Wraps the image in a one-cell, one-row table. The cell gets 4 extra points of width,
        /// covering the 2-point left and right padding set by SetCellFormat, and the row gets 4
        /// extra points of height.
        /// </summary>
        protected bool InsertImage(string fileName)
        {
            builder.StartTable();

            Cell cell = builder.InsertCell();
            builder.InsertImage(fileName, _fGraphWidth, _fGraphHeight);
            SetCellFormat(cell, _fGraphWidth + 4);

            Row row = builder.EndRow();
            SetRowFormat(row, _fGraphHeight + 4);

            SetTableFormat(builder.EndTable(), false);

            return true;
        }

        /// <summary>
        /// Margins and header/footer distances are stored in millimetres and converted to points.
        /// The line-grid layout with LinesPerPage lays text on a fixed number of lines per page.
        /// </summary>
        protected void SetPageSetup(Aspose.Words.DocumentBuilder builder)
        {
            builder.PageSetup.PaperSize = Aspose.Words.PaperSize.A4;
            builder.PageSetup.TopMargin = PrintPageInfo.MillimetersToPoints(App.PrintPageInfo.TopMargin);
            builder.PageSetup.LeftMargin = PrintPageInfo.MillimetersToPoints(App.PrintPageInfo.LeftMargin);
            builder.PageSetup.BottomMargin = PrintPageInfo.MillimetersToPoints(App.PrintPageInfo.BottomMargin);
            builder.PageSetup.RightMargin = PrintPageInfo.MillimetersToPoints(App.PrintPageInfo.RightMargin);
            builder.PageSetup.FooterDistance = PrintPageInfo.MillimetersToPoints(App.PrintPageInfo.FooterDistance);
            builder.PageSetup.HeaderDistance = PrintPageInfo.MillimetersToPoints(App.PrintPageInfo.HeaderDistance);
            builder.PageSetup.LayoutMode = SectionLayoutMode.LineGrid;
            builder.PageSetup.LinesPerPage = App.PrintPageInfo.LineNumberPerPage;
        }

        /// <summary>
        /// Accepts names whose last 3 characters are doc or DOC, or whose last 4 are docx or DOCX.
        /// Only all-lowercase or all-uppercase extensions pass the match.
        /// </summary>
        protected bool CheckExtNameVaild(string fileName)
        {
            int nlen = fileName.Length;
            if (fileName.IndexOf("doc", nlen - 3) != -1 || fileName.IndexOf("DOC", nlen - 3) != -1 || fileName.IndexOf("docx", nlen - 4) != -1 || fileName.IndexOf("DOCX", nlen - 4) != -1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Does nothing until both doc and builder exist. Reuses the document's style named "Table
        /// Normal" if found, otherwise adds "myTableStyle", then sets its font, alignment and
        /// multiple line spacing. The Normal style gets the same spacing and the normal font.
        /// </summary>
        protected void InitializedStyle()
        {
            if ((null == doc) || (null == builder))
                return;

            _tableStyle = null;
            string styleName = "Table Normal";
            StyleCollection allStyle = doc.Styles;
            if (allStyle != null && allStyle.Count > 0)
            {
                foreach (Aspose.Words.Style aSty in allStyle)
                {
                    if (string.Compare(aSty.Name, styleName) == 0)
                    {
                        _tableStyle = aSty;
                        break;
                    }
                }
            }
            if (null == _tableStyle)
            {
                styleName = "myTableStyle";
                _tableStyle = allStyle.Add(StyleType.Table, styleName);
            }
            _tableStyle.ParagraphFormat.Alignment = ParagraphAlignment.Left;
            _tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _tableStyle.ParagraphFormat.LineSpacing = App.PrintPageInfo.LineSpacing;
            _tableStyle.Font.Size = App.PrintPageInfo.NormalFontSize;
            _tableStyle.Font.Name = App.PrintPageInfo.TableFontName;

            doc.Styles[StyleIdentifier.Normal].Font.Name = App.PrintPageInfo.NormalFontName;
            doc.Styles[StyleIdentifier.Normal].Font.Size = App.PrintPageInfo.NormalFontSize;
            doc.Styles[StyleIdentifier.Normal].ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            doc.Styles[StyleIdentifier.Normal].ParagraphFormat.LineSpacing = App.PrintPageInfo.LineSpacing;
        }

        /// <summary>
        /// 0 maps to left, 1 to centre, and every other value, negatives included, to right.
        /// </summary>
        protected ParagraphAlignment IntConvertAlignment(int headerfooterpos)
        {
            if (0 == headerfooterpos)
                return ParagraphAlignment.Left;
            else if (1 == headerfooterpos)
                return ParagraphAlignment.Center;
            else
                return ParagraphAlignment.Right;
        }

        /// <summary>
        /// Clears both merge flags, so formatting a cell here after MergeHorizontalCell undoes its
        /// merge. Only the left and right padding are non-zero, at 2 points each.
        /// </summary>
        protected void SetCellFormat(Cell cell, double cellW)
        {
            cell.CellFormat.Borders.LineStyle = LineStyle.Single;
            cell.CellFormat.Borders.Color = System.Drawing.Color.Black;
            cell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(cellW);
            cell.CellFormat.VerticalMerge = CellMerge.None;
            cell.CellFormat.HorizontalMerge = CellMerge.None;
            cell.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
            cell.CellFormat.LeftPadding = 2;
            cell.CellFormat.TopPadding = 0;
            cell.CellFormat.RightPadding = 2;
            cell.CellFormat.BottomPadding = 0;
        }

        /// <summary>
        /// AtLeast lets content make the row taller than rowH but never shorter.
        /// </summary>
        protected void SetRowFormat(Row row, double rowH)
        {
            row.RowFormat.HeightRule = HeightRule.AtLeast;
            row.RowFormat.Height = rowH;
        }

        /// <summary>
        /// Zero table padding and fixed column widths keep each cell at the preferred width set by
        /// SetCellFormat. Page-layout tables (ispageTable true) have their borders cleared.
        /// </summary>
        protected void SetTableFormat(Table table, bool ispageTable)
        {
            table.LeftPadding = 0.0;
            table.TopPadding = 0.0;
            table.RightPadding = 0.0;
            table.BottomPadding = 0.0;
            table.AllowAutoFit = false;
            table.AutoFit(AutoFitBehavior.FixedColumnWidths);
            table.Style = _tableStyle;
            if (ispageTable)
                table.ClearBorders();
        }

        protected void OpenCurWord(string wordPath)
        {
            ShareElement.ShellOpen(wordPath);
        }

        /// <summary>
        /// Builds an empty row-by-col grid with uniform width and AtLeast height and returns it;
        /// text is added later through SetCellText or other builder moves.
        /// </summary>
        protected Table InsertTable(int row, int col, double rowHeight, double colWidth)
        {
            builder.StartTable();
            for (int ii = 0; ii < row; ++ii)
            {
                for (int jj = 0; jj < col; ++jj)
                {
                    Cell cell = builder.InsertCell();
                    SetCellFormat(cell, colWidth);
                }
                SetRowFormat(builder.EndRow(), rowHeight);
            }

            return builder.EndTable();
        }

        /// <summary>
        /// Null comes back when the table has no row collection or the row lookup yields null.
        /// </summary>
        protected Cell GetCell(Table table, int row, int col)
        {
            if (table.Rows != null)
            {
                Row roww = table.Rows[row];
                if (roww != null)
                    return roww.Cells[col];
            }
            return null;
        }

        /// <summary>
        /// Moves the builder into the cell at character offset 0 and writes there. The builder
        /// stays in that cell, so later writes continue there until it is moved.
        /// </summary>
        protected void SetCellText(Table table, int row, int col, string strText)
        {
            builder.MoveToCell(doc.IndexOf(table), row, col, 0);
            builder.Write(strText);
        }

        protected void SetDefaultFontAndParagraphFormat()
        {
            builder.Font.Size = App.PrintPageInfo.NormalFontSize;
            builder.Font.Name = App.PrintPageInfo.NormalFontName;
            builder.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            builder.ParagraphFormat.LineSpacing = App.PrintPageInfo.LineSpacing;
        }

        /// <summary>
        /// Skipped when header, footer and page number are all disabled. Header and footer go into
        /// the first section's primary header and footer.
        /// </summary>
        protected void HeadersFooters()
        {
            if (!App.PrintPageInfo.ShouldPrintHeader && !App.PrintPageInfo.ShouldPrintFooter && !App.PrintPageInfo.IsPrintNumber)
                return;

            // 写入页头
            builder.MoveToSection(0);
            InsertHeaders();
            InsertFooters();

            // 将光标转回到文档末端
            builder.MoveToDocumentEnd();
            // The layout and field update after returning to the end lets the PAGE and NUMPAGES
            // fields in the footer get their values.
            doc.UpdatePageLayout();
            doc.UpdateFields();
        }

        private void InsertFooters()
        {
            if (!App.PrintPageInfo.ShouldPrintFooter && !App.PrintPageInfo.IsPrintNumber)
                return;

            // The font stack is popped and the footer font pushed, so the footer's size and font
            // name stay saved for later PopFont calls.
            builder.PopFont();
            builder.Font.Size = App.PrintPageInfo.FootHeight;
            builder.Font.Name = App.PrintPageInfo.GetFontName(App.PrintPageInfo.FootFontIndex);
            builder.PushFont();

            // 写入页脚
            builder.MoveToHeaderFooter(HeaderFooterType.FooterPrimary);
            // When footer text and number share a position, the text line comes first and the
            // number goes on the next line. At different positions both sit on one left-aligned
            // line with padding from GetBlankString, and the lower position index is written
            // first. For example, number at 0 and footer at 2 gives padding, number, padding,
            // footer text.
            if (App.PrintPageInfo.ShouldPrintFooter && App.PrintPageInfo.IsPrintNumber)
            {
                if (App.PrintPageInfo.FootPosIndex == App.PrintPageInfo.NumberPosIndex)
                {
                    builder.ParagraphFormat.Alignment = IntConvertAlignment(App.PrintPageInfo.FootPosIndex);
                    builder.Writeln(App.PrintPageInfo.FootContent);
                    InsertPageNumber();
                }
                else
                {
                    builder.ParagraphFormat.Alignment = ParagraphAlignment.Left;
                    string strF = "", strP = "";
                    App.PrintPageInfo.GetBlankString(out strF, out strP);
                    builder.Write(strF);
                    if (App.PrintPageInfo.NumberPosIndex < App.PrintPageInfo.FootPosIndex)
                    {
                        InsertPageNumber();
                        builder.Write(strP);
                        builder.Write(App.PrintPageInfo.FootContent);
                    }
                    else
                    {
                        builder.Write(App.PrintPageInfo.FootContent);
                        InsertPageNumber();
                        builder.Write(strP);
                    }
                }
            }
            else if (App.PrintPageInfo.ShouldPrintFooter)
            {
                builder.ParagraphFormat.Alignment = IntConvertAlignment(App.PrintPageInfo.FootPosIndex);
                builder.Write(App.PrintPageInfo.FootContent);
            }
            else if (App.PrintPageInfo.IsPrintNumber)
            {
                builder.ParagraphFormat.Alignment = IntConvertAlignment(App.PrintPageInfo.NumberPosIndex);
                InsertPageNumber();
            }
        }

        /// <summary>
        /// Type 1 wraps the number as .N. and type 2 as -N-. Types 3 and 4 add 第…页 in Chinese or
        /// "Page "…" of" otherwise, and type 4 then appends the NUMPAGES total, wrapped in 共…页 in
        /// Chinese. Any other type writes the bare PAGE field.
        /// </summary>
        private void InsertPageNumber()
        {
            string strF = "", strP = "";
            if (1 == App.PrintPageInfo.PageNumType)
            {
                strF = strP = ".";
            }
            else if (2 == App.PrintPageInfo.PageNumType)
            {
                strF = strP = "-";
            }
            else if (3 == App.PrintPageInfo.PageNumType || 4 == App.PrintPageInfo.PageNumType)
            {
                if (App.AppLanguage == ELanguage.Chinese)
                {
                    strF = "第";
                    strP = "页";
                }
                else
                {
                    strF = "Page ";
                    strP = " of";
                }

            }
            if (!string.IsNullOrEmpty(strF))
                builder.Write(strF);
            builder.InsertField("Page");
            if (!string.IsNullOrEmpty(strP))
                builder.Write(strP);
            if (4 == App.PrintPageInfo.PageNumType)
            {
                if (App.AppLanguage == ELanguage.Chinese)
                    builder.Write("共");
                builder.InsertField("NumPages");
                if (App.AppLanguage == ELanguage.Chinese)
                    builder.Write("页");
            }
        }

        private void InsertHeaders()
        {
            if (App.PrintPageInfo.ShouldPrintHeader)
            {
                builder.MoveToHeaderFooter(HeaderFooterType.HeaderPrimary);
                // PopFont then PushFont restores the saved font and keeps it on the stack before
                // the header size and font are set.
                builder.PopFont();
                builder.PushFont();
                builder.ParagraphFormat.Alignment = IntConvertAlignment(App.PrintPageInfo.HeadPosIndex);
                builder.Font.Size = App.PrintPageInfo.HeadHeight;
                builder.Font.Name = App.PrintPageInfo.GetFontName(App.PrintPageInfo.HeadFontIndex);
                builder.Write(App.PrintPageInfo.HeadContent);
            }
        }

        /// <summary>
        /// Marks the start cell First and the next colspan-1 cells Previous, so col 2 with colspan
        /// 3 merges cells 2, 3 and 4. Missing cells are skipped, and a colspan of 1 or less does
        /// nothing.
        /// </summary>
        protected void MergeHorizontalCell(Table table, int row, int col, int colspan)
        {
            if (colspan <= 1)
                return;
            Cell curCell = GetCell(table, row, col);
            if (null == curCell)
                return;
            curCell.CellFormat.HorizontalMerge = CellMerge.First;
            for (int ii = col + 1; ii < col + colspan; ++ii)
            {
                Cell iicell = GetCell(table, row, ii);
                if (iicell != null)
                    iicell.CellFormat.HorizontalMerge = CellMerge.Previous;
            }
        }

        /// <summary>
        /// Returns without inserting when row is past the last row; otherwise the row's minimum
        /// height becomes the image height.
        /// </summary>
        protected void InsertImage(Table table, int row, int col, string strImagePath, float fGraphWidth, float fGraphHeight)
        {
            if (table.Rows.Count <= row)
                return;
            builder.MoveToCell(doc.IndexOf(table), row, col, 0);
            builder.InsertImage(strImagePath, fGraphWidth, fGraphHeight);
            SetRowFormat(table.Rows[row], fGraphHeight);
        }

        /// <summary>
        /// Needs the layout objects from CreateDocument. Returns the 1-based page holding the
        /// builder's current paragraph, or -1 when that paragraph has no layout entity.
        /// </summary>
        protected int GetPageIndex()
        {
            object docEntity = _layoutCollector.GetEntity(builder.CurrentParagraph);
            if (docEntity == null)
                return -1;
            _layoutEnumerator.Current = docEntity;
            return _layoutEnumerator.PageIndex;
        }

        /// <summary>
        /// Adds one row after the last row at _docLineHeight height, copying each cell's formatting
        /// but not its content. Returns false when the table has no last row or that row has no
        /// cells.
        /// </summary>
        protected bool AppendOneRow(Table table)
        {
            //找到最后一行，要求，一次至少调用该函数一次
            Row lastRow = table.LastRow;
            if (null == lastRow || null == lastRow.Cells || 0 >= lastRow.Cells.Count)
                return false;
            Row newRow = new Row(doc);
            newRow.RowFormat.Height = _docLineHeight;
            //根据旧行创建新行
            for (int ii = 0; ii < lastRow.Cells.Count; ++ii)
            {
                Cell newCell = lastRow.Cells[ii].Clone(false) as Cell;
                newRow.AppendChild(newCell);
            }
            table.InsertAfter(newRow, lastRow);
            return true;
        }

        /// <summary>
        /// The first new row comes from AppendOneRow and each later one is a deep copy of the
        /// then-last row, so all appended rows are empty copies; a count of 3 gives one
        /// AppendOneRow plus two clones. Zero or negative counts change nothing and return true.
        /// </summary>
        protected bool AppendRows(Table table, int nRowsCount)
        {
            if (0 >= nRowsCount)
                return true;
            if (!AppendOneRow(table))
                return false;
            if (1 >= nRowsCount)
                return true;
            for (int ii = 1; ii < nRowsCount; ++ii)
            {
                Row newRow = table.LastRow.Clone(true) as Row;
                table.InsertAfter(newRow, table.LastRow);
            }

            return true;
        }

        //分页，找到页面的坐标
        public static void SkipToPageEntity(Aspose.Words.Layout.LayoutEnumerator layoutEnumerator, int nPageIndex)
        {
            // nPageIndex is 0-based. The loop stops at the first entity whose 1-based PageIndex
            // equals nPageIndex+1, or at the last entity when no such page exists.
            layoutEnumerator.Reset();
            layoutEnumerator.MoveParent(LayoutEntityType.Page);
            layoutEnumerator.MoveFirstChild();

            //MoveNextLogical按照每一项，不断向前
            while (nPageIndex + 1 != layoutEnumerator.PageIndex && layoutEnumerator.MoveNextLogical());
        }

        //获得第一页的尺寸
        public static RectangleF GetPageRectangleF(Aspose.Words.Layout.LayoutEnumerator layoutEnumerator)
        {
            // Reset returns the enumerator to the first page; the rectangle returned is that of
            // the entity where MoveFirstChild lands.
            layoutEnumerator.Reset();
            layoutEnumerator.MoveFirstChild();//进入第一个子页面
            return layoutEnumerator.Rectangle;
        }

        //使用方法TraverseLayoutForward(layoutEnumerator, 0);
        public static void TraverseLayoutForward(Aspose.Words.Layout.LayoutEnumerator layoutEnumerator, int depth)
        {
            // Depth-first walk in visual order. Each child subtree is walked recursively, then
            // MoveParent returns to the entity so MoveNext continues with its siblings. depth only
            // sets the printed indentation.
            do
            {
                // Demonstrate the type and kind of the current node.
                PrintCurrentEntity(layoutEnumerator, depth);

                if (layoutEnumerator.MoveFirstChild())
                {
                    TraverseLayoutForward(layoutEnumerator, depth + 1);
                    layoutEnumerator.MoveParent();
                }
            } while (layoutEnumerator.MoveNext());
        }

        //使用方法：MoveNext和MovePrevious

        //逆序
        public static void TraverseLayoutBackward(Aspose.Words.Layout.LayoutEnumerator layoutEnumerator, int depth)
        {
            // Mirrors the forward walk: the last child is visited first and siblings follow
            // MovePrevious.
            do
            {
                PrintCurrentEntity(layoutEnumerator, depth);

                if (layoutEnumerator.MoveLastChild())
                {
                    TraverseLayoutBackward(layoutEnumerator, depth + 1);
                    layoutEnumerator.MoveParent();
                }
            } while (layoutEnumerator.MovePrevious());
        }

        //使用方法MoveNextLogical和MovePreviousLogical
        public static void TraverseLayoutForwardLogical(Aspose.Words.Layout.LayoutEnumerator layoutEnumerator, int depth)
        {
            // Like TraverseLayoutForward, but siblings are reached with MoveNextLogical.
            do
            {
                PrintCurrentEntity(layoutEnumerator, depth);

                if (layoutEnumerator.MoveFirstChild())
                {
                    TraverseLayoutForwardLogical(layoutEnumerator, depth + 1);
                    layoutEnumerator.MoveParent();
                }
            } while (layoutEnumerator.MoveNextLogical());
        }

        public static void TraverseLayoutBackwardLogical(Aspose.Words.Layout.LayoutEnumerator layoutEnumerator, int depth)
        {
            // Reverse of the logical walk, starting each level at its last child.
            do
            {
                PrintCurrentEntity(layoutEnumerator, depth);

                if (layoutEnumerator.MoveLastChild())
                {
                    TraverseLayoutBackwardLogical(layoutEnumerator, depth + 1);
                    layoutEnumerator.MoveParent();
                }
            } while (layoutEnumerator.MovePreviousLogical());
        }

        public static void PrintCurrentEntity(Aspose.Words.Layout.LayoutEnumerator layoutEnumerator, int indent)
        {
            // One tab per depth level.
            string indentStr = new string('\t', indent);

            // Kind is printed only when non-empty; Span entities also print their text.
            Console.WriteLine(
                layoutEnumerator.Kind == string.Empty
                    ? string.Format("{0}-> Entity type: {1}", indentStr, layoutEnumerator.Type)
                    : string.Format("{0}-> Entity type & kind: {1}, {2}", indentStr,
                        layoutEnumerator.Type, layoutEnumerator.Kind));

            if (layoutEnumerator.Type == LayoutEntityType.Span)
                Console.WriteLine(string.Format("{0}   Span contents: \"{1}\"", indentStr, layoutEnumerator.Text));

            // Rectangle and page index are printed for every entity.
            RectangleF r = layoutEnumerator.Rectangle;
            Console.WriteLine(string.Format("{0}   Rectangle dimensions {1}x{2}, X={3} Y={4}",
                indentStr, r.Width, r.Height, r.X, r.Y));
            Console.WriteLine(string.Format("{0}   Page {1}", indentStr, layoutEnumerator.PageIndex));
        }

        private int getTotalRowPerPage()
        {
            // Divides the printable height (page height minus top and bottom margins) by 6.5,
            // rounds to nearest, then keeps two rows back. With 297 and margins of 25 and 25:
            // 247/6.5 = 38, so 36 rows.
            int totalRows = (int)((App.PrintPageInfo.PageHeight - App.PrintPageInfo.TopMargin - App.PrintPageInfo.BottomMargin) / 6.5 + 0.5);
            return totalRows - 2;//页面头尾，留出两行
        }
        #endregion
    }
}
