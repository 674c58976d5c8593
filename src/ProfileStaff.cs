/*
 * Renders one profile staff of seismic traces as a WPF control and handles its mouse, copy/paste
 * and context-menu editing. Each depth trace is drawn as a horizontal band whose height comes from
 * its shift layer, with trigger marks and trend lines drawn on top. Drawing has two stages:
 * DrawWaveBitmap paints the waves into _wavebitmap through a System.Drawing Graphics that writes
 * straight into the back buffer, and DrawBitmap copies that buffer into _fullbitmap and adds the
 * overlays. OnRender then stretches _fullbitmap over the control and adds the selection highlight,
 * the copy outline and the mouse line. The bitmaps are rebuilt on resize and drawn only while
 * SetValid has set _isValid. Copy state is kept in _CopyItem, _CopyStaff and _PasteItem, and a
 * copy is announced through the bubbling CopyItem routed event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using SOLVEZA.View.MainView.Curve;
using System.Windows.Controls.Primitives;
using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    /// <summary>
    /// 剖面型测线类，子类化了基类
    /// </summary>
    public class ProfileStaff : TrendLineGraphContainer
    {
        #region 属性与字段

        /// <summary>
        /// HandleSizeChanged sets these from the control's actual size, with the width rounded up
        /// past a multiple of 3. Both bitmaps always share these dimensions.
        /// </summary>
        private int _bitmapHeight = 100;
        private int _bitmapWidth = 100;

        //每一道的一个像素的高度,对应Z坐标
        private float _swHeight = 100f;
        /// <summary>
        /// Holds the trace count from DeepDataCount. Clicks that map to an index outside [0,
        /// _deepCount) do not change the selected trace.
        /// </summary>
        private int _deepCount = 10;

        //鼠标位置显示
        private bool _drawMouseLine = true;

        //复制粘贴
        /// <summary>复制道索引</summary>
        private int _CopyItem = -1;
        /// <summary>复制测线索引</summary>
        private int _CopyStaff = -1;
        /// <summary>粘贴道索引</summary>
        private int _PasteItem = -1;
        /// <summary>
        /// Holds the sample interval from ExperimentPara. It gives the horizontal pixel step per
        /// sample (_pixelRadioX * _fInterval) and is the divisor in GetTimeIndex, which returns 0
        /// when it is zero or NaN.
        /// </summary>
        private float _fInterval = 10f;
        /// <summary>
        /// OnRender resizes this to ActualWidth x ActualHeight on every pass. The background and
        /// _fullbitmap are drawn into it, so the bitmap, which can be wider than the control, is
        /// scaled to fit.
        /// </summary>
        private Rect _WaveRect;

        /// <summary>
        /// 全图，包含背景以及向量图
        /// </summary>
        private WriteableBitmap _fullbitmap;
        /// <summary>
        /// Holds only the wave traces and their separator lines. Keeping it apart lets DrawBitmap
        /// redraw the overlays on a fresh copy without painting the waves again, which is what
        /// ReDraw does when bOnlyTp is true.
        /// </summary>
        private WriteableBitmap _wavebitmap;
        /// <summary>
        /// Gates all bitmap drawing. Only SetValid changes it. While it is false, resizing records
        /// sizes but creates no bitmaps.
        /// </summary>
        private bool _isValid;

        /// <summary>
        /// 右键菜单
        /// </summary>
        private ContextMenu _contextMenu;

        /// <summary>
        /// 趋势线信息提示
        /// </summary>
        private ToolTip _toolTip;

        /// <summary>
        /// Stores the last right-click position. The zero-fill menu handlers turn its X into a
        /// sample index.
        /// </summary>
        private Point _curRightPt;

        /// <summary>
        /// 保存与此测线挨着的最顶上的ScrollViewer,用于重新定位趋势线提示框。
        /// </summary>
        private ScrollViewer _topMostScrollViewer;
        /// <summary>
        /// 趋势线容器
        /// </summary>
        public TrendLineGraph _trendLineGraph;

        /// <summary>
        /// Refreshed by both PrepareDrawWave and DrawBitmap. _fLastShift is added to the depth span
        /// in the vertical scale.
        /// </summary>
        private float _fEndDepth;
        private float _fLastShift;

        /// <summary>
        /// 是否允许复制当前道
        /// </summary>
        public bool IsEnableCopy
        {
            // The copy menu item binds to this through ProfileContextMenuConverter. OnRender also
            // requires it before outlining the copied band.
            get { return (bool)GetValue(IsEnableCopyProperty); }
            set { SetValue(IsEnableCopyProperty, value); }
        }

        public static readonly DependencyProperty IsEnableCopyProperty =
            DependencyProperty.Register("IsEnableCopy", typeof(bool), typeof(ProfileStaff), new UIPropertyMetadata(false));

        /// <summary>
        /// OnCopy sets this to true. PreparePaste and SetValid(true) clear it. IsPasteHighLight and
        /// the paste menu item read it.
        /// </summary>
        public bool IsEnablePaste
        {
            get { return (bool)GetValue(IsEnablePasteProperty); }
            set { SetValue(IsEnablePasteProperty, value); }
        }

        public static readonly DependencyProperty IsEnablePasteProperty =
            DependencyProperty.Register("IsEnablePaste", typeof(bool), typeof(ProfileStaff), new UIPropertyMetadata(false));

        /// <summary>
        /// UpdeteToolTip fills this and the two properties below from the selected trend line. They
        /// keep their default "-" until a trend line has been selected.
        /// </summary>
        public string szLineStartDepth
        {
            get { return (string)GetValue(szLineStartDepthProperty); }
            set { SetValue(szLineStartDepthProperty, value); }
        }

        public static readonly DependencyProperty szLineStartDepthProperty =
            DependencyProperty.Register("szLineStartDepth", typeof(string), typeof(ProfileStaff), new UIPropertyMetadata("-"));

        public string szLineEndDepth
        {
            get { return (string)GetValue(szLineEndDepthProperty); }
            set { SetValue(szLineEndDepthProperty, value); }
        }

        public static readonly DependencyProperty szLineEndDepthProperty =
            DependencyProperty.Register("szLineEndDepth", typeof(string), typeof(ProfileStaff), new UIPropertyMetadata("-"));

        public string szLineSlope
        {
            get { return (string)GetValue(szLineSlopeProperty); }
            set { SetValue(szLineSlopeProperty, value); }
        }

        public static readonly DependencyProperty szLineSlopeProperty =
            DependencyProperty.Register("szLineSlope", typeof(string), typeof(ProfileStaff), new UIPropertyMetadata("-"));

        #endregion
        #region 构造及初始化
        /// <summary>
        /// Points the default style key at ProfileStaff so WPF looks up a style keyed to this type
        /// rather than the base class's.
        /// </summary>
        static ProfileStaff()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ProfileStaff), new FrameworkPropertyMetadata(typeof(ProfileStaff)));
        }

        //深度变化处理
        private static event DepthChangedEventHandler _depthChangedEvent = null;
        /// <summary>
        /// The backing event is static, so a handler added through any instance is shared by every
        /// ProfileStaff. Wrapping value.Invoke gives a delegate with the same target and method on
        /// each call, which lets remove match what add stored.
        /// </summary>
        public event DepthChangedEventHandler DepthChangedEvent
        {
            add
            {
                _depthChangedEvent += new DepthChangedEventHandler(value.Invoke);
            }
            remove
            {
                _depthChangedEvent -= new DepthChangedEventHandler(value.Invoke);
            }
        }

        /// <summary>
        /// Every staff gets the context menu. Only staffs with a nonzero StaffNumber get the
        /// tooltip, the DataContext and a TrendLineGraph.
        /// </summary>
        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);

            _WaveRect = new Rect(0, 0, 100, 100);
            InitializedContextMenu();

            if (StaffNumber != 0)
            {
                Object toolTip = Application.Current.FindResource("TrendencyLineInfo");
                if (toolTip != null)
                {
                    _toolTip = toolTip as ToolTip;

                    if (_toolTip != null)
                    {
                        // The tooltip is visible only while App.DisplaySetting.IsSelectedTrendLine
                        // is true. The binding is one-way through Bool2VisibiliyConverter.
                        _toolTip.SetBinding(VisibilityProperty, new Binding("IsSelectedTrendLine") { Source = App.DisplaySetting, Mode = BindingMode.OneWay, Converter = new Bool2VisibiliyConverter() });

                        ToolTipService.SetToolTip(this, _toolTip);
                    }
                }

                DataContext = this;

                // The trend-line graph keeps this staff so it can call back into the overridden
                // ConvertPt, ConvertTrendPtF and ConvertDrawPt.
                _trendLineGraph = new TrendLineGraph(this);
            }
        }

        #endregion

        /// <summary>
        /// Draws in a fixed order: background, then the full bitmap, then half-opaque highlights,
        /// then the fully opaque mouse line and dynamic trend line. Any exception is caught and
        /// written to the console, so a failed pass leaves the frame partly drawn without
        /// propagating.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            try
            {
                _WaveRect.Width = ActualWidth;
                _WaveRect.Height = ActualHeight;

                SolidColorBrush brush = new SolidColorBrush(Clr_BackGround);
                drawingContext.DrawRectangle(brush, null, _WaveRect);

                if (_isValid && (_fullbitmap != null))
                {
                    drawingContext.DrawImage(_fullbitmap, _WaveRect);
                    if (SelectedIndex != -1)
                    {
                        Pen pen;

                        drawingContext.PushOpacity(0.5);
                        // The selected band turns PaleVioletRed when it is the pending paste
                        // target and MediumSeaGreen otherwise.
                        brush = IsPasteHighLight() ? new SolidColorBrush(Colors.PaleVioletRed) : new SolidColorBrush(Colors.MediumSeaGreen);
                        pen = new Pen(new SolidColorBrush(Colors.Black), 1.0);
                        float y = 0;

                        float fsftDepth = App.ParallelSeismicFile.get_ShiftDepth();

                        if (_dataEle != null)
                        {
                            // Position and height are taken from the element's depth rather than
                            // its index, because each band's height depends on the shift at that
                            // depth.
                            _swHeight = getCurDepthSWHeight(_dataEle.Depth);
                            y = (float)DepthToY(_dataEle.Depth);
                            drawingContext.DrawRectangle(brush, pen, new Rect(0, y, _WaveRect.Width, _swHeight));
                        }

                        pen = null;

                        // The copy outline is drawn only when the copy came from this staff
                        // (_CopyStaff -1) and an item is set.
                        if (IsEnableCopy && _CopyStaff == -1 && _CopyItem != -1)
                        {
                            pen = new Pen(new SolidColorBrush(Colors.Red), 1.5);
                            DataElement dataE = GetSpeclDeepIndex(_CopyItem);
                            // This is a fallback position from the index and the last computed
                            // band height. It is used only when no element exists at _CopyItem.
                            y = _CopyItem * _swHeight;
                            if (dataE != null)
                            {
                                _swHeight = getCurDepthSWHeight(dataE.Depth);
                                y = (float)DepthToY(dataE.Depth);
                            }
                            drawingContext.DrawRectangle(null, pen, new Rect(0, y, _WaveRect.Width, _swHeight));

                            pen = null;

                        }
                        // Ends the PushOpacity scope, so the mouse line and dynamic trend line are
                        // drawn fully opaque.
                        drawingContext.Pop();
                    }

                }

                if (_drawMouseLine)
                {
                    Pen pen = new Pen(new SolidColorBrush(App.DisplaySetting.ClrMouseLine), 1.0);
                    drawingContext.DrawLine(pen, new Point(_currentPt.X, _WaveRect.Top), new Point(_currentPt.X, _WaveRect.Bottom));
                    pen = null;
                }
                _trendLineGraph.DrawDynamicTrendLine(drawingContext);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
            }
        }

        /// <summary>
        /// A resize rebuilds the bitmaps. A selection change to a real index clears the pending
        /// paste target unless the new selection is that target, then refreshes _dataEle and
        /// repaints.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.OldValue == e.NewValue) return;

            if (e.Property.Name == "ActualHeight" || e.Property.Name == "ActualWidth")
            {
                HandleSizeChanged();
            }
            else if (e.Property.Name == "SelectedIndex" && SelectedIndex != -1)
            {
                if (SelectedIndex != _PasteItem)
                {
                    _PasteItem = -1;
                }

                GetCurrentDataEle();
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// While the left button drags a trend line, the end point follows the pointer. In trigger
        /// mode the user gets a message and the drag is ended instead.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point pt = e.GetPosition(this);
            //拖动时画趋势线
            if ((e.LeftButton == MouseButtonState.Pressed) && _trendLineGraph.IsDragingTrendLine())
            {
                if (IsTrigger)
                {
                    myMessageBox.Show(CLanguageHelper.FromResourceDictionary("MessageBox.FitTrendLines.TriggerNoneTrendLines"));
                    _trendLineGraph.FinishTrendDraw();
                }
                else
                {
                    _trendLineGraph.TrendEndPoint = pt;
                    InvalidateVisual();
                }
            }
            else
            {
                OnMyMousePointChanged(_currentPt, pt);

                if (_isValid)
                {
                    DataElement dataE = GetSpeclDeepIndex(GetDeepIndex(pt.Y));
                    // Publishes the depth of the trace under the pointer as the cursor depth. The
                    // value is 0 when no trace maps to that Y.
                    App.TestNodeInfo.fCursorDepth = dataE != null ? dataE.Depth : 0f;
                }

                // The tooltip's text and position are refreshed on every move while a trend line
                // is selected, outside trigger mode.
                if (!IsTrigger && _trendLineGraph.IsSelectingTrendLine())
                {
                    UpdeteToolTip();
                    UpdateToolTipPlace();
                }
            }
        }

        /// <summary>
        /// Takes focus, selects the trace under the click when the index is in range, and then
        /// passes the click to the trend-line graph. Nothing happens without an open file.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            this.Focus();
            Point pt = e.GetPosition(this);

            if (App.IsFileOpen)
            {
                int nIndex = GetDeepIndex(pt.Y);
                if (nIndex >= 0 && nIndex < _deepCount)
                {
                    OnDeepIndexChanged(nIndex);
                }

                _trendLineGraph.LeftButtonDown(pt);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            this.Focus();
            Point pt = e.GetPosition(this);
            _trendLineGraph.LeftButtonUp(pt);
        }

        /// <summary>
        /// Selects the trace under the pointer and remembers the point for the zero-fill handlers.
        /// The event is marked handled even when no file is open.
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            Point pt = e.GetPosition(this);
            if (App.ParallelSeismicFile != null && App.ParallelSeismicFile.IsOpen)
            {
                int nIndex = GetDeepIndex(pt.Y);
                if (nIndex >= 0 && nIndex < _deepCount)
                {
                    OnDeepIndexChanged(nIndex);
                }

                _curRightPt.X = pt.X;
                _curRightPt.Y = pt.Y;

                _trendLineGraph.RightButtonDown(pt);

            }
            e.Handled = true;
        }

        #region 响应命令
        /// <summary>
        /// If _sel differs from the selection, assigning SelectedIndex runs the OnPropertyChanged
        /// path, which refreshes _dataEle. Otherwise _dataEle is refreshed directly. With bOnlyTp
        /// true, only the overlay layer is redrawn over the existing wave bitmap.
        /// </summary>
        public void ReDraw(int _sel, bool bOnlyTp = false)
        {
            if (_sel != SelectedIndex)
            {
                SelectedIndex = _sel;
            }
            else
            {
                GetCurrentDataEle();
            }

            if (_isValid)
            {
                if (!bOnlyTp)
                {
                    DrawWaveBitmap();
                }
                DrawBitmap();
            }
            this.InvalidateVisual();
        }

        /// <summary>
        /// SetValid(false) drops the copy source and disables copying. SetValid(true) creates the
        /// bitmaps if either is missing, or else redraws both, then enables copy and clears all
        /// cross-staff copy and paste state.
        /// </summary>
        public void SetValid(bool bValid, int _sel)
        {
            _isValid = bValid;
            if (_isValid == false)
            {
                _CopyItem = -1;
                IsEnableCopy = _isValid;
            }
            else
            {
                if (_fullbitmap == null || _wavebitmap == null)
                {
                    HandleSizeChanged();
                }
                else
                {
                    DrawWaveBitmap();
                    DrawBitmap();
                }
                if (StaffNumber == 0)
                {
                    OnDeepIndexChanged(-1);
                    OnDeepIndexChanged(0);
                }
                IsEnableCopy = _isValid;
                _CopyItem = -1;
                _CopyStaff = -1;
                IsEnablePaste = false;
            }

        }
        #endregion

        #region 图像渲染
        /// <summary>
        /// Returns early unless the prerequisites hold, and checking them also recomputes the
        /// scales. IsDrawingNow blocks re-entry for the duration.
        /// </summary>
        public void DrawWaveBitmap()
        {
            if (!IsDrawWavepPerequisitesValid()) return;
            IsDrawingNow = true;

            _wavebitmap.Lock();
            // GDI+ draws straight into the WriteableBitmap's back buffer as 24bpp RGB at the same
            // stride, so the bitmaps from CreateWriteableBitmap must use a matching
            // 3-bytes-per-pixel layout.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(_bitmapWidth, _bitmapHeight,
                _wavebitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, _wavebitmap.BackBuffer))
            {
                using (System.Drawing.Graphics dc = System.Drawing.Graphics.FromImage(bitmap))
                {
                    dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    dc.Clear(ShareElement.ConvertClr(Clr_BackGround));

                    System.Drawing.Pen kwzPen = DrawImageTool.GeneraterPen(App.DisplaySetting.CurveStyleItems[(int)CurveStyleIndex.KWZ]);
                    System.Drawing.Pen phasePen = DrawImageTool.GeneraterPen(App.DisplaySetting.CurveStyleItems[(int)CurveStyleIndex.PhaseSeparator]);
                    System.Drawing.SolidBrush fillBrush = new System.Drawing.SolidBrush(ShareElement.ConvertClr(App.DisplaySetting.ClrFill));
                    float fDepthY = _swHeight / 2f + 0.5f;
                    int nPointNum = App.ParallelSeismicFile.ShowPointsNum();
                    List<DataElement> datas = GetRelevantDatas();
                    for (int index = 0; index < datas.Count; index++)
                    {
                        DataElement dataEle = datas[index];
                        // Each band's height and centre Y come from that trace's own depth. The
                        // phase separator is drawn before the validity check, so invalid traces
                        // still show their centre line.
                        _swHeight = getCurDepthSWHeight(dataEle.Depth);
                        fDepthY = (float)DepthToY(dataEle.Depth) + _swHeight / 2f;
                        dc.DrawLine(phasePen, new System.Drawing.PointF(0, fDepthY), new System.Drawing.PointF(_bitmapWidth, fDepthY));

                        if (null == dataEle || dataEle.IsInvalid()) continue;

                        float fRecRadioY = SingleWavePixelPerDepth(dataEle);
                        // An infinite amplitude scale is replaced by 0, which draws the trace as a
                        // flat line.
                        if (float.IsInfinity(fRecRadioY)) fRecRadioY = 0;

                        // The horizontal step per sample is _pixelRadioX * _fInterval. For
                        // example, a 303 px width over a time length of 30.3 gives 10 px per time
                        // unit, and an interval of 0.5 gives 5 px per sample. The point count is
                        // capped at ShowPointsNum.
                        DrawImageTool.DrawSingleWave(dc, _delayX, fDepthY, _swHeight, _pixelRadioX * _fInterval, fRecRadioY,
                            dataEle.pDatas, Math.Min(dataEle.DataLen, nPointNum), kwzPen, App.DisplaySetting.FillModeIndex, fillBrush);
                    }

                    dc.Flush();
                    dc.Dispose();
                    fillBrush = null;
                    kwzPen = null;
                    phasePen = null;
                }
                bitmap.Dispose();

            }
            // Marks the whole bitmap dirty so WPF picks up the new pixels. This has to happen
            // before Unlock.
            _wavebitmap.AddDirtyRect(new Int32Rect(0, 0, _bitmapWidth, _bitmapHeight));
            _wavebitmap.Unlock();
            IsDrawingNow = false;
        }

        /// <summary>
        /// Requires valid state, a wave bitmap, an open file, at least one trace and no draw
        /// already in progress. It then recalculates the scales and rejects a zero depth span,
        /// which would divide by zero in the vertical scale.
        /// </summary>
        private bool IsDrawWavepPerequisitesValid()
        {
            if (!_isValid || _wavebitmap == null || !App.IsFileOpen) return false;

            List<DataElement> datas = GetRelevantDatas();
            if (datas == null || datas.Count == 0) return false;

            if (IsDrawingNow) return false;

            //重新计算X轴,Y轴像素比率
            PrepareDrawWave();

            if (MyMath.Equal(_fEndDepth, _fStartDepth))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 在绘制波形数据时需要的一些数据
        /// </summary>
        private void PrepareDrawWave()
        {
            // Does nothing without an open file's ExperimentPara, which leaves the previous scales
            // in place.
            if (App.ParallelSeismicFile == null || App.ParallelSeismicFile.ExperimentPara == null) return;

            ExperimentParameter para = App.ParallelSeismicFile.ExperimentPara;

            TotalDepth = para.PrePL;
            _delayX = 0f;
            _fInterval = para.SampleInterval;

            TotalTimes = App.ParallelSeismicFile.ShowTimeLength();

            //计算当前测线深度道个数
            _deepCount = App.ParallelSeismicFile.DeepDataCount();

            _fStartDepth = App.ParallelSeismicFile.get_MinDepth();
            _fEndDepth = App.ParallelSeismicFile.get_MaxDepth();
            _fLastShift = App.ParallelSeismicFile.ShiftLayers.getLastShiftDepth();
            // Sets a default band height of the pixel height divided by the trace count, for
            // example 600 px / 12 traces = 50 px. Each draw loop then replaces it with the
            // per-depth value.
            _swHeight = _wavebitmap.PixelHeight * 1.0f / _deepCount;
            // _pixelRadioX is the number of pixels per time unit, falling back to 1 when the time
            // length is 0. _pixelRadioY is the number of pixels per depth unit over the depth span
            // plus the last shift. For example, 600 px / (38 - 10 + 2) = 20.
            _pixelRadioX = MyMath.Equal(TotalTimes, 0) ? 1.0f : (_bitmapWidth * 1.0f / TotalTimes);
            _pixelRadioY = _bitmapHeight * 1.0f / (_fEndDepth - _fStartDepth + _fLastShift);
        }

        /// <summary>
        /// Returns the vertical pixels per amplitude unit for one trace, so that an amplitude of fV
        /// fills half the band times the zoom. For example, a 40 px band with fV 200 and zoom 1
        /// gives 0.1, so a peak of 200 reaches 20 px. When fV is NaN or zero, it falls back to
        /// _pixelRadioY.
        /// </summary>
        private float SingleWavePixelPerDepth(DataElement dataEle)
        {
            if (null == dataEle || dataEle.IsInvalid()) return _pixelRadioY;

            float fV;
            // Mode 1 scales every trace by the section's VMax, so all traces share one amplitude
            // reference.
            if (App.DisplaySetting.DisplayMode == 1)    //剖面转换，直接剖面最大值
            {
                SectionDataCollection relSection = GetRelevantSection();
                fV = relSection != null ? relSection.VMax : dataEle.VMax;
            }
            else if (App.DisplaySetting.DisplayMode == 2)//当遇到需要增益一致的选项时，取剖面的增益信息
            {
                SectionDataCollection relSection = GetRelevantSection();
                // Mode 2 rescales the trace's VMax by the ratio of the section's KbyTrigger to the
                // trace's. A trace whose KByTrigger is 0 keeps its own VMax.
                if (relSection != null && !MyMath.Equal(dataEle.KByTrigger, 0))
                {
                    fV = dataEle.VMax * relSection.KbyTrigger / dataEle.KByTrigger;
                }
                else
                {
                    fV = dataEle.VMax;
                }
            }
            else
            {
                fV = dataEle.VMax;
            }

            if (float.IsNaN(fV) || MyMath.Equal(fV, 0)) return _pixelRadioY;

            // Zoom index 6 uses DefaultZoomInScale as a percentage, so 150 becomes 1.5. Every
            // other index looks up App.CurverZoomInRates.
            float zoominscale = App.DisplaySetting.WaveZoomInScale == 6 ? (App.DisplaySetting.DefaultZoomInScale * 1f / 100) : App.CurverZoomInRates[App.DisplaySetting.WaveZoomInScale];

            return (_swHeight / 2.0f) / fV * zoominscale;
        }

        //画位图
        public void DrawBitmap()
        {
            // Starts each pass from a clean copy of the wave layer, so old trigger marks and trend
            // lines never build up. The trend-line graph is reset before anything is drawn.
            if (!_isValid || (_wavebitmap == null) || (_fullbitmap == null)) return;

            this._trendLineGraph.Reset();

            // This is the byte count of the whole wave buffer. Both bitmaps are created with the
            // same size, so one stride serves for both.
            int iSize = _bitmapHeight * _wavebitmap.BackBufferStride;

            List<DataElement> datas = GetRelevantDatas();
            if (datas == null || datas.Count == 0) return;

            ExperimentParameter para = App.ParallelSeismicFile.ExperimentPara;
            float fInterval = para.SampleInterval;

            _fStartDepth = App.ParallelSeismicFile.get_MinDepth();
            _fEndDepth = App.ParallelSeismicFile.get_MaxDepth();
            _fLastShift = App.ParallelSeismicFile.ShiftLayers.getLastShiftDepth();
            _fullbitmap.Lock();
            _wavebitmap.Lock();
            _fullbitmap.WritePixels(new Int32Rect(0, 0, _bitmapWidth, _bitmapHeight), _wavebitmap.BackBuffer, iSize, _wavebitmap.BackBufferStride);
            _wavebitmap.Unlock();

            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(_bitmapWidth, _bitmapHeight,
                _fullbitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, _fullbitmap.BackBuffer))
            {
                using (System.Drawing.Graphics dc = System.Drawing.Graphics.FromImage(bitmap))
                {
                    dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                    float x = 0, y = 0;

                    System.Drawing.Pen triggerStylePen = DrawImageTool.GeneraterPen(App.DisplaySetting.CurveStyleItems[(int)CurveStyleIndex.Trigger]);

                    for (int index = 0; index < datas.Count; index++)
                    {
                        if (!datas[index].IsInvalid())
                        {
                            x = (float)TimeToX(datas[index].Tp);
                            _swHeight = getCurDepthSWHeight(datas[index].Depth);
                            y = (float)DepthToY(datas[index].Depth);
                            // A band whose top lies below the bitmap gets no trigger mark.
                            if (y <= _bitmapHeight)
                            {
                                dc.DrawLine(triggerStylePen, new System.Drawing.PointF(x, y), new System.Drawing.PointF(x, y + _swHeight));
                            }
                        }
                    }

                    // Trend lines are not drawn in trigger mode.
                    if (!IsTrigger)
                    {
                        _trendLineGraph.DrawTrendLine(dc, _fStartDepth, para.ShiftDepth);
                    }
                    dc.Flush();
                    dc.Dispose();
                }
                bitmap.Dispose();
            }

            _fullbitmap.AddDirtyRect(new Int32Rect(0, 0, _bitmapWidth, _bitmapHeight));
            _fullbitmap.Unlock();
        }

        #endregion
        #region 复制粘贴

        /// <summary>
        /// Records a copy that started in another staff. The red outline in OnRender is skipped
        /// because _CopyStaff is not -1, and paste is disabled here.
        /// </summary>
        public void PreparePaste(int otherStaff, int _copyItem)
        {
            _CopyStaff = otherStaff;
            _CopyItem = _copyItem;
            IsEnablePaste = false;
        }

        /// <summary>
        /// Copies the current selection from this staff, enables paste, and raises CopyItem
        /// carrying StaffNumber and the item before repainting to show the outline.
        /// </summary>
        public void OnCopy(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            _CopyStaff = -1;
            _CopyItem = SelectedIndex;
            IsEnablePaste = true;

            this.OnCopyItem();

            this.InvalidateVisual();
        }

        /// <summary>
        /// The current selection becomes the paste target. DoPaste may return without changing
        /// anything, but the redraw and view refresh still run.
        /// </summary>
        public void OnPaste(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            _PasteItem = SelectedIndex;
            DoPaste();
            FinishPaste();

            OnRefreshingView();
        }
        #endregion
        #region 趋势线

        public void ResetTrendLinesFlags()
        {
            _trendLineGraph.FinishTrendDraw();
            this.InvalidateVisual();
        }

        #endregion
        #region 上下文菜单处理

        /// <summary>
        /// 向前补零
        /// </summary>
        private void OnCurvePreParse(object sender, RoutedEventArgs e)
        {
            // Clicks at or left of the wave start are ignored. The zero-fill uses the selected
            // trace and the sample index under the right-click point.
            if (_curRightPt.X <= _delayX) return;
            int nPos = GetTimeIndex(_curRightPt.X);

            DataElement dataEle = GetSpeclDeepIndex(SelectedIndex);
            if (dataEle != null && !dataEle.IsInvalid())
            {
                dataEle.DoZeroParse(nPos, true);
                // The section maximum is recalculated because display modes 1 and 2 scale every
                // trace from section values.
                App.ParallelSeismicFile.ReCalcSectionMaxV();

                DrawWaveBitmap();
                DrawBitmap();
                InvalidateVisual();

                OnRefreshSameProfile();
            }

        }

        /// <summary>
        /// 向后补零
        /// </summary>
        private void OnCurveNextParse(object sender, RoutedEventArgs e)
        {
            // Unlike the forward variant, this has no check against _delayX, and it passes false
            // to DoZeroParse.
            int nPos = GetTimeIndex(_curRightPt.X);

            DataElement dataEle = GetSpeclDeepIndex(SelectedIndex);
            if (dataEle != null && !dataEle.IsInvalid())
            {
                dataEle.DoZeroParse(nPos, false);
                App.ParallelSeismicFile.ReCalcSectionMaxV();

                DrawWaveBitmap();
                DrawBitmap();
                InvalidateVisual();

                OnRefreshSameProfile();
            }
        }

        /// <summary>
        /// 删除当前道
        /// </summary>
        private void OnDelCurrentNode(object sender, RoutedEventArgs e)
        {
            if (_dataEle == null) return;

            // 删除当前道
            if (myMessageBox.Show(string.Format("是否确认要删除{0:F2}m深度数据", _dataEle.Depth), "提示", MessageBoxButton.YesNo) == MessageBoxResult.No)
                return;

            // The selection moves to whatever index DelCurrentDeepNodes returns, and then the view
            // is refreshed.
            SelectedIndex = App.ParallelSeismicFile.DelCurrentDeepNodes(true);
            OnRefreshingView();
        }

        /// <summary>
        /// 插道
        /// </summary>
        private void OnInsertOneNode(object sender, RoutedEventArgs e)
        {
            // The mode is 0 for the first trace, 2 for the last and 1 otherwise. With a single
            // trace, index 0 matches first, so the mode is 0.
            if (_dataEle == null) return;

            int nMode = 1;
            if (SelectedIndex == 0)
            {
                nMode = 0;
            }
            else if (SelectedIndex == App.ParallelSeismicFile.DeepDataCount() - 1)
            {
                nMode = 2;
            }

            float fMinDep = 999999;
            float fMaxDep = 999999;

            // The two out values always overwrite the 999999 initial values. If no neighbouring
            // shift is found, no dialog opens.
            if (App.ParallelSeismicFile.ShiftLayers.GetNeighboringShift(_dataEle.Depth, out fMinDep, out fMaxDep))
            {
                WinInsertNode dlg = new WinInsertNode(nMode, _dataEle.Depth, fMinDep, fMaxDep);
                dlg.Owner = Application.Current.MainWindow;
                if (dlg.ShowDialog() == true)
                {
                    // The insert step and position are read from App.PSTConfig after the dialog
                    // returns true, not from the dialog object.
                    if (App.ParallelSeismicFile.InsertOneNodes(App.PSTConfig.InsertStepDepth, App.PSTConfig.InsertNodePos == 0))
                    {
                        OnRefreshingView();
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// The width is floored and then pushed to the next multiple of 3 above it, for example 300
        /// → 303, 301 → 303 and 299 → 300. New bitmaps are made and drawn only while valid.
        /// Otherwise SetValid(true) builds them later because they are null.
        /// </summary>
        private void HandleSizeChanged()
        {
            _bitmapWidth = (int)Math.Floor(ActualWidth);
            _bitmapHeight = (int)Math.Floor(ActualHeight);

            _bitmapWidth = (_bitmapWidth / 3 + 1) * 3;
            if (_isValid)
            {
                _fullbitmap = null;
                _fullbitmap = DrawImageTool.CreateWriteableBitmap(_bitmapWidth, _bitmapHeight, 96, 96);

                _wavebitmap = null;
                _wavebitmap = DrawImageTool.CreateWriteableBitmap(_bitmapWidth, _bitmapHeight, 96, 96);
                DrawWaveBitmap();
                DrawBitmap();
            }
        }

        /// <summary>
        /// 根据輸入的Y位置，在现有道集信息中查找当前深度道位置....
        /// </summary>
        /// <param name="Y_pos"></param>
        /// <returns></returns>
        private int GetDeepIndex(double Y_pos)
        {
            // Y is converted to a depth and the file returns the trace index. Callers check the
            // result against the valid range themselves.
            return App.ParallelSeismicFile.getDeepIndex(ToDepth(Y_pos));
        }

        /// <summary>
        /// Rounds the time at X to the nearest sample. For example, time 3.2 with an interval of
        /// 0.5 gives 6.4, which rounds to 6.
        /// </summary>
        private int GetTimeIndex(double X_pos)
        {
            if (float.IsNaN(_fInterval) || MyMath.Equal(_fInterval, 0))
            {
                return 0;
            }
            return (int)Math.Round((ToTime(X_pos) / _fInterval));
        }

        /// <summary>
        /// Copy and paste enablement follows this control's own properties. The zero-fill items are
        /// enabled only while the file is open. Delete and insert are combined bindings from
        /// SetDelOrInsertEnableBinding.
        /// </summary>
        private void InitializedContextMenu()
        {
            _contextMenu = new ContextMenu();
            this.ContextMenu = _contextMenu;

            MenuItem copyMenu = new MenuItem() { Header = CLanguageHelper.FromResourceDictionary("View.WaveTrainGraph.MenuCopy") };
            this.ContextMenu.Items.Add(copyMenu);

            copyMenu.Click += new RoutedEventHandler(OnCopy);
            Binding bd = new Binding("IsEnableCopy") { Source = this, Mode = BindingMode.OneWay, Converter = new ProfileContextMenuConverter() };
            copyMenu.SetBinding(MenuItem.IsEnabledProperty, bd);

            MenuItem pasteMenu = new MenuItem() { Header = CLanguageHelper.FromResourceDictionary("View.WaveTrainGraph.MenuPaste") };
            this.ContextMenu.Items.Add(pasteMenu);

            pasteMenu.Click += new RoutedEventHandler(OnPaste);
            Binding bdPast = new Binding("IsEnablePaste") { Source = this, Mode = BindingMode.OneWay, Converter = new ProfileContextMenuConverter() };
            pasteMenu.SetBinding(MenuItem.IsEnabledProperty, bdPast);

            MenuItem curveBeforeParse = new MenuItem() { Header = CLanguageHelper.FromResourceDictionary("View.WaveTrainGraph.RemoveBefore") };
            this.ContextMenu.Items.Add(curveBeforeParse);
            curveBeforeParse.Click += new RoutedEventHandler(OnCurvePreParse);
            curveBeforeParse.SetBinding(MenuItem.IsEnabledProperty, new Binding("IsOpen") { Source = App.ParallelSeismicFile, Mode = BindingMode.OneWay });

            MenuItem curveAfterParse = new MenuItem() { Header = CLanguageHelper.FromResourceDictionary("View.WaveTrainGraph.RemoveAfter") };
            this.ContextMenu.Items.Add(curveAfterParse);
            curveAfterParse.Click += new RoutedEventHandler(OnCurveNextParse);
            curveAfterParse.SetBinding(MenuItem.IsEnabledProperty, new Binding("IsOpen") { Source = App.ParallelSeismicFile, Mode = BindingMode.OneWay });

            Separator separator1 = new Separator();
            this.ContextMenu.Items.Add(separator1);

            MenuItem delNodeMenu = new MenuItem() { Header = CLanguageHelper.FromResourceDictionary("View.WaveTrainGraph.DeleteCurrent") };
            this.ContextMenu.Items.Add(delNodeMenu);
            delNodeMenu.Click += new RoutedEventHandler(OnDelCurrentNode);
            SetDelOrInsertEnableBinding(delNodeMenu);

            MenuItem insertMenu = new MenuItem() { Header = CLanguageHelper.FromResourceDictionary("View.WaveTrainGraph.InsertNode") };
            this.ContextMenu.Items.Add(insertMenu);
            insertMenu.Click += new RoutedEventHandler(OnInsertOneNode);
            SetDelOrInsertEnableBinding(insertMenu);
        }

        /// <summary>
        /// Delete and insert are enabled only when both IsOpen and CanDelOrInsertNode are true,
        /// combined by AllTrueConverter. In design mode, or without the app objects, no binding is
        /// set.
        /// </summary>
        private void SetDelOrInsertEnableBinding(MenuItem menuItem)
        {
            //在设计器中使用时，不使用联合绑定
            if (ShareElement.IsInDesignMode(this)) return;

            if (App.ParallelSeismicFile == null || App.DisplaySetting == null) return;
            MultiBinding multiBind = new MultiBinding() { Mode = BindingMode.OneWay };

            Binding bindFileOpen = new Binding("IsOpen") { Source = App.ParallelSeismicFile };
            Binding bindState = new Binding("CanDelOrInsertNode") { Source = App.DisplaySetting };
            multiBind.Bindings.Add(bindFileOpen);
            multiBind.Bindings.Add(bindState);
            multiBind.Converter = new AllTrueConverter();

            menuItem.SetBinding(MenuItem.IsEnabledProperty, multiBind);
        }

        private void SetMenuVisibleBinding(MenuItem menuItem)
        {
            menuItem.SetBinding(MenuItem.VisibilityProperty, new Binding("TendencyState") { Source = App.DisplaySetting, Mode = BindingMode.OneWay, Converter = new ProfileMenuVisibilityConverter2() });
        }

        private void SetSeparatorMenuVisibleBinding(Separator separator)
        {
            separator.SetBinding(Separator.VisibilityProperty, new Binding("TendencyState") { Source = App.DisplaySetting, Mode = BindingMode.OneWay, Converter = new ProfileMenuVisibilityConverter2() });
        }

        #region Private Methods - 复制粘贴处理函数.....

        /// <summary>
        /// Does nothing without an open file, or when pasting this staff's copied item onto itself.
        /// The source comes from this staff by index, or from another staff through
        /// GetSpeclDataElement.
        /// </summary>
        private void DoPaste()
        {
            if (App.ParallelSeismicFile == null || !App.ParallelSeismicFile.IsOpen) return;

            if (_CopyStaff == -1 && _CopyItem == _PasteItem) return;

            DataElement dataEle = _CopyStaff == -1 ? GetSpeclDeepIndex(_CopyItem) : App.ParallelSeismicFile.GetSpeclDataElement(_CopyStaff, _CopyItem);

            //复制道数据无效
            if (dataEle == null) return;

            DataElement dataECur = GetSpeclDeepIndex(_PasteItem);
            if (dataECur == null) return;

            // The target's depth flag, depth and number are saved before Copy and restored after
            // it, so pasting a trace from depth 12.0 onto one at 15.0 leaves the target at 15.0
            // with the source's samples.
            char cTempFlag = dataECur.DeepFlag;
            float fTempDepth = dataECur.Depth;
            int nTempNum = dataECur.DeepNum;

            float[] fTemData = null;
            dataECur.GetOriginData(out fTemData);
            int nTemp;
            // nTemp 0 means the target had origin data. That data is put back after the copy,
            // using the new data length.
            if (fTemData != null) nTemp = 0;
            else nTemp = 1;

            dataECur.Copy(dataEle);
            dataECur.DeepFlag = cTempFlag;
            dataECur.Depth = fTempDepth;
            dataECur.DeepNum = nTempNum;

            if (nTemp == 0) dataECur.SetOriginData(fTemData, dataECur.DataLen);
            fTemData = null;

        }

        /// <summary>
        /// Redraws both layers and the control, then refreshes the other views of the same profile.
        /// </summary>
        private void FinishPaste()
        {
            DrawWaveBitmap();
            DrawBitmap();
            this.InvalidateVisual();

            OnRefreshSameProfile();
        }

        #endregion
        #region 坐标转换

        /// <summary>
        /// Maps a trend point's time and depth to pixels, with Y at the vertical centre of the band
        /// for that depth.
        /// </summary>
        public override Point ConvertPt(TrendPointF pft)
        {
            float height = getCurDepthSWHeight((float)pft.y);
            return new Point(TimeToX((float)(pft.x)), DepthToY((float)(pft.y)) + height / 2f);
        }

        /// <summary>
        /// Snaps the depth to the trace under Y but keeps the exact time under X. When no trace
        /// maps there, the base conversion is used.
        /// </summary>
        public override TrendPointF ConvertTrendPtF(Point pt)
        {
            int nIndex = GetDeepIndex(pt.Y);
            DataElement dataE = GetSpeclDeepIndex(nIndex);
            if (dataE != null)
            {
                return new TrendPointF((double)ToTime(pt.X), (double)dataE.Depth);
            }
            else
            {
                return base.ConvertTrendPtF(pt);
            }
        }

        /// <summary>
        /// The round trip snaps a pixel point to the band centre of the trace that GetDeepIndex
        /// returns.
        /// </summary>
        public override Point ConvertDrawPt(Point pt)
        {
            return ConvertPt(ConvertTrendPtF(pt));
        }
        #endregion

        #region 趋势线信息提示包括改内容以及定位

        /// <summary>
        /// 更新趋势线提示包含开始,结束深度及速度
        /// </summary>
        private void UpdeteToolTip()
        {
            // Fills the three tooltip texts from the selected trend line's start depth, end depth
            // and slope, using localized format strings.
            if (!App.DisplaySetting.IsSelectedTrendLine) return;
            if (!App.IsFileOpen || App.ParallelSeismicFile.TrendLines == null)
                return;

            TrendLineData fitLine = App.ParallelSeismicFile.TrendLines.SelectedLine;
            if (fitLine != null && _toolTip!=null)
            {
                float fStartDepth = fitLine.StartDepth;
                float fEndDepth = fitLine.EndDepth;

                szLineStartDepth = string.Format(CLanguageHelper.FromResourceDictionary("View.WaveTrainGraph.StartDepthFormat"), fStartDepth);
                szLineEndDepth = string.Format(CLanguageHelper.FromResourceDictionary("View.WaveTrainGraph.EndDepthFormat"), fEndDepth);
                szLineSlope = string.Format(CLanguageHelper.FromResourceDictionary("View.WaveTrainGraph.VelocityFormat"), fitLine.LineSlope);

            }
        }

        /// <summary>
        /// 更新趋势线提示框位置
        /// </summary>
        private void UpdateToolTipPlace()
        {
            // Places the tooltip to the right of the bounding box of the selected line's
            // endpoints, with a 2 px offset. The box is first clamped by AdjustPlaceRect.
            if (!App.IsFileOpen || _toolTip == null || App.ParallelSeismicFile.TrendLines == null)
                return;
            TrendLineData fitLine = App.ParallelSeismicFile.TrendLines.SelectedLine;
            if (_trendLineGraph.IsSelectingTrendLine() && fitLine != null)
            {
                Point ptStart = ConvertPt(fitLine.StartPt);
                Point ptEnd = ConvertPt(fitLine.EndPt);

                Rect rect = new Rect(Math.Min(ptStart.X, ptEnd.X), Math.Min(ptStart.Y, ptEnd.Y), Math.Abs(ptEnd.X - ptStart.X), Math.Abs(ptEnd.Y - ptStart.Y));

                AdjustPlaceRect(ref rect);

                _toolTip.Placement = PlacementMode.Right;
                _toolTip.PlacementRectangle = rect;
                _toolTip.HorizontalOffset = 2.0;
                _toolTip.VerticalOffset = 2.0;
            }
        }

        /// <summary>
        /// 获取测线最上方的ScrollViewer用于调整趋势线提示显示位置.
        /// </summary>
        private void GetTopMostScollViewer()
        {
            // Caches the ancestor ScrollViewer named "wave_scrollView". It stays null if there is
            // none, and AdjustPlaceRect then retries on each call.
            _topMostScrollViewer = myVisualTreeHelper.GetParentObject<ScrollViewer>(this, "wave_scrollView");
        }

        /// <summary>
        /// 如果测线位置出现在可是窗口外。则趋势线提示位置调整到测线可视范围的顶边。
        /// </summary>
        /// <param name="placeRect"></param>
        private void AdjustPlaceRect(ref Rect placeRect)
        {
            // If the box's top-left lies above the scroll viewer's top on screen, the box is moved
            // down to that top in local coordinates. Without a scroll viewer, screen Y 0 is the
            // limit. Only Y changes.
            if (_topMostScrollViewer == null)
                GetTopMostScollViewer();
            Point pt = new Point(0, 0);
            if (_topMostScrollViewer != null)
            {
                pt = _topMostScrollViewer.PointToScreen(pt);
            }
            Point toolPt = PointToScreen(placeRect.TopLeft);

            if (toolPt.Y < pt.Y)
            {
                placeRect.Y = PointFromScreen(pt).Y;
            }
        }

        #endregion

        #region 辅助判断函数

        /// <summary>
        /// True only when paste is enabled and the remembered paste target is the current
        /// selection.
        /// </summary>
        private bool IsPasteHighLight()
        {
            if (IsEnablePaste && _PasteItem != -1 && _PasteItem == SelectedIndex)
                return true;

            return false;
        }
        #endregion

        #region 事件处理函数
        /// <summary>
        /// While TendencyState is set, the menu is suppressed by marking the event handled, so
        /// right-clicks belong to trend-line work.
        /// </summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            if (App.DisplaySetting.TendencyState)
            {
                e.Handled = true;
                return;
            }
            base.OnContextMenuOpening(e);
        }

        protected override void OnContextMenuClosing(ContextMenuEventArgs e)
        {
            base.OnContextMenuClosing(e);
        } 
        #endregion

        /// <summary>
        /// Gives the band height in pixels as the shift at that depth times _pixelRadioY, for
        /// example 2 × 20 = 40 px. It depends on the scale from the last PrepareDrawWave.
        /// </summary>
        private float getCurDepthSWHeight(float fDepth)
        {
            return (float)(App.ParallelSeismicFile.ShiftLayers.getCurDepthShift(fDepth) * _pixelRadioY);
        }

        #region DeepIndexRoutedEvent，修改当前一级PST文件中所有波形图的复制状态
        /// <summary>
        /// This bubbling routed event tells ancestors which staff and item were copied, so other
        /// waveform views can update their copy state.
        /// </summary>
        public static readonly RoutedEvent CopyItemEvent = EventManager.RegisterRoutedEvent("CopyItem", RoutingStrategy.Bubble, typeof(DeepIndexRoutedEventHandler), typeof(ProfileStaff));

        public event DeepIndexRoutedEventHandler CopyItem
        {
            add
            {
                this.AddHandler(CopyItemEvent, value);
            }
            remove
            {
                this.RemoveHandler(CopyItemEvent, value);
            }
        }

        /// <summary>
        /// Sends StaffNumber and _CopyItem, so OnCopy must set _CopyItem before calling this.
        /// </summary>
        public void OnCopyItem()
        {
            DeepIndexRoutedEventArgs args = new DeepIndexRoutedEventArgs(StaffNumber, _CopyItem, CopyItemEvent);
            this.RaiseEvent(args);
        }

        #endregion
    }
}
