/*
 * MainView hosts the docked staff controls (wave, grid, scatter, histogram and parameter panel)
 * and relays between them. The constructor subscribes to their pick, selection and refresh events,
 * and each handler turns an event into updates on the shared App.ParallelSeismicFile and
 * App.DisplaySetting before redrawing. Which profile staff is refreshed depends on PFDisplayMode,
 * and which graph staff depends on GraphMode; both modes are set when a dock document becomes
 * selected. Selection moves, from arrow keys or staff events, write SelectedIndex on the shared
 * file and then redraw with RefreshSingle. The public methods forward commands from the main
 * window to the matching staff.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SOLVEZA
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    public partial class MainView : UserControl
    {
        /// <summary>
        /// Only OnTpChanged reads this field; the other handlers read App.ParallelSeismicFile
        /// directly each time they run.
        /// </summary>
        private ParallelSeismicFile _pstFile;

        public MainView()
        {
            InitializeComponent();
            // The field keeps the reference taken here, so a later reassignment of
            // App.ParallelSeismicFile is not seen through _pstFile.
            _pstFile = App.ParallelSeismicFile; 
            // The wave and grid staffs send Tp and depth-index changes to the same handlers, so
            // picking behaves the same in either profile mode.
            waveStaff.TpChanged += new TpRoutedEventHandler(OnTpChanged);
            waveStaff.DeepIndexChanged += new DeepIndexRoutedEventHandler(OnDeepIndexChanged);
            waveStaff.UpdateAllView += new UpdateAllViewHandler(UpdateAllView);
            waveStaff.UpdateParaInfo += new UpdateParaInfoHandler(UpdateParameter); 
            // A refresh request redraws every view with RefreshNoTop and reloads parameter tab 1
            // without saving or validating.
            waveStaff.RefreshingView += new StaffInfoRoutedEventHandler((s, e) =>
            {
                UpdateAllView(RefreshStaffMode.RefreshNoTop);
                UpdateParameter(false, 1);
            }); 
            waveStaff.SelectedIndexMoveEvent += new SelectedIndexMoveHandler(HandleSelectIndexMove);
            gridStaff.TpChanged += new TpRoutedEventHandler(OnTpChanged);
            gridStaff.DeepIndexChanged += new DeepIndexRoutedEventHandler(OnDeepIndexChanged);
            gridStaff.SelectedIndexMoveEvent += new SelectedIndexMoveHandler(HandleSelectIndexMove);
            // Scatter and histogram selections are handled as depth-index changes;
            // OnDeepIndexChanged routes them by staff number and GraphMode.
            scatterStaff.SelectedIndexChanged += new DeepIndexRoutedEventHandler(OnDeepIndexChanged);
            scatterStaff.UpdateAllView += new UpdateAllViewHandler(UpdateAllView);
            histogramStaff.SelectedIndexChanged += new DeepIndexRoutedEventHandler(OnDeepIndexChanged);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        } 
        /// <summary>
        /// Closing the parameter pane unchecks the main window's parameter menu item so the menu
        /// stays in step with the pane.
        /// </summary>
        private void OnLeft1Closed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow).menuParaBar.IsChecked = false;
        }
        private void SwitchDisplayMode(object sender, EventArgs e)
        { 
            //只要内容有切换，就进入这个函数
            if (App.DisplaySetting == null)
                return;
            // Only LayoutDocument senders are handled, and the type is matched by its full name
            // before the cast.
            if (sender.GetType().ToString().CompareTo("Xceed.Wpf.AvalonDock.Layout.LayoutDocument") != 0)
                return;
            Xceed.Wpf.AvalonDock.Layout.LayoutDocument _document = sender as Xceed.Wpf.AvalonDock.Layout.LayoutDocument;
            if (_document == null)
                return;
            // Only a selected doc1 or doc2 changes the mode; any other id, or a document that is
            // being deselected, leaves the mode as it is but still reaches UpdateLayout.
            if (_document.ContentId.CompareTo("doc1") == 0 && _document.IsSelected)
            {
                App.DisplaySetting.PFDisplayMode = PROFILEDISPLAYMODE.WaveMode;
                waveStaff.SwitchDisplayMode();
            }
            else if (_document.ContentId.CompareTo("doc2") == 0 && _document.IsSelected)
            {
                App.DisplaySetting.PFDisplayMode = PROFILEDISPLAYMODE.GridMode;
                gridStaff.SwitchDisplayMode();
            }
            UpdateLayout();
        }

        /// <summary>
        /// Writes the current dock layout as XML to lay.txt in the working directory, which is the
        /// same file ReSetAvalonDockLayout reads back.
        /// </summary>
        private void SaveAvalonDockLayout()
        {
            Xceed.Wpf.AvalonDock.Layout.Serialization.XmlLayoutSerializer serializer = new Xceed.Wpf.AvalonDock.Layout.Serialization.XmlLayoutSerializer(DManager);
            using (var stream = new StreamWriter("lay.txt"))
                serializer.Serialize(stream);
        }
        /// <summary>
        /// Reads the layout from lay.txt; StreamReader throws if SaveAvalonDockLayout has not
        /// written the file yet.
        /// </summary>
        private void ReSetAvalonDockLayout()
        {
            Xceed.Wpf.AvalonDock.Layout.Serialization.XmlLayoutSerializer serializer = new Xceed.Wpf.AvalonDock.Layout.Serialization.XmlLayoutSerializer(DManager);
            using (var stream = new StreamReader("lay.txt"))
                serializer.Deserialize(stream);

        }

        /// <summary>
        /// Follows the SwitchDisplayMode pattern for the graph pane: doc3 selects scatter and doc4
        /// selects histogram. The graph that becomes visible is redrawn with RefreshAllWave; no
        /// UpdateLayout call follows.
        /// </summary>
        private void SwitchGraphMode(object sender, EventArgs e)
        {
            if (sender.GetType().ToString().CompareTo("Xceed.Wpf.AvalonDock.Layout.LayoutDocument") != 0)
                return;
            Xceed.Wpf.AvalonDock.Layout.LayoutDocument _document = sender as Xceed.Wpf.AvalonDock.Layout.LayoutDocument;
            if (_document == null || App.DisplaySetting == null)
                return;
            if (_document.ContentId.CompareTo("doc3") == 0 && _document.IsSelected)
            {
                App.DisplaySetting.GraphMode = GRAPHMODE.ScatterMode;
                scatterStaff.UpdateView(RefreshStaffMode.RefreshAllWave);
            }
            else if (_document.ContentId.CompareTo("doc4") == 0 && _document.IsSelected)
            {
                App.DisplaySetting.GraphMode = GRAPHMODE.Histogram;
                histogramStaff.UpdateView(RefreshStaffMode.RefreshAllWave);
            }
        }
        /// <summary>
        /// The tab index defaults to -1 and is passed through unchanged to the parameter panel.
        /// </summary>
        public void UpdateParameter(Boolean bSaveAndValidate = false, int _tabI = -1)
        {
            paraInfoStaff.UpdateParameter(bSaveAndValidate, _tabI);
        }
        public void UpdateFileTree()
        {
            paraInfoStaff.UpdateFileTree();
        }
        public void RefreshFileTreeItem(bool isAnalysized)
        {
            paraInfoStaff.RefreshFileTreeItem(isAnalysized);
        }
        /// <summary>
        /// After a file opens, each display staff is told in the order wave, grid, scatter,
        /// histogram; the parameter panel is not.
        /// </summary>
        public void HandleOpenFile()
        {
            waveStaff.HandleOpenFile();
            gridStaff.HandleOpenFile();
            scatterStaff.HandleOpenFile();
            histogramStaff.HandleOpenFile();
        }
        /// <summary>
        /// Only the active profile staff is refreshed, while scatter and histogram always receive
        /// the same mode.
        /// </summary>
        public void UpdateAllView(RefreshStaffMode _mode)
        {
            if (App.DisplaySetting.PFDisplayMode == PROFILEDISPLAYMODE.WaveMode)
            {
                bool bResetWait = false;
                // The busy indicator is started only when it is idle and the mode includes a
                // RefreshWaveOrList flag. bResetWait ensures that only the call that started it
                // stops it, so a nested UpdateAllView does not end an outer wait early.
                if (!CustomWait.IsRunning() && (_mode & RefreshStaffMode.RefreshWaveOrList) != 0)
                {
                    bResetWait = true;
                    CustomWait.Start();
                }
                waveStaff.UpdateView(_mode);
                if (bResetWait)
                    CustomWait.Stop();
            }
            else
            {
                // A wave/list flag reloads the lists, and their reselection redraws each single wave.
                gridStaff.UpdateView(_mode);
            }
            scatterStaff.UpdateView(_mode);
            histogramStaff.UpdateView(_mode);
        }

        public bool DoZoomArea(Boolean isZoomIn)
        {
            // In grid mode this returns false without calling the wave staff, because &&
            // short-circuits.
            return (App.DisplaySetting.PFDisplayMode == PROFILEDISPLAYMODE.WaveMode) && waveStaff.DoZoomArea(isZoomIn);
        }
        public void DoExpand(Boolean _isExpand)
        {
            if (App.DisplaySetting.PFDisplayMode == PROFILEDISPLAYMODE.WaveMode)
                waveStaff.HandleExpand(_isExpand);
            else
                gridStaff.HandleExpand(_isExpand);
        } 
        public void Lock(bool isLock, int DockI)
        {
            paraInfoStaff.Lock(isLock, DockI);
        }

        /// <summary>
        /// When the document pane's children change, each GridStaff among them recomputes its
        /// layout. The foreach casts every child to LayoutDocument.
        /// </summary>
        private void OnDocPaneChildChanged(object sender, EventArgs e)
        {
            foreach (Xceed.Wpf.AvalonDock.Layout.LayoutDocument child in docpane1.Children)
            {
                if (child.Content is GridStaff)
                    (child.Content as GridStaff).UpdateLayout();
            }
        }
        private void OnTpChanged(object sender, TpRoutedEventArgs e)
        {
            // With no open file, nothing is updated or redrawn.
            if (_pstFile == null || !_pstFile.IsOpen) return; 
            // A pick on the trigger channel skips the judge-list update but still triggers the
            // redraw below.
            if (e.StaffNumber != _pstFile.ExperimentPara.TriggerChnn)
            {//修改道Tp
                JudgeDataCollection judgeLst = _pstFile.JudgeLst;
                if (judgeLst != null && judgeLst.Count > 0)
                {
                    int innerIndex = 0;
                    // innerIndex returned here is the element's position and is used to index
                    // judgeLst; an index outside the list skips the whole update.
                    DataElement _dataElement = _pstFile.GetSpeclDeepDataElement(e.StaffNumber, e.Depth, out innerIndex);
                    if (innerIndex >= 0 && innerIndex < judgeLst.Count)
                    {
                        JudgeInfoElement _judgeEle = judgeLst[innerIndex];
                        if (_judgeEle != null)
                        {
                            _judgeEle.Tp = e.Tp;
                            // Vp is copied only from a valid data element; otherwise the entry
                            // keeps its old Vp while Tp changes.
                            if (_dataElement != null && !_dataElement.IsInvalid())
                                _judgeEle.Vp = _dataElement.Vp;
                            // The section flag is copied only when SectionLst has an entry for
                            // this staff number.
                            if (_pstFile.SectionLst != null && e.StaffNumber < _pstFile.SectionLst.Count)
                                _judgeEle.FromSection = _pstFile.SectionLst[e.StaffNumber].SectionFlag;
                        }
                        // The previous judge entry's Vp is also refreshed from the previous
                        // element on the same staff; for example, innerIndex 3 updates judgeLst[2]
                        // from element 2.
                        if (innerIndex > 0)
                        {
                            JudgeInfoElement _preJudgeEle = judgeLst[innerIndex - 1];
                            DataElement _preDataElement = _pstFile.GetSpeclDataElement(e.StaffNumber, innerIndex - 1);
                            if (_preDataElement != null && _preDataElement.DeepFlag == _preDataElement.DeepFlag &&
                                _preDataElement != null && !_preDataElement.IsInvalid())
                                _preJudgeEle.Vp = _preDataElement.Vp;
                        }
                    }
                }
            }
            // After a Tp change, only the current item is redrawn, and the histogram also updates
            // its top part when it is the active graph.
            UpdateAllView(RefreshStaffMode.RefreshSingle);
            if (App.DisplaySetting.GraphMode == GRAPHMODE.Histogram)
            {
                histogramStaff.UpdateView(RefreshStaffMode.RefreshTop);
            }
        }
        private void OnDeepIndexChanged(object sender, DeepIndexRoutedEventArgs e)
        {
            // Marking the event handled stops it from routing further up the tree.
            e.Handled = true;
            // Staff numbers 254 and 255 send the index to the active profile staff. Any other
            // number goes to the graph staff: scatter in ScatterMode, otherwise histogram.
            if (e.StaffNumber == 254 || e.StaffNumber == 255)
            {
                if (App.DisplaySetting.PFDisplayMode == PROFILEDISPLAYMODE.WaveMode)
                    waveStaff.SetCurSelectedIndex(e.SelectedIndex);
                else
                    gridStaff.SetCurSelecteIndex(e.SelectedIndex);
            }
            else if (App.DisplaySetting.GraphMode == GRAPHMODE.ScatterMode)
            {
                scatterStaff.SetCurSelectedIndex(e.SelectedIndex);
            }
            else
            {
                histogramStaff.SetCurSelectedIndex(e.SelectedIndex);
            } 
            // The shared SelectedIndex is written last, in every branch.
            App.ParallelSeismicFile.SelectedIndex = e.SelectedIndex;
        }
        /// <summary>
        /// Selects the document at nContentIndex in docpane1 and ignores out-of-range indices; with
        /// 2 children, index 2 does nothing.
        /// </summary>
        public void SelectDoc1Pane(int nContentIndex)
        {
            int _cnt = docpane1.ChildrenCount;
            if (nContentIndex < 0 || nContentIndex >= _cnt)
                return;
            (docpane1.Children[nContentIndex] as Xceed.Wpf.AvalonDock.Layout.LayoutDocument).IsSelected = true;
        }
        /// <summary>
        /// Delete removes the selected trend line only when the parameter pane is not active, a
        /// file is open and trend mode has a line selected. The selection flag is cleared before
        /// the file reacts to the change and the view redraws.
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (left1.IsActive) return;
            Key _k = e.Key;
            if (App.ParallelSeismicFile == null || !App.ParallelSeismicFile.IsOpen) return;
            if (App.DisplaySetting.TendencyState && App.DisplaySetting.IsSelectedTrendLine)
            {
                if (_k == Key.Delete)
                {
                    App.ParallelSeismicFile.TrendLines.Delete();
                    App.DisplaySetting.IsSelectedTrendLine = false;
                    App.ParallelSeismicFile.HandlerTrendLineTypeChanged();
                    UpdateAllView(RefreshStaffMode.RefreshSingle);
                }
            }
        }
        public void AdjustSize()
        {
            waveStaff.AdjustSize();
        }
        public void ResetTrendLineFlags()
        {
            waveStaff.ResetTrendLineFlags();
        }
        /// <summary>
        /// Moves the shared selection one step within 0 to DeepDataCount-1. Moving up from 0 stays
        /// at 0, and with 10 items moving down from 9 stays at 9. With a count of 0, moving down is
        /// never taken. A redraw happens only if the index changed.
        /// </summary>
        private void HandleSelectIndexMove(Boolean bUp)
        {
            if (App.ParallelSeismicFile == null || !App.ParallelSeismicFile.IsOpen)
                return;
            int _index = App.ParallelSeismicFile.SelectedIndex;
            int _oldIndex = _index;
            int _cnt = App.ParallelSeismicFile.DeepDataCount();
            if (bUp && _index > 0)
                _index--;
            else if (!bUp && _index < _cnt - 1)
                _index++;
            if (_index != _oldIndex)
            {
                App.ParallelSeismicFile.SelectedIndex = _index;
                UpdateAllView(RefreshStaffMode.RefreshSingle);
            }
        }
        private void DoKeyUp()
        {
            // Arrow navigation is ignored while the parameter pane is active.
            if (left1.IsActive) return;
            HandleSelectIndexMove(true);
        }
        private void DoKeyDown()
        {
            if (left1.IsActive) return;
            HandleSelectIndexMove(false);
        }
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            // A key-up coming from a Slider moves focus to the scatter staff and is swallowed
            // before the switch.
            if (e.OriginalSource is Slider)
            {
                scatterStaff.Focus();
                e.Handled = true;
                return;
            } 
            switch (e.Key)
            {
                case Key.Up:
                    DoKeyUp();
                    e.Handled = true;
                    break;
                case Key.Down:
                    DoKeyDown();
                    e.Handled = true;
                    break;
                // Left and Right are marked handled with no action, so child controls never see
                // these key-ups.
                case Key.Left:
                    e.Handled = true; 
                    break;
                case Key.Right:
                    e.Handled = true;
                    break;
                default:
                    base.OnPreviewKeyUp(e);
                    break;
            }
        }
        public void UpdateLanguage()
        {
            // Dispatcher.Invoke runs the updates on the UI thread, so callers on other threads can
            // use this method; the pane titles are reloaded from resource keys.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                paraInfoStaff.UpdateSeimicSource();
                left1.Title = CLanguageHelper.FromResourceDictionary("View.ParameterBar");
                Doc1.Title = CLanguageHelper.FromResourceDictionary("View.WaveTrainGraph");
                Doc2.Title = CLanguageHelper.FromResourceDictionary("View.DataGrid");
                Doc3.Title = CLanguageHelper.FromResourceDictionary("View.TemporalDurationGraph");
                Doc4.Title = CLanguageHelper.FromResourceDictionary("View.HistogramGraph");
            }));
        }
    }
}
