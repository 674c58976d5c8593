/*
 * Main window that switches between the main analysis view and the report view. It routes each
 * menu and toolbar command to the open data file (App.ParallelSeismicFile), a view or a dialog.
 * Every command is registered through Bind with an action and an enable test. The tests read
 * _viewMode, App.IsFileOpen and App.DisplaySetting, so commands enable and disable as these
 * change. After an edit the views are redrawn through UpdateAllView with a refresh mode suited to
 * the edit. After opening or saving, the file's folder becomes the current project and the file
 * tree is refreshed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace SOLVEZA
{
    /// <summary>
    /// 主窗口：承载主视图与报告视图，并把 CustomCommands 的每个命令接到已有代码上
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Which of the two views is visible; only SwitchView changes it, and IsMain and IsReport
        /// derive from it.
        /// </summary>
        private VIEWMODE _viewMode = VIEWMODE.MAINVIEW;

        public MainWindow()
        {
            InitializeComponent();
            Title = myAppVersionInfo.AppName;

            //“文件”菜单
            Bind(CustomCommands.OpenfileCommand, (s, e) => AfterOpen(PstFile.OpenFile()), () => IsMain);
            Bind(CustomCommands.SavefileCommand, (s, e) => DoSave(), () => IsMainOpen);
            Bind(CustomCommands.SaveAsCommand, (s, e) => DoSaveAs(), () => IsMainOpen);
            // A single-file read refreshes the views only when it reports success.
            Bind(CustomCommands.ReadSingleCommand, (s, e) => { if (PstFile.ReadSingleFile()) RefreshAfterEdit(); }, () => IsMainOpen);
            Bind(CustomCommands.SaveSingleCommand, (s, e) => PstFile.SaveCurrentNode(), () => IsMainOpen);
            Bind(CustomCommands.ExportCurExcelCommand, (s, e) => { }, () => false);
            Bind(CustomCommands.PrintSetCommand, (s, e) => reportView.DoPrintStyleSet(), () => IsReport);
            // Print, preview and export are enabled only in the report view, and only while
            // DisplaySetting.CanExecuteExport is true.
            Bind(CustomCommands.PrintPreCommand, (s, e) => reportView.DoPrintPre(), () => CanExport);
            Bind(CustomCommands.PrintCommand, (s, e) => reportView.DoDirectPrint(), () => CanExport);
            Bind(CustomCommands.ExportWordCommand, (s, e) => reportView.DoExportToWord(), () => CanExport);
            // ReportView.DoExportToExcel 已经废除（空方法）
            Bind(CustomCommands.ExportExcelCommand, (s, e) => { }, () => false);
            Bind(CustomCommands.ExportEmfCommand, (s, e) => reportView.DoExportToBMP(), () => CanExport);
            Bind(CustomCommands.ExportNodeCurveCommand, (s, e) => { }, () => false);
            Bind(CustomCommands.GenerateCountInfoCommand, (s, e) => reportView.DoExportCountInfo(), () => CanExport);
            Bind(CustomCommands.ExitCommand, (s, e) => Close(), () => true);
            Bind(CustomCommands.RecentListCommand, (s, e) => { }, () => false);

            //“系统设置”菜单
            Bind(CustomCommands.SystemSettingCommand, (s, e) => DoSystemSetting(), () => IsMain);
            Bind(CustomCommands.DisplaySettingCommand, (s, e) => { }, () => false);
            Bind(CustomCommands.LanguageSwitchCommand, (s, e) => DoSwitchLanguage(), () => true);

            //“视图”菜单
            Bind(CustomCommands.ToolBarCommand, (s, e) => toolBar.Visibility = ToggleChecked(menuToolBar, e) ? Visibility.Visible : Visibility.Collapsed, () => true);
            Bind(CustomCommands.StatusBarCommand, (s, e) => statusBar.Visibility = ToggleChecked(menuStatusBar, e) ? Visibility.Visible : Visibility.Collapsed, () => true);
            Bind(CustomCommands.ParaBarCommand, (s, e) => ShowParaBar(ToggleChecked(menuParaBar, e)), () => true);
            Bind(CustomCommands.ZoomInAreaCommand, (s, e) => mainView.DoZoomArea(true), () => IsMainOpen && IsWaveMode);
            Bind(CustomCommands.ZoomOutAreaCommand, (s, e) => mainView.DoZoomArea(false), () => IsMainOpen && IsWaveMode);
            Bind(CustomCommands.MainViewCommand, (s, e) => DoMainView(), () => IsReport || IsMainOpen);
            Bind(CustomCommands.SingleViewCommand, (s, e) => mainView.DoExpand(true), () => IsMainOpen);
            // The argument depends on the profile display mode: 1 in wave mode, 0 otherwise.
            Bind(CustomCommands.SwitchMainViewCommand, (s, e) => mainView.SelectDoc1Pane(IsWaveMode ? 1 : 0), () => IsMain);
            Bind(CustomCommands.SwitchGraphViewCommand, (s, e) => (App.DisplaySetting.GraphMode == GRAPHMODE.ScatterMode ? mainView.Doc4 : mainView.Doc3).IsSelected = true, () => IsMain);
            // The menu item's CommandParameter carries the index. For example, a parameter of "2"
            // sets DisplayMode to 2, which scales by the trigger factor, and every view is then
            // redrawn.
            Bind(CustomCommands.ProfileModeCommand, (s, e) => { App.DisplaySetting.DisplayMode = IndexOf(e); Redraw(); }, () => IsMain);
            Bind(CustomCommands.CurveEnlargeScaleCommand, (s, e) => { App.DisplaySetting.WaveZoomInScale = IndexOf(e); Redraw(); }, () => IsMain);
            Bind(CustomCommands.FileModeCommand, (s, e) => { App.DisplaySetting.FillModeIndex = IndexOf(e); Redraw(); }, () => IsMain);

            //“辅助曲线”菜单
            Bind(CustomCommands.RestoreCurCommand, (s, e) => { PstFile.RestoreCur(); PstFile.ReCalcSectionMaxV(); RefreshAfterEdit(); }, () => IsMainOpen);
            // Restoring all goes through AfterOpen like an open. Its result decides whether the
            // views and the project refresh, and the wait window is stopped either way.
            Bind(CustomCommands.RestoreAllCommand, (s, e) => AfterOpen(PstFile.RestoreAll()), () => IsMainOpen);
            Bind(CustomCommands.CopyCommand, (s, e) => mainView.waveStaff.OnCopy(), () => IsMainOpen && IsWaveMode && mainView.waveStaff.IsEnableCopy);
            Bind(CustomCommands.PasteCommand, (s, e) => mainView.waveStaff.OnPaste(), () => IsMainOpen && IsWaveMode && mainView.waveStaff.IsEnablePaste);
            // The gear index is changed only when the enable test, which asks AnalyzedPara whether
            // another step is allowed, has passed.
            Bind(CustomCommands.StretchCommand, (s, e) => { PstFile.AnalyzedPara.CurGrearI++; Redraw(); }, () => IsMainOpen && PstFile.AnalyzedPara.CanExecuteStretch());
            Bind(CustomCommands.CompressCommand, (s, e) => { PstFile.AnalyzedPara.CurGrearI--; Redraw(); }, () => IsMainOpen && PstFile.AnalyzedPara.CanExecuteCompress());
            Bind(CustomCommands.LeftShiftCommand, (s, e) => { PstFile.MoveHorizon(MOVEOPERATE.WAVE_LEFTSIDE); RefreshAfterEdit(); }, () => IsMainOpen);
            Bind(CustomCommands.RightShiftCommand, (s, e) => { PstFile.MoveHorizon(MOVEOPERATE.WAVE_RIGHTSIDE); RefreshAfterEdit(); }, () => IsMainOpen);
            Bind(CustomCommands.UpShiftCommand, (s, e) => { PstFile.MoveVertical(MOVEOPERATE.WAVE_UPSIDE); RefreshAfterEdit(); }, () => IsMainOpen);
            Bind(CustomCommands.DownShiftCommand, (s, e) => { PstFile.MoveVertical(MOVEOPERATE.WAVE_DOWNSIDE); RefreshAfterEdit(); }, () => IsMainOpen);
            Bind(CustomCommands.ReverseShiftCommand, (s, e) => { PstFile.Reverse(); RefreshAfterEdit(); }, () => IsMainOpen);
            Bind(CustomCommands.SpectrumCommand, (s, e) => DoSpectrum(), () => IsMainOpen);

            //“数字曲线”菜单
            Bind(CustomCommands.DigitalFilterCommand, (s, e) => DoDigitalFilter(), () => IsMainOpen);

            //“判读”菜单
            Bind(CustomCommands.JudgeFormatCommand, (s, e) => { }, () => false);
            Bind(CustomCommands.CallFirstCommand, (s, e) => DoCallFirst(), () => IsMainOpen);
            // The report view is prepared before it is made visible. The command needs at least
            // one analysed file in the project.
            Bind(CustomCommands.ExportReportCommand, (s, e) => { reportView.PrepareInReportView(); SwitchView(VIEWMODE.REPORTVIEW); }, () => IsMain && App.PST_Project.IsExistAnalysisedFile());
            Bind(CustomCommands.TrendencyJudgeCommand, (s, e) => DoTrendencyJudge(), () => IsMainOpen);
            // AnalyzedTrendLine.Modify 只判断有无选中线，不做修改
            Bind(CustomCommands.TrendencyModifyCommand, (s, e) => { }, () => false);
            // The selection flag is dropped before the shared trend-line refresh.
            Bind(CustomCommands.TrendencyDeleteCommand, (s, e) => { PstFile.TrendLines.Delete(); App.DisplaySetting.IsSelectedTrendLine = false; AfterTrendLineChanged(); }, () => IsTrendLineSelected);
            Bind(CustomCommands.SetAsPileBodyCommand, (s, e) => SetTrendLineType(eTrendLineType.PILEBODY), () => IsTrendLineSelected);
            Bind(CustomCommands.SetAsDefectCommand, (s, e) => SetTrendLineType(eTrendLineType.DEFECTS), () => IsTrendLineSelected);
            Bind(CustomCommands.SetAsBearingLayerCommand, (s, e) => SetTrendLineType(eTrendLineType.BEARINGLAYER), () => IsTrendLineSelected);
            Bind(CustomCommands.FitTrendencyLineCommand, (s, e) => DoFitTrendency(), () => IsMainOpen);
            Bind(CustomCommands.ReportSaveCommand, (s, e) => reportView.DoSave(), () => IsReport);
        }

        #region 状态
        private static ParallelSeismicFile PstFile
        {
            get { return App.ParallelSeismicFile; }
        }
        private bool IsMain
        {
            get { return _viewMode == VIEWMODE.MAINVIEW; }
        }
        private bool IsReport
        {
            get { return _viewMode == VIEWMODE.REPORTVIEW; }
        }
        /// <summary>
        /// Commands that read or edit file data need both the main view and an open file.
        /// </summary>
        private bool IsMainOpen
        {
            get { return IsMain && App.IsFileOpen; }
        }
        private bool IsWaveMode
        {
            get { return App.DisplaySetting.PFDisplayMode == PROFILEDISPLAYMODE.WaveMode; }
        }
        private bool CanExport
        {
            get { return IsReport && App.DisplaySetting.CanExecuteExport; }
        }
        /// <summary>
        /// Trend-line type and delete commands need the main view, an open file, trend mode and a
        /// selected line.
        /// </summary>
        private bool IsTrendLineSelected
        {
            get { return IsMainOpen && App.DisplaySetting.TendencyState && App.DisplaySetting.IsSelectedTrendLine; }
        }
        #endregion

        #region 窗口事件
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DrawImageTool.GetScreenScaleRate();
            // 停靠窗格与文档页的标题只由 UpdateLanguage 设置
            mainView.UpdateLanguage();
            // A file given on the command line is opened only after the view titles have been set.
            if (App.IsArgsOpenFile)
            {
                HanleOpenFile(App.ArgsOpenFile, false);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            reportView.Close();
        }

        private void OnAboutClick(object sender, RoutedEventArgs e)
        {
            AboutWindow.Show(this, "About", myAppVersionInfo.AppName, myAppVersionInfo.AppVersion);
        }
        #endregion

        #region 文件与项目
        /// <summary>
        /// 打开指定文件（项目文件树选中文件、命令行参数）
        /// </summary>
        public void HanleOpenFile(string path, bool bNoWait)
        {
            AfterOpen(PstFile.OpenFile(path, bNoWait));
        }

        /// <summary>
        /// ParallelSeismicFile.OpenFile 启动等待窗口但不关闭，这里统一关闭
        /// </summary>
        private void AfterOpen(bool isOpened)
        {
            // 打开文件清除原有趋势线及选中（读到一半失败时也已清除），选中标记随之清除
            App.DisplaySetting.IsSelectedTrendLine = false;
            // On failure the views and the project stay as they are, but the wait window is still
            // stopped below.
            if (isOpened)
            {
                mainView.HandleOpenFile();
                mainView.UpdateAllView(RefreshStaffMode.RefreshAll);
                UpdateProject(PstFile.FilePath);
            }
            CustomWait.Stop();
        }

        private void DoSave()
        {
            // 先把面板上的修改写回文件对象
            mainView.UpdateParameter(true);
            // The project is updated only when the save succeeds.
            if (PstFile.SaveFile())
            {
                UpdateProject(PstFile.FilePath);
            }
        }

        private void DoSaveAs()
        {
            mainView.UpdateParameter(true);
            // After Save As, FilePath may point into a new folder, and UpdateProject then opens or
            // creates that folder's project.
            if (PstFile.SaveAs())
            {
                UpdateProject(PstFile.FilePath);
            }
        }

        /// <summary>
        /// 文件所在目录即项目目录：换目录时打开或新建该目录的项目，
        /// 同目录的新文件加入列表，已在列表中的文件刷新其信息；
        /// 然后刷新参数面板（按面板的排序方式排列文件列表）和文件树
        /// </summary>
        private void UpdateProject(string path)
        {
            PST_Project project = App.PST_Project;
            string dir = ShareElement.GetFileDirectory(path);
            string proPath = PST_Project.generaterProjectFilePath(dir);
            if (project.IsNewProject(proPath))
            {
                if (project.IsProjectFile(proPath))
                {
                    project.OpenProjectFile(proPath);
                }
                else
                {
                    project.CreateProject(dir);
                }
            }
            else if (!project.InTheProject(path))
            {
                project.AddPSTFile(path);
            }
            else
            {
                project.UpdateFileInfo(path);
            }
            mainView.UpdateParameter(false);
            mainView.UpdateFileTree();
            // The status bar shows the full path of the file just opened or saved.
            txtStatus.Text = path;
        }
        #endregion

        #region 视图
        private void SwitchView(VIEWMODE mode)
        {
            // Visibility follows _viewMode, so what is shown and the enable tests stay in step.
            _viewMode = mode;
            mainView.Visibility = IsMain ? Visibility.Visible : Visibility.Collapsed;
            reportView.Visibility = IsReport ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 报告视图中回到主视图；主视图中取消单道放大
        /// </summary>
        private void DoMainView()
        {
            if (IsReport)
            {
                reportView.BackToMainView();
                SwitchView(VIEWMODE.MAINVIEW);
            }
            else
            {
                mainView.DoExpand(false);
            }
        }

        /// <summary>
        /// 菜单点击时 WPF 已切换勾选，快捷键时在这里切换
        /// </summary>
        private static bool ToggleChecked(MenuItem item, ExecutedRoutedEventArgs e)
        {
            if (e.OriginalSource != item)
            {
                item.IsChecked = !item.IsChecked;
            }
            return item.IsChecked;
        }

        private void ShowParaBar(bool isShow)
        {
            if (isShow)
            {
                mainView.left1.Show();
                reportView.left1.Show();
            }
            else
            {
                mainView.left1.Hide();
                reportView.left1.Hide();
            }
        }

        private static int IndexOf(ExecutedRoutedEventArgs e)
        {
            // Convert.ToInt32 accepts the string parameter set in XAML: "3" gives 3 and a null
            // parameter gives 0.
            return Convert.ToInt32(e.Parameter);
        }

        private void Redraw()
        {
            mainView.UpdateAllView(RefreshStaffMode.RefreshAll);
        }

        /// <summary>
        /// 与波列图刷新请求（RefreshingView）相同的刷新
        /// </summary>
        private void RefreshAfterEdit()
        {
            mainView.UpdateAllView(RefreshStaffMode.RefreshNoTop);
        }

        private void DoSwitchLanguage()
        {
            ((App)Application.Current).SwitchLanguage(App.AppLanguage == ELanguage.Chinese ? "en-US" : "zh-CN");
            App.DisplaySetting.Language = App.AppLanguage;
            Title = myAppVersionInfo.AppName;
            mainView.UpdateLanguage();
        }
        #endregion

        #region 对话框
        private void DoSystemSetting()
        {
            // The old refine index is kept so the spectrum is recomputed only when the dialog
            // changed it. For example, 8 kept at 8 skips DoFFT, while 8 changed to 16 reruns it.
            int reIndex = App.DisplaySetting.SpectrumReIndex;
            SystemSettingWindow dlg = new SystemSettingWindow() { Owner = this };
            // On cancel nothing is recomputed or redrawn.
            if (dlg.ShowDialog() != true)
            {
                return;
            }
            if (reIndex != App.DisplaySetting.SpectrumReIndex)
            {
                PstFile.DoFFT(App.DisplaySetting.SpectrumReIndex);
            }
            Redraw();
        }

        /// <summary>
        /// 时域→频谱：先确认细化指数（变化则重算频谱）；频谱→时域直接切换
        /// </summary>
        private void DoSpectrum()
        {
            if (App.DisplaySetting.WaveMode == WAVEMODE.Spectrum)
            {
                App.DisplaySetting.WaveMode = WAVEMODE.Time;
                Redraw();
                return;
            }
            int reIndex = App.DisplaySetting.SpectrumReIndex;
            ReIndexWindow dlg = new ReIndexWindow() { Owner = this };
            // The text box binds straight to DisplaySetting.SpectrumReIndex. Each keystroke that
            // passes ReIndexValidationRule writes through, so the setting changes while the user
            // types.
            Binding binding = new Binding("SpectrumReIndex") { Source = App.DisplaySetting, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, NotifyOnValidationError = true };
            binding.ValidationRules.Add(new ReIndexValidationRule());
            dlg.txtReIndex.SetBinding(TextBox.TextProperty, binding);
            if (dlg.ShowDialog() != true)
            {
                // Edits have already reached the setting, so cancel puts the old index back.
                App.DisplaySetting.SpectrumReIndex = reIndex;
                return;
            }
            if (reIndex != App.DisplaySetting.SpectrumReIndex)
            {
                PstFile.DoFFT(App.DisplaySetting.SpectrumReIndex);
            }
            // The spectrum is recomputed before WaveMode switches, so the redraw uses the new
            // index.
            App.DisplaySetting.WaveMode = WAVEMODE.Spectrum;
            Redraw();
        }

        private void DoDigitalFilter()
        {
            // The dialog is seeded with the low and high cutoffs stored in the file's experiment
            // parameters.
            DigitalFilterWindow dlg = new DigitalFilterWindow(PstFile.ExperimentPara.LowFilter, PstFile.ExperimentPara.HighFilter) { Owner = this };
            // The handler runs inside ShowDialog when OK is pressed, before the dialog closes.
            dlg.DigitalFilterEvent += OnDigitalFilter;
            dlg.ShowDialog();
        }

        /// <summary>
        /// nRangeIndex: 0 = 全部深度，1 = 当前深度；pass 为截止频率（Hz）
        /// </summary>
        private void OnDigitalFilter(int nRangeIndex, bool isLowPass, int pass)
        {
            // Any index other than 0, not only 1, takes the single-depth path.
            if (nRangeIndex == 0)
            {
                PstFile.DoDigitalFilter(isLowPass, pass);
            }
            else
            {
                PstFile.DoSingleDigitalFilter(isLowPass, pass);
            }
            // Section maxima are recomputed after either path and before the redraw.
            PstFile.ReCalcSectionMaxV();
            RefreshAfterEdit();
        }

        /// <summary>
        /// 对当前高亮的剖面做首波计算
        /// </summary>
        private void DoCallFirst()
        {
            // CallFirstIndex is set before the dialog is created and Init is called.
            PstFile.CallFirstIndex = App.DisplaySetting.HighLightProfileI;
            CRSMCallFirstWindow dlg = new CRSMCallFirstWindow() { Owner = this };
            dlg.Init();
            dlg.ShowDialog();
        }

        private void DoFitTrendency()
        {
            // 尚未设置分层（全为 0）时，桩身段从最小深度起、持力层段到最大深度止，
            // 否则对话框各深度的校验范围上限为 0，输入任何深度都不通过
            if (App.DisplaySetting.BLEndDepth == 0f)
            {
                // Only BLEndDepth is tested; once it is non-zero, the four stored depths are
                // reused as they are. For a file spanning 1.0 to 20.0 m, the pile-body window
                // becomes 1.0–1.0 and the bearing layer 20.0–20.0.
                App.DisplaySetting.PBStartDepth = App.DisplaySetting.PBEndDepth = PstFile.get_MinDepth();
                App.DisplaySetting.BLStartDepth = App.DisplaySetting.BLEndDepth = PstFile.get_MaxDepth();
            }
            WinTrendencyLayers dlg = new WinTrendencyLayers(App.DisplaySetting.PBStartDepth, App.DisplaySetting.PBEndDepth, App.DisplaySetting.BLStartDepth, App.DisplaySetting.BLEndDepth) { Owner = this };
            // Fitting runs only after OK, and the redraw and panel update happen only when fitting
            // reports success.
            if (dlg.ShowDialog() == true && PstFile.DoFitTrendency())
            {
                // 拟合清除了所有趋势线及选中
                App.DisplaySetting.IsSelectedTrendLine = false;
                Redraw();
                mainView.UpdateParameter(false);
            }
        }
        #endregion

        #region 趋势线
        private void DoTrendencyJudge()
        {
            // Leaving trend mode clears the views' trend-line flags before the refresh.
            App.DisplaySetting.TendencyState = !App.DisplaySetting.TendencyState;
            if (!App.DisplaySetting.TendencyState)
            {
                mainView.ResetTrendLineFlags();
            }
            RefreshAfterEdit();
        }

        private void SetTrendLineType(eTrendLineType type)
        {
            AnalyzedTrendLine trendLines = PstFile.TrendLines;
            trendLines.SelectedLine.SetLineType(type);
            // 按新类型排序（桩身、持力层、缺陷），再像读入文件时那样逐条压入，由 PushBack 按类型
            // 重设桩身/持力层/缺陷标记；序号随位置。重新压入清除了选中
            trendLines.Sort();
            // A copy is taken because the lines are pushed back into the same container after it
            // is cleared.
            TrendLineData[] lines = trendLines.TrendLst.ToArray();
            trendLines.Clear(false);
            for (int i = 0; i < lines.Length; i++)
            {
                // Numbers follow the sorted position: the first line gets 0, the second gets 1,
                // and so on.
                lines[i].Num = i;
                trendLines.PushBack(lines[i]);
            }
            App.DisplaySetting.IsSelectedTrendLine = false;
            AfterTrendLineChanged();
        }

        /// <summary>
        /// 与 MainView 中 Delete 键删除趋势线后的处理相同
        /// </summary>
        private void AfterTrendLineChanged()
        {
            // HandlerTrendLineTypeChanged runs before the refresh, so the redraw sees its results.
            PstFile.HandlerTrendLineTypeChanged();
            mainView.UpdateAllView(RefreshStaffMode.RefreshSingle);
        }
        #endregion

        /// <summary>
        /// 每个命令一个 CommandBinding
        /// </summary>
        private void Bind(RoutedUICommand command, ExecutedRoutedEventHandler executed, Func<bool> canExecute)
        {
            // The enable lambda is evaluated each time WPF requeries commands, so every test reads
            // the current state rather than a value captured at binding time.
            CommandBindings.Add(new CommandBinding(command, executed, (s, e) => e.CanExecute = canExecute()));
        }
    }
}
