/*
 * A WPF control base for one staff. It keeps the staff's settings as dependency properties and
 * raises bubbling routed events that carry its StaffNumber. It finds the data element it shows in
 * App.ParallelSeismicFile.SectionLst, using StaffNumber to pick the section and SelectedIndex to
 * pick the element. SetCurrrentMousePt stores the pointer position, and on a SingeWaveStaff it
 * turns that position into cursor values. HighLightChanged is raised only while the left-pressed
 * flag set by SetLeftPressed is true.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;

namespace SOLVEZA
{
    public class MyBaseStaff : System.Windows.Controls.Control
    {
        #region member Variable
        /// <summary>
        /// A value of -1 means nothing is selected: GetCurrentDataEle then returns at once and
        /// leaves _dataEle as it was.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(MyBaseStaff), new UIPropertyMetadata(-1));

        /// <summary>
        /// The (float) casts on the defaults are needed. WPF requires the default value's type to
        /// match the registered property type, and a plain double literal here would make
        /// registration throw.
        /// </summary>
        public static readonly DependencyProperty HoleDeepProperty = DependencyProperty.Register("HoleDeep", typeof(float), typeof(MyBaseStaff), new UIPropertyMetadata((float)40.0));
        public static readonly DependencyProperty HoleDeepStepProperty = DependencyProperty.Register("HoleDeepStep", typeof(float), typeof(MyBaseStaff), new UIPropertyMetadata((float)20.0));
        public static readonly DependencyProperty UpdateViewProperty = DependencyProperty.Register("UpdateView", typeof(bool), typeof(MyBaseStaff), new UIPropertyMetadata(false));
        /// <summary>
        /// Defaults to -1. GetRelevantSection accepts only 0 to 3, so a staff whose number was
        /// never set resolves no section and no data.
        /// </summary>
        public static readonly DependencyProperty StaffNumberProperty = DependencyProperty.Register("StaffNumber", typeof(int), typeof(MyBaseStaff), new UIPropertyMetadata(-1));
        public static readonly DependencyProperty HaveGridLineProperty = DependencyProperty.Register("HaveGridLine", typeof(bool), typeof(MyBaseStaff), new UIPropertyMetadata(false));
        /// <summary>
        /// Every change of IsHighLight goes through OnUpdateHighLightChanged, which decides whether
        /// HighLightChanged is raised.
        /// </summary>
        public static readonly DependencyProperty IsHighLightProperty = DependencyProperty.Register("IsHighLight", typeof(bool), typeof(MyBaseStaff), new UIPropertyMetadata(false, OnUpdateHighLightChanged));
        public static readonly DependencyProperty IsTriggerProperty = DependencyProperty.Register("IsTrigger", typeof(bool), typeof(MyBaseStaff), new UIPropertyMetadata(false));
        #endregion
        #region event
        /// <summary>
        /// All of these events use the Bubble strategy, so any ancestor in the element tree can
        /// handle them. The owner type is MyBaseStaff.
        /// </summary>
        public static readonly RoutedEvent MyMousePointChangedEvent = EventManager.RegisterRoutedEvent("MyMousePointChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(MyBaseStaff));
        public static readonly RoutedEvent SelectedIndexChangedEvent = EventManager.RegisterRoutedEvent("SelectedIndexChanged", RoutingStrategy.Bubble, typeof(DeepIndexRoutedEventHandler), typeof(MyBaseStaff));
        public static readonly RoutedEvent HighLightChangedEvent = EventManager.RegisterRoutedEvent("HighLightChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(MyBaseStaff));
        public static readonly RoutedEvent RefreshingViewEvent = EventManager.RegisterRoutedEvent("RefreshingView", RoutingStrategy.Bubble, typeof(StaffInfoRoutedEventHandler), typeof(MyBaseStaff));
        public static readonly RoutedEvent TpChangedEvent = EventManager.RegisterRoutedEvent("TpChanged", RoutingStrategy.Bubble, typeof(TpRoutedEventHandler), typeof(MyBaseStaff));
        public static readonly RoutedEvent RefreshSameProfileEvent = EventManager.RegisterRoutedEvent("RefreshSameProfile", RoutingStrategy.Bubble, typeof(StaffInfoRoutedEventHandler), typeof(MyBaseStaff));
        public static readonly RoutedEvent TrendLineChangedEvent = EventManager.RegisterRoutedEvent("TrendLineChanged", RoutingStrategy.Bubble, typeof(StaffInfoRoutedEventHandler), typeof(MyBaseStaff));
        public event RoutedPropertyChangedEventHandler<object> MyMousePointChanged
        {
            add
            {
                AddHandler(MyMousePointChangedEvent, value);
            }
            remove
            {
                RemoveHandler(MyMousePointChangedEvent, value);
            }
        }
        /// <summary>
        /// Raises MyMousePointChanged from this control, with the caller's old and new values
        /// passed through unchanged.
        /// </summary>
        public void OnMyMousePointChanged(object oldValue, object newValue)
        {
            RoutedPropertyChangedEventArgs<object> args = new RoutedPropertyChangedEventArgs<object>(oldValue, newValue, MyMousePointChangedEvent);
            this.RaiseEvent(args);
        }
        public event DeepIndexRoutedEventHandler SelectedIndexChanged
        {
            add
            {
                AddHandler(SelectedIndexChangedEvent, value);
            }
            remove
            {
                RemoveHandler(SelectedIndexChangedEvent, value);
            }
        }
        /// <summary>
        /// Raises SelectedIndexChanged carrying the current StaffNumber and the requested index. It
        /// does not set SelectedIndex itself; GetCurrentDataEle calls it with 0 when the selection
        /// is out of range.
        /// </summary>
        public void OnDeepIndexChanged(int _selectedIndex)
        {
            DeepIndexRoutedEventArgs args = new DeepIndexRoutedEventArgs(StaffNumber, _selectedIndex, SelectedIndexChangedEvent);
            this.RaiseEvent(args);
        }
        public event RoutedPropertyChangedEventHandler<object> HighLightChanged
        {
            add
            {
                AddHandler(HighLightChangedEvent, value);
            }
            remove
            {
                RemoveHandler(HighLightChangedEvent, value);
            }
        }
        public void OnHighLightChanged(object oldValue, object newValue)
        {
            RoutedPropertyChangedEventArgs<object> args = new RoutedPropertyChangedEventArgs<object>(oldValue, newValue, HighLightChangedEvent);
            this.RaiseEvent(args);
        }
        public event StaffInfoRoutedEventHandler RefreshingView
        {
            add
            {
                AddHandler(RefreshingViewEvent, value);
            }
            remove
            {
                RemoveHandler(RefreshingViewEvent, value);
            }
        }
        /// <summary>
        /// Raises RefreshingView with only the StaffNumber as it stands at the moment of the call.
        /// </summary>
        public void OnRefreshingView()
        {
            StaffInfoRoutedEventArgs args = new StaffInfoRoutedEventArgs(StaffNumber, RefreshingViewEvent);
            this.RaiseEvent(args);
        }
        public event TpRoutedEventHandler TpChanged
        {
            add
            {
                AddHandler(TpChangedEvent, value);
            }
            remove
            {
                RemoveHandler(TpChangedEvent, value);
            }
        }
        /// <summary>
        /// Raises TpChanged with StaffNumber plus the depth and value given by the caller.
        /// </summary>
        public void OnTpChanged(float _depth, int _tp)
        {
            TpRoutedEventArgs args = new TpRoutedEventArgs(StaffNumber, _depth, _tp, TpChangedEvent);
            this.RaiseEvent(args);
        }
        public event StaffInfoRoutedEventHandler RefreshSameProfile
        {
            add
            {
                AddHandler(RefreshSameProfileEvent, value);
            }
            remove
            {
                RemoveHandler(RefreshSameProfileEvent, value);
            }
        }
        public void OnRefreshSameProfile()
        {
            // The variable is typed RoutedEventArgs but holds a StaffInfoRoutedEventArgs, so
            // handlers still receive the StaffNumber.
            RoutedEventArgs args = new StaffInfoRoutedEventArgs(StaffNumber, RefreshSameProfileEvent);
            this.RaiseEvent(args);
        }
        public event StaffInfoRoutedEventHandler TrendLineChanged
        {
            add
            {
                AddHandler(TrendLineChangedEvent, value);
            }
            remove
            {
                RemoveHandler(TrendLineChangedEvent, value);
            }
        }
        /// <summary>
        /// Raises TrendLineChanged with only the StaffNumber.
        /// </summary>
        public void OnTrendLineChanged()
        {
            StaffInfoRoutedEventArgs args = new StaffInfoRoutedEventArgs(StaffNumber, TrendLineChangedEvent);
            this.RaiseEvent(args);
        }
        /// <summary>
        /// Left-button flag, set through SetLeftPressed or by subclasses. While it is false,
        /// OnUpdateHighLightChanged raises no event.
        /// </summary>
        protected bool _isleftpressed;
        /// <summary>
        /// WPF calls this only for MyBaseStaff instances or subclasses, because the property is
        /// registered on that type, so the cast holds. An IsHighLight change made while the left
        /// flag is off updates the property silently.
        /// </summary>
        private static void OnUpdateHighLightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MyBaseStaff phs = d as MyBaseStaff;
            if (phs._isleftpressed == false)
                return;
            if (e.OldValue != e.NewValue)
            {
                phs.OnHighLightChanged(e.OldValue, e.NewValue);
            }
        }

        #endregion
        #region propertychanged
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }
        public float HoleDeep
        {
            get { return (float)GetValue(HoleDeepProperty); }
            set { SetValue(HoleDeepProperty, value); }
        }
        public float HoleDeepStep
        {
            get { return (float)GetValue(HoleDeepStepProperty); }
            set { SetValue(HoleDeepStepProperty, value); }
        }
        public bool UpdateView
        {
            get { return (bool)GetValue(UpdateViewProperty); }
            set { SetValue(UpdateViewProperty, value); }
        }
        public int StaffNumber
        {
            get { return (int)GetValue(StaffNumberProperty); }
            set { SetValue(StaffNumberProperty, value); }
        }
        public bool HaveGridLine
        {
            get { return (bool)GetValue(HaveGridLineProperty); }
            set { SetValue(HaveGridLineProperty, value); }
        }
        public bool IsHighLight
        {
            get { return (bool)GetValue(IsHighLightProperty); }
            set { SetValue(IsHighLightProperty, value); }
        }
        public bool IsTrigger
        {
            get { return (bool)GetValue(IsTriggerProperty); }
            set { SetValue(IsTriggerProperty, value); }
        }
        #endregion
        #region override
        /// <summary>
        /// Resets the defaults after base initialization. TotalDepth becomes 10, the cursor point
        /// goes to the origin, a new CurrentCusorInfo is created, the selection is cleared and
        /// IsTrigger is turned off. _cursorInfo must exist before SetCurrrentMousePt runs on a
        /// SingeWaveStaff, because that method writes into it.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            TotalDepth = (float)10.0;
            _currentPt = new Point(0.0, 0.0);
            _cursorInfo = new CurrentCusorInfo();
            SelectedIndex = -1;
            IsTrigger = false;
        }
        #endregion

        #region attach
        /// <summary>
        /// A plain CLR field rather than a dependency property, so changes to it give no binding or
        /// change notification.
        /// </summary>
        private int _isFromOtherStaff;
        public int IsFromOtherStaff
        {
            get { return _isFromOtherStaff; }
            set { _isFromOtherStaff = value; }
        }
        public float TotalDepth { get; set; }
        //应道次变量
        public float TotalTimes { get; set; }
        private bool _bDrawingNow;
        public bool IsDrawingNow
        {
            get { return _bDrawingNow; }
            set { _bDrawingNow = value; }
        }

        /// <summary>
        /// The only public way to set the flag that gates HighLightChanged.
        /// </summary>
        public void SetLeftPressed(bool _value)
        {
            _isleftpressed = _value;
        }
        #endregion

        #region 鼠标数值变化
        protected Point _currentPt;
        protected CurrentCusorInfo _cursorInfo;
        /// <summary>
        /// Copies the point, then for a SingeWaveStaff maps X to a sample index. Subtracting
        /// _delayX, dividing by _pixelRadioX, adding 0.5 and truncating rounds to nearest. Example:
        /// X=105, _delayX=5, _pixelRadioX=2 gives 100/2+0.5=50.5, so index 50. Any other subclass
        /// only stores the point and redraws.
        /// </summary>
        public void SetCurrrentMousePt(Point pt)
        {
            _currentPt.X = pt.X;
            _currentPt.Y = pt.Y;
            if (this is SingeWaveStaff)
            {
                ExperimentParameter para = App.ParallelSeismicFile.ExperimentPara;
                // Needs a valid current element and a non-zero pixel ratio. The ratio check
                // prevents a division by zero in the index calculation.
                if (_dataEle != null && !_dataEle.IsInvalid() && _pixelRadioX != 0)
                {
                    int nIndex = (int)((_currentPt.X - _delayX) / _pixelRadioX + 0.5);
                    // The index is bounded by the experiment's SampleLength. Pointer positions
                    // outside that range leave the previous cursor values in place.
                    if (nIndex >= 0 && nIndex < para.SampleLength)
                    {
                        if (App.DisplaySetting.WaveMode == WAVEMODE.Time)
                        {
                            // In time mode, Ts = SampleInterval × index / 1000. Example:
                            // SampleInterval 50 and index 200 give 10000/1000 = 10.
                            _cursorInfo.Ts = (para.SampleInterval * nIndex) / 1000f;
                            _cursorInfo.yValue = _dataEle.pDatas[nIndex];
                            _cursorInfo.Vs = 0;
                            // Only the highlighted staff publishes its values to App.TestNodeInfo.
                            // It sends the element depth and Ts × 1000, which equals
                            // SampleInterval × index.
                            if (IsHighLight)
                            {
                                App.TestNodeInfo.fCursorDepth = _dataEle.Depth;
                                App.TestNodeInfo.fCursorTp = _cursorInfo.Ts * 1000;
                            }
                        }
                        else
                        {
                            // In the other wave mode, Ts = 1000000 / SampleInterval / FFTDataLen ×
                            // index, and the y value is read from pFFTDatas. Example:
                            // SampleInterval 50, FFTDataLen 1000 and index 10 give 20000/1000×10 =
                            // 200.
                            _cursorInfo.Ts = 1000000f / para.SampleInterval / _dataEle.FFTDataLen * nIndex;
                            _cursorInfo.yValue = _dataEle.pFFTDatas[nIndex];
                            _cursorInfo.Vs = 0;
                        }
                    }
                }
            }
            // Called for every staff type, so each pointer move triggers a redraw even when no
            // cursor values changed.
            InvalidateVisual();
        }
        #endregion
        #region data
        /// <summary>
        /// Set only by GetCurrentDataEle in this class. It keeps its previous element whenever a
        /// lookup fails.
        /// </summary>
        protected DataElement _dataEle;
        public DataElement CurrentDataElement
        {
            get { return _dataEle; }
        }
        /// <summary>
        /// Pixel offset subtracted from the pointer X before it is divided by _pixelRadioX.
        /// </summary>
        protected float _delayX;

        /// <summary>
        /// Returns null unless StaffNumber is in 0 to 3 and SectionLst has an entry at that index.
        /// Example: StaffNumber 2 with only two sections gives null.
        /// </summary>
        protected SectionDataCollection GetRelevantSection()
        {
            //得到相关的Section

            if (StaffNumber < 0 || StaffNumber >= 4)
            {
                return null;
            }

            if (App.ParallelSeismicFile.SectionLst == null || App.ParallelSeismicFile.SectionLst.Count <= StaffNumber)
            {
                return null;
            }

            return App.ParallelSeismicFile.SectionLst[StaffNumber];
        }

        protected List<DataElement> GetRelevantDatas()
        {
            SectionDataCollection section = GetRelevantSection();
            if (section == null)
            {
                return null;
            }
            return section.DataLst;
        }
        /// <summary>
        /// A SelectedIndex of -1 returns without change. Any other out-of-range value raises
        /// SelectedIndexChanged with 0 and also leaves _dataEle unchanged. Example: SelectedIndex 5
        /// with three elements raises the event and keeps the old element.
        /// </summary>
        protected void GetCurrentDataEle()
        {
            List<DataElement> dataLst = GetRelevantDatas();
            if (dataLst == null)
                return;
            if (SelectedIndex == -1)
            {
                return;
            }
            if (SelectedIndex < 0 || SelectedIndex >= dataLst.Count)
            {
                OnDeepIndexChanged(0);
                return;
            }
            _dataEle = dataLst[SelectedIndex];
        }

        /// <summary>
        /// Returns null when no file is open. Otherwise the element at nIndex comes from the
        /// experiment's trigger channel rather than from this staff's section.
        /// </summary>
        protected DataElement GetTriggerDataEle(int nIndex)
        {
            if (App.ParallelSeismicFile == null || !App.ParallelSeismicFile.IsOpen)
                return null;
            ParallelSeismicFile file = App.ParallelSeismicFile;
            ExperimentParameter expPara = file.ExperimentPara;
            return file.GetSpeclDataElement(expPara.TriggerChnn, nIndex);
        }

        /// <summary>
        /// Skips null entries and returns the first real element. It returns null when the list is
        /// missing, empty or all null.
        /// </summary>
        protected DataElement GetBeginDataEle()
        {
            List<DataElement> dataLst = GetRelevantDatas();
            if (dataLst != null && dataLst.Count > 0)
            {
                for (int i = 0; i < dataLst.Count; i++)
                {
                    if (dataLst[i] != null) return dataLst[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Clamps the index into the list instead of failing. Example: -3 becomes 0, and 10 with
        /// four elements becomes 3. A null entry at that slot is returned as is.
        /// </summary>
        protected DataElement GetSpeclDeepIndex(int _index)
        {
            List<DataElement> dataLst = GetRelevantDatas();
            if (dataLst == null || dataLst.Count <= 0)
                return null;
            _index = _index < 0 ? 0 : _index;
            _index = _index >= dataLst.Count ? dataLst.Count - 1 : _index;
            return dataLst[_index];
        }
        #endregion
        #region 辅助函数
        protected Color Clr_BackGround = Colors.White;
        /// <summary>
        /// Pixels per sample used by SetCurrrentMousePt. This class never changes the ratios from
        /// 1.
        /// </summary>
        protected float _pixelRadioX = 1;
        protected float _pixelRadioY = 1;
        /// <summary>
        /// Delegates to ShareElement.GetFormattedText with a fixed font family, so only the text,
        /// size and direction vary.
        /// </summary>
        protected FormattedText GetFormattedText(string text, float fontSize,
            FlowDirection flowd = FlowDirection.LeftToRight)
        {
            return ShareElement.GetFormattedText(text, fontSize,
                "Microsoft YaHei", flowd);
        }

        #endregion

    }
    /// <summary>
    /// Cursor readout filled by SetCurrrentMousePt. Vs is set to 0 in both wave modes.
    /// </summary>
    public class CurrentCusorInfo
    {
        public float Ts { get; set; }
        public float Vs { get; set; }
        public float yValue { get; set; }
        public CurrentCusorInfo(float _ts = 0f, float _vs = 0f, float _yvalue = 0f)
        {
            Ts = _ts;
            Vs = _vs;
            yValue = _yvalue;
        }
    }
}
