/*
 * WPF view for the report stage. It builds the export list from the analysed files of the current
 * project, lets the user check, select and reorder entries, and drives export to Word, bitmap and
 * statistics documents, print preview and direct printing. The constructor subscribes four
 * handlers to AnalyStaff events, so the list control can switch the open file, count or toggle
 * checked entries, and move entries. Each output path first releases any previous builder in
 * _reportBuilder, creates a ReportSingle or ReportCountInfo over _exportitems, runs PrepareData
 * for its carrier, and passes the result to an exporter or renderer. Close and BackToMainView
 * release the builder and empty the list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Printing;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Controls;
using SOLVEZA.Control.Report;
using SOLVEZA.Control.Print;

namespace SOLVEZA
{
    public partial class ReportView : UserControl
    {
        /// <summary>
        /// DoPrint is queued on the dispatcher through this signature, with the print dialog and
        /// paginator as arguments.
        /// </summary>
        private delegate void DoPrintMethod(PrintDialog pdlg, DocumentPaginator paginator);
        #region 构造函数
        public ReportView()
        {
            this.InitializeComponent();

            // A single file object serves every file switch and save; it is marked for export
            // before any file is opened through it.
            _pstFile = new ParallelSeismicFile();
            _pstFile.IsOpenForExport = true;
            _exportitems = new List<ExportListItem>();
            // AnalyStaff calls back into this view through these handlers, which are attached only
            // here in the constructor.
            AnalyStaff.SwitchFileEvent += new SwitchFileEventHandler(SwitchFile);
            AnalyStaff.CalculateCheckedCountEvent += new CalculateCheckedCountHandler(CalculateCheckedCount);
            AnalyStaff.DoCheckedSelectAllEvent += new DoCheckedSelectAllHandler(DoCheckedSelectAll);
            AnalyStaff.DoMoveExpItemEvent+=new DoMoveExpItemHandler(DoMoveExpItem);
        }
        #endregion
        #region 关闭取消
        public void Close()
        {
            // Releases the builder, which references this same list, then empties and drops the
            // list. After this, ExportItemsCount is 0 and the list handlers return early.
            ReleaseReportBuilder();
            ClearExportItems();
            _exportitems = null;
        }
        #endregion
        #region 响应用户
        /// <summary>
        /// 初始化报告视图
        /// </summary>
        public void PrepareInReportView()
        {
            // 可以执行导出
            App.DisplaySetting.CanExecuteExport = true;
            // The list is rebuilt before AnalyStaff receives it, so SelectedIndex already points
            // at the entry for the currently open file.
            RefeshExportItems();
            AnalyStaff.InitializedListView(ExportItems, SelectedIndex);
        }
        /// <summary>
        /// 从打印预览面板回到主面板
        /// </summary>
        public void BackToMainView()
        {
            // Unlike Close, this keeps the list object so that a later PrepareInReportView can
            // refill it.
            ReleaseReportBuilder();
            AnalyStaff.ClearScreen();
            ClearExportItems();
        }
        /// <summary>
        /// 保存操作
        /// </summary>
        public void DoSave()
        {
            if (_pstFile != null)
            {
                // AnalyBar pushes its current values into _pstFile before the file is written. It
                // passes true here, while SwitchFile passes false.
                AnalyBar.UpdateData(_pstFile, true);
                _pstFile.SaveFile();
            }
        }
        /// <summary>
        /// 导出到WORD文档
        /// </summary>
        public void DoExportToWord()
        {
            // 用户选择保存路径，确定名称
            SaveFileDialog fileDlg = new SaveFileDialog();
            fileDlg.Title = "导出到DOC";
            fileDlg.Filter = "WORD|*.doc";
            fileDlg.DefaultExt = "doc";
            fileDlg.ValidateNames = true;
            fileDlg.RestoreDirectory = false;
            // ShowDialog returns a nullable bool, and only an explicit true continues, so
            // cancelling or closing the dialog does nothing.
            bool? dres = fileDlg.ShowDialog();

            if (dres == true)
            {
                ReleaseReportBuilder();
                // The using block disposes the builder when the export ends, but the field keeps
                // referring to it until the next ReleaseReportBuilder call.
                using (_reportBuilder = new Control.Report.ReportSingle(_exportitems))
                {
                    CustomWait.Start();
                    _reportBuilder.PrepareData(ReportCarrierTypes.ExportToWord);
                    ExportNormalToWord target = new ExportNormalToWord();
                    // The cast holds because the builder was just created as a ReportSingle; its
                    // page items and the chosen path go to the Word exporter.
                    target.DoExportWord(fileDlg.FileName, ((ReportSingle)_reportBuilder).PageItems);
                    CustomWait.Stop();
                }
            }
        }
        /// <summary>
        /// 导出为EXCEL表格(已经废除)
        /// </summary>
        public void DoExportToExcel()
        {

        }
        /// <summary>
        /// 导出成为图片
        /// </summary>
        public void DoExportToBMP()
        {
            // 用户选择保存路径，确定名称
            SaveFileDialog fileDlg = new SaveFileDialog();
            fileDlg.Title = "导出到BMP";
            fileDlg.Filter = "BMP图片|*.BMP";
            fileDlg.DefaultExt = "bmp";
            fileDlg.ValidateNames = true;
            fileDlg.RestoreDirectory = false;
            bool? dres = fileDlg.ShowDialog();

            if (dres == true)
            {
                ReleaseReportBuilder();
                using (_reportBuilder = new Control.Report.ReportSingle(_exportitems))
                {
                    CustomWait.Start();
                    // Same sequence as the Word export, differing only in the carrier type and the
                    // picture exporter.
                    _reportBuilder.PrepareData(ReportCarrierTypes.ExportToBitmap);
                    ExportToPicture target = new ExportToPicture();
                    target.DoExportToJpg(fileDlg.FileName, ((ReportSingle)_reportBuilder).PageItems);
                    CustomWait.Stop();
                }
            }
        }
        /// <summary>
        /// 打印预览
        /// </summary>
        public void DoPrintPre()
        {
            // 新建或释放设备上下文
            ReleaseReportBuilder();
            // The wait indicator starts before the builder is created and stops once the preview
            // window is built, before the modal preview opens.
            CustomWait.Start();
            using (_reportBuilder = new Control.Report.ReportSingle(_exportitems))
            {
                _reportBuilder.PrepareData(ReportCarrierTypes.PrintPreview);
                // The preview is built from a XAML template path plus the builder's page items,
                // drawn by ReportDocumentRenderer. DoDirectPrint uses the same template and
                // renderer.
                PrintPreviewWindow previewWindow = new PrintPreviewWindow("\\Control\\Print\\ReportDocument.xaml", ((ReportSingle)_reportBuilder).PageItems, new ReportDocumentRenderer());
                CustomWait.Stop();
                previewWindow.Owner = Application.Current.MainWindow;
                previewWindow.ShowInTaskbar = false;
                // ShowDialog blocks until the preview closes, so the builder stays alive while the
                // window shows its pages and is disposed when the using block ends.
                previewWindow.ShowDialog();
            }
        }
        /// <summary>
        /// 直通打印(也许可以不打印预览)
        /// </summary>
        public void DoDirectPrint()
        {
            // 新建或释放设备上下文
            ReleaseReportBuilder();

            // 调用内置打印进行分页等参数设置
            PrintDialog printDlg = new PrintDialog();
            // Portrait orientation and all pages are preset, while the user can still enter a page
            // range.
            printDlg.PrintTicket.PageOrientation = System.Printing.PageOrientation.Portrait;
            printDlg.PageRangeSelection = PageRangeSelection.AllPages;
            printDlg.UserPageRangeEnabled = true;
            bool ?dres=printDlg.ShowDialog();
            if(dres==true)
            {
                CustomWait.Start();
                // There is no using block here because printing is queued and runs after this
                // method returns. The builder is kept in the field and released in DoPrint after
                // PrintDocument.
                _reportBuilder = new Control.Report.ReportSingle(_exportitems);
                _reportBuilder.PrepareData(ReportCarrierTypes.PrintDirect);
                CustomWait.Stop();
                FlowDocument flowDoc = PrintPreviewWindow.LoadDocumentAndRender("\\Control\\Print\\ReportDocument.xaml", ((ReportSingle)_reportBuilder).PageItems, new ReportDocumentRenderer());
                // The paginator is wrapped in PaginatorHeaderFooter. DoPrint is posted at
                // ApplicationIdle priority, so it runs only after the dispatcher has processed
                // higher-priority pending work.
                this.Dispatcher.BeginInvoke(new DoPrintMethod(DoPrint), DispatcherPriority.ApplicationIdle, printDlg, new PaginatorHeaderFooter(((IDocumentPaginatorSource)flowDoc).DocumentPaginator));
            }
        }
        /// <summary>
        /// 执行打印
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        private void DoPrint(PrintDialog pdlg,DocumentPaginator paginator)
        {
            // Prints with the printer and settings chosen in the dialog, then releases the builder
            // kept since DoDirectPrint.
            pdlg.PrintDocument(paginator, "Order Document");
            ReleaseReportBuilder();
        }
        /// <summary>
        /// 导出为统计信息
        /// </summary>
        public void DoExportCountInfo()
        {
            //用户选择保存路径，确定名称
            SaveFileDialog fileDlg = new SaveFileDialog();
            fileDlg.Title = "生成信息统计";
            fileDlg.Filter = "WORD|*.doc";
            fileDlg.DefaultExt = "doc";
            fileDlg.ValidateNames = true;
            fileDlg.RestoreDirectory = false;
            bool? dres = fileDlg.ShowDialog();

            if (dres == true)
            {
                ReleaseReportBuilder();
                using (_reportBuilder = new ReportCountInfo(_exportitems))
                {
                    CustomWait.Start();
                    // A Word file is written only on a true result, meaning at least one checked
                    // file parsed. Otherwise nothing is written and no message is shown.
                    if (_reportBuilder.PrepareData(ReportCarrierTypes.ExportToWord))
                    {
                        ExportToWord target = new ExportToWord();
                        // CountInfoLst holds one entry per parsed file, in the current list order.
                        target.DoExportCountInfo(fileDlg.FileName, ((ReportCountInfo)_reportBuilder).CountInfoLst);
                    }
                    CustomWait.Stop();
                }
            }
        }
        public void DoPrintStyleSet()
        {
            PrintSettingWindow window = new PrintSettingWindow();
            window.Owner = Application.Current.MainWindow;
            window.ShowInTaskbar = false;
            bool ?bOk = window.ShowDialog();
            if (bOk.Value)
            {
                // AnalyStaff redraws its bitmap only when the settings window was confirmed.
                AnalyStaff.DrawBitmap();
            }
        }
        #endregion
        #region 交互响应
        /// <summary>
        /// 操作面板隐藏是更改按钮显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLeft1Closed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow).menuParaBar.IsChecked = false;
        }

        bool SwitchFile(String szPath,out ParallelSeismicFile objFile)
        {
            // objFile receives the shared file object even when opening fails. On success the
            // analysis bar is refreshed without the save flag. The wait indicator is stopped on
            // both outcomes.
            objFile = _pstFile;
            bool res = false;
            if (_pstFile != null && _pstFile.OpenFile(szPath, false))
            {
                AnalyBar.UpdateData(_pstFile,false);
                res = true;
            }
            CustomWait.Stop();
            return res;
        }
        /// <summary>
        /// 统计列表中被勾选的项目个数
        /// </summary>
        /// <returns></returns>
        int CalculateCheckedCount()
        {
            if (_exportitems == null)
            {
                return 0;
            }
            int iCount = 0;
            for (int i = 0; i < ExportItemsCount; i++)
            {
                if (_exportitems[i].IsChecked)
                {
                    iCount++;
                }
            }
            // Besides returning the count, this enables export only when at least one entry is
            // checked; for example, 0 of 5 checked disables it.
            App.DisplaySetting.CanExecuteExport = (iCount == 0 ? false : true);
            return iCount;
        }
        void DoCheckedSelectAll(bool isSelectAll)
        {
            if (_exportitems == null)
            {
                return;
            }
            // Every entry is set to the same state and export availability follows it. An empty
            // list still sets the flag, while a null list returns before touching it.
            for (int i = 0; i < ExportItemsCount; i++)
            {
                _exportitems[i].IsChecked = isSelectAll;
            }
            // 状态切换
            App.DisplaySetting.CanExecuteExport = isSelectAll;
        }
        /// <summary>
        /// 执行上下置顶动作
        /// </summary>
        /// <param name="direct"></param>
        void DoMoveExpItem(ExpItemDirection direct, int _selIndex)
        {
            // Values other than the four directions are ignored. Each move shifts content through
            // ExportListItem.Copy into the items already at each index, so the instance at every
            // position stays in place.
            if (direct == ExpItemDirection.TOTOP)
            {
                MoveToTopSelectedItem(_selIndex);
                return;
            }
            if (direct == ExpItemDirection.UP)
            {
                MoveUpSelectedItem(_selIndex);
                return;
            }
            if (direct == ExpItemDirection.DOWN)
            {
                MoveDownSelectedItem(_selIndex);
                return;
            }
            if (direct == ExpItemDirection.TOBOTTOM)
            {
                MoveToBottomSelectedItem(_selIndex);
                return;
            }
        }
        private void MoveToTopSelectedItem(int _selIndex)
        {
            #region 非法测试
            if (_selIndex < 0 || _selIndex >= ExportItemsCount)
            {
                return;
            }
            #endregion
            // 已经是最上面一项了
            if (_selIndex == 0)
            {
                return;
            }
            // 默认选中的项目置顶
            ExportListItem tempItem = new ExportListItem(_exportitems[_selIndex]);
            
            // The copy taken above is needed because the first step overwrites the selected
            // position. Entries above it then shift down one place, from the selection upward, so
            // none is overwritten before it is copied; for example, index 2 of A,B,C,D gives
            // C,A,B,D.
            for (int i = _selIndex - 1; i >= 0; i--)
            {// 所有元素下移
                _exportitems[i + 1].Copy(_exportitems[i]);
            }
            _exportitems[0].Copy(tempItem);
            tempItem = null;
        }
        private void MoveUpSelectedItem(int _selIndex)
        {
            #region 非法测试
            if (_selIndex < 0 || _selIndex >= ExportItemsCount)
            {
                return;
            }
            #endregion
            // 已经是最上面一项了
            if (_selIndex == 0)
            {
                return;
            }
            // 与上一项交换
            ExportListItem tempItem = new ExportListItem(_exportitems[_selIndex]);
            // Swaps with the previous entry through the temporary copy; for example, index 1 of
            // A,B,C becomes B,A,C.
            _exportitems[_selIndex].Copy(_exportitems[_selIndex - 1]);
            _exportitems[_selIndex - 1].Copy(tempItem);
            tempItem = null;
        }
        private void MoveDownSelectedItem(int _selIndex)
        {
            #region 非法测试
            if (_selIndex < 0 || _selIndex >= ExportItemsCount)
            {
                return;
            }
            #endregion
            // 已经是最下面一项了
            if (_selIndex == (ExportItemsCount - 1))
            {
                return;
            }
            // 与下一项交换
            ExportListItem tempItem = new ExportListItem(_exportitems[_selIndex]);
            // Swaps with the next entry; for example, index 1 of A,B,C becomes A,C,B.
            _exportitems[_selIndex].Copy(_exportitems[_selIndex + 1]);
            _exportitems[_selIndex + 1].Copy(tempItem);
            tempItem = null;
        }
        private void MoveToBottomSelectedItem(int _selIndex)
        {
            #region 非法测试
            if (_selIndex < 0 || _selIndex >= ExportItemsCount)
            {
                return;
            }
            #endregion
            // 已经是最下面一项了
            if (_selIndex == (ExportItemsCount - 1))
            {
                return;
            }
            // 选中的项目置底
            int endIndex = ExportItemsCount - 1;
            ExportListItem tempItem = new ExportListItem(_exportitems[_selIndex]);

            // Entries below the selection shift up one place, from the selection downward, and
            // then the saved entry goes last; for example, index 1 of A,B,C,D gives A,C,D,B.
            for (int i = _selIndex; i <= endIndex - 1; i++)
            {// 所有元素上移
                _exportitems[i].Copy(_exportitems[i+1]);
            }
            _exportitems[endIndex].Copy(tempItem);
            tempItem = null;
        }
        #endregion
        #region 导出列表数据
        /// <summary>
        /// 清空导出项
        /// </summary>
        private void ClearExportItems()
        {
            if (ExportItemsCount == 0)
            {
                return;
            }
            for (int i = 0; i < ExportItemsCount; i++)
            {
                // The slots are nulled before Clear, and the list object itself is kept for reuse.
                _exportitems[i] = null;
            }
            _exportitems.Clear();
        }
        /// <summary>
        /// 刷新导出项
        /// </summary>
        void RefeshExportItems()
        {
            // Rebuilds from the project file list, keeping only analysed files, so Num counts kept
            // entries only; analysed files at positions 0 and 3 become entries 0 and 1.
            ClearExportItems();
            // 列表
            PST_Project pstPro = App.PST_Project;
            ParallelSeismicFile curPstFile = App.ParallelSeismicFile;
            PST_FileList pstLst = pstPro.FileLst;
            if (pstLst.Size() == 0)
            {
                // A project with no files leaves the list empty, and SelectedIndex keeps whatever
                // value it had before.
                return;
            }
            SelectedIndex = 0;  // 默认选中第一个
            // 导出项
            for (int i = 0, newIndex = 0; i < pstLst.Size(); i++)
            {
                if (pstLst[i].IsAnalysized)
                {
                    // Substring(11) keeps ExpTime from its twelfth character on and requires at
                    // least 11 characters. Lengths and velocities use two decimals, e.g. 12.5
                    // becomes "12.50". sLength and PrePL both take PileLength, and every entry
                    // starts checked.
                    _exportitems.Add(new ExportListItem()
                    {
                        Num = newIndex,
                        FileName = pstLst[i].FileName,
                        FilePath = pstLst[i].FilePath,
                        BoltNumber = pstLst[i].BoltNum,
                        sDate = pstLst[i].ExpDate,
                        sTime = pstLst[i].ExpTime.Substring(11),
                        sLength = pstLst[i].PileLength.ToString("0.00"),
                        sVelocity = pstLst[i].PileVelocity.ToString("0.00"),
                        PrePL = pstLst[i].PileLength.ToString("0.00"),
                        ModifyPL = pstLst[i].ModifyPL.ToString("0.00"),
                        Diameter = pstLst[i].Diameter.ToString(),
                        Width = pstLst[i].Width.ToString(),
                        Description = pstLst[i].Description,
                        IsChecked = true   // 默认选中
                    });
                    // When an entry's path equals the open file's path, SelectedIndex moves to it;
                    // otherwise it stays 0.
                    if (curPstFile.FilePath.CompareTo(pstLst[i].FilePath) == 0)
                    {
                        SelectedIndex = newIndex;
                    }
                    newIndex++;
                }
            }
        }
        /// <summary>
        /// 释放设备上下文
        /// </summary>
        private void ReleaseReportBuilder()
        {
            // Disposes the current builder and clears the field, so calling this again does
            // nothing.
            if (_reportBuilder != null)
            {
                _reportBuilder.Dispose();
                _reportBuilder = null;
            }
        }
        #endregion
        #region 外部属性
        public List<ExportListItem> ExportItems
        {
            get
            {
                return _exportitems;
            }
        }
        public int ExportItemsCount
        {
            get
            {
                // A null list counts as empty, so the index checks and loops that use this count
                // return early after Close.
                if (_exportitems == null)
                {
                    return 0;
                }
                else
                {
                    return _exportitems.Count;
                }
            }
        }
        /// <summary>
        /// 当前选中的条目下标
        /// </summary>
        public int SelectedIndex {set { _selectedIndex = value; }get { return _selectedIndex; } }
        /// <summary>
        /// 当前选中的条目
        /// </summary>
        public ExportListItem SelectedItem
        {
            get
            {
                // Returns null for -1 or for any index outside the current list, for example after
                // the list has been cleared.
                if (SelectedIndex < 0 || SelectedIndex >= ExportItemsCount)
                {
                    return null;
                }
                return _exportitems[SelectedIndex];
            }
        }
        /// <summary>
        /// 测试文件
        /// </summary>
        private ParallelSeismicFile _pstFile;
        /// <summary>
        /// 指示列表从零开始,-1表示无效
        /// </summary>
        private int _selectedIndex = -1;
        /// <summary>
        /// 列表的元素
        /// </summary>
        private List<ExportListItem> _exportitems;
        /// <summary>
        /// Holds the builder of the latest output operation; each output method sets it and
        /// ReleaseReportBuilder clears it.
        /// </summary>
        private ReportBuilder _reportBuilder;
        #endregion
    }
}
