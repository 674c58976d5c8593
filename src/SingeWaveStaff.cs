/*
 * Renders one trace of the open file as a staff. Draw paints the grid, the waveform and a Tp
 * marker into a WriteableBitmap through GDI+, and OnRender stretches that bitmap over the control
 * and overlays the mouse line and the cursor readout. App.DisplaySetting.WaveMode decides whether
 * the time trace or its spectrum is painted. A size change rebuilds the bitmap, and so does a
 * SelectedIndex change; the index change first loads _dataEle and, while the staff is highlighted,
 * publishes its depth, Tp, Tpe and FMax to App.TestNodeInfo. _pixelRadioX and _delayX, set while
 * drawing, are reused to map a click back to a time.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    /// <summary>
    /// SingeStaff 的控件入口[部分]
    /// 功能1：按时域或频域模式绘制单域波形
    /// 功能2：支持选中特定的域，并绘制当前高亮
    /// </summary>
    [TemplatePart(Name = "PART_DeepLabel", Type = typeof(Label))]
    public class SingeWaveStaff : MyBaseStaff
    {
     
        #region Variable
        private Rect _labelRect;
        /// <summary>
        /// Area the staff paints into; OnRender resizes it to ActualWidth by ActualHeight, and the
        /// GDI+ grid painter takes its spacing from it.
        /// </summary>
        private Rect _WaveRect;
        /// <summary>
        /// Expanded state as last given to SetExpand; the label double click only reports the
        /// opposite value through ExpandChangedEvent and never changes this field here.
        /// </summary>
        private bool isExpand;
        /// <summary>
        /// Off-screen image rebuilt by every Draw; while it is null, OnRender paints only the
        /// background, the mouse line and the readout.
        /// </summary>
        private WriteableBitmap _wavebitmap;      
        private Label _deepLabel;
        private int blankWidth = App.LEFTRULERWIDTH; 
        #endregion

        #region Property Defination
        //DepthDescriptionProperty
        public static readonly DependencyProperty DepthDescriptionProperty = DependencyProperty.Register("DepthDescription",
            typeof(string), typeof(SingeWaveStaff), new UIPropertyMetadata("Deep"));

        /// <summary>
        /// Raised from the depth label's double click with the requested expand state, only while
        /// the staff is highlighted.
        /// </summary>
        public event ExpandChangedHandler ExpandChangedEvent;

        public string DepthDescription
        {
            get { return (string)GetValue(DepthDescriptionProperty); }
            set { SetValue(DepthDescriptionProperty, value); }
        }

        /// <summary>
        /// Depth of the loaded trace, or 0 when no trace is selected.
        /// </summary>
        public float CurrentDepth
        {
            get
            {
                if (_dataEle == null)
                    return 0;
                return _dataEle.Depth;
            }
        }
        #endregion

        //应为修改了继承 所以不能在base中调用了 需要在此添加静态控件构造函数
        static SingeWaveStaff()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SingeWaveStaff), new FrameworkPropertyMetadata(typeof(SingeWaveStaff)));
        }

        #region Method
        /// <summary>
        /// 内容初始化完毕后
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Placeholder sizes until the first render; OnRender overwrites the wave rectangle
            // with the real size.
            _WaveRect = new Rect(0, 0, 100, 100);
            _labelRect = new Rect(0, 0, this.blankWidth, 30);
        }

        /// <summary>
        /// 提供绘制功能
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            try
            {
                _WaveRect.Width = ActualWidth;
                _WaveRect.Height = ActualHeight;
                // Below 3 pixels wide nothing is painted, not even the background.
                if (ActualWidth < 3)
                {
                    return;
                }
                var backBufferGraphics = new SolidColorBrush(this.Clr_BackGround);
                drawingContext.DrawRectangle(backBufferGraphics, null, _WaveRect);
                backBufferGraphics = null;

                if (_wavebitmap != null)
                {
                    // The bitmap can be up to three pixels wider than the control (see Draw), so
                    // it is scaled slightly to fit this rectangle.
                    drawingContext.DrawImage(_wavebitmap, _WaveRect);
                }

                //画鼠标线
                Pen mouseLinePen = new Pen(new SolidColorBrush(App.DisplaySetting.ClrMouseLine), 1);
                // A vertical line at the X of _currentPt spans the full height of the staff.
                drawingContext.DrawLine(mouseLinePen, new Point(_currentPt.X, _WaveRect.Top), new Point(_currentPt.X, _WaveRect.Bottom));


                if (_cursorInfo != null)
                {
                    string labelStr;
                    // Staff 0 labels the time as T and other staffs as Tp; the placeholders {0}
                    // and {2} print Ts and yValue, while Vs only fills the slot {1}, which the
                    // format does not show.
                    if (StaffNumber == 0)
                    {
                        labelStr = string.Format("T={0:N}ms V={2:N}mv", _cursorInfo.Ts, _cursorInfo.Vs, _cursorInfo.yValue);
                    }
                    else
                    {
                        labelStr = string.Format("Tp={0:N}ms V={2:N}mv", _cursorInfo.Ts, _cursorInfo.Vs, _cursorInfo.yValue);
                    }

                    // In spectrum mode the same Ts value is shown as a frequency in Hz, replacing
                    // either time label.
                    if (App.DisplaySetting.WaveMode == WAVEMODE.Spectrum)
                    {
                        labelStr = string.Format("F={0:N}Hz V={2:N}", _cursorInfo.Ts, _cursorInfo.Vs, _cursorInfo.yValue);
                    }
                    FormattedText formattedText = GetFormattedText(labelStr, 12, FlowDirection.LeftToRight);

                    // Anchored to the bottom-right corner with a 5-pixel margin: a 120-pixel-wide
                    // text in a 500-pixel staff starts at X = 375.
                    drawingContext.DrawText(formattedText, new Point(_WaveRect.Width - formattedText.Width - 5, _WaveRect.Bottom - formattedText.Height - 5));
                    formattedText = null;
                }
                mouseLinePen = null;
            }
            catch (Exception)
            {
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Only size changes trigger a rebuild here, because Draw sizes the bitmap from the new
            // ActualWidth and ActualHeight.
            if (e.NewValue != e.OldValue)
            {
                 
               
                    if (e.Property.Name == "ActualHeight" || e.Property.Name == "ActualWidth")
                    {
                        Draw();
                        InvalidateVisual();
                    }
                
            }
            // A valid index loads its trace, publishes it to App.TestNodeInfo and rebuilds the
            // image; -1 only drops the trace, and no redraw is requested here.
            if (e.Property.Name == "SelectedIndex")
            {
                if (SelectedIndex != -1)
                {
                    GetCurrentDataEle();

                    SetCurrentTestNodeInfo();
                    //重新构图
                     
                        Draw();
                        InvalidateVisual();
                    
                }
                else
                {
                    _dataEle = null;
                }
                
            }
        
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Point pt = e.GetPosition(this);

            // Marked handled so the click does not bubble to parent elements.
            e.Handled = true;

            ParallelSeismicFile pFile = App.ParallelSeismicFile;
            // A click sets Tp only in time mode, with an open file and a loaded trace, using the
            // scales from the last DrawTimeDomain.
            if (pFile != null && pFile.IsOpen && _dataEle != null && App.DisplaySetting.WaveMode == WAVEMODE.Time)
            {
                //将X轴坐标转为时间
                int ptClick = (int)(Convert.ToInt32((pt.X - _delayX) / _pixelRadioX) * _dataEle.SampleInterval);
                // The X offset is divided by pixels per sample and rounded to a sample index, then
                // multiplied by the sample interval and truncated to int: X = 150 at 0.5 pixel per
                // sample gives sample 300, and an interval of 0.02 gives 6.
                OnTpChanged(_dataEle.Depth, ptClick);

            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            Point pt = e.GetPosition(this);

            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point currentPoint = e.GetPosition(this);
            // Passes the previously stored point _currentPt together with the new position.
            OnMyMousePointChanged(_currentPt, currentPoint);

        }

        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Without the label part the staff still draws, but it cannot be selected or expanded
            // from the label.
            this._deepLabel = (Label)GetTemplateChild("PART_DeepLabel");
            if (_deepLabel == null)
            {
                return;
            }

            //选择当前
            _deepLabel.MouseLeftButtonDown += (s, e) =>
            {
                // A click on an already highlighted staff changes nothing but is still consumed.
                if (!this.IsHighLight)
                {
                    //指选中
                    this._isleftpressed = true;
                    this.IsHighLight = true;
                    // Called after IsHighLight is set, because SetCurrentTestNodeInfo writes only
                    // for a highlighted staff.
                    SetCurrentTestNodeInfo();
                }
                e.Handled = true;
            };

            //双击采用修改展开状态
            _deepLabel.MouseDoubleClick += (s, e) =>
            {
                // Only a left double click on a highlighted staff with a subscriber asks for the
                // opposite of the current isExpand.
                if (this.IsHighLight && e.ChangedButton == MouseButton.Left
                    && ExpandChangedEvent != null)
                {
                    ExpandChangedEvent(!isExpand);
                }
            };
        }

        //绘制网格线
        private void DrawGridLine(DrawingContext drawingContext)
        {
            Pen backGrdPen = new Pen(new SolidColorBrush(Colors.Gray), 1);
            backGrdPen.Freeze();
            var VerticleLine = 5;//lineCount;
            var HorizonLine = 4;

            //5条纵线
            var LineSepWidth = (_WaveRect.Width) / VerticleLine;
            double x1, x2, y1 = 0, y2 = _WaveRect.Bottom;
            for (int index = 0; index < VerticleLine; index++)
            {
                x1 = index * LineSepWidth; x2 = x1;
                drawingContext.DrawLine(backGrdPen, new Point(x1, y1), new Point(x2, y2));
            }

            //4条横线
            var LineSepHeight = (_WaveRect.Height) / (HorizonLine);
            x1 = 0; x2 = _WaveRect.Right;
            for (int index = 0; index < HorizonLine; index++)
            {
                y1 = index * LineSepHeight; y2 = y1;
                drawingContext.DrawLine(backGrdPen, new Point(x1, y1), new Point(x2, y2));
            }
            backGrdPen = null;
        }
        /// <summary>
        /// 重新绘制
        /// </summary>
        /// <param name="_sel"></param>
        public void ReDraw(int _sel)
        {
            // A new index is assigned so that OnPropertyChanged does the reload; assigning the
            // same value would raise no change, so the same steps run here directly.
            if (_sel != this.SelectedIndex)
                this.SelectedIndex = _sel;
            else
            {
                GetCurrentDataEle();

                Draw();
                SetCurrentTestNodeInfo();
                InvalidateVisual();
            }
        }

        /// <summary>
        /// 设置扩展
        /// </summary>
        /// <param name="bvalue"></param>
        public void SetExpand(bool bvalue)
        {
            // Only stores the flag; nothing is redrawn.
            this.isExpand = bvalue;
        }

        //绘制 参考图像上面写的步骤
        private void Draw()
        {
            // With a zero size there is no bitmap to fill, and the previous image stays.
            if (MyMath.Equal(ActualWidth, 0) || MyMath.Equal(ActualHeight, 0))
            {
                return;
            }

            // Rounded to whole pixels; the width is then always raised to the next multiple of 3,
            // even when it already is one, so both 300 and 301 become 303.
            int bmpWidth = (int)(this.ActualWidth + 0.5);
            int bmpHeight = (int)(this.ActualHeight + 0.5);

            //为了解决在画spectrumbmp时部分线段没有画上去的问题, 将宽度调整为3的倍数
            bmpWidth = (bmpWidth / 3 + 1) * 3;

            _wavebitmap = null;
            // A fresh bitmap is made on each call, so its size always follows the current control
            // size.
            _wavebitmap = DrawImageTool.CreateWriteableBitmap(bmpWidth, bmpHeight, 96, 96);
            // The back buffer may be written only while locked; the GDI+ bitmap below draws
            // straight into it, so its stride and 24-bit RGB format have to match the buffer that
            // CreateWriteableBitmap allocates.
            _wavebitmap.Lock();
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(bmpWidth, bmpHeight, _wavebitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, _wavebitmap.BackBuffer))
            {
                using (System.Drawing.Graphics backBufferGraphics = System.Drawing.Graphics.FromImage(bitmap))
                {

                    backBufferGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    backBufferGraphics.Clear(ShareElement.ConvertClr(this.Clr_BackGround));
                    // Grid spacing comes from _WaveRect, the size at the last render, not from
                    // bmpWidth.
                    if (HaveGridLine)
                    {
                        DrawGridLine(backBufferGraphics);
                    }
                    // Without a valid trace the image holds only the background and, when enabled,
                    // the grid.
                    if (_dataEle != null && !_dataEle.IsInvalid())
                    {
                        if (App.DisplaySetting.WaveMode == WAVEMODE.Time)
                        {
                            DrawTimeDomain(backBufferGraphics, bmpWidth, bmpHeight);
                        }
                        else
                        {
                            DrawSpectrumDomain(backBufferGraphics, bmpWidth, bmpHeight);
                        }
                    }
                    backBufferGraphics.Flush();
                    backBufferGraphics.Dispose();

                }
                bitmap.Dispose();
            }

            // Marking the whole area dirty before Unlock makes WPF take up the new pixels on the
            // next render.
            _wavebitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, bmpWidth, bmpHeight));
            _wavebitmap.Unlock();
        }

        /// <summary>
         /// 绘制时域波形，并标记Tp
         /// </summary>
        private void DrawTimeDomain(System.Drawing.Graphics backBufferGraphics, int imgWidth, int imgHeight)
        {
            //读配置文件-->波形填充方式
            int fillmodeindex = App.DisplaySetting.FillModeIndex;
            //中轴线的Y坐标
            float centerLineY = imgHeight * 1.0f / 2.0f;
            // The trace starts at the left edge; the click-to-time mapping in
            // OnMouseLeftButtonDown subtracts this same offset.
            _delayX = 0;
            // Reset and then added to, so the total equals the file's current display time length.
            TotalTimes = 0;

            //得到最大时间（到最长采样点）
            TotalTimes += App.ParallelSeismicFile.ShowTimeLength();

            int maxDisplaypointNum = App.ParallelSeismicFile.ShowPointsNum();

            // The X scale spreads the display point count across the bitmap, for example 1010
            // points on 303 pixels give 0.3 pixel per sample, with 1 when the file reports no
            // points; the Y scale maps the peak to half the height times the zoom rate, so a
            // height of 100 and a peak of 2.5 give 20 pixels per unit before zoom, with 1 for a
            // zero peak.
            _pixelRadioX = maxDisplaypointNum == 0 ? 1 : (imgWidth * 1.0f / maxDisplaypointNum);
            //本文件中振幅的最大值，用于将振幅值转成Y坐标值
            float VMax_Display = GetVMaxByDisplayModeFMax();
            //最长域最大振幅值(按像素值缩小的比率)
            _pixelRadioY = MyMath.Equal(VMax_Display, 0) ? 1 : centerLineY / VMax_Display * App.GetCurveZoomRate();

            //画中心线
            System.Drawing.Pen borderPen = DrawImageTool.GeneraterPen(App.DisplaySetting.CurveStyleItems[1]);
            // Style slot 0 is the wave, slot 1 the centre line (borderPen above) and slot 2 the Tp
            // pointer.
            System.Drawing.Pen waveColor = DrawImageTool.GeneraterPen(App.DisplaySetting.CurveStyleItems[0]);
            System.Drawing.Brush fillbrush = new System.Drawing.SolidBrush(ShareElement.ConvertClr(App.DisplaySetting.ClrFill));

            backBufferGraphics.DrawLine(borderPen, new System.Drawing.PointF(0, centerLineY), new System.Drawing.PointF(imgWidth * 1.0f, centerLineY));

            //在中心线为y轴验证绘制波形
             
            DrawImageTool.DrawSingleWave(backBufferGraphics, _delayX, centerLineY, imgHeight, _pixelRadioX, _pixelRadioY,  _dataEle.pDatas,
                    Math.Min(_dataEle.DataLen, maxDisplaypointNum), waveColor, fillmodeindex, fillbrush);


            //画一根指针指向当前的Tp点
            System.Drawing.Pen rulerPen = DrawImageTool.GeneraterPen(App.DisplaySetting.CurveStyleItems[2]);
            // Tp in ms becomes a sample index and then pixels: Tp 2 at 0.02 ms per sample is
            // sample 100, and at 0.3 pixel per sample that gives X = 30.
            float Tp_X = _delayX + (_dataEle.Tp / _dataEle.SampleInterval) * _pixelRadioX;
            backBufferGraphics.DrawLine(rulerPen, new System.Drawing.PointF(Tp_X, 0), new System.Drawing.PointF(Tp_X, imgHeight));
        }


        //根据显示模式得到振幅峰值
        private float GetVMaxByDisplayModeFMax()
        {
            // The start value is overwritten by every branch.
            float rst = float.MaxValue;
            SectionDataCollection secData = GetRelevantSection();
            // Mode 1 takes the section's peak; mode 2 takes the trace's own peak times the section
            // KbyTrigger over the trace KByTrigger (peak 4, section 2, trace 1 give 8) and leaves
            // it unscaled when the trace value is 0; any other mode, or a missing section, takes
            // the trace's own peak.
            if (App.DisplaySetting.DisplayMode == 1 && secData != null)
            {
                rst = secData.VMax;//定域调整
            }
            else if (App.DisplaySetting.DisplayMode == 2 && secData != null)
            {
                rst = _dataEle.VMax;//定域恒定
                if (!MyMath.Equal(_dataEle.KByTrigger, 0))
                {
                    rst = rst * secData.KbyTrigger / _dataEle.KByTrigger;
                }
            }
            else
            {
                rst = _dataEle.VMax;//太域恒定
            }
            return rst;
        }
        /// <summary>
        /// 绘制频域波形
        /// </summary>
        private void DrawSpectrumDomain(System.Drawing.Graphics backBufferGraphics, int imgWidth, int imgHeight)
        {
            //中轴线的Y坐标
            float centerLineY = imgHeight * 1.0f / 2.0f;
            // A refine index of 0 counts as 1 so the division below is defined; only the first
            // half of the FFT data, divided by that index, is drawn, so 1024 FFT points with index
            // 2 give 256.
            int vindex = App.DisplaySetting.SpectrumReIndex == 0 ? 1 : App.DisplaySetting.SpectrumReIndex;
            //最长域最大频域采样个数
            int maxPointSample = (int)Math.Round(_dataEle.FFTDataLen * 1.0f / 2 / vindex);

            // The spectrum fills the bitmap width; its Y scale has no zoom rate and takes its peak
            // from the drawn points only.
            _pixelRadioX = (imgWidth * 1.0f / maxPointSample);
            //频域振幅最大值，用于将振幅值转成Y坐标值
            float VMax_Display = myAlgorithm.GetAbsMaxValue(_dataEle.pFFTDatas, maxPointSample);
            //最大振幅值(按像素值缩小的比率)
            _pixelRadioY = MyMath.Equal(VMax_Display, 0) ? 1 : centerLineY / VMax_Display;

            // The wave painter is given fill mode 3 and no fill brush for the spectrum.
            System.Drawing.Pen waveColor = DrawImageTool.GeneraterPen(App.DisplaySetting.CurveStyleItems[0]);

            //在中心线为y轴验证绘制波形
            DrawImageTool.DrawSingleWave(backBufferGraphics, _delayX, centerLineY,
                imgHeight, _pixelRadioX, _pixelRadioY, _dataEle.pFFTDatas, maxPointSample, waveColor, 3, null);
        }

        //绘制网格线
        private void DrawGridLine(System.Drawing.Graphics graphics)
        {
            // Five vertical and four horizontal lines sit at equal spacing from 0, so the right
            // and bottom edges get no line: a width of 500 gives vertical lines at 0, 100, 200,
            // 300 and 400.
            System.Drawing.Pen backGrdPen = new System.Drawing.Pen(ShareElement.ConvertClr(System.Windows.Media.Colors.Gray), 1);
            var VerticleLine = 5;//lineCount;
            var HorizonLine = 4;

            //5条纵线
            var LineSepWidth = (float)((_WaveRect.Width) / VerticleLine);
            float x1, x2, y1 = 0, y2 = (float)_WaveRect.Bottom;
            for (int index = 0; index < VerticleLine; index++)
            {
                x1 = index * LineSepWidth; x2 = x1;
                graphics.DrawLine(backGrdPen, new System.Drawing.PointF(x1, y1), new System.Drawing.PointF(x2, y2));
            }
            //4条横线
            var LineSepHeight = (float)((_WaveRect.Height) / (HorizonLine));
            x1 = 0; x2 = (float)_WaveRect.Right;
            for (int index = 0; index < HorizonLine; index++)
            {
                y1 = index * LineSepHeight; y2 = y1;
                graphics.DrawLine(backGrdPen, new System.Drawing.PointF(x1, y1), new System.Drawing.PointF(x2, y2));
            }
            backGrdPen = null;
        }
        public void SetCurrentTestNodeInfo()
        {
            // Writes nothing unless this staff is highlighted and has a trace, so only the
            // selected staff sets the shared values.
            if (this.IsHighLight && _dataEle != null)
            {
                App.TestNodeInfo.fCurrentDepth = _dataEle.Depth;
                App.TestNodeInfo.fCurrentTp = _dataEle.Tp;
                App.TestNodeInfo.fCurrentTpe = _dataEle.Tpe;
                App.TestNodeInfo.FMax = _dataEle.FMax;
            }
        }
        #endregion
    }
}
