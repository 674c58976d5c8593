/*
 * Shows up to four wave profiles side by side, with a single-trace view below that shows the
 * highlighted profile's current trace and picks Tp. HandleOpenFile runs ResetLayout, then
 * SwitchDisplayMode, then ResetAlexGraduation; ResetLayout sets the profile count that the column
 * widths, the highlight and every later loop rely on. Events raised by the child profiles are
 * marked handled here. They are then either forwarded to the siblings (selected depth, mouse line,
 * copy source) or re-raised as this control's own bubbling routed events. A Tp pick in the single
 * view is written into every section's data element at that depth, and neighbouring Vp values are
 * recomputed before TpChanged is raised outward.
 */
using SOLVEZA.Control.Utility;
using SOLVEZA.View;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SOLVEZA
{
    /// <summary>
    /// TrainWaveStaff.xaml 的交互逻辑：波列图。每个波剖面一个 ProfileStaff，
    /// 下方的 SingeWaveStaff 显示高亮波剖面的当前道并拾取 Tp。GridStaff 是它在表格模式下的对应。
    /// </summary>
    public partial class TrainWaveStaff : UserControl, IPstStaff
    {
        /// <summary>
        /// Bubbling routed events raised by this control itself through OnRefreshingView,
        /// OnTpChanged and OnDeepIndexChanged, after the matching child events have been marked
        /// handled. Handlers further up the tree receive only these.
        /// </summary>
        public static readonly RoutedEvent RefreshingViewEvent = EventManager.RegisterRoutedEvent("RefreshingView",
                RoutingStrategy.Bubble, typeof(StaffInfoRoutedEventHandler), typeof(TrainWaveStaff));
        public static readonly RoutedEvent TpChangedEvent = EventManager.RegisterRoutedEvent("TpChanged",
                RoutingStrategy.Bubble, typeof(TpRoutedEventHandler), typeof(TrainWaveStaff));
        public static readonly RoutedEvent DeepIndexChangedEvent = EventManager.RegisterRoutedEvent("DeepIndexChanged",
                RoutingStrategy.Bubble, typeof(DeepIndexRoutedEventHandler), typeof(TrainWaveStaff));

        /// <summary>
        /// Plain delegate-backed events that are exposed through the public add/remove accessors
        /// further down and invoked directly, not routed.
        /// </summary>
        private event SelectedIndexMoveHandler _selectedIndexMoveEvent;
        private event UpdateAllViewHandler _upDateAllViewEvent;
        private event UpdateParaInfoHandler _updateParaInfoEvent;

        /// <summary>
        /// 当前显示的波剖面数量，最多 4 个
        /// </summary>
        private int _curProfileCount = 4;
        /// <summary>
        /// Index of the highlighted profile. It starts at 0 to match profile0.IsHighLight in the
        /// constructor, and SetProfileHighLight is the only place that changes it.
        /// </summary>
        private int _curHLI;
        /// <summary>
        /// Last selected trace index, -1 until something is selected. UpdateView falls back to it
        /// when no file is open, and OnTpChanged may overwrite it with the index found by depth.
        /// </summary>
        private int _curSelectedIndex = -1;

        /// <summary>
        /// Whether ExpandGrid (true) or NormalGrid (false) was last applied; HandleExpand compares
        /// against it to skip repeated calls.
        /// </summary>
        private bool _curExpand;
        /// <summary>
        /// Trigger-column visibility as last applied. UpdateView calls DoShowTrigger only when
        /// DisplaySetting.ShowTrigger differs from it.
        /// </summary>
        private bool _showTrigger = true;

        /// <summary>
        /// Cached open file, set on Loaded and in ResetLayout. AdjustLeftRuler and OnTpChanged
        /// return early while it is null or closed.
        /// </summary>
        private ParallelSeismicFile _pstFile;
        /// <summary>
        /// Index of the trigger profile, read from ExperimentPara.TriggerChnn in ResetLayout; it
        /// decides which column DoShowTrigger collapses.
        /// </summary>
        private int _triggerI = 0;

        /// <summary>
        /// 波剖面尚无尺寸时不能创建位图，SetValid 推迟到 profileGrid 有尺寸之后
        /// </summary>
        private bool _isValidPending;
        /// <summary>
        /// SetValid 会让 0 号波剖面发出选择深度的事件，此时不切换高亮
        /// </summary>
        private bool _isSettingValid;

        /// <summary>
        /// 波剖面区域高度相对可视高度的倍数
        /// </summary>
        private double _zoomRate = 1;
        /// <summary>
        /// Zoom doubles or halves, so the allowed rates are 1, 2, 4 and 8.
        /// </summary>
        private const double MaxZoomRate = 8;

        /// <summary>
        /// 不用或隐藏的列缩为一个像素，列序号与波剖面序号保持一致
        /// </summary>
        private GridLength DefaultHideGridColumn = new GridLength(1, GridUnitType.Pixel);
        private GridLength DefaultStarGridColumn = new GridLength(1, GridUnitType.Star);

        /// <summary>
        /// Wires all four profiles once at construction, even those later hidden, so a change in
        /// profile count never needs rewiring.
        /// </summary>
        public TrainWaveStaff()
        {
            InitializeComponent();

            // StaffNumber 在初始化之后设置（与 GridStaff 设置 SingeWaveStaff 相同），
            // 这样每个 ProfileStaff 在 OnInitialized 中都建立了趋势线容器和提示。
            for (int index = 0; index < 4; index++)
            {
                // GetProfileStaff returns null only for indexes outside 0..3, which this loop
                // never reaches.
                ProfileStaff profile = GetProfileStaff(index);
                profile.StaffNumber = index;
                profile.SelectedIndexChanged += OnProfileSelectedIndexChanged;
                profile.MyMousePointChanged += OnMyMousePointChanged;
                profile.RefreshingView += OnProfileRefreshingView;
                profile.RefreshSameProfile += OnRefreshSameProfile;
                profile.TrendLineChanged += OnTrendLineChanged;
                profile.CopyItem += OnCopyItem;
            }
            // Matches the initial _curHLI of 0 so the single view and the highlighted profile
            // agree before any file is opened.
            profile0.IsHighLight = true;

            wave_single.StaffNumber = _curHLI;
            wave_single.IsHighLight = true;
            wave_single.DepthDescription = App.ProfileNameLst[_curHLI];
            wave_single.ExpandChangedEvent += HandleExpand;
            wave_single.MyMousePointChanged += OnMyMousePointChanged;
            wave_single.TpChanged += OnTpChanged;

            // 顶部标尺的最后一列与纵向滚动条同宽
            topGrid.ColumnDefinitions[5].Width = new GridLength(SystemParameters.VerticalScrollBarWidth);

            // 默认显示两个波剖面，与 GridStaff 相同
            _curProfileCount = 2;
            // With _curExpand still false, this sets columns 0 and 1 to star width, collapses
            // columns 2 and 3 to one pixel, and lays out in normal mode.
            ResetGridWidth();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Cached early so AdjustLeftRuler and OnTpChanged have a file reference even before
            // HandleOpenFile runs.
            _pstFile = App.ParallelSeismicFile;
        }

        /// <summary>
        /// Maps a profile index to its named XAML element. Any index outside 0..3 yields null, so
        /// callers loop only over 0..3 or up to _curProfileCount.
        /// </summary>
        private ProfileStaff GetProfileStaff(int index)
        {
            switch (index)
            {
                case 0:
                    return profile0;
                case 1:
                    return profile1;
                case 2:
                    return profile2;
                case 3:
                    return profile3;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Same mapping for the per-column top time rulers, which share their columns with the
        /// profiles.
        /// </summary>
        private AlexStaff GetTopAlexStaff(int index)
        {
            switch (index)
            {
                case 0:
                    return wave_alexTop0;
                case 1:
                    return wave_alexTop1;
                case 2:
                    return wave_alexTop2;
                case 3:
                    return wave_alexTop3;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// 高亮的波剖面，复制粘贴命令作用于它
        /// </summary>
        private ProfileStaff GetSelectedProfile()
        {
            // The highlight index can be at or beyond the current count after a file with fewer
            // profiles opens; copy and paste are then disabled.
            if (_curHLI < 0 || _curHLI >= _curProfileCount)
            {
                return null;
            }
            return GetProfileStaff(_curHLI);
        }

        public void HandleOpenFile()
        {
            // Opening does nothing unless a file is present and open; the steps below all read the
            // file's parameters.
            if (null == App.ParallelSeismicFile
                || !App.ParallelSeismicFile.IsOpen)
            {
                return;
            }

            // ResetLayout 先确定波剖面数量，后面的显示与标尺都用它
            ResetLayout();
            SwitchDisplayMode();
            ResetAlexGraduation();
        }

        private void ResetAlexGraduation()
        {
            // 与 ProfileStaff、SingeWaveStaff 相同，按拉伸/压缩后显示的时长（us 转为 ms）
            float totalTime = App.ParallelSeismicFile.ShowTimeLength() / 1000f;
            // Example: a 20 us sample interval becomes a 0.02 ms step on the rulers.
            float sampleInterval = App.ParallelSeismicFile.ExperimentPara.SampleInterval / 1000f;
            // All four top rulers are updated, hidden ones included, so a column that becomes
            // visible later already has the right scale.
            for (int index = 0; index < 4; index++)
            {
                AlexStaff alex = GetTopAlexStaff(index);
                alex.GraduationBeg = 0;
                alex.GraduationEnd = totalTime;
                alex.GraduationStep = sampleInterval;
            }
            wave_alexSingle.GraduationBeg = 0;
            wave_alexSingle.GraduationEnd = totalTime;
            wave_alexSingle.GraduationStep = sampleInterval;

            // The depth ruler is refreshed here too, so a single RefreshTop also updates the left
            // side.
            AdjustLeftRuler();
        }

        /// <summary>
        /// 左侧深度标尺与 ProfileStaff 的纵坐标一致：从最小深度到最大深度再加最后一个位移
        /// </summary>
        private void AdjustLeftRuler()
        {
            if (null == _pstFile || !_pstFile.IsOpen)
            {
                return;
            }
            wave_alexLeft.Clear();
            ExperimentParameter expPara = _pstFile.ExperimentPara;
            // The ruler runs from the minimum depth to the maximum depth plus the last shift
            // depth.
            wave_alexLeft.GraduationBeg = _pstFile.get_MinDepth();
            wave_alexLeft.GraduationEnd = _pstFile.get_MaxDepth() + _pstFile.ShiftLayers.getLastShiftDepth();
            // Shift depth is divided by 1000; for example a ShiftDepth of 500 gives a graduation
            // step of 0.5.
            wave_alexLeft.GraduationStep = expPara.ShiftDepth * (float)1 / (float)1000;
            if (null != _pstFile.ShiftLayers)
            {
                CShiftLayer[] refArr = null;
                // SubArray fills refArr and returns a count; both are handed to the ruler for
                // drawing shift-layer marks.
                wave_alexLeft.ShiftLayersCount = _pstFile.ShiftLayers.SubArray(out refArr, 0, 0);
                wave_alexLeft.ShiftLayersArr = refArr;
            }
        }

        /// <summary>
        /// 清理上一次布局
        /// 重新生成新的布局
        /// </summary>
        private void ResetLayout()
        {
            // Re-read from App here, because HandleOpenFile can run for a newly opened file after
            // Loaded cached the old one.
            _pstFile = App.ParallelSeismicFile;
            _triggerI = _pstFile.ExperimentPara.TriggerChnn;

            // Holds the count before this update, so the column widths are rebuilt only when the
            // count actually changes.
            int newProfileCount = _curProfileCount;
            // Example: a file reporting 6 profiles is clamped to 4 below; a file with 3 keeps 3.
            _curProfileCount = _pstFile.ExperimentPara.ProfileCount;
            // 最多四列
            _curProfileCount = _curProfileCount > 4 ? 4 : _curProfileCount;
            if (newProfileCount != _curProfileCount)
            {
                ResetGridWidth();
            }

            // Every profile, visible or not, is told whether it is the trigger, so the flag is
            // right if the count grows later.
            for (int index = 0; index < 4; index++)
            {
                GetProfileStaff(index).IsTrigger = (index == _triggerI);
            }
            UpdateProfilesValid();
        }

        /// <summary>
        /// 打开的文件中存在的波剖面置为有效并重绘，其余置为无效
        /// </summary>
        private void UpdateProfilesValid()
        {
            // When no file is open, every profile is set invalid with selection -1.
            bool bOpen = App.IsFileOpen;
            int sel = bOpen ? App.ParallelSeismicFile.SelectedIndex : -1;
            _isValidPending = false;
            // Raised around SetValid, so the selection event that SetValid can cause is handled in
            // OnProfileSelectedIndexChanged without moving the highlight.
            _isSettingValid = true;
            for (int index = 0; index < 4; index++)
            {
                ProfileStaff profile = GetProfileStaff(index);
                bool bValid = bOpen && index < _curProfileCount;
                // A profile that should be valid but has no size yet is skipped and flagged
                // pending; OnProfileGridSizeChanged calls this method again once the grid gets a
                // size.
                if (bValid && (profile.ActualWidth < 1 || profile.ActualHeight < 1))
                {
                    _isValidPending = true;
                    continue;
                }
                // Profiles at or beyond the current count get false here and are made invalid.
                profile.SetValid(bValid, sel);
            }
            _isSettingValid = false;
        }

        public void SwitchDisplayMode()
        {
            // Done before expanding, because ExpandGrid reads DisplaySetting.HighLightProfileI to
            // choose which profile fills the row.
            SetProfileHighLight(App.DisplaySetting.HighLightProfileI);

            HandleExpand(App.DisplaySetting.IsExpandGraph);
            UpdateView(RefreshStaffMode.RefreshAllWave);
        }

        /// <summary>
        /// Pushes one trace index to every visible profile and the single view, keeping all of them
        /// on the same depth.
        /// </summary>
        public void SetCurSelectedIndex(int _sel)
        {
            for (int index = 0; index < _curProfileCount; index++)
            {
                GetProfileStaff(index).SelectedIndex = _sel;
            }
            wave_single.ReDraw(_sel);
            _curSelectedIndex = _sel;
        }

        /// <summary>
        /// Applies expanded or normal layout and stores the choice in DisplaySetting.
        /// </summary>
        public void HandleExpand(bool isExpand)
        {
            // _curExpand 初始为 false，第一次以 false 调用时保持原布局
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

        /// <summary>
        /// The mode is a set of flags, each tested with a bitwise AND, so one call can refresh
        /// rulers, waves and the single view together.
        /// </summary>
        public void UpdateView(RefreshStaffMode _mode)
        {
            // 只在波列图模式下刷新
            if (StaffType != (int)App.DisplaySetting.PFDisplayMode)
            {
                return;
            }
            // Trigger-column visibility is reconciled before any redraw, so hiding the trigger
            // moves the highlight first.
            if (_showTrigger != App.DisplaySetting.ShowTrigger)
            {
                DoShowTrigger();
            }

            if (App.IsFileOpen)
            {
                if ((_mode & RefreshStaffMode.RefreshTop) == RefreshStaffMode.RefreshTop)
                {
                    ResetAlexGraduation();
                }
                if ((_mode & RefreshStaffMode.RefreshLeft) == RefreshStaffMode.RefreshLeft)
                {
                    AdjustLeftRuler();
                }
            }

            // Uses the file's current selection when open; otherwise redraws at the last known
            // index.
            int sel = App.IsFileOpen ? App.ParallelSeismicFile.SelectedIndex : _curSelectedIndex;
            bool bWave = (_mode & RefreshStaffMode.RefreshWaveOrList) == RefreshStaffMode.RefreshWaveOrList;
            bool bSingle = (_mode & RefreshStaffMode.RefreshSingle) == RefreshStaffMode.RefreshSingle;
            if (bWave || bSingle)
            {
                // RefreshWaveOrList 重画波形，RefreshSingle 只重画 Tp 标记与趋势线
                for (int index = 0; index < _curProfileCount; index++)
                {
                    // The second argument is true only when RefreshSingle is set without
                    // RefreshWaveOrList.
                    GetProfileStaff(index).ReDraw(sel, !bWave);
                }
                wave_single.ReDraw(sel);
                _curSelectedIndex = sel;
            }
        }

        /// <summary>
        /// 放大或缩小波剖面区域的高度，超出可视区域时滚动查看。倍数改变时返回 true。
        /// </summary>
        public bool DoZoomArea(bool isZoomIn)
        {
            if (!App.IsFileOpen)
            {
                return false;
            }
            // Example: at rate 8 a zoom-in gives 16, and at rate 1 a zoom-out gives 0.5; both fall
            // outside 1..8, so the rate is unchanged and false is returned.
            double rate = isZoomIn ? _zoomRate * 2 : _zoomRate / 2;
            if (rate < 1 || rate > MaxZoomRate)
            {
                return false;
            }
            _zoomRate = rate;
            // AdjustSize returns without change while the scroll viewer has no height; the new
            // rate is still kept and applied on its next size change.
            AdjustSize();
            return true;
        }

        /// <summary>
        /// 按可视高度与当前倍数设置波剖面区域的高度
        /// </summary>
        public void AdjustSize()
        {
            // Example: a 400-pixel viewer at rate 4 gives a 1600-pixel profile area, scrolled
            // inside the viewer.
            double viewHeight = wave_scrollView.ActualHeight;
            if (viewHeight < 1)
            {
                return;
            }
            profileGrid.Height = viewHeight * _zoomRate;
        }

        /// <summary>
        /// Resets trend-line flags only on the profiles currently shown.
        /// </summary>
        public void ResetTrendLineFlags()
        {
            for (int index = 0; index < _curProfileCount; index++)
            {
                GetProfileStaff(index).ResetTrendLinesFlags();
            }
        }

        #region 复制粘贴
        /// <summary>
        /// 高亮波剖面是否允许复制
        /// </summary>
        public bool IsEnableCopy
        {
            get
            {
                ProfileStaff profile = GetSelectedProfile();
                // False when no highlighted profile is in range, so menus can bind to this without
                // a null check.
                return null != profile && profile.IsEnableCopy;
            }
        }

        /// <summary>
        /// 高亮波剖面是否允许粘贴
        /// </summary>
        public bool IsEnablePaste
        {
            get
            {
                ProfileStaff profile = GetSelectedProfile();
                return null != profile && profile.IsEnablePaste;
            }
        }

        public void OnCopy()
        {
            ProfileStaff profile = GetSelectedProfile();
            if (null != profile)
            {
                // The profile's own Copy handler is called directly, with the profile as sender
                // and a fresh RoutedEventArgs.
                profile.OnCopy(profile, new RoutedEventArgs());
            }
        }

        public void OnPaste()
        {
            ProfileStaff profile = GetSelectedProfile();
            if (null != profile)
            {
                profile.OnPaste(profile, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// 某个波剖面复制了一道，其他波剖面记下复制来源
        /// </summary>
        private void OnCopyItem(object sender, DeepIndexRoutedEventArgs e)
        {
            // Handled so the copy event stops here; only sibling profiles are told, never the
            // source.
            e.Handled = true;
            for (int index = 0; index < _curProfileCount; index++)
            {
                if (index != e.StaffNumber)
                {
                    // Each other visible profile records the source staff number and trace index,
                    // ready for a later paste.
                    GetProfileStaff(index).PreparePaste(e.StaffNumber, e.SelectedIndex);
                }
            }
        }
        #endregion

        /// <summary>
        /// Each handler is wrapped in a new delegate of the same type before being combined or
        /// removed.
        /// </summary>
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

        public event UpdateAllViewHandler UpdateAllView
        {
            add
            {
                _upDateAllViewEvent += new UpdateAllViewHandler(value);
            }
            remove
            {
                _upDateAllViewEvent -= new UpdateAllViewHandler(value);
            }
        }

        public event UpdateParaInfoHandler UpdateParaInfo
        {
            add
            {
                _updateParaInfoEvent += new UpdateParaInfoHandler(value);
            }
            remove
            {
                _updateParaInfoEvent -= new UpdateParaInfoHandler(value);
            }
        }

        #region implement function
        /// <summary>
        /// 放大显示：高亮波剖面占满所有列，其他隐藏
        /// </summary>
        private void ExpandGrid()
        {
            // The expanded profile is the one in DisplaySetting. If that index is at or beyond the
            // current count, every profile and top ruler is hidden.
            int nHighLighI = App.DisplaySetting.HighLightProfileI;
            for (int index = 0; index < 4; index++)
            {
                ProfileStaff profile = GetProfileStaff(index);
                AlexStaff alex = GetTopAlexStaff(index);
                if (index == nHighLighI && index < _curProfileCount)
                {
                    profile.Visibility = Visibility.Visible;
                    alex.Visibility = Visibility.Visible;
                    // Moved to the first profile column and spanned across all active columns, so
                    // it takes the width the other profiles had.
                    Grid.SetColumn(profile, 1);
                    Grid.SetColumnSpan(profile, _curProfileCount);
                    Grid.SetColumn(alex, 1);
                    Grid.SetColumnSpan(alex, _curProfileCount);
                }
                else
                {
                    // Hidden rather than Collapsed, so the hidden profiles and rulers keep their
                    // place in the layout.
                    profile.Visibility = Visibility.Hidden;
                    alex.Visibility = Visibility.Hidden;
                }
            }
            wave_single.SetExpand(true);
        }

        /// <summary>
        /// 正常显示
        /// </summary>
        private void NormalGrid()
        {
            for (int index = 0; index < 4; index++)
            {
                ProfileStaff profile = GetProfileStaff(index);
                AlexStaff alex = GetTopAlexStaff(index);
                // Profile i returns to column i+1, undoing any column and span set by ExpandGrid.
                Grid.SetColumn(profile, index + 1);
                Grid.SetColumnSpan(profile, 1);
                Grid.SetColumn(alex, index + 1);
                Grid.SetColumnSpan(alex, 1);
                Visibility visibility = index < _curProfileCount ? Visibility.Visible : Visibility.Hidden;
                profile.Visibility = visibility;
                alex.Visibility = visibility;
            }
            wave_single.SetExpand(false);
        }

        /// <summary>
        /// 波剖面与其顶部标尺同列，宽度一起设置
        /// </summary>
        private void SetProfileColumnWidth(int index, GridLength width)
        {
            // Column index+1 in both grids belongs to profile index.
            profileGrid.ColumnDefinitions[index + 1].Width = width;
            topGrid.ColumnDefinitions[index + 1].Width = width;
        }

        private void ResetGridWidth()
        {
            // Star width shares the space evenly. Example: with 3 profiles and the trigger hidden
            // at index 0, columns 2 and 3 take half each and column 1 is one pixel wide.
            for (int index = 0; index < _curProfileCount; index++)
            {
                // 隐藏触发道时，重建列宽也保持其列收起
                if (!_showTrigger && index == _triggerI)
                {
                    SetProfileColumnWidth(index, DefaultHideGridColumn);
                    continue;
                }
                SetProfileColumnWidth(index, DefaultStarGridColumn);
            }

            // Unused columns are one pixel wide instead of removed, so profile indexes and column
            // indexes stay aligned.
            for (int index = _curProfileCount; index < 4; index++)
            {
                SetProfileColumnWidth(index, DefaultHideGridColumn);
            }

            // The column spans and visibility are applied again, because the set of active columns
            // may have changed.
            if (_curExpand)
            {
                ExpandGrid();
            }
            else
            {
                NormalGrid();
            }
        }

        /// <summary>
        /// 设置波剖面高亮：下方单道波形显示该波剖面的当前道
        /// </summary>
        /// <param name="nProfileNum">第几波剖面</param>
        private void SetProfileHighLight(int nProfileNum)
        {
            // A request for the current highlight, or for an index outside the shown profiles,
            // changes nothing and does not refresh.
            if (nProfileNum == _curHLI)
            {
                return;
            }

            if (nProfileNum < 0 || nProfileNum >= _curProfileCount)
            {
                return;
            }

            for (int index = 0; index < 4; index++)
            {
                ProfileStaff profile = GetProfileStaff(index);
                bool bHL = (index == nProfileNum ? true : false);
                // Only profiles whose state differs are set, so the others are not touched.
                if (profile.IsHighLight != bHL)
                {
                    profile.IsHighLight = bHL;
                }
            }
            wave_single.StaffNumber = nProfileNum;
            // The label comes from App.ProfileNameLst at the same index, so that list needs an
            // entry for each profile shown.
            wave_single.DepthDescription = App.ProfileNameLst[nProfileNum];

            _curHLI = nProfileNum;
            // Stored in DisplaySetting, so SwitchDisplayMode and ExpandGrid read the same index
            // later.
            App.DisplaySetting.HighLightProfileI = nProfileNum;

            // Only a RefreshSingle pass is needed, to redraw the single view for the new profile.
            UpdateView(RefreshStaffMode.RefreshSingle);
        }

        private void DoShowTrigger()
        {
            bool bShow = App.DisplaySetting.ShowTrigger;
            // 触发道不在显示范围内时只记录状态
            if (_triggerI < 0 || _triggerI >= _curProfileCount)
            {
                _showTrigger = bShow;
                return;
            }

            // After the out-of-range case, this guard skips calls where the state already matches.
            if (_showTrigger == bShow)
            {
                return;
            }

            // The column is narrowed to one pixel instead of being removed, matching
            // ResetGridWidth.
            SetProfileColumnWidth(_triggerI, bShow ? DefaultStarGridColumn : DefaultHideGridColumn);

            _showTrigger = bShow;
            // 高亮的是触发道时，高亮移到下一个波剖面
            if (_curHLI == _triggerI)
            {
                // Moves to the next profile and wraps: with 3 profiles and the trigger at 2 the
                // highlight moves to 0; with the trigger at 1 it moves to 2.
                int next = _curHLI;
                if (next == _curProfileCount - 1)
                {
                    next = 0;
                }
                else { next++; }
                SetProfileHighLight(next);
            }
        }
        #endregion

        #region 内部事件处理
        private void OnScrollViewSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the profile area at the zoom multiple of the viewer's height as the window
            // resizes.
            AdjustSize();
        }

        private void OnProfileGridSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Retries only the deferred SetValid pass from UpdateProfilesValid, once the profiles
            // have a size.
            if (_isValidPending)
            {
                UpdateProfilesValid();
            }
        }

        /// <summary>
        /// 点击波剖面：该波剖面高亮，所有波剖面选择同一深度
        /// </summary>
        private void OnProfileSelectedIndexChanged(object sender, DeepIndexRoutedEventArgs e)
        {
            // Handled so the child event stops here; the selection is re-raised below as this
            // control's DeepIndexChanged.
            e.Handled = true;
            if (!_isSettingValid)
            {
                SetProfileHighLight(e.StaffNumber);
            }
            // Every profile and the single view move to the clicked depth before the outward event
            // is raised.
            SetCurSelectedIndex(e.SelectedIndex);
            OnDeepIndexChanged(e.StaffNumber, e.SelectedIndex);
        }

        /// <summary>
        /// 各波剖面的鼠标线同步；单道波形只更新自己
        /// </summary>
        private void OnMyMousePointChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Syncs the mouse position between views.
            Point pt = (Point)e.NewValue;
            if (sender is ProfileStaff)
            {
                // A move on any profile is copied to every visible profile.
                for (int index = 0; index < _curProfileCount; index++)
                {
                    GetProfileStaff(index).SetCurrrentMousePt(pt);
                }
            }
            else
            {
                wave_single.SetCurrrentMousePt(pt);
            }
        }

        private void OnProfileRefreshingView(object sender, StaffInfoRoutedEventArgs e)
        {
            e.Handled = true;
            OnRefreshingView(e.StaffNumber);
        }

        /// <summary>
        /// 某波剖面的道数据改变（补零、粘贴），单道波形显示的是它时重画
        /// </summary>
        private void OnRefreshSameProfile(object sender, StaffInfoRoutedEventArgs e)
        {
            e.Handled = true;
            // Only the profile shown in the single view matters; it redraws at its own current
            // index.
            if (e.StaffNumber == wave_single.StaffNumber)
            {
                wave_single.ReDraw(wave_single.SelectedIndex);
            }
        }

        private void OnTrendLineChanged(object sender, StaffInfoRoutedEventArgs e)
        {
            e.Handled = true;
            if (null != App.ParallelSeismicFile)
            {
                // 趋势线改变后文件先更新桩长、波速等，再刷新各视图与参数面板
                App.ParallelSeismicFile.HandlerTrendLineTypeChanged();
            }
            if (null != _upDateAllViewEvent)
            {
                _upDateAllViewEvent(RefreshStaffMode.RefreshSingle);
            }
            if (null != _updateParaInfoEvent)
            {
                _updateParaInfoEvent(false, -1);
            }
        }

        /// <summary>
        /// 以单道波形的拾取为准，其他波剖面都跟随（同 GridStaff）
        /// </summary>
        private void OnTpChanged(object sender, TpRoutedEventArgs e)
        {
            e.Handled = true;
            // Picks are ignored while no file is open.
            if (null == _pstFile || !_pstFile.IsOpen)
            {
                return;
            }

            List<SectionDataCollection> secLst = _pstFile.SectionLst;
            if (null == secLst || secLst.Count == 0)
            {
                return;
            }

            // The loop index is a section index. It is compared against the trigger channel and
            // the picking staff number, treating sections and profiles as the same numbering.
            int triggerI = _pstFile.ExperimentPara.TriggerChnn;
            DataElement element = null;
            DataElement preElement = null;
            DataElement nextElement = null;

            float diffDoubleTime = 0f;
            for (int index = 0; index < secLst.Count; index++)
            {
                // The element at the shared selected index is used when its depth matches the
                // pick. Otherwise it is looked up by depth, and that lookup also overwrites
                // _curSelectedIndex for the rest of the loop.
                element = _pstFile.GetSpeclDataElement(index, _curSelectedIndex);
                if (null == element
                    || (null != element && element.Depth != e.Depth))
                {
                    element = _pstFile.GetSpeclDeepDataElement(index, e.Depth, out _curSelectedIndex);
                }

                // Missing or invalid elements are skipped, and their neighbours' Vp is left
                // unchanged.
                if (null == element || element.IsInvalid())
                {
                    continue;
                }

                // 在触发道上拾取时修改所有剖面的 To，只修改触发剖面的 Tp
                if (e.StaffNumber == triggerI)
                {
                    // A pick on the trigger staff sets To in every section, but sets Tp only in
                    // the trigger section itself.
                    element.To = e.Tp;
                    if (index == triggerI)
                    {
                        element.Tp = e.Tp;
                    }
                }
                else
                {
                    if (index == triggerI)
                    {
                        // A pick on any other staff leaves the trigger section untouched, with no
                        // Tp, judge flag or Vp change.
                        continue;
                    }

                    element.Tp = e.Tp;

                    // 如果是判读层位
                    if (index == e.StaffNumber)
                    {
                        // JudgeCount goes up only when an element is first marked, so picking the
                        // same depth twice counts once.
                        if (element.IsJudge == 0)
                        {
                            _pstFile.JudgeCount += 1;
                        }
                        element.IsJudge = 1;
                    }
                    else
                    {
                        // Only the picking section keeps the judge mark at this depth; every other
                        // section's mark is cleared.
                        element.IsJudge = 0;
                    }
                }

                // 触发道不计算波速
                if (index == triggerI)
                {
                    continue;
                }

                // Neighbours are taken at one index above and below the resolved selected index in
                // the same section.
                preElement = _pstFile.GetSpeclDataElement(index, _curSelectedIndex - 1);
                nextElement = _pstFile.GetSpeclDataElement(index, _curSelectedIndex + 1);

                if (null != nextElement
                    && !nextElement.IsInvalid())
                {
                    // Example: depths 1.0 and 1.5 with Tp 1000 and 1100 give 100 / 1000000 =
                    // 0.0001, so Vp = 0.5 / 0.0001 = 5000.
                    diffDoubleTime = (float)(nextElement.Tp - element.Tp) / 1000000;
                    // Equal Tp on both traces would mean dividing by zero, so Vp is set to 0
                    // instead.
                    if (!MyMath.Equal(diffDoubleTime, 0f))
                    {
                        element.Vp = (nextElement.Depth - element.Depth) / diffDoubleTime;
                    }
                    else
                    {
                        element.Vp = 0;
                    }
                }

                // The trace above gets its Vp from this element, since its interval now ends at
                // the new Tp.
                if (null != preElement
                    && !preElement.IsInvalid())
                {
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

            // The current Tp on the test node is updated only when the pick came from the
            // highlighted profile.
            if (_curHLI == e.StaffNumber)
            {
                App.TestNodeInfo.fCurrentTp = e.Tp;
            }

            // Calls the raising overload, so the pick goes out as this control's bubbling
            // TpChanged after the data is updated.
            OnTpChanged(e.StaffNumber, e.Depth, e.Tp);
        }

        private void OnSliderZoomIn(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (null == App.ParallelSeismicFile
                || !App.ParallelSeismicFile.IsOpen)
            {
                return;
            }

            // A slider change redraws only the single view and the Tp marks, not the waves.
            UpdateView(RefreshStaffMode.RefreshSingle);
        }
        #endregion

        #region 事件
        public event StaffInfoRoutedEventHandler RefreshingView
        {
            add { AddHandler(RefreshingViewEvent, value); }
            remove { RemoveHandler(RefreshingViewEvent, value); }
        }
        /// <summary>
        /// Raises the routed event from this control, so the handler above stops the child's event
        /// and ancestors see this one.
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

        #region 上下键切换深度
        private void OnZoomInPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // All four arrow keys are marked handled, so the slider never moves by keyboard.
            if (e.Key == System.Windows.Input.Key.Up
               || e.Key == System.Windows.Input.Key.Down
               || e.Key == System.Windows.Input.Key.Left
               || e.Key == System.Windows.Input.Key.Right)
            {
                // 方向键不移动滑块；上下键移动选中的深度（true 为向上）
                e.Handled = true;
                if (e.Key == System.Windows.Input.Key.Up
                   || e.Key == System.Windows.Input.Key.Down)
                {
                    if (null != _selectedIndexMoveEvent)
                    {
                        // The argument is true for Up and false for Down; the move is left to
                        // whoever subscribed.
                        _selectedIndexMoveEvent(e.Key == System.Windows.Input.Key.Up);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Fixed to the wave-mode value; UpdateView compares it with DisplaySetting.PFDisplayMode
        /// and does nothing while another mode is active.
        /// </summary>
        public int StaffType
        {
            get { return (int)PROFILEDISPLAYMODE.WaveMode; }
        }
    }
}
