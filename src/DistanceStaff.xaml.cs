/*
 * Hosts the scatter graph with a top time ruler and a left depth ruler, and relays the graph's
 * events to the rest of the window. Selection changes from the graph are marked handled and raised
 * again as this control's bubbling SelectedIndexChanged event. Time-range edits reset the top
 * ruler, and trend-line edits make the file reprocess line types before a single-view refresh is
 * requested through UpdateAllView. HandleOpenFile and UpdateView refresh the rulers and redraw the
 * graph from the file's current selection.
 */
using SOLVEZA.Model.Entity;   //集度时间等。。。
using SOLVEZA.View;
using System.Windows;
using System.Windows.Controls;


namespace SOLVEZA
{
    public partial class DistanceStaff : UserControl, IPstStaff
    {
        /// <summary>
        /// This is the bubbling event that this control raises in place of the graph's own
        /// selection event.
        /// </summary>
        public static readonly RoutedEvent SelectedIndexChangedEvent = EventManager.RegisterRoutedEvent("SelectedIndexChanged", RoutingStrategy.Bubble, typeof(DeepIndexRoutedEventHandler), typeof(DistanceStaff));
        private event UpdateAllViewHandler _upDateAllViewEvent;

        /// <summary>
        /// The file is captured once in the constructor; both rulers read this instance, while
        /// HandleOpenFile and UpdateView read App.ParallelSeismicFile directly.
        /// </summary>
        private ParallelSeismicFile _pstFile;
        private int _curselectedIndex = -1;

        public DistanceStaff()
        {
            InitializeComponent();
            _pstFile = App.ParallelSeismicFile;
            this.graphStaff.SelectedIndexChanged += new DeepIndexRoutedEventHandler(this.OnSelectedIndexChanged);
            // 时间坐标范围修改。。。
            this.graphStaff.TimeRangeCoordinateChanged += new View.Setting.TimeCoordinateRangeChangedHandler(this.HandlerTimeRangeChanged);
            this.graphStaff.TrendLineChanged += new StaffInfoRoutedEventHandler(this.OnTrendLineChanged);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The rulers always refresh; the graph resets and redraws only when the display's graph
        /// mode is this control's scatter mode.
        /// </summary>
        public void HandleOpenFile()
        {
            this.AdjustLeftRuler();
            this.AdjustTopRuler();
            if( StaffType == (int)App.DisplaySetting.GraphMode)
            {
                this.graphStaff.AfterSwitchFile();
                this.graphStaff.ReDraw(App.ParallelSeismicFile.SelectedIndex);
            }
        }

        /// <summary>
        /// The mode is a set of flags, each checked on its own; example: RefreshTop together with
        /// RefreshSingle adjusts the top ruler and redraws the graph, leaving the left ruler
        /// unchanged.
        /// </summary>
        public void UpdateView(RefreshStaffMode _mode)
        {
            if(null == App.ParallelSeismicFile || !App.ParallelSeismicFile.IsOpen)
            {
                return;
            }
            int curSelectedIndex = App.ParallelSeismicFile.SelectedIndex;
            if( (_mode & RefreshStaffMode.RefreshTop) == RefreshStaffMode.RefreshTop)
            {
                this.AdjustTopRuler();
            }
            if( (_mode & RefreshStaffMode.RefreshLeft) == RefreshStaffMode.RefreshLeft)                   
            {
                this.AdjustLeftRuler();
            }
            if ((_mode & RefreshStaffMode.RefreshSingle) == RefreshStaffMode.RefreshSingle || (_mode & RefreshStaffMode.RefreshWaveOrList) == RefreshStaffMode.RefreshWaveOrList)
            {   //绘制波形图部分
                this.graphStaff.ReDraw(curSelectedIndex);
            }
        }

        /// <summary>
        /// Setting SelectedIndex triggers a redraw through the graph's OnPropertyChanged, except
        /// when the new value is -1.
        /// </summary>
        public void SetCurSelectedIndex(int  _sel)//统一提供给Mainwindow上抛Index调整。。。
        {
            this.graphStaff.SelectedIndex = _sel;
        }

        /// <summary>
        /// The values come straight from the dialog, in the units it displayed.
        /// </summary>
        public void HandlerTimeRangeChanged(float fMinimumTime, float fMaximumTime)
        {
            this.alexTop.GraduationBeg = fMinimumTime;
            this.alexTop.GraduationEnd = fMaximumTime;
        }

        private void OnTrendLineChanged(object sender, StaffInfoRoutedEventArgs e)
        {
            //归一化处理之后 深度值间隔不一致
            if(null != App.ParallelSeismicFile)
            {
                App.ParallelSeismicFile.HandlerTrendLineTypeChanged();
            }
            //直接更新右侧边界视图变化
            if (null != this._upDateAllViewEvent)
            {
                this._upDateAllViewEvent(RefreshStaffMode.RefreshSingle);
            }
        }

        public event UpdateAllViewHandler UpdateAllView
        {         
            add
            {
                _upDateAllViewEvent  += new UpdateAllViewHandler(value);
            }
            remove
            {
                _upDateAllViewEvent  -= new UpdateAllViewHandler(value);
            }
        }

        /// <summary>
        /// The ruler runs from 0 to the start depth when ShiftDirection is 0, and to the end depth
        /// otherwise, with one tick per ShiftDepth/1000; example: ShiftDepth 250 gives a 0.25 step.
        /// </summary>
        private void AdjustLeftRuler()
        {
            if(null == _pstFile || !_pstFile.IsOpen)
            {
                return;
            }
            this.alexLeft.Clear();
            ExperimentParameter expPara = _pstFile.ExperimentPara;
            if (0 == expPara.ShiftDirection)
            {
                //起始深度 大于 终止深度
                this.alexLeft.GraduationBeg = 0;
                this.alexLeft.GraduationEnd = expPara.StartDepth;
            }
            else
            {
                this.alexLeft.GraduationBeg = 0;
                this.alexLeft.GraduationEnd = expPara.EndDepth;
            }
            this.alexLeft.GraduationStep = expPara.ShiftDepth * (float)1 / (float)1000;
            if (null !=  _pstFile.ShiftLayers)
            {
                CShiftLayer[] refArr = null;
                this.alexLeft.ShiftLayersCount = _pstFile.ShiftLayers.SubArray(out refArr, 0, 0);
                this.alexLeft.ShiftLayersArr = refArr;
            }
        }
        /// <summary>
        /// The end is MaximumTime/1000 and the step is SampleInterval/1000; the beginning is not
        /// touched here, so a value set by HandlerTimeRangeChanged remains.
        /// </summary>
        private void AdjustTopRuler()
        {
            if(null == _pstFile || !_pstFile.IsOpen)
            {
                return;
            }
            ExperimentParameter expPara = _pstFile.ExperimentPara;
            this.alexTop.GraduationEnd = _pstFile.AnalyzedPara.MaximumTime / 1000;
            this.alexTop.GraduationStep = expPara.SampleInterval / (float)1000;
        }
        /// <summary>
        /// DeepIndexChanged
        /// </summary>
        private void OnSelectedIndexChanged(object sender, DeepIndexRoutedEventArgs e)
        {
           e.Handled = true;
                    //同其他视图深度轴状态保持统一。。。
           this.OnDeepIndexChanged(e.SelectedIndex);
        }

        public event DeepIndexRoutedEventHandler SelectedIndexChanged
        {
            add
            {
                this.AddHandler(SelectedIndexChangedEvent, value);
            }
            remove
            {
                this.RemoveHandler(SelectedIndexChangedEvent, value);
            }
        }

        public void OnDeepIndexChanged(int _selectedIndex)
        {
            DeepIndexRoutedEventArgs args = new DeepIndexRoutedEventArgs(254, _selectedIndex, SelectedIndexChangedEvent);
            this.RaiseEvent(args);
        }

        /// <summary>
        /// Always returns ScatterMode; HandleOpenFile compares it with the display's graph mode.
        /// </summary>
        public int StaffType
        {
            get
            {
                return (int)GRAPHMODE.ScatterMode;
            }
        }
    }
}
