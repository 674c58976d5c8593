/*
 * A WPF control that draws one waveform for the current data element. It paints the wave, ruler
 * and border into a cached bitmap, then overlays a zero-point line, a mouse line and a cursor
 * readout when rendering. PrepareDraw fills the margins, pixel sizes and scale ratios that
 * CreateBitmap, DrawRuler, DrawWave and DrawBorder then read. When CurveNumber is 2, the control
 * draws in light green through DrawMSEWave, ignores clicks and reserves no slider margin.
 * Otherwise a left click moves the element's Tp to the clicked time.
 */
using SOLVEZA.CommonLib.DataElementAccess;
using SOLVEZA.Control.Utility;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Visibility = System.Windows.Visibility;
using Point = System.Windows.Point;
using Pen = System.Drawing.Pen;

namespace SOLVEZA
{
    /// <summary>
    /// 显示首波
    /// </summary>
    [TemplatePart(Name = "PART_UnitLabel", Type = typeof(Label))]
    [TemplatePart(Name = "PART_MagnifySlider", Type = typeof(Slider))]
    public class CCallFisrtSingleCurve : CCallFirstCurveBase
    {
        #region 属性
        //当前测井极距
        public static readonly DependencyProperty DepthDescriptionProperty = DependencyProperty.Register(
            "DepthDescription", typeof (string), typeof (CCallFisrtSingleCurve), new PropertyMetadata("19.6"));

        /// <summary>
        /// Backed by DepthDescriptionProperty, whose default text is "19.6".
        /// </summary>
        public string DepthDescription
        {
            get { return (string) GetValue(DepthDescriptionProperty); }
            set { SetValue(DepthDescriptionProperty, value); }
        }

        //是否显示slider
        public static readonly DependencyProperty SliderVisibiltyProperty = DependencyProperty.Register(
            "SliderVisibilty", typeof (Visibility), typeof (CCallFisrtSingleCurve),
            new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Backed by SliderVisibiltyProperty, which defaults to Visible.
        /// </summary>
        public Visibility SliderVisibilty
        {
            get { return (Visibility) GetValue(SliderVisibiltyProperty); }
            set { SetValue(SliderVisibiltyProperty, value); }
        }
        #endregion

        #region override
        static CCallFisrtSingleCurve()
        {
            // Makes the control take its look from a style keyed by its own type, so the template
            // parts read in OnApplyTemplate come from that style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CCallFisrtSingleCurve), new FrameworkPropertyMetadata(typeof(CCallFisrtSingleCurve)));
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            ShareElement.IsInDesignMode(this);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Any of these parts may be missing from the template, so the casts can yield null;
            // later code checks _lbDepth and _slMagnify before using them.
            this._lbDepth = (Label)this.GetTemplateChild("PART_DeepLabel");
            this._lbUnit = (Label)this.GetTemplateChild("PART_UnitLabel");
            this._slMagnify = (Slider)this.GetTemplateChild("PART_MagnifySlider");
            // Replaces the 30-unit field default with the application resource; FindResource
            // throws if the key is not defined.
            this._dHorAxisHeight = (double)Application.Current.FindResource("HorizontalAxis.Normal.Height");

            if (null != this._slMagnify)
            {
                // A two-way link from the slider to a property named "ManifyIndex" on this
                // control, resolved by name at run time.
                Binding binding = new Binding("ManifyIndex") { Source = this };
                this._slMagnify.SetBinding(Slider.ValueProperty, binding);
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The plot width excludes the depth label on the left and the slider on the right,
            // matching the bitmap width computed in PrepareDraw.
            double dWidth = this.ActualWidth - this._dLeftMargin - this._dRightMargin;

            //绘制首波
            if (null != this._bitmapFull)
            {
                Rect rcBitmap = new Rect(this._dLeftMargin, 0, dWidth, this.ActualHeight);
                drawingContext.DrawImage(this._bitmapFull, rcBitmap);
            }

            if (null == this._dataEle || this._dataEle.IsInvalid())
                return;

            // Maps data X units to device-independent units; with equal min and max it falls back
            // to 1 so the division cannot fail. Example: width 400 and X range 0..2000 give 0.2,
            // so Tp 500 lands 101 units past the left margin.
            double ratio = this._minX.Equal(this._maxX) ? 1 : dWidth / (this._maxX - this._minX);
            double dPosX = this._dLeftMargin + 1 + this._dataEle.Tp * ratio;

            //绘制零点线
            CurveStyleItem pItem = App.DisplaySetting.CurveStyleItems[2];
            // Curve style item 2 supplies the colour and width of the zero-point line, which runs
            // from the ruler down to the bottom.
            System.Windows.Media.Pen pen = new System.Windows.Media.Pen(new SolidColorBrush(pItem.clrValue), pItem.lineWidthIndex);
            drawingContext.DrawLine(pen, new Point(dPosX, this._dHorAxisHeight), new Point(dPosX, this.ActualHeight));

            //绘制鼠标线
            System.Windows.Media.Pen penMouse = new System.Windows.Media.Pen(new SolidColorBrush(App.DisplaySetting.ClrMouseLine), 1);
            // _currentPt is not set in this class, so the mouse line follows whatever position is
            // stored there.
            drawingContext.DrawLine(penMouse, new Point(this._currentPt.X, this._dHorAxisHeight), new Point(this._currentPt.X, this.ActualHeight));

            //绘制描述
            if (null != this._cursorInfo)
            {
                string strDescription = "";
                // Curve 2 shows the Y value against the data maximum; other curves show the cursor
                // time scaled by 0.001 as milliseconds, plus the value.
                if (2 == CurveNumber)
                    strDescription = string.Format("Z={0:F2} Max={1:F2}", this._cursorInfo.yValue, this._maxY);
                else
                    strDescription = string.Format("Tp={0:F2}ms V={1:F2}mv", this._cursorInfo.Ts * 0.001f, this._cursorInfo.yValue);
                FormattedText ft = GetFormattedText(strDescription, 12, System.Windows.FlowDirection.LeftToRight, 2 == CurveNumber ? 1 : 0);
                // Right-aligns the text 5 units inside the slider margin and 5 units above the
                // bottom edge.
                drawingContext.DrawText(ft, new Point(ActualWidth - this._dRightMargin - ft.Width - 5, ActualHeight - ft.Height - 5));
                ft = null;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Curve 2 has no movable zero point, so clicks are ignored.
            if (2 == CurveNumber) return;

            Point pt = e.GetPosition(this);
            if (null == this._dataEle || this._dataEle.IsInvalid())
                return;
            // Converts the click to device pixels so it can be compared with the pixel margins and
            // bitmap width from PrepareDraw.
            float x = (float)DrawImageTool.IndependentdeviceToPixel((float)pt.X);
            if (x.LessThan(this._leftMarginPixel) ||
                x.GreaterThan(this._leftMarginPixel + this._bitmapFullWidth))
            {
                return;
            }

            // Rounds to the nearest whole time by adding 0.5 before truncating. Example: index 10,
            // sample interval 2 and minX 100 give 120.5, stored as 120.
            float t = (int)((this.ToTimeIndex(x) * this._sampleInterval) + this._minX + 0.5f);
            this._dataEle.Tp = t;
            //刷新界面
            this.InvalidateVisual();
            //绘制游标
            this.OnTpChanged(this._dataEle.Depth, (int)t);
        }
        #endregion

        #region 绘制时需要设置的变量
        protected override void DrawFullBitmap()
        {
            base.DrawFullBitmap();
        }

        protected override void PrepareDraw()
        {
            base.PrepareDraw();

            // Without the depth label the left margin and font size keep their previous values.
            if (null != this._lbDepth)
            {
                this._dLeftMargin = this._lbDepth.ActualWidth;
                double fontSize = this._lbDepth.FontSize;

                //由于系统是在96dpi下运行的，而文本的Fontsize是以磅(point)为单位的，因此要换成72dpi下的大小才对
                this._fontSize = (float)DrawImageTool.ScaleUIPixel(fontSize) * 72 / 96;

                if (null != this._dataEle && !this._dataEle.IsInvalid())
                {
                    // 当前深度
                    this._lbDepth.Content = this._dataEle.Depth.ToString("0.00");
                }
            }

            //计算slider占得width
            if ((2 != CurveNumber) && null != this._slMagnify)
                this._dRightMargin = this._slMagnify.ActualWidth;

            this._bitmapFullWidth = (int)DrawImageTool.IndependentdeviceToPixel(this.ActualWidth - this._dLeftMargin - this._dRightMargin);
            this._bitmapFullHeight = (int)DrawImageTool.IndependentdeviceToPixel(this.ActualHeight);

            // A collapsed or unmeasured control gives a zero size; leaving here keeps the older
            // margins and ratios, and CreateBitmap then clears the bitmap.
            if (0 >= this._bitmapFullWidth || 0 >= this._bitmapFullHeight)
                return;

            this._fHorAxisHeightPixel = (float)DrawImageTool.IndependentdeviceToPixel(this._dHorAxisHeight);
            this._leftMarginPixel = (float)DrawImageTool.IndependentdeviceToPixel(_dLeftMargin);
            this._topMarginPixel = _fHorAxisHeightPixel + _borderThickness;
            this._rightMarginPixel = (float)DrawImageTool.IndependentdeviceToPixel(_dRightMargin);
            //获取数据的最大最小值
            List<DataElement> items = this.GetRelevantDatas();
            // Y always starts at 0 and is mirrored around the centre line, so the scale below uses
            // twice the maximum.
            this._minY = 0;
            this._maxY = GetCurrentDataMax(this._dataEle);
            //根据控件大小和数据大小决定画出的大小

            this._pixelRatioX = this._maxX.Equal(this._minX) ? 1 : (this._bitmapFullWidth - this._borderThickness * 2f) / (this._maxX - this._minX);
            // Example: a 200-pixel bitmap with a 30-pixel axis and 1-pixel border leaves 168
            // pixels; a maximum of 84 gives 168 / 168 = 1, which is then multiplied by _ZoomRate.
            this._pixelRatioY = this._maxY.Equal(this._minY) ? 1 : ((this._bitmapFullHeight - this._fHorAxisHeightPixel - this._borderThickness * 2f)
                                                                / ((this._maxY - this._minY) * 2) * this._ZoomRate);
            this._delayX = 0;
        }

        protected override void DrawRuler(Graphics backBufferGraphics)
        {
            base.DrawRuler(backBufferGraphics);
            //刻尺 unitCount个单位
            int unitCount = 4;
            // The X range is split into four equal units, each with five sub-divisions.
            float unitWidth = (_maxX - _minX) / unitCount;
            // 绘制次刻度的数量
            int subTickCount = 5;

            // 提交绘笔对象
            Font smallFont = new Font(_fontFamily, _fontSize);
            Pen pen = new Pen(System.Drawing.Color.Black,
                              (float)DrawImageTool.ScaleUIPixel(1));
            SolidBrush brush = new SolidBrush(System.Drawing.Color.Black);

            // 标尺部分
            backBufferGraphics.DrawLine(pen, new PointF(0, _fHorAxisHeightPixel), new PointF((float)_bitmapFullWidth, _fHorAxisHeightPixel));
            float unitPixelWidth = unitWidth * _pixelRatioX;
            float subTickOffset = unitPixelWidth / subTickCount;
            for (int i = 0; i < unitCount; i++)
            {
                // 绘制刻度
                // 刻度线的像素坐标x,y
                float x0 = _borderThickness + i * unitPixelWidth;
                // Major ticks rise 5 scaled pixels above the axis line; sub-ticks start 2 pixels
                // lower, so they are shorter.
                float y0 = (float)(_fHorAxisHeightPixel - DrawImageTool.ScaleUIPixel(5) - _borderThickness);

                // 绘制子刻度
                for (int j = 1; j < subTickCount; j++)
                {
                    float xx0 = x0 + j * subTickOffset;
                    backBufferGraphics.DrawLine(pen, new PointF(xx0, y0 + (float)DrawImageTool.ScaleUIPixel(2)), new PointF(xx0, _fHorAxisHeightPixel));
                }

                // No label or major tick is drawn at the left edge; with four units, labels appear
                // only at the first three inner divisions.
                if (i != 0)
                {
                    // 绘制主刻度
                    backBufferGraphics.DrawLine(pen, new PointF(x0, y0), new PointF(x0, _fHorAxisHeightPixel));

                    // 绘制标尺字符
                    float absValue = _minX + i * unitWidth;
                    // Labels show thousands of X units with no decimals. Example: range 0..4000
                    // gives labels 1, 2 and 3.
                    string str1 = string.Format("{0:F0}", absValue / 1000);

                    System.Drawing.SizeF sStr = backBufferGraphics.MeasureString(str1, smallFont);
                    // Places the label above the tick and ending at it, so the text sits to the
                    // left of the tick mark.
                    float fStrX = (float)(x0 - sStr.Width);
                    float fStrY = (float)(y0 - sStr.Height);
                    DrawImageTool.DrawMyString(backBufferGraphics, str1, fStrX, fStrY, (int)(sStr.Width + 1), (int)(sStr.Height + 1), smallFont, brush);
                }
            }
        }

        protected override void DrawWave(Graphics backBufferGraphics)
        {
            base.DrawWave(backBufferGraphics);
            // Skips the wave in the designer, where no data is available.
            if (ShareElement.IsInDesignMode(this))
                return;

            if (null == this._dataEle || this._dataEle.IsInvalid())
                return;

            //画成图块
            float valueHeight = _bitmapFullHeight - _fHorAxisHeightPixel - _borderThickness * 2;
            float valueY = _fHorAxisHeightPixel + _borderThickness;
            // Style item 1, or light green for curve 2, draws the horizontal centre line; style
            // item 0, or light green, draws the wave.
            var pen = (2 == CurveNumber) ? new Pen(System.Drawing.Color.LightGreen, 1) : DrawImageTool.GeneraterPen(App.DisplaySetting.CurveStyleItems[1]);
            //绘制横线
            var penRuler = (2 == CurveNumber) ? new Pen(System.Drawing.Color.LightGreen, 1) : DrawImageTool.GeneraterPen(App.DisplaySetting.CurveStyleItems[0]);
            // The centre line sits halfway down the plot area below the ruler, and it is the zero
            // level around which Y is mirrored.
            backBufferGraphics.DrawLine(pen, new PointF(_borderThickness, valueY + valueHeight / 2), new PointF(_bitmapFullWidth - _borderThickness, valueY + valueHeight / 2));

            if (2 == CurveNumber)
            {
                // 首波
                this.DrawMSEWave(backBufferGraphics, this._dataEle, penRuler, this._delayX, valueY, valueHeight);
                // Curve 2 uses DrawMSEWave instead of the sampled single wave.
                return;
            }

            //绘制波形
            this.DrawSingleWave(backBufferGraphics, this._delayX, valueY, valueHeight, this._pixelRatioX, this._pixelRatioY, this._dataEle.pDatas, this._dataEle.DataLen, this._dataEle.SampleInterval, penRuler);
        }

        protected override void DrawBorder(Graphics backBufferGraphics)
        {
            base.DrawBorder(backBufferGraphics);

            //绘制边框
            Pen penBorder = new Pen(System.Drawing.Color.Black, _borderThickness);
            // The border frames only the plot area below the ruler, inset by the border thickness
            // on each side.
            backBufferGraphics.DrawRectangle(penBorder,
                                            _borderThickness, _fHorAxisHeightPixel,
                                            _bitmapFullWidth - 2f * _borderThickness,
                                            _bitmapFullHeight - _fHorAxisHeightPixel - 2f * _borderThickness);
        }

        protected override void CreateBitmap()
        {
            base.CreateBitmap();

            // With no drawable size the cached bitmap is dropped, so OnRender draws no image.
            if (0 >= this._bitmapFullWidth || 0 >= this._bitmapFullHeight)
            {
                _bitmapFull = null;
                GC.Collect();
                return;
            }

            //判断是否需要重新创建原图像
            var bitmapFullWidth = null == this._bitmapFull ? 0 : this._bitmapFull.PixelWidth;
            var bitmapFullHegiht = null == this._bitmapFull ? 0 : this._bitmapFull.PixelHeight;

            // The existing bitmap is reused when its pixel size already matches, so it is
            // reallocated only after the size changes.
            if (bitmapFullWidth == this._bitmapFullWidth && bitmapFullHegiht == this._bitmapFullHeight)
                return;

            // The old bitmap reference is cleared and a collection is forced before the new 96-dpi
            // bitmap is allocated.
            _bitmapFull = null;
            GC.Collect();
            _bitmapFull = DrawImageTool.CreateWriteableBitmap(this._bitmapFullWidth, this._bitmapFullHeight, 96, 96);
        }
        #endregion

        #region 变量
        //刻度尺高度
        private double _dHorAxisHeight = 30;
        /// <summary>
        /// Pixel height of the ruler, recomputed in PrepareDraw from the device-independent height
        /// above.
        /// </summary>
        private float _fHorAxisHeightPixel = 30;
        //控件
        private Label _lbDepth;
        private Label _lbUnit;
        private Slider _slMagnify;
        #endregion

        #region 成员
        /// <summary>
        /// Left and right margins in device-independent units, taken from the depth label and
        /// slider widths in PrepareDraw and converted to pixels there.
        /// </summary>
        private double _dLeftMargin;
        private double _dRightMargin;
        #endregion
    }

}
