/*
 * Hosts the histogram chart graphStaff between a top velocity ruler and a left depth ruler, and
 * keeps all three in step with the open ParallelSeismicFile. HandleOpenFile and UpdateView rebuild
 * the rulers and redraw the chart at the file's selected index. Selections made on the chart come
 * back out as this control's own bubbling SelectedIndexChanged event.
 */
using System.Windows;
using System.Windows.Controls;
using SOLVEZA.View;
using SOLVEZA.Model;

namespace SOLVEZA
{
    /// <summary>
    /// Interaction logic for HistogramStaff.xaml
    /// </summary>
    public partial class HistogramStaff : UserControl, IPstStaff
    {
        /// <summary>
        /// Captured once at construction; the ruler methods read this copy, while HandleOpenFile
        /// and UpdateView read App.ParallelSeismicFile directly.
        /// </summary>
        private ParallelSeismicFile _pstFile;

        #region Construct

        public HistogramStaff()
        {
            InitializeComponent();
            _pstFile = App.ParallelSeismicFile;
            graphStaff.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        #endregion



        #region Event Handler

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 打开文件;
        /// </summary>
        public void HandleOpenFile()
        {
            int nSelectedIndex = App.ParallelSeismicFile.SelectedIndex;

            AdjustTopRuler();
            AdjustLeftRuler();

            // The chart is redrawn only in histogram display mode, but the rulers are rebuilt
            // regardless.
            if (
                StaffType == (int)App.DisplaySetting.GraphMode
                )
            {
                graphStaff.ReDraw(nSelectedIndex);
            }
        }

        /// <summary>
        /// 刷新状态;
        /// </summary>
        public void UpdateView(RefreshStaffMode _mode)
        {
            if (App.ParallelSeismicFile == null || !App.ParallelSeismicFile.IsOpen)
            {
                return;
            }

            int nSelectedIndex = App.ParallelSeismicFile.SelectedIndex;

            if ((_mode & RefreshStaffMode.RefreshTop) == RefreshStaffMode.RefreshTop)
            {
                AdjustTopRuler();
            }

            if ((_mode & RefreshStaffMode.RefreshLeft) == RefreshStaffMode.RefreshLeft)
            {
                AdjustLeftRuler();
            }

            // Redrawing the chart also refreshes the top ruler, unless RefreshTop already did so
            // above.
            if ((_mode & RefreshStaffMode.RefreshSingle) == RefreshStaffMode.RefreshSingle
                 || (_mode & RefreshStaffMode.RefreshWaveOrList) == RefreshStaffMode.RefreshWaveOrList
                )
            {
                if ((_mode & RefreshStaffMode.RefreshTop) == 0)
                {
                    AdjustTopRuler();
                }

                graphStaff.ReDraw(nSelectedIndex);
            }
        }

        #endregion

        /// <summary>
        /// 设置当前深度的显示位置;
        /// </summary>
        public void SetCurSelectedIndex(int _sel)
        {
            // Setting the index goes through the chart's OnPropertyChanged, which repaints for any
            // value other than -1.
            graphStaff.SelectedIndex = _sel;
        }

        private void AdjustLeftRuler()
        {
            if (_pstFile == null || !_pstFile.IsOpen)
            {
                return;
            }

            alexLeft.Clear();
            ExperimentParameter expPara = _pstFile.ExperimentPara;

            // Ruler length follows the shift direction, using StartDepth when it is 0 and EndDepth
            // otherwise; the step is ShiftDepth divided by 1000, so 500 gives 0.5.
            if (expPara.ShiftDirection == 0)
            {
                alexLeft.GraduationBeg = 0;
                alexLeft.GraduationEnd = expPara.StartDepth;
            }
            else
            {
                alexLeft.GraduationBeg = 0;
                alexLeft.GraduationEnd = expPara.EndDepth;
            }

            alexLeft.GraduationStep = expPara.ShiftDepth * 1f / 1000;

            if (_pstFile.ShiftLayers != null)
            {
                CShiftLayer[] ppShiftLayers = null;
                alexLeft.ShiftLayersCount = _pstFile.ShiftLayers.SubArray(out ppShiftLayers, 0, 0);
                alexLeft.ShiftLayersArr = ppShiftLayers;
            }
        }

        private void AdjustTopRuler()
        {
            if (_pstFile == null || !_pstFile.IsOpen)
            {
                return;
            }

            // Same span as the chart's horizontal scale, 1.5 times the largest velocity, split
            // into 100 steps: 4000 m/s gives 6000 with steps of 60.
            alexTop.GraduationEnd = _pstFile.get_MaxVp() * 1.5f;
            alexTop.GraduationStep = alexTop.GraduationEnd / 100;
        }

        #region 模式选择页面;
        public static readonly RoutedEvent SelectedIndexChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedIndexChanged", RoutingStrategy.Bubble, typeof(DeepIndexRoutedEventHandler), typeof(HistogramStaff));

        /// <summary>
        /// 选中层位发生改变;
        /// </summary>
        public event DeepIndexRoutedEventHandler SelectedIndexChanged
        {
            add { AddHandler(SelectedIndexChangedEvent, value); }
            remove { RemoveHandler(SelectedIndexChangedEvent, value); }
        }

        private void OnSelectedIndexChanged(object sender, DeepIndexRoutedEventArgs e)
        {
            // The chart's event is marked handled and replaced by one raised from this control,
            // carrying the same index with pst_none.
            e.Handled = true;
            OnDeepIndexChanged(e.SelectedIndex);
        }

        public void OnDeepIndexChanged(int _selectedIndex)
        {
            DeepIndexRoutedEventArgs args = new DeepIndexRoutedEventArgs(
                GraphPrimitiveEnum.pst_none, _selectedIndex, SelectedIndexChangedEvent);

            RaiseEvent(args);
        }
        #endregion

        public int StaffType
        {
            get { return (int)GRAPHMODE.Histogram; }
        }
    }
}
