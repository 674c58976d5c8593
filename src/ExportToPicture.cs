/*
 * Renders report pages into bitmap images, one BMP file per ReportPageItem. DoExportToJpg first
 * calls SetPageInfo, which turns the current print settings (margins, header, page size) into
 * pixel values held in fields. Then, for each page, NewPage wraps a WriteableBitmap's back buffer
 * in a GDI+ Bitmap and lets DrawPage paint the table into it. DrawPage walks the page's cells row
 * by row, fills out short rows with FillBlankColumns and pads the table to the maximum row count
 * with FillBlankRows. Each finished page is written out as a numbered file.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using SOLVEZA.Control.Report;

namespace SOLVEZA
{
    public class ExportToPicture
    {
        /// <summary>
        /// Suffix for the next output file. It is never reset, so numbering carries on across
        /// exports made with the same instance.
        /// </summary>
        private int _pagenum;

        private int _extRowCount;

        #region
        /// <summary>
        /// Left and top pixel offsets of the table. SetPageInfo replaces these initial values on
        /// every export; each row starts at LM and the first row at TM.
        /// </summary>
        private float LM = (float)119.8;
        private float TM = (float)96;
        private int ImgWidth = 210;
        private int ImgHeight = 297;
        private int GraphWidth = 210;
        private int GraphHeight = 297;
        #endregion
        private int _htablerowcount = 4;
        private string _bmpfilepath = @"C:\\RSM旁孔测试分析软件BMP.bmp";
        public ExportToPicture()
        {
            // Default base name for output files. It is only kept when the export path contains no
            // '.'.
            _bmpfilepath = @"C:\\" + CLanguageHelper.FromResourceDictionary("WinTilte") + "BMP.bmp";
        }
        private bool _isResetGraphHeight = true;
        private int _graphHeightBk = 888;
        /// <summary>
        /// 导出图片的入口
        /// </summary>
        /// <param name="strPath">
        /// 导出图片的完整路径
        /// </param>
        public void DoExportToJpg(string strPath, List<ReportPageItem> pageItems)
        {
            SetPageInfo();
            if (File.Exists(strPath))
            {
                File.Delete(strPath);
            }
            // The extension is stripped and each page adds "_N.bmp". For example,
            // "D:\\out\\rep.jpg" gives "D:\\out\\rep_0.bmp", "D:\\out\\rep_1.bmp", and so on.
            int ipos = strPath.LastIndexOf('.');
            if (ipos != -1)
            {
                _bmpfilepath = strPath.Substring(0, ipos);
            }
            foreach (ReportPageItem item in pageItems)
            {
                NewPage(item);
            }
            ReportBuilder.EmptyImageDirectory();
        }

        /// <summary>
        /// 生成一个图片文件
        /// </summary>
        private void NewPage(ReportPageItem pageItem)
        {
            WriteableBitmap backBuffer = DrawImageTool.CreateWriteableBitmap(ImgWidth, ImgHeight, 96, 96);
            if (backBuffer == null)
            {
                //生成位图失败
                return;
            }
            Pen pen = Pens.Black;
            Brush brush = Brushes.Black;
            Font cellFont = App.PrintPageInfo.TableFont;
            // The back buffer must be locked while the GDI+ Bitmap, built over its memory pointer
            // and stride, draws into it. Unlock follows only after all drawing is done.
            backBuffer.Lock();
            using (Bitmap bitmap = new Bitmap(ImgWidth, ImgHeight, backBuffer.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, backBuffer.BackBuffer))
            {
                using (Graphics backBufferGraphics = Graphics.FromImage(bitmap))
                {
                    DrawPage(pageItem, backBufferGraphics);
                    backBufferGraphics.Flush();
                    backBufferGraphics.Dispose();
                }
                bitmap.Dispose();
            }
            backBuffer.Unlock();
            // The counter is read, then incremented, so the first page gets suffix 0.
            string strpath = string.Format("_{0}.bmp", _pagenum++);
            strpath = _bmpfilepath + strpath;
            DrawImageTool.GenerateImage(backBuffer, strpath, ImageFormat.BMP);
        }

        private void DrawPage(ReportPageItem pageItem, Graphics backBufferGraphics)
        {
            float X = LM;
            float Y = TM;
            int nCol = 0;
            int nRow = -1;
            #region
            Pen pen = Pens.Black;
            Brush brush = Brushes.Black;
            Font cellFont = App.PrintPageInfo.TableFont;
            #endregion

            int nMaxWidth = (int)pageItem.GetTableWidth();
            int nMaxHeight = (int)pageItem.GetTableHeight();
            // The outer frame is drawn one pixel above and left of the table origin and one pixel
            // larger, so it sits just outside the cell borders.
            DrawImageTool.DrawHalfBorder(backBufferGraphics, LM - 1f, TM - 1f, nMaxWidth + 1, nMaxHeight + 1, pen, true);

            //初始化记录每列宽度的变量
            int[] arrLastCellWidths = new int[pageItem.ColumnsPerPage];
            for (int i = 0; i < pageItem.ColumnsPerPage; i++)
                arrLastCellWidths[i] = 0;

            foreach (ParameterTableCellItem item in pageItem.CellItems)
            {
                if (item != null)
                {
                    // Cells are expected in row order; a change of RowIndex starts a new line.
                    if (nRow != item.RowIndex)
                    {
                        // Before the first row nRow is -1, so nothing is closed off; for later
                        // rows, the previous row's missing columns are filled first, then X and Y
                        // move to the next line.
                        if (0 <= nRow)
                        {
                            //处理空白列
                            FillBlankColumns(backBufferGraphics, pageItem, nRow, nCol, X, Y, pen);

                            //回车
                            nCol = 0;
                            X = LM;
                            Y = Y + (int)Math.Truncate(pageItem.GetRowHeight(nRow));
                        }

                        nRow = item.RowIndex;
                    }

                    //cell信息
                    int nWidth = (int)Math.Truncate(pageItem.GetColumnWidth(nCol, item.ColumnSpans));
                    int nHeight = (int)Math.Truncate(pageItem.GetRowHeight(item.RowIndex));

                    //记录列宽度
                    arrLastCellWidths[item.ColumnIndex] = nWidth;

                    //画cell
                    DrawImageTool.DrawHalfBorder(backBufferGraphics, X, Y, nWidth, nHeight, pen, false);

                    //cell的内容
                    if (item.ContentType == ParameterTableCellItem.IXREMEXCellContentType.Text)
                    {
                        DrawImageTool.DrawMyString(backBufferGraphics, item.CellContent, X, Y, nWidth, nHeight, cellFont, brush, 0, true);
                    }
                    else
                    {
                        // The image is inset by one pixel on each side so it stays inside the
                        // cell's border. For example, a 100x30 cell at (X,Y) gets its image at
                        // (X+1,Y+1) with size 98x28.
                        backBufferGraphics.DrawImage(DrawImageTool.GetDrawingImage(item.CellContent), X + 1, Y + 1, nWidth - 2, nHeight - 2);
                    }

                    nCol = nCol + item.ColumnSpans;
                    X = X + nWidth;
                }
            }

            //处理空白列
            FillBlankColumns(backBufferGraphics, pageItem, nRow, nCol, X, Y, pen);
            Y = Y + (int)Math.Truncate(pageItem.GetRowHeight(nRow));

            // Blank rows are added only when the rows drawn so far do not reach the table's full
            // height.
            if ((int)(Y - TM) < nMaxHeight)
            {
                //最后补一些空行
                FillBlankRows(backBufferGraphics, pageItem, nRow + 1, arrLastCellWidths, Y);
            }
        }

        /// <summary>
        /// 补齐一行剩余列
        /// </summary>
        /// <param name="nRow">行数</param>
        /// <param name="nCol">列数</param>
        /// <param name="X">x坐标</param>
        /// <param name="Y">y坐标</param>
        /// <param name="pen">画笔</param>
        private static void FillBlankColumns(Graphics backBufferGraphics, ReportPageItem pageItem, int nRow, int nCol, float X, float Y, Pen pen)
        {
            // When the row already reaches ColumnsPerPage, there is nothing to fill.
            if (nCol >= pageItem.ColumnsPerPage)
            {//没有空白列
                return;
            }
            // All remaining columns become one blank cell. For example, with ColumnsPerPage 4 and
            // nCol 2, the width covers columns 2 and 3.
            int nWidth = (int)Math.Truncate(pageItem.GetColumnWidth(nCol, pageItem.ColumnsPerPage - nCol));
            int nHeight = (int)Math.Truncate(pageItem.GetRowHeight(nRow));
            DrawImageTool.DrawHalfBorder(backBufferGraphics, X, Y, nWidth, nHeight, pen, false);
        }

        private void FillBlankRows(Graphics backBufferGraphics, ReportPageItem pageItem, int nRow, int[] arrLastCellWidths, float Y)
        {
            // Rows nRow through MaxTableRowsNum-1 are drawn blank. For example, with a maximum of
            // 10 and the last drawn row at index 6, nRow is 7 and 3 blank rows are added.
            int nMaxRowNum = App.PrintPageInfo.MaxTableRowsNum;
            if (nMaxRowNum <= nRow)
            {//不补空白行
                return;
            }
            int nColPerPage = pageItem.ColumnsPerPage;
            // Every blank row copies the height of the last drawn row, nRow-1.
            int nHeight = (int)Math.Truncate(pageItem.GetRowHeight(nRow - 1));
            int nRowBlanks = nMaxRowNum - nRow;
            Pen pen = Pens.Black;
            for (int i = 0; i < nRowBlanks; ++i)
            {
                float X = LM;
                for (int j = 0; j < nColPerPage; ++j)
                {
                    // A zero width marks a column with no recorded cell, so the blank row ends at
                    // that column.
                    if (arrLastCellWidths[j] == 0)
                    {//上一行对应列没有数值，表示空白列
                        break;
                    }
                    DrawImageTool.DrawHalfBorder(backBufferGraphics, X, Y, arrLastCellWidths[j], nHeight, pen, false);

                    X += arrLastCellWidths[j];
                }
                Y += nHeight;
            }
        }

        private void SetPageInfo()
        {
            LM = (float)PrintPageInfo.MillimetersToPixels(App.PrintPageInfo.LeftMargin);
            TM = (float)PrintPageInfo.MillimetersToPixels(App.PrintPageInfo.TopMargin);
            if (App.PrintPageInfo.IsCheckHead)
            {//页眉
                // With a header enabled, its height is added to the top margin.
                TM += (float)PrintPageInfo.MillimetersToPixels(App.PrintPageInfo.CalculateHeaderHeight());
            }
            // The table row count is needed to work out the graph size in the call below.
            _htablerowcount = App.PrintContentSetting.CalculateTableRow();

            // The page size is stored in millimetres, and the image is given the same size in
            // pixels.
            ImgWidth = (int)PrintPageInfo.MillimetersToPixels(App.PrintPageInfo.PageWidth * 1.0);
            ImgHeight = (int)PrintPageInfo.MillimetersToPixels(App.PrintPageInfo.PageHeight * 1.0);

            App.PrintPageInfo.CaculateGraphSize(_htablerowcount, out GraphWidth, out GraphHeight);
            // A copy of the computed graph height is kept in _graphHeightBk.
            _graphHeightBk = GraphHeight;
        }
    }
}
