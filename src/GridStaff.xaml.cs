/*
 * Lays out up to four profile panels side by side in the columns of Parentgrid and keeps them in
 * step. Highlight, expand state, mouse point, scroll offset, selected row and picked time all
 * spread from the panel that changed to the others. The constructor wires each panel's events to
 * the handlers here. HandleOpenFile then sizes the columns from the open file's profile count and
 * trigger channel, applies the display settings and refreshes each panel. Picked-time edits are
 * written into the file's data elements with recomputed velocities, then raised again from this
 * control as bubbling routed events, like the selection and refresh events.
 */
using SOLVEZA.Control.Utility;
using SOLVEZA.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;

namespace SOLVEZA
{
    public partial class GridStaff : UserControl, IPstStaff
    {
        /// <summary>
        /// All three events bubble, so containers above this control can handle them from a single
        /// place.
        /// </summary>
        public static readonly RoutedEvent RefreshingViewEvent = EventManager.RegisterRoutedEvent("RefreshingView",
                RoutingStrategy.Bubble, typeof(StaffInfoRoutedEventHandler), typeof(GridStaff));
        public static readonly RoutedEvent TpChangedEvent = EventManager.RegisterRoutedEvent("TpChanged",
                RoutingStrategy.Bubble, typeof(TpRoutedEventHandler), typeof(GridStaff));
        public static readonly RoutedEvent DeepIndexChangedEvent = EventManager.RegisterRoutedEvent("DeepIndexChanged",
                RoutingStrategy.Bubble, typeof(DeepIndexRoutedEventHandler), typeof(GridStaff));


        /// <summary>
        /// Raised by the arrow-key handler with true for Up and false for Down; subscribers attach
        /// through SelectedIndexMoveEvent.
        /// </summary>
        private event SelectedIndexMoveHandler _selectedIndexMoveEvent;

        /// <summary>
        /// Number of panels in use. It starts at 4 so the constructor can wire all four panels,
        /// drops to 2 until a file is opened, and then comes from ProfileCount capped at 4. Most
        /// loops and the bound check in GetSingleWaveStaff depend on it.
        /// </summary>
        private int _curProfileCount = 4;
        /// <summary>
        /// Index of the highlighted panel; the default 0 matches the constructor marking panel 0 as
        /// highlighted.
        /// </summary>
        private int _curHLI;
        /// <summary>
        /// Row index shared by all panels, -1 before any selection; OnTpChanged can overwrite it
        /// through the out parameter of the depth lookup.
        /// </summary>
        private int _curSelectedIndex = -1;

        /// <summary>
        /// Cached states, so HandleExpand and DoShowTrigger act only when the setting really
        /// changes.
        /// </summary>
        private bool _curExpand;
        private bool _showTrigger = true;

        private ParallelSeismicFile _pstFile;
        /// <summary>
        /// Column of the trigger channel; that column shrinks to one pixel while the trigger is
        /// hidden.
        /// </summary>
        private int _triggerI = 0;

        private GridLength DefaultHideGridColumn = new GridLength(1, GridUnitType.Pixel);
        private GridLength DefaultStarGridColumn = new GridLength(1, GridUnitType.Star);
        private bool _isResetGridW = false;
        /// <summary>
        /// Trigger channel of the previously opened file, compared in ResetLayout to decide whether
        /// the column widths must be rebuilt.
        /// </summary>
        private int _lastTriggerI = 0;
        public GridStaff()
        {
            InitializeComponent();
            SingeWaveStaff singeWave = null;
            GridUnitStaff gridUnit = null;
            // The loop covers all four panels only because _curProfileCount is still 4 here;
            // GetSingleWaveStaff returns null past that count. The handlers are attached once and
            // never detached.
            for (int index = 0; index < _curProfileCount; index++)
            {
                singeWave = GetSingleWaveStaff(index);
                if (null != singeWave)
                {
                    singeWave.StaffNumber = index;
                    if (index == 0)
                    {
                        singeWave.IsHighLight = true;
                    }
                    // App.ProfileNameLst must hold at least four entries, or indexing throws.
                    singeWave.DepthDescription = App.ProfileNameLst[index];
                    singeWave.ExpandChangedEvent += HandleExpand;
                    singeWave.HighLightChanged += HandleHighLightChanged;
                    singeWave.MyMousePointChanged += OnMyMousePointChanged;
                    singeWave.TpChanged += OnTpChanged;
                }

                gridUnit = GetGridUnitStaff(index);
                if (null != gridUnit)
                {
                    gridUnit.StaffNumber = index;
                    gridUnit.MySelectItemChanged += OnSelectItemChanged;
                    gridUnit.ScrollBarPosChanged += OnSrollBarPosChanged;
                }
            }


            // Until a file is opened, two columns are shown; ResetGridWidth shrinks columns 2 and
            // 3 to one pixel.
            _curProfileCount = 2;
            _isResetGridW = true;
            ResetGridWidth();

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Caches the file for OnTpChanged; ResetLayout refreshes this reference each time a
            // file is opened.
            _pstFile = App.ParallelSeismicFile;
        }

        /// <summary>
        /// Unlike GetListView and GetGridUnitStaff, which map any index from 0 to 3, this returns
        /// null for panels beyond the current count.
        /// </summary>
        private SingeWaveStaff GetSingleWaveStaff(int index)
        {
            if (index < 0 || index >= _curProfileCount)
            {
                return null;
            }

            switch (index)
            {
                case 0:
                    return gridone.grid_single;
                case 1:
                    return gridtwo.grid_single;
                case 2:
                    return gridtree.grid_single;
                case 3:
                    return gridtfour.grid_single;
                default:
                    break;
            }
            return null;
        }

        private ListView GetListView(int nProfileNum)
        {
            switch (nProfileNum)
            {
                case 0:
                    return gridone.listview;
                case 1:
                    return gridtwo.listview;
                case 2:
                    return gridtree.listview;
                case 3:
                    return gridtfour.listview;
                default:
                    break;
            }
            return null;
        }

        private GridUnitStaff GetGridUnitStaff(int nProfileNum)
        {
            switch (nProfileNum)
            {
                case 0:
                    return gridone;
                case 1:
                    return gridtwo;
                case 2:
                    return gridtree;
                case 3:
                    return gridtfour;
                default:
                    break;
            }
            return null;
        }


        public void HandleOpenFile()
        {
            if (null == App.ParallelSeismicFile
                || !App.ParallelSeismicFile.IsOpen)
            {
                return;
            }

            // ResetLayout must run first, because SwitchDisplayMode and ResetAlexGraduation loop
            // over the count it sets.
            ResetLayout();
            SwitchDisplayMode();
            ResetAlexGraduation();
        }

        private void ResetAlexGraduation()
        {
            float totalTime = App.ParallelSeismicFile.get_TotalTime();
            // Example: a SampleInterval of 250 is passed on as 0.25.
            float sampleInterval = App.ParallelSeismicFile.ExperimentPara.SampleInterval / 1000f;
            for (int index = 0; index < _curProfileCount; index++)
            {
                GridUnitStaff grid = GetGridUnitStaff(index);
                if (null != grid)
                {
                    grid.UpdateTopAlexGraduation(0, totalTime, sampleInterval);
                }
            }
        }


        /// <summary>
        /// 清理上一次布局
        /// 重新生成新的布局
        /// </summary>
        private void ResetLayout()
        {
            _pstFile = App.ParallelSeismicFile;
            _triggerI = _pstFile.ExperimentPara.TriggerChnn;

            // Holds the previous count despite its name. Columns are rebuilt only when the count
            // or the trigger channel differs from the last file. Example: a ProfileCount of 6 is
            // capped to 4 columns.
            int newProfileCount = _curProfileCount;
            _curProfileCount = _pstFile.ExperimentPara.ProfileCount;
            _curProfileCount = _curProfileCount > 4 ? 4 : _curProfileCount;
            if (newProfileCount != _curProfileCount || _lastTriggerI != _triggerI)
            {
                _isResetGridW = true;
                ResetGridWidth();
            }
            _lastTriggerI = _triggerI;
        }

        public void SwitchDisplayMode()
        {
            // The highlight is set before the expand state, because ExpandGrid and NormalGrid read
            // HighLightProfileI to choose which panel to place.
            SetProfileHighLight(App.DisplaySetting.HighLightProfileI);

            HandleExpand(App.DisplaySetting.IsExpandGraph);
            UpdateView(RefreshStaffMode.RefreshAllWave);
        }


        /// <summary>
        /// Unlike OnSelectItemChanged, this sets the row on every panel without raising
        /// DeepIndexChanged.
        /// </summary>
        public void SetCurSelecteIndex(int _sel)
        {
            for (int index = 0; index < _curProfileCount; index++)
            {
                GridUnitStaff grid = GetGridUnitStaff(index);
                grid.SetCurSelect(_sel);
            }
            _curSelectedIndex = _sel;
        }

        /// <summary>
        /// Also reached from each panel's ExpandChangedEvent; a call that matches the current state
        /// does nothing. The new state is saved to the display settings.
        /// </summary>
        public void HandleExpand(bool isExpand)
        {
            if (_curExpand == isExpand)
            {
                return;
            }

            if (isExpand)
            {
                ExpandGrid();
            }
            else
            {
                NormalGrid();
            }

            App.DisplaySetting.IsExpandGraph = isExpand;
            _curExpand = isExpand;
        }

        public void UpdateView(RefreshStaffMode _mode)
        {
            // Does nothing unless grid mode is the active display mode.
            if (StaffType != (int)App.DisplaySetting.PFDisplayMode)
            {
                return;
            }
            // Brings the trigger column in line with the setting before the panels redraw.
            if (_showTrigger != App.DisplaySetting.ShowTrigger)
            {
                DoShowTrigger();
            }

            for (int index = 0; index < _curProfileCount; index++)
            {
                GridUnitStaff grid = GetGridUnitStaff(index);
                if (null != grid)
                {
                    grid.UpdateView(_mode);
                }
            }
        }

        public event SelectedIndexMoveHandler SelectedIndexMoveEvent
        {
            add
            {
                _selectedIndexMoveEvent += new SelectedIndexMoveHandler(value);
            }
            remove
            {
                _selectedIndexMoveEvent -= new SelectedIndexMoveHandler(value);
            }
        }


        #region implement function
        /// <summary>
        /// 放大显示
        /// </summary>
        private void ExpandGrid()
        {
            // The highlighted panel is moved to column 0 and spans every column in use; the others
            // are hidden but keep their column.
            int nHighLighI = App.DisplaySetting.HighLightProfileI;
            GridUnitStaff grid = null;
            for (int index = 0; index < _curProfileCount; index++)
            {
                grid = GetGridUnitStaff(index);
                if (null != grid)
                {
                    if (index != nHighLighI)
                    {
                        grid.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        grid.Visibility = System.Windows.Visibility.Visible;
                        Grid.SetColumn(grid, 0);
                        Grid.SetColumnSpan(grid, _curProfileCount);
                    }
                    GetSingleWaveStaff(index).SetExpand(true);
                }
            }
            // Panels beyond the count stay hidden in both layouts.
            for (int index = _curProfileCount; index < 4; index++)
            {
                grid = GetGridUnitStaff(index);
                if (null != grid)
                {
                    grid.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 正常显示
        /// </summary>
        private void NormalGrid()
        {
            // Only the highlighted panel was moved by ExpandGrid, so only it is put back in its
            // own column with a span of 1; the others just become visible again.
            int nHighLighI = App.DisplaySetting.HighLightProfileI;

            GridUnitStaff grid = null;
            for (int index = 0; index < _curProfileCount; index++)
            {
                grid = GetGridUnitStaff(index);
                if (null != grid)
                {
                    if (index == nHighLighI)
                    {
                        Grid.SetColumn(grid, index);
                        Grid.SetColumnSpan(grid, 1);
                        grid.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        grid.Visibility = System.Windows.Visibility.Visible;
                    }
                    GetSingleWaveStaff(index).SetExpand(false);
                }
            }
            for (int index = _curProfileCount; index < 4; index++)
            {
                grid = GetGridUnitStaff(index);
                if (null != grid)
                {
                    grid.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Parentgrid needs four column definitions. Example: with three panels, trigger 1 and the
        /// trigger hidden, the widths become star, 1 px, star, 1 px.
        /// </summary>
        private void ResetGridWidth()
        {
            for (int index = 0; index < _curProfileCount; index++)
            {
                if (!_showTrigger && index == _triggerI)
                {
                    Parentgrid.ColumnDefinitions[index].Width = DefaultHideGridColumn;
                    continue;
                }
                Parentgrid.ColumnDefinitions[index].Width = DefaultStarGridColumn;
            }

            for (int index = _curProfileCount; index < 4; index++)
            {
                Parentgrid.ColumnDefinitions[index].Width = DefaultHideGridColumn;
            }

            SingeWaveStaff staff = GetSingleWaveStaff(1);
            if (null != staff)
            {
                // Clears the second panel's DepthDescription when two or fewer panels are in use,
                // and sets a fixed text otherwise.
                staff.DepthDescription = (_curProfileCount <= 2) ? "" : "X";
            }
        }

        /// <summary>
        /// 设置波剖面高亮
        /// </summary>
        /// <param name="nProfileNum">第几波剖面</param>
        private void SetProfileHighLight(int nProfileNum)
        {
            // Ignores a request for the panel that is already highlighted, or for one outside the
            // panels in use.
            if (nProfileNum == _curHLI)
            {
                return;
            }

            if (nProfileNum < 0 || nProfileNum >= _curProfileCount)
            {
                return;
            }

            // 先把其他波剖面的高亮去掉
            for (int index = 0; index < _curProfileCount; index++)
            {
                SingeWaveStaff waveStaff = GetSingleWaveStaff(index);
                bool bHL = (index == nProfileNum ? true : false);
                if (null != waveStaff && waveStaff.IsHighLight != bHL)
                {
                    waveStaff.IsHighLight = bHL;
                }
            }

            // The panels are redrawn before the new index is stored in _curHLI and in the display
            // settings.
            UpdateView(RefreshStaffMode.RefreshSingle);

            _curHLI = nProfileNum;
            App.DisplaySetting.HighLightProfileI = nProfileNum;
        }



        private void HandleHighLightChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Compares the exact runtime type name, so only SingeWaveStaff itself is handled, not
            // a derived type.
            if (sender.GetType().ToString().CompareTo("SOLVEZA.SingeWaveStaff") == 0)
            {
                SingeWaveStaff waveStaff = sender as SingeWaveStaff;
                if (null != waveStaff && e.OldValue != e.NewValue)
                {
                    waveStaff.SetLeftPressed(false);
                    // Only a change from not highlighted to highlighted moves the highlight; a
                    // panel losing it is not acted on here.
                    if (!(bool)e.OldValue)
                    {
                        SetProfileHighLight(waveStaff.StaffNumber);
                    }
                }
            }
        }


        private void DoShowTrigger()
        {
            bool bShow = App.DisplaySetting.ShowTrigger;
            // When the trigger index is outside the panels in use, only the setting is recorded
            // and no column changes.
            if (_triggerI < 0 || _triggerI >= _curProfileCount)
            {
                _showTrigger = bShow;
                return;
            }

            if (_showTrigger == bShow)
            {
                return;
            }


            ColumnDefinition columnDef = GetGridColumnDefinition(Parentgrid, _triggerI);
            if (null == columnDef)
            {
                return;
            }

            if (bShow)
            {
                columnDef.Width = DefaultStarGridColumn;
            }
            else
            {
                columnDef.Width = DefaultHideGridColumn;
            }

            _showTrigger = bShow;
            // A hidden trigger panel cannot stay highlighted, so the highlight moves to the next
            // panel and wraps. Example: with three panels and panel 2 as both trigger and
            // highlight, panel 0 is highlighted.
            if (_curHLI == _triggerI)
            {
                int next = _curHLI;
                if (next == _curProfileCount - 1)
                {
                    next = 0;
                }
                else { next++; }
                SetProfileHighLight(next);
            }
        }



        private ColumnDefinition GetGridColumnDefinition(Grid _grid, int col)
        {
            if (null == _grid || null == _grid.ColumnDefinitions)
            {
                return null;
            }

            if (col < 0 || col >= _grid.ColumnDefinitions.Count)
            {
                return null;
            }
            return _grid.ColumnDefinitions[col];
        }
        #endregion

        /// <summary>
        /// Loops over all four lists regardless of count and skips the sender's own list and any
        /// list that is not visible. The ScrollViewer is reached through the list's automation
        /// peer, whose Scroll pattern peer is owned by that ScrollViewer.
        /// </summary>
        private void OnSrollBarPosChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            GridUnitStaff grid = sender as GridUnitStaff;
            double newval = (double)e.NewValue;

            for (int index = 0; index < 4; index++)
            {
                ListView _listview = GetListView(index);
                if (!_listview.Equals(grid.listview)
                    && _listview.Visibility == Visibility.Visible)
                {
                    ListViewAutomationPeer listViewAutomationPeer = new ListViewAutomationPeer(_listview);
                    ScrollViewerAutomationPeer scrollViewerAutomationPeer = null;
                    ScrollViewer scrollViewer = null;
                    if (null != listViewAutomationPeer)
                    {
                        scrollViewerAutomationPeer = listViewAutomationPeer.GetPattern(PatternInterface.Scroll)
                                                     as ScrollViewerAutomationPeer;
                        if (null != scrollViewerAutomationPeer)
                        {
                            scrollViewer = scrollViewerAutomationPeer.Owner as ScrollViewer;
                        }
                    }
                    if (null != scrollViewerAutomationPeer && null != scrollViewer)
                    {
                        // Scrolls each other visible list to the event's NewValue.
                        scrollViewer.ScrollToVerticalOffset(newval);
                    }
                }
            }
            // Marked handled so the scroll change stops bubbling past this control.
            e.Handled = true;
        }

        private void OnSelectItemChanged(object sender, SelectedRangeRoutedEventArgs e)
        {
            if (null == e.Ranges)
            {
                return;
            }

            // The row is pushed to every panel, the sender included, then raised once as
            // DeepIndexChanged with the number of the panel it came from.
            int nCurSelI = e.SelectedIndex;
            MySelectRanges curRange = e.Ranges;
            for (int index = 0; index < _curProfileCount; index++)
            {
                GridUnitStaff grid = GetGridUnitStaff(index);
                if (null != grid)
                {
                    grid.SetCurSelect(nCurSelI);
                }
            }
            _curSelectedIndex = nCurSelI;
            OnDeepIndexChanged(e.StaffNumber, e.SelectedIndex);
            e.Handled = true;
        }



        private void OnMyMousePointChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SingeWaveStaff waveStaff = null;
            // NewValue must be a Point, or the cast throws; the point is also sent back to the
            // panel that raised it.
            System.Windows.Point pt = (System.Windows.Point)e.NewValue;
            for (int index = 0; index < _curProfileCount; index++)
            {
                waveStaff = GetSingleWaveStaff(index);
                if (null != waveStaff)
                {
                    waveStaff.SetCurrrentMousePt(pt);
                }
            }
        }


        /// <summary>
        /// 以其中任意一个波剖面为准，其他的都跟随
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTpChanged(object sender, TpRoutedEventArgs e)
        {
            // Marked handled at once, so the panel's own event stops here even on an early return;
            // a new TpChanged is raised from this control at the end.
            e.Handled = true;
            if (null == _pstFile || !_pstFile.IsOpen)
            {
                return;
            }


            List<SectionDataCollection> secLst = _pstFile.SectionLst;
            if (null == secLst || secLst.Count == 0)
            {
                return;
            }

            int triggerI = _pstFile.ExperimentPara.TriggerChnn;
            DataElement element = null;
            DataElement preElement = null;
            DataElement nextElement = null;

            float diffDoubleTime = 0f;
            // Walks every section of the file, not just the panels shown. The element is first
            // looked up by the current row; when it is missing or at another depth, it is looked
            // up by depth, which also moves _curSelectedIndex for later sections.
            for (int index = 0; index < secLst.Count; index++)
            {
                element = _pstFile.GetSpeclDataElement(index, _curSelectedIndex);
                if (null == element
                    || (null != element && element.Depth != e.Depth))
                {
                    element = _pstFile.GetSpeclDeepDataElement(index, e.Depth, out _curSelectedIndex);
                }

                if (null == element || element.IsInvalid())
                {
                    continue;
                }

                // Editing the trigger panel sets To on every section's element and Tp only on the
                // trigger section's element.
                if (e.StaffNumber == triggerI)
                {
                    element.To = e.Tp;
                    if (index == triggerI)
                    {
                        element.Tp = e.Tp;
                    }
                }
                else
                {
                    // Editing any other panel leaves the trigger section alone and copies Tp to
                    // every other section. Only the edited panel's element is marked as judged,
                    // JudgeCount grows only the first time it is marked, and the other elements
                    // are unmarked.
                    if (index == triggerI)
                    {
                        continue;
                    }

                    element.Tp = e.Tp;

                    // 如果是判读层位
                    if (index == e.StaffNumber)
                    {
                        if (element.IsJudge == 0)
                        {
                            _pstFile.JudgeCount += 1;
                        }
                        element.IsJudge = 1;
                    }
                    else
                    {
                        element.IsJudge = 0;
                    }
                }


                // The trigger section gets no velocity update.
                if (index == triggerI)
                {
                    continue;
                }

                preElement = _pstFile.GetSpeclDataElement(index, _curSelectedIndex - 1);
                nextElement = _pstFile.GetSpeclDataElement(index, _curSelectedIndex + 1);

                if (null != nextElement
                    && !nextElement.IsInvalid())
                {
                    // Velocity is depth change over Tp change scaled by 1,000,000. Example: depths
                    // 10 and 11 with a Tp gap of 250 give 0.00025 and Vp 4000. When MyMath.Equal
                    // reports a zero gap, Vp is set to 0 instead.
                    diffDoubleTime = (float)(nextElement.Tp - element.Tp) / 1000000;
                    if (!MyMath.Equal(diffDoubleTime, 0f))
                    {
                        element.Vp = (nextElement.Depth - element.Depth) / diffDoubleTime;
                    }
                    else
                    {
                        element.Vp = 0;
                    }
                }

                if (null != preElement
                    && !preElement.IsInvalid())
                {
                    // The row above gets its Vp recomputed too, because its velocity depends on
                    // this element's new Tp.
                    diffDoubleTime = (float)(element.Tp - preElement.Tp) / 1000000;
                    if (!MyMath.Equal(diffDoubleTime, 0f))
                    {
                        preElement.Vp = (element.Depth - preElement.Depth) / diffDoubleTime;
                    }
                    else
                    {
                        preElement.Vp = 0;
                    }
                }
            }

            if (_curHLI == e.StaffNumber)
            {
                // Mirrors the pick, in µs as SingeWaveStaff shows it, into the node info only when
                // the edited profile is highlighted.
                App.TestNodeInfo.fCurrentTp = e.Tp;
            }

            OnTpChanged(e.StaffNumber, e.Depth, e.Tp);
        }


        private void OnSliderZoomIn(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (null == App.ParallelSeismicFile
                || !App.ParallelSeismicFile.IsOpen)
            {
                return;
            }

            // Redraws only when a file is open.
            UpdateView(RefreshStaffMode.RefreshSingle);
        }



        #region 事件
        public event StaffInfoRoutedEventHandler RefreshingView
        {
            add { AddHandler(RefreshingViewEvent, value); }
            remove { RemoveHandler(RefreshingViewEvent, value); }
        }
        /// <summary>
        /// Each On method wraps its values in the matching args and raises the event from this
        /// control, so it bubbles to the parents that subscribed through the accessor above it.
        /// </summary>
        public void OnRefreshingView(int _staffNum)
        {
            StaffInfoRoutedEventArgs args = new StaffInfoRoutedEventArgs(_staffNum, RefreshingViewEvent);
            this.RaiseEvent(args);
        }


        public event TpRoutedEventHandler TpChanged
        {
            add { AddHandler(TpChangedEvent, value); }
            remove { RemoveHandler(TpChangedEvent, value); }
        }
        public void OnTpChanged(int _staffNum, float _depth, int _tp)
        {
            TpRoutedEventArgs args = new TpRoutedEventArgs(_staffNum, _depth, _tp, TpChangedEvent);
            this.RaiseEvent(args);
        }


        public event DeepIndexRoutedEventHandler DeepIndexChanged
        {
            add { AddHandler(DeepIndexChangedEvent, value); }
            remove { RemoveHandler(DeepIndexChangedEvent, value); }
        }
        public void OnDeepIndexChanged(int _staffNum, int _selectedIndex)
        {
            DeepIndexRoutedEventArgs args = new DeepIndexRoutedEventArgs(_staffNum, _selectedIndex, DeepIndexChangedEvent);
            this.RaiseEvent(args);
        }
        #endregion


        #region 上下键切换波剖面
        private void OnZoomInPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Up
               || e.Key == System.Windows.Input.Key.Down
               || e.Key == System.Windows.Input.Key.Left
               || e.Key == System.Windows.Input.Key.Right)
            {
                // All four arrow keys are marked handled, which stops routing of this key event;
                // Left and Right are swallowed without further action.
                e.Handled = true;
                if (e.Key == System.Windows.Input.Key.Up
                   || e.Key == System.Windows.Input.Key.Down)
                {
                    if (null != _selectedIndexMoveEvent)
                    {
                        _selectedIndexMoveEvent(e.Key == System.Windows.Input.Key.Up);
                    }
                }
            }
        }
        #endregion


        public int StaffType
        {
            // Constant grid mode, compared with the display setting in UpdateView so this control
            // redraws only while grid mode is active.
            get { return (int)PROFILEDISPLAYMODE.GridMode; }
        }
    }

    #region converter
    /// <summary>
    /// Scales a bound double to 40 percent, for example 500 to 200. ConvertBack returns the value
    /// unchanged. Both casts throw if the value is not a double.
    /// </summary>
    public class SliderHeightByGridConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)value * 0.4;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)value;
        }
    }
    #endregion

}
