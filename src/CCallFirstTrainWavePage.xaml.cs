/*
 * Hosts one curve in two display modes: the drawn waveform curve when CurrentDataMode is 0 and a
 * tabular list otherwise. Its public methods route redraws and settings to whichever view matches
 * the mode. It relays selection, mouse, key and scroll changes outward as events tagged with the
 * curve's number. The _isFromOtherCurve flag, 1 while a change is being applied on behalf of
 * another curve, stops those changes from being broadcast back, and it is reset to 0 once the
 * change is handled. AdjustScrollViewHeight sets the curve's height and the pixels-per-depth scale
 * that ReDraw compares against the node height.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    /// <summary>
    /// CCallFirstTrainWavePage.xaml 的交互逻辑
    /// </summary>
    public partial class CCallFirstTrainWavePage : UserControl
    {
        public CCallFirstTrainWavePage()
        {
            InitializeComponent();
        }

        #region 外部接口

        #region 依赖属性
        public static readonly DependencyProperty CurveNumberProperty
            = DependencyProperty.Register("CurveNumber", typeof(int), typeof(CCallFirstTrainWavePage),
            new PropertyMetadata(0));

        public static readonly DependencyProperty CurrentDataModeProperty =
            DependencyProperty.Register("CurrentDataMode", typeof(int),
            typeof(CCallFirstTrainWavePage), new UIPropertyMetadata(0, OnDependencyPropertyChanged));
        #endregion
        public int CurveNumber
        {
            get { return (int)this.GetValue(CurveNumberProperty); }
            set { this.SetValue(CurveNumberProperty, value); }
        }
        public int CurrentDataMode
        {
            get { return (int)this.GetValue(CurrentDataModeProperty); }
            set { this.SetValue(CurrentDataModeProperty, value); }
        }
        public int IsFromOtherCurve
        {
            get { return _isFromOtherCurve; }
            set { _isFromOtherCurve = value; }
        }

        #region 绑定事件
        public event SynchronousCurveEventHandler DataModeChanged;
        public event SynchronousCurveEventHandler SelectedIndexEvent;
        public event SynchronousCurveEventHandler MousePointChanged;
        public event SynchronousCurveEventHandler ScrollViewerKeyDown;
        public event SynchronousCurveEventHandler ScrollViewerOffsetChanged;
        #endregion
        #region 函数
        public void SetSectionDatas(SectionDataCollection _sectionDatas, int nSelectIndex)
        {
            // Clearing Items first means the next assignment is never a same-value set, even for
            // the same collection.
            _segCurve.Items = null;
            _segCurve.Items = _sectionDatas;
            _segCurve.IsFromOtherCurve = 0;
            _segCurve.SelectedIndex = nSelectIndex;
            _lstviewData.ResetListViewData(_sectionDatas, nSelectIndex);
        }
        public void ReDraw(int nSel, bool bOnlyAssistLine)
        {
            if (0 == this.CurrentDataMode)
            {
                _segCurve.ReDraw(nSel, bOnlyAssistLine);
                // When the curve is scaled differently from one node per row, the viewer is
                // scrolled to the selected node. With nSel 3 and a node height of 17, the offset
                // is 51. The flag is set first so the resulting scroll change is not broadcast.
                if (!MyMath.Equal(_curPixelPerDep, _dNodeHeightPixel))
                {
                    double fSelectPos;
                    if (-1 == nSel)
                    {
                        fSelectPos = 0;
                    }
                    else
                    {
                        fSelectPos = nSel * _dNodeHeightPixel;
                    }
                    _isFromOtherCurve = 1;
                    SetScrollVerOffset(fSelectPos);
                    return;
                }
            }
            else
            {
                _lstviewData.Redraw(nSel, bOnlyAssistLine);
            }
        }
        public void ResetReferenceValue(float _fReferenceValue)
        {
            if (0 == this.CurrentDataMode)
            {
                _segCurve.ReferenceValue = _fReferenceValue;
            }
        }
        public void ResetReferenceMode(int _nReferenceMode)
        {
            if (0 == this.CurrentDataMode)
            {
                _segCurve.ReferenceMode = _nReferenceMode;
            }
        }
        public void SetCurrrentMousePt(Point pt)
        {
            if (0 == this.CurrentDataMode)
            {
                _segCurve.SetCurrrentMousePt(pt);
            }
        }

        public void SetManifyIndex(double dManifyIndex)
        {
            if (0 == this.CurrentDataMode)
            {
                // Marks the change as coming from another curve before applying it.
                _segCurve.IsFromOtherCurve = 1;
                _segCurve.ManifyIndex = dManifyIndex;
            }
        }
        public void SetScrollVerOffset(double nScrollVerOffset)
        {
            _segScrollViewer.ScrollToVerticalOffset(nScrollVerOffset);
            // The layout update happens while the flag is still set, before it is cleared.
            _segScrollViewer.UpdateLayout();
            _isFromOtherCurve = 0;
        }

        #endregion
        #region 内部函数
        private static void OnDependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CCallFirstTrainWavePage trainWavepage = d as CCallFirstTrainWavePage;
            if (null == trainWavepage)
            {
                return;
            }

            // DataModeChanged fires only for a CurrentDataMode change made locally. A caller
            // syncing from another curve sets IsFromOtherCurve to 1 first, and the flag is cleared
            // afterwards in every case.
            if ((e.Property.Name == "CurrentDataMode" && null != trainWavepage.DataModeChanged)
                && (0 == trainWavepage.IsFromOtherCurve))
            {
                trainWavepage.DataModeChanged(trainWavepage.CurveNumber, e.NewValue);
            }

            trainWavepage.IsFromOtherCurve = 0;
        }
        private double _curPixelPerDep = 1.0;
        private double _norPixelPerDep = 1.0;
        private double _dNodeHeightPixel = 17;

        public bool AdjustScrollViewHeight()
        {
            ParallelSeismicFile parallelFile = App.ParallelSeismicFile;
            if (null == parallelFile || false == parallelFile.IsOpen)
            {
                return false;
            }
            // A start depth of 0 is treated as nothing to lay out.
            if (0 == parallelFile.ExperimentPara.StartDepth)
            {
                return false;
            }
            _dNodeHeightPixel = (double)(System.Windows.Application.Current.FindResource("Node.Normal.Height"));
            const double heightOffset = 20;
            float fTotalDepth = parallelFile.get_TotalDepth(false, true);
            float fMaxShift = parallelFile.ShiftLayers.get_MaxShift();
            double dViewHeight = _segScrollViewer.ActualHeight;
            // The 20-pixel offset is kept free below the content. A total depth of 0 falls back to
            // a ratio of 1.
            _norPixelPerDep = MyMath.Equal(fTotalDepth, 0.0) ? 1 : (dViewHeight - heightOffset) / fTotalDepth;
            if (!MyMath.Equal(fMaxShift, 0.0))
            {
                // Scales so the largest shift spans one node height. Example: node 17 and max
                // shift 0.5 give 34 pixels per depth unit, so a total of 100 needs 3420 pixels.
                _curPixelPerDep = MyMath.Equal(fMaxShift, 0.0) ? 1 : _dNodeHeightPixel / fMaxShift;
                double dHeight = MyMath.Equal(fTotalDepth, 0.0) ? dViewHeight : (fTotalDepth * _curPixelPerDep) + heightOffset;
                // Returns true only when the scaled content is taller than the viewer, so the
                // curve scrolls.
                if (MyMath.GreaterThan((float)dHeight, (float)(dViewHeight - heightOffset)))
                {
                    _segCurve.Height = dHeight;
                    this.InvalidateVisual();
                    return true;
                }
            }
            // Otherwise the curve fits the viewer height exactly.
            _curPixelPerDep = MyMath.Equal(fTotalDepth, 0.0) ? 1 : (dViewHeight - heightOffset) / fTotalDepth;
            _segCurve.Height = dViewHeight;
            this.InvalidateVisual();
            return false;
        }
        #endregion

        #region 事件函数
        private void OnCurveSelectedIndex(object sender, DeepIndexRoutedEventArgs e)
        {
            if (null == _lstviewData)
            {
                return;
            }
            _isFromOtherCurve = 0;
            if (null != SelectedIndexEvent)
            {
                SelectedIndexEvent(_segCurve.CurveNumber, e.SelectedIndex);
            }
        }
        private void OnListViewSelectedChagned(object sender, SelectionChangedEventArgs e)
        {
            int nSelect = _lstviewData.SelectedIndex;
            // Marked handled so the selection change does not bubble further. The index is checked
            // against the curve's depth count before it is relayed.
            e.Handled = true;
            _isFromOtherCurve = 0;
            if (null == _segCurve)
            {
                return;
            }
            int nIItemsCount = _segCurve.DeepCount();
            if (0 <= nSelect && nSelect < nIItemsCount && null != this.SelectedIndexEvent)
            {
                SelectedIndexEvent(_segCurve.CurveNumber, nSelect);
            }
        }
        private void OnCurveMousePointChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (null != MousePointChanged)
            {
                MousePointChanged(_segCurve.CurveNumber, e.NewValue);
            }
        }
        private void OnScrollViewer_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            
            if ((Key.Down == e.Key || Key.Up == e.Key))
            {
                // Up and Down are consumed here, so the viewer does not scroll by itself. The
                // event passes true for Up.
                e.Handled = true;
                if (null != ScrollViewerKeyDown)
                {
                    ScrollViewerKeyDown(_segCurve.CurveNumber, (Key.Up == e.Key));
                }
            }
        }
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // A scroll back to exactly 0,0 is not relayed, and neither is one made while applying
            // another curve's offset.
            if ((0 == _isFromOtherCurve) && (0 < e.VerticalOffset || 0 < e.HorizontalOffset))
            {
                if (null != ScrollViewerOffsetChanged)
                {
                    ScrollViewerOffsetChanged(_segCurve.CurveNumber, e.VerticalOffset);
                }
                e.Handled = true;
            }

        }
        #endregion

        private int _isFromOtherCurve = 0;
        #endregion
    }
}
