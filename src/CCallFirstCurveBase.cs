/*
 * Holds section data, picks the data element at SelectedIndex and renders it as one curve trace by
 * drawing with GDI+ into the back buffer of a WriteableBitmap. A change of SelectedIndex, size or
 * reference settings goes through OnPropertyChanged or ReDraw to PrepareDraw, which sets margins,
 * the time range and the zoom rate, and then to DrawFullBitmap, which calls the virtual
 * CreateBitmap, DrawBorder, DrawRuler and DrawWave hooks. Shared fields such as
 * _pixelRatioX/_pixelRatioY, _minX/_minY, the margins and _sampleInterval tie the drawing to the
 * pixel, time and depth conversions used for the mouse cursor readout. Bubbling routed events
 * report mouse moves, highlight changes, index resets, view refreshes and picked times to parent
 * elements.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;

using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    /// <summary>
    /// Derived curve controls override the empty drawing hooks; this base class keeps the data,
    /// scaling state and event plumbing.
    /// </summary>
    public class CCallFirstCurveBase : System.Windows.Controls.Control
    {
        #region Dependency Properties
        /// <summary>
        /// The curve's index within the display. The value 2 turns on special handling in this
        /// file: black background, no border, thresholding and the raw data source.
        /// </summary>
        public static readonly DependencyProperty CurveNumberProperty =
            DependencyProperty.Register("CurveNumber", typeof(int), typeof(CCallFirstCurveBase), new PropertyMetadata(0));
        //该曲线的序号，第几道, 给默认值0
        public int CurveNumber
        {
            get { return (int)GetValue(CurveNumberProperty); }
            set { SetValue(CurveNumberProperty, value); }
        }

        /// <summary>
        /// The value 0 makes a SelectedIndex change rebuild the bitmap at once and lets DrawMSEWave
        /// store its Y scale and maximum. The value 1 turns off the vertical clamping in
        /// DrawSingleWave.
        /// </summary>
        public static readonly DependencyProperty CurveTypeProperty =
            DependencyProperty.Register("CurveType", typeof(int), typeof(CCallFirstCurveBase), new PropertyMetadata(0));
        public int CurveType
        {
            get { return (int)GetValue(CurveTypeProperty); }
            set { SetValue(CurveTypeProperty, value); }
        }

        //指示当前曲线是否时高亮时，虽然我想到把写在自己类中，但是本身是const，不好在运行时赋值
        
        public static readonly DependencyProperty IsHighLightProperty =
            DependencyProperty.Register("IsHighLight", typeof(bool), typeof(CCallFirstCurveBase),
            new UIPropertyMetadata(false, new PropertyChangedCallback(OnUpdateHighLightChanged)));

        /// <summary>
        /// The callback raises HighLightChanged only while the left-pressed flag is set, so setting
        /// this property in code at other times raises no event.
        /// </summary>
        public bool IsHighLight
        {
            get { return (bool)GetValue(IsHighLightProperty); }
            set { SetValue(IsHighLightProperty, value); }
        }

        public static readonly DependencyProperty UnitDescriptionProperty =
            DependencyProperty.Register("UnitDescription", typeof(string), typeof(CCallFirstCurveBase), new PropertyMetadata("m"));
        public string UnitDescription
        {
            get { return (string)GetValue(UnitDescriptionProperty); }
            set { SetValue(UnitDescriptionProperty, value); }
        }

        // Selected item 
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(CCallFirstCurveBase), new PropertyMetadata(-1));
        /// <summary>
        /// -1 means no element is selected. GetCurrentDataEle then clears _dataEle. Changing this
        /// property triggers a redraw in OnPropertyChanged.
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        /// <summary>
        /// Only the integer part is used. PrepareDraw truncates it and clamps it to 0..5 before
        /// looking up the zoom rate.
        /// </summary>
        public static readonly DependencyProperty ManifyIndexProperty =
            DependencyProperty.Register("ManifyIndex", typeof(double), typeof(CCallFirstCurveBase), new PropertyMetadata((double)2));
        public double ManifyIndex
        {
            get { return (double)GetValue(ManifyIndexProperty); }
            set { SetValue(ManifyIndexProperty, value); }
        }
        #endregion // DependencyProperties

        #region RoutedEvent，宏曲线的用不到

        public static readonly RoutedEvent MyMousePointChangedEvent =
           EventManager.RegisterRoutedEvent("MyMousePointChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<object>), typeof(CCallFirstCurveBase));

        /// <summary>
        /// The args carry the previous stored point and the new mouse position, both in
        /// device-independent units.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> MyMousePointChanged {
            add { AddHandler(MyMousePointChangedEvent, value); }
            remove { RemoveHandler(MyMousePointChangedEvent, value); }
        }

        public void OnMyMousePointChanged(object oldValue, object newValue)
        {
            RoutedPropertyChangedEventArgs<object> args = new RoutedPropertyChangedEventArgs<object>(
                oldValue, newValue, CCallFirstCurveBase.MyMousePointChangedEvent);
            this.RaiseEvent(args);
        }
        public static readonly RoutedEvent SelectedIndexChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedIndexChanged", RoutingStrategy.Bubble,
            typeof(DeepIndexRoutedEventHandler), typeof(CCallFirstCurveBase));
        public event DeepIndexRoutedEventHandler SelectedIndexChanged {
            add { AddHandler(SelectedIndexChangedEvent, value); }
            remove { RemoveHandler(SelectedIndexChangedEvent, value); }
        }

        /// <summary>
        /// Raised with index 0 when SelectedIndex falls outside the data list, so a handler can
        /// move the selection back to a valid element. The args also carry CurveNumber.
        /// </summary>
        public void OnDeepIndexChanged(int _selectedIndex)
        {
            DeepIndexRoutedEventArgs args = new DeepIndexRoutedEventArgs(CurveNumber, _selectedIndex, SelectedIndexChangedEvent);
            this.RaiseEvent(args);
        }

        public static readonly RoutedEvent HighLightChangedEvent =
            EventManager.RegisterRoutedEvent("HighLightChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<object>), typeof(CCallFirstCurveBase));

        public event RoutedPropertyChangedEventHandler<object> HighLightChanged {
            add { AddHandler(HighLightChangedEvent, value); }
            remove { RemoveHandler(HighLightChangedEvent, value); }
        }

        public void OnHighLightChanged(object oldValue, object newValue)
        {
            RoutedPropertyChangedEventArgs<object> args = new RoutedPropertyChangedEventArgs<object>(
                oldValue, newValue, CCallFirstCurveBase.HighLightChangedEvent);
            this.RaiseEvent(args);
        }

        /// <summary>
        /// Reacts to every IsHighLight change but forwards it as a routed event only during a
        /// left-button press that was recorded through SetLeftPressed.
        /// </summary>
        private static void OnUpdateHighLightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CCallFirstCurveBase v = d as CCallFirstCurveBase;
            if (v._isleftpressed && e.OldValue != e.NewValue)
            {
                v.OnHighLightChanged(e.OldValue, e.NewValue);
            }
        }

        public static readonly RoutedEvent RefreshingViewEvent =
            EventManager.RegisterRoutedEvent("RefreshingView", RoutingStrategy.Bubble,
            typeof(StaffInfoRoutedEventHandler), typeof(CCallFirstCurveBase));
        public event StaffInfoRoutedEventHandler RefreshingView {
            add { AddHandler(RefreshingViewEvent, value); }
            remove { RemoveHandler(RefreshingViewEvent, value); }
        }

        /// <summary>
        /// Carries CurveNumber so that a handler listening on a shared parent can tell which curve
        /// asked for the refresh.
        /// </summary>
        public void OnRefreshingView()
        {
            StaffInfoRoutedEventArgs args = new StaffInfoRoutedEventArgs(CurveNumber, RefreshingViewEvent);
            this.RaiseEvent(args);
        }

        public static readonly RoutedEvent TpChangedEvent =
            EventManager.RegisterRoutedEvent("TpChanged", RoutingStrategy.Bubble,
            typeof(TpRoutedEventHandler), typeof(CCallFirstCurveBase));
        public event TpRoutedEventHandler TpChanged {
            add { AddHandler(TpChangedEvent, value); }
            remove { RemoveHandler(TpChangedEvent, value); }
        }

        /// <summary>
        /// Packs the curve number, the depth and the picked value into TpRoutedEventArgs and
        /// bubbles the event from this control.
        /// </summary>
        public void OnTpChanged(float _depth, int _tp)
        {
            TpRoutedEventArgs args = new TpRoutedEventArgs(CurveNumber, _depth, _tp, TpChangedEvent);
            this.RaiseEvent(args);
        }
        #endregion // RoutedEvent

        #region Protected Variables
        /// <summary>
        /// The X ratio is pixels per unit of sample time: DrawSingleWave places sample j at j *
        /// _pixelRatioX * interval. The Y ratio is pixels per data unit, and DrawMSEWave sets it
        /// for CurveType 0.
        /// </summary>
        protected float _pixelRatioX = 1, _pixelRatioY = 1;//每多少毫秒，每多少米

        /// <summary>
        /// The non-zero defaults keep scaling code working before PrepareDraw or DrawMSEWave set
        /// real values.
        /// </summary>
        protected float _maxX = 20, _maxY = 20;//最大时间，最大深度 这个是updateparameter的，默认给个值，免得可能有些地方调用出错直接return，出错


        /// <summary>
        /// Comes from App.CurverZoomInRates in PrepareDraw and multiplies the amplitude scale in
        /// SingleWavePixelPerDepth.
        /// </summary>
        protected float _ZoomRate = 1;

        protected float _fontSize = 11.25f;//字体大小,这里是pix大小
        protected string _fontFamily = "微软雅黑";

        protected float _borderThickness = 1;//显示区域与外观边框的宽度，单位*像素*

        /// <summary>
        /// These defaults hold until the Items setter finds a valid element. They bound ToTimeIndex
        /// and convert an index to time in SetCurrrentMousePt.
        /// </summary>
        protected int _sampleLength = 512;//数据的长度
        protected float _sampleInterval = 1;//数据采集点之间的真是时间间隔，ms
        #endregion

        public CCallFirstCurveBase()
        {
        }

        #region Properties
        /// <summary>
        /// The setter scans the list even when the same collection is assigned again. It copies
        /// DataLen and SampleInterval from the first non-null, valid element into _sampleLength and
        /// _sampleInterval. With a null collection, an empty list or no valid element, the earlier
        /// values stay as they were.
        /// </summary>
        public SectionDataCollection Items
        {
            get { return _sectionDatas; }
            set
            {
                if ((object)value != (object)_sectionDatas)
                {
                    _sectionDatas = value;
                }
                if (null != _sectionDatas)
                {
                    List<DataElement> dataList = GetRelevantDatas();
                    if (null == dataList || 0 >= dataList.Count)
                    {
                        return;
                    }
                    foreach (DataElement ele in dataList)
                    {
                        if (null != ele && !ele.IsInvalid())
                        {
                            _sampleLength = ele.DataLen;
                            _sampleInterval = ele.SampleInterval;
                            return;
                        }
                    }
                }
            }
        }

        public int IsFromOtherCurve
        {
            get { return _isFromOtherCurve; }
            set { _isFromOtherCurve = value; }
        }

        /// <summary>
        /// The setters redraw only for curve 2, because only that curve depends on the mode and
        /// value: GetCurrentData picks the raw data there when the mode is 0, and DrawMSEWave
        /// zeroes samples below the threshold. Setting the same value again does nothing.
        /// </summary>
        public int ReferenceMode
        {
            get { return _nReferenceMode; }
            set
            {
                if (_nReferenceMode != value)
                {
                    _nReferenceMode = value;
                    if (2 == CurveNumber)
                    {
                        ReDraw(SelectedIndex, false);
                    }
                }
            }
        }

        /// <summary>
        /// In mode 0 this is the threshold itself. In other modes DrawMSEWave divides it by half
        /// the element's period length.
        /// </summary>
        public float ReferenceValue
        {
            get { return _fReferenceValue; }
            set
            {
                if (_fReferenceValue != value)
                {
                    _fReferenceValue = value;
                    if (2 == CurveNumber)
                    {
                        ReDraw(SelectedIndex, false);
                    }
                }
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Creates the stored point and the cursor info before any mouse input, because
        /// SetCurrrentMousePt writes into their fields.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            _currentPt = new Point(0, 0);
            _cursorInfo = new CurrentCusorInfo(0, 0, 0);
            SelectedIndex = -1;
        }

        /// <summary>
        /// Fills the whole control with the normal background colour and draws a scaled one-pixel
        /// border in the same brush.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Rect rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            SolidColorBrush backgroundBrush = new SolidColorBrush(DrawImageTool.NormalBackGroundClr);
            Pen borderPen = new Pen(backgroundBrush, DrawImageTool.ScaleUIPixel(1));
            drawingContext.DrawRectangle(backgroundBrush, borderPen, rect);

            if (ShareElement.IsInDesignMode(this))
            {
                return;
            }
        }

        /// <summary>
        /// A SelectedIndex change first refreshes _dataEle. A full bitmap rebuild follows only for
        /// CurveType 0, while other types still invalidate the visual. A size change redraws with
        /// the current selection so the bitmap matches the new pixel size.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.OldValue == e.NewValue)
            {
                return;
            }

            if (e.Property.Name == "SelectedIndex")
            {
                GetCurrentDataEle();
                if (0 == CurveType)
                {
                    PrepareDraw();
                    DrawFullBitmap();
                }
                this.InvalidateVisual();
            }
            else if (e.Property.Name == "ActualHeight" || e.Property.Name == "ActualWidth")
            {
                ReDraw(SelectedIndex, false);
            }
            else if ("ManifyIndex" == e.Property.Name)
            {
                // The sync event is raised only for CCallFisrtSingleCurve instances and only when
                // IsFromOtherCurve is 0. A caller that sets IsFromOtherCurve before changing
                // ManifyIndex suppresses the event for that one change, because the flag is reset
                // to 0 afterwards in every case.
                if (this is CCallFisrtSingleCurve && null != ManifyIndexChaned && 0 == IsFromOtherCurve)
                {
                    ManifyIndexChaned(CurveNumber, e.NewValue);
                }
                IsFromOtherCurve = 0;//缩放改变都置为默认值
            }
        }
        #endregion
        #region Mouse and Key Event
        /// <summary>
        /// Reports the last point stored by SetCurrrentMousePt as the old value and the current
        /// mouse position as the new one. It does not update _currentPt itself.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);

            Point mousePos = e.GetPosition(this);
            OnMyMousePointChanged(_currentPt, mousePos);
        }

        #endregion

        public event SynchronousCurveEventHandler ManifyIndexChaned;

        #region Drawing
        /// <summary>
        /// Does nothing if CreateBitmap leaves _bitmapFull null. The GDI+ bitmap shares the locked
        /// back-buffer memory and reads it as 24 bits per pixel, so the WriteableBitmap must use
        /// that layout. The ruler is drawn before the wave, so the wave lies on top. Marking the
        /// whole area dirty before Unlock makes WPF present the new pixels.
        /// </summary>
        protected virtual void DrawFullBitmap()
        {
            CreateBitmap();
            if (null == _bitmapFull)
            {
                return;
            }
            _bitmapFull.Lock();

            using (System.Drawing.Bitmap backBufferBitmap =
                new System.Drawing.Bitmap(_bitmapFullWidth, _bitmapFullHeight, _bitmapFull.BackBufferStride,
                    System.Drawing.Imaging.PixelFormat.Format24bppRgb, _bitmapFull.BackBuffer))
            {
                using (System.Drawing.Graphics backBufferGraphics = System.Drawing.Graphics.FromImage(backBufferBitmap))
                {
                    backBufferGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    // Curve 2 gets a black background and no border. All other curves use the
                    // normal background colour converted to a GDI+ colour.
                    System.Drawing.Color backClr = 2 == CurveNumber ? System.Drawing.Color.Black : ShareElement.ConvertClr(DrawImageTool.NormalBackGroundClr);
                    backBufferGraphics.Clear(backClr);
                    if (2 != CurveNumber)
                    {
                        DrawBorder(backBufferGraphics);
                    }
                    DrawRuler(backBufferGraphics);
                    DrawWave(backBufferGraphics);
                    backBufferGraphics.Flush();
                    backBufferGraphics.Dispose();
                }
                backBufferBitmap.Dispose();
            }
            _bitmapFull.AddDirtyRect(new System.Windows.Int32Rect(0, 0, _bitmapFullWidth, _bitmapFullHeight));
            _bitmapFull.Unlock();
        }

        /// <summary>
        /// When nSel differs, setting SelectedIndex already runs OnPropertyChanged. For CurveType 0
        /// that path has rebuilt the bitmap, so the method returns to avoid drawing twice. With
        /// bOnlyTp set, only the assist lines are redrawn and the bitmap is left as it is.
        /// </summary>
        public virtual void ReDraw(int nSel, bool bOnlyTp)
        {
            if (nSel != SelectedIndex)
            {
                SelectedIndex = nSel;
                if (0 == CurveType)
                {
                    return;
                }
            }

            GetCurrentDataEle();
            if (bOnlyTp)
            {
                DrawAssitLines();

            }
            else
            {
                PrepareDraw();
                DrawFullBitmap();

            }

            InvalidateVisual();
        }


        /// <summary>
        /// Skipped in the designer. The bitmap is sized from the control's actual size truncated to
        /// whole pixels, and all four margins equal the scaled border width.
        /// </summary>
        protected virtual void PrepareDraw()
        {
            if (ShareElement.IsInDesignMode(this))
            {
                return;
            }
            _bitmapFullWidth = (int)this.ActualWidth;
            _bitmapFullHeight = (int)this.ActualHeight; //
            _borderThickness = (float)DrawImageTool.ScaleUIPixel(1);
            // The delay is multiplied by 0.001, so a delay of 200 gives _minX = 0.2. With 512
            // samples at interval 1, _maxX is then 0.2 + 512 = 512.2. With no open file the range
            // falls back to 0..20.
            _minX = !App.ParallelSeismicFile.IsOpen ? 0 : App.ParallelSeismicFile.ExperimentPara.DelayTime * 0.001f;//delaytime永远是毫秒，*0.001成秒，维持时间的意义是秒
            _maxX = !App.ParallelSeismicFile.IsOpen ? 20 : _minX +
                App.ParallelSeismicFile.ExperimentPara.SampleLength * App.ParallelSeismicFile.ExperimentPara.SampleInterval;

            _leftMarginPixel = _borderThickness;
            _topMarginPixel = _borderThickness;
            _rightMarginPixel = _borderThickness;
            _bottomMarginPixel = _borderThickness;

            int nManifyIndex = (int)ManifyIndex;
            // Truncation and clamping give 2.7 → 2, -1 → 0 and 8 → 5.
            nManifyIndex = nManifyIndex < 0 ? 0 : nManifyIndex > 5 ? 5 : nManifyIndex;
            _ZoomRate = App.CurverZoomInRates[nManifyIndex];

        }

        protected virtual void DrawRuler(System.Drawing.Graphics backBufferGraphics)
        {
            
        }

        protected virtual void DrawWave(System.Drawing.Graphics backBufferGraphics)
        {
        }

        protected virtual void DrawBorder(System.Drawing.Graphics backBufferGraphics)
        {
        }

        protected virtual void DrawAssitLines()
        {
        }

        /// <summary>
        /// Builds a working copy of the chosen data so the source arrays are never changed. It
        /// scales the copy so its largest absolute value fills half of fNodehHeight and draws it at
        /// left fL and top fT. A zero or NaN maximum draws nothing.
        /// </summary>
        protected virtual void DrawMSEWave(System.Drawing.Graphics backBufferGraphics, DataElement tmpDataEle,
                                        System.Drawing.Pen pen, float fL, float fT, float fNodehHeight)
        {
            if (ShareElement.IsInDesignMode(this) || null == tmpDataEle
                || null == tmpDataEle.pDatas || null == tmpDataEle.pOrgDatas)
            {
                return;
            }

            float[] originData = GetCurrentData(tmpDataEle);//判断在里面
            if (null == originData)
            {
                return;
            }
            // A period of 0 falls back to 2, so the divisor below is at least 1. With
            // ReferenceValue 2, a period of 8 and a non-zero mode, the threshold is 2 / 4 = 0.5.
            int datalen = tmpDataEle.PreriodMV == 0 ? 2 : tmpDataEle.PreriodMV; //使用周期时长来计算
            float fRefVal = 0 == ReferenceMode? ReferenceValue : ReferenceValue / (datalen / 2f);
            float[] pDatas = new float[tmpDataEle.DataLen];
            for (int i = 0; i < tmpDataEle.DataLen; i++)
            {
                pDatas[i] = originData[i];

                //是否存在小于阈值的都放在这里判断
                if (float.IsNaN(pDatas[i]) || 2 == CurveNumber && MyMath.LessThan(pDatas[i], fRefVal))
                {
                    pDatas[i] = 0f;
                }
            }
            float fMaxVal = myAlgorithm.GetAbsMaxValue(pDatas, tmpDataEle.DataLen);
            if (System.Double.IsNaN(fMaxVal) || MyMath.Equal(fMaxVal, 0))
            {
                pDatas = null;
                return;
            }
            // With a node height of 100 and a maximum of 5, the ratio is 100 / 10 = 10 pixels per
            // unit, so a peak reaches exactly half the height from the centre line.
            float fYRatio = MyMath.Equal(fMaxVal, 0) ? 1.0f : fNodehHeight / (fMaxVal * 2);
            _pixelRatioY = 0 == CurveType ? fYRatio : _pixelRatioY;
            _maxY = 0 == CurveType ? fMaxVal : _maxY;
            DrawSingleWave(backBufferGraphics, fL, fT, fNodehHeight, _pixelRatioX, fYRatio, pDatas, tmpDataEle.DataLen, tmpDataEle.SampleInterval, pen);

            pDatas = null;
        }
        #endregion // Drawing

        #region FormatText
        protected FormattedText GetFormattedText(string text, float fontSize, FlowDirection flowd = FlowDirection.LeftToRight, int nBackGroundBrushType = 0)
        {
            return ShareElement.GetFormattedText(text, fontSize, "Microsoft YaHei", flowd, nBackGroundBrushType, null);
        }
        /// <summary>
        /// 显示单通道曲线
        /// </summary>
        /// <param name="backBufferGraphics">画布</param>
        /// <param name="fL">相对画布l</param>
        /// <param name="fT">相对画布t</param>
        /// <param name="fHeight">每个高度</param>
        /// <param name="fRatioX">水平方向上采集点间隔在X方向上的像素数目</param>
        /// <param name="fRatioY">Y方向上比例</param>
        /// <param name="pdatas"></param>
        /// <param name="datalen"></param>
        /// <param name="_pen"></param>
        protected void DrawSingleWave(System.Drawing.Graphics backBufferGraphics, float fL, float fT, float fHeight, float fRatioX, float fRatioY, float[] pdatas, int datalen,
            float fInterval, System.Drawing.Pen _pen)
        {
            System.Drawing.PointF[] allPoints = new System.Drawing.PointF[datalen];

            int i = 0;

            float fYyAxls = fT + fHeight / 2;//y轴位于j高度上
            for (int j = 0; j < datalen; j++)
            {
                allPoints[i].X = fL + j * fRatioX * fInterval;
                allPoints[i].Y = fYyAxls - pdatas[j] * fRatioY;
                if (1 != CurveType && MyMath.LessThan(allPoints[i].Y, fT))
                {
                    allPoints[i].Y = fT;
                }
                else if (1 != CurveType && MyMath.GreaterThan(allPoints[i].Y, fT + fHeight))
                {
                    allPoints[i].Y = fT + fHeight;
                }
                i++;
            }
            if (i < datalen)
            {
                for (int k = i; k < datalen; k++)
                {
                    allPoints[k].X = allPoints[i - 1].X;
                    allPoints[k].Y = allPoints[i - 1].Y;
                }
            }

            backBufferGraphics.DrawLines(_pen, allPoints);
        }

        protected virtual void CreateBitmap()
        {
        }
        #endregion // Image Processing and Wrapping

        #region Utilities and Misc Methods

        /// <summary>
        /// Gates the HighLightChanged event. The caller must set it on press and clear it on
        /// release.
        /// </summary>
        public void SetLeftPressed(bool _value)
        {
            _isleftpressed = _value;
        }

        /// <summary>
        /// The point arrives in device-independent units and is converted to pixels for the range
        /// check. An X outside the span from the left margin to the left margin plus the bitmap
        /// width is ignored. The stored point stays in device-independent units, and the time and
        /// value are read only when the X ratio is non-zero.
        /// </summary>
        public void SetCurrrentMousePt(Point pt)
        {
            float fx = (float)DrawImageTool.IndependentdeviceToPixel((float)pt.X);
            float fy = (float)DrawImageTool.IndependentdeviceToPixel((float)pt.Y);
            if (MyMath.LessThan(fx, _leftMarginPixel) || MyMath.GreaterThan(fx, _leftMarginPixel + _bitmapFullWidth))
            {
                return;
            }

            _currentPt.X = pt.X;
            _currentPt.Y = pt.Y;
            if (!MyMath.Equal(_pixelRatioX, 0))
            {
                int nTime = ToTimeIndex(fx);
                if (0 <= nTime && nTime <= _sampleLength)
                {
                    float[] pSrcDatas = GetCurrentData(_dataEle);
                    // With index 10, interval 1 and _minX 0.2, Ts is 10.2. The value comes from
                    // the same array GetCurrentData chooses for drawing, or 0 when no data is
                    // available.
                    _cursorInfo.Ts = nTime * _sampleInterval + _minX;
                    _cursorInfo.yValue = null == pSrcDatas ? 0 : pSrcDatas[nTime];
                    _cursorInfo.Vs = 0;
                }
            }
            this.InvalidateVisual();
        }

        public DataElement CurrentDataElement
        {
            get
            {
                return _dataEle;
            }
        }

        protected List<DataElement> GetRelevantDatas()
        {
            SectionDataCollection _sections = Items;
            if (null == _sections)
            {
                return null;
            }
            return _sections.DataLst;
        }

        /// <summary>
        /// -1 clears _dataEle. An index past the list raises SelectedIndexChanged with 0 and keeps
        /// the previous element. A null list also keeps it.
        /// </summary>
        protected void GetCurrentDataEle()
        {
            if (-1 == SelectedIndex)//有时候读取文件会找出-1，-1是项目切换时复位值
            {
                _dataEle = null;
                return;
            }
            List<DataElement> dataList = GetRelevantDatas();
            if (null != dataList && SelectedIndex != -1)
            {
                if (SelectedIndex >= 0 && SelectedIndex < dataList.Count)
                {
                    _dataEle = dataList[SelectedIndex];
                    return;
                }
                else
                {
                    OnDeepIndexChanged(0);
                }
            }

        }

        public int DeepCount()
        {
            if (null == Items)
            {
                return 0;
            }
            List<DataElement> dataList = GetRelevantDatas();
            if (null != dataList)
            {
                return dataList.Count;
            }
            return 0;
        }

        /// <summary>
        /// //求单通道数据根据情况不同，求出最大值
        /// </summary>
        protected float GetCurrentDataMax (DataElement tmpDataEle)
        {
            if (null==tmpDataEle || tmpDataEle.IsInvalid())
            {
                return null != Items ? Items.VMax : _minY;
            }
            float fMax = 0;
            if (App.DisplaySetting.DisplayMode == (int)DataViewType.eByBulk)
            {
                SectionDataCollection _sections = Items;
                fMax = null != _sections ? _sections.VMax : tmpDataEle.VMax;
            }
            else if (App.DisplaySetting.DisplayMode == (int)DataViewType.eByTrigger)
            {
                SectionDataCollection _sections = Items;
                if (null != _sections && !MyMath.Equal(tmpDataEle.KByTrigger, 0))
                {
                    fMax = tmpDataEle.VMax * _sections.KbyTrigger / tmpDataEle.KByTrigger;
                }
                else
                {
                    fMax = tmpDataEle.VMax;
                }
            }
            else
            {
                fMax = tmpDataEle.VMax;
            }
            return fMax;
        }
        /// <summary>
        /// 单通道每单位深度的像素数目
        /// </summary>
        protected float SingleWavePixelPerDepth(DataElement tmpDataEle, float fNodeHeight)
        {
            if (null == tmpDataEle  || tmpDataEle.IsInvalid())
            {
                return _pixelRatioY;
            }
            float fMax = GetCurrentDataMax(tmpDataEle);
            if (double.IsNaN(fMax) || MyMath.Equal(fMax, 0))
            {
                return _pixelRatioY;
            }
            return (fNodeHeight / 2) / fMax * _ZoomRate;
        }
        
        /// <summary>
        /// 这里只是当数据文件声明没有位移，但是curveFile有位移时
        /// </summary>
        protected float getCurDepthSWHeight(float fDepth)
        {
            float fShiftDepth = App.ParallelSeismicFile.ShiftLayers.getCurDepthShift(fDepth);
            if (double.IsNaN(fShiftDepth) || MyMath.Equal(fShiftDepth, 0))
            {
                fShiftDepth = App.ParallelSeismicFile.ExperimentPara.ShiftDepth * 0.001f; //数据声明是mm，UI是m
            }
            return fShiftDepth * _pixelRatioY;
        }

        /// <summary>
        /// 将像素坐标转换为实际深度值
        /// </summary>
        protected float ToDepth(double dY)
        {
            if (double.IsNaN(_pixelRatioY) || MyMath.Equal(_pixelRatioY, 0))
            {
                return _minY;
            }

            return (float)(dY / _pixelRatioY + _minY);
        }

        /// <summary>
        /// 将真实深度值转换为像素深度值
        /// </summary>
        protected double DepthToY(float fDepth)
        {
            if (double.IsNaN(_pixelRatioY) || MyMath.Equal(_pixelRatioY, 0))
            {
                return _borderThickness;
            }
            return (fDepth - _minY) * _pixelRatioY;
        }

        /// <summary>
        /// Removes _delayX and the left margin before dividing by the X ratio, so the margin pixel
        /// maps to time 0.
        /// </summary>
        protected float ToTime(double dX)
        {
            if (double.IsNaN(_pixelRatioX) || MyMath.Equal(_pixelRatioX, 0))
            {
                return 0;
            }

            return (float)((dX - _delayX - _leftMarginPixel) / _pixelRatioX);
        }

        /// <summary>
        /// Rounds to the nearest sample by adding 0.5 before truncating: time 2.6 at interval 1
        /// gives 3. The result is clamped to the range 0 to _sampleLength - 1, and a zero interval
        /// gives index 0.
        /// </summary>
        protected int ToTimeIndex(double dX)
        {
            if (null == App.ParallelSeismicFile || null == App.ParallelSeismicFile.ExperimentPara)
            {
                return 0;
            }

            float fTime = ToTime(dX);
            int nIndex = (int)(MyMath.Equal(_sampleInterval, 0) ? 0 : fTime / _sampleInterval + 0.5f);

            if (nIndex < 0)
            {
                return 0;
            }
            else if (nIndex >= _sampleLength)
            {
                return _sampleLength - 1;
            }
            else
            {
                return nIndex;
            }
        }

        /// <summary>
        /// Curve 2 in reference mode 0 reads pOrgDatas. All other cases read pDatas. A null or
        /// invalid element gives null, and callers check for it.
        /// </summary>
        protected float[] GetCurrentData(DataElement tmpDataEle)
        {
            if (null == tmpDataEle || tmpDataEle.IsInvalid())
            {
                return null;
            }
            return (ReferenceMode != 0 || 2 != CurveNumber) ? tmpDataEle.pDatas : tmpDataEle.pOrgDatas;
        }

        #endregion // Utilties and Misc Methods

        protected float _minX, _minY;
        /// <summary>
        /// Set from the control's actual size in PrepareDraw and used both to size the GDI+ wrapper
        /// and to bound the cursor's X range.
        /// </summary>
        protected int _bitmapFullWidth, _bitmapFullHeight;//是_bitmapFull图像的真实宽度与高度（与控件大小是可以互相赋值的）
        private SectionDataCollection _sectionDatas;

        protected WriteableBitmap _bitmapFull;

        //触摸点
        protected Point _currentPt;
        //当前光标位置处的信息，col,Ts
        protected CurrentCusorInfo _cursorInfo;

        //当前深度索引的图形对应的数据块
        protected DataElement _dataEle;

        //是象素显示的哪个年数据
        protected float _delayX;

        /// <summary>
        /// Written only through SetLeftPressed and read by the IsHighLight callback.
        /// </summary>
        protected bool _isleftpressed;

        protected float _leftMarginPixel, _topMarginPixel, _rightMarginPixel, _bottomMarginPixel;

        /// <summary>
        /// A non-zero _isFromOtherCurve silences the next ManifyIndex sync event. The reference
        /// mode and value start at 0 and 2.
        /// </summary>
        private int _isFromOtherCurve = 0, _nReferenceMode = 0;
        private float _fReferenceValue = 2f;
    }
}
