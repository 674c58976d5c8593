/*
 * Renders a section of depth-ordered waveforms into off-screen bitmaps with a depth ruler on the
 * left, and lets a left click pick a depth index. PrepareDraw fixes pixel sizes, the depth range
 * and the pixel-per-unit ratios that DrawRuler, DrawWave and DrawAssitLines use to place things.
 * DrawFullBitmap draws the base image and then DrawAssitLines, which copies _bitmapFull into
 * _bitmapRender and draws a polyline through each point's Tp value on that copy. Because each pass
 * starts from a fresh copy, the line never builds up across redraws. OnRender shows _bitmapRender
 * and overlays the selected depth band and a mouse line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    public class CCallFirstSegCurve : CCallFirstCurveBase
    {
        static CCallFirstSegCurve()
        {
            // Points the default style lookup at this type instead of the base curve type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CCallFirstSegCurve),
            new FrameworkPropertyMetadata(typeof(CCallFirstSegCurve)));
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (ShareElement.IsInDesignMode(this))
            {
                return;
            }
            Rect drawingRect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);

            if (null != _bitmapRender)
            {
                // The bitmap is stretched over the control's actual size in device-independent
                // units.
                drawingContext.DrawImage(_bitmapRender, drawingRect);
            }
            // The highlight band starts right of the ruler strip. Its top and height come from the
            // selected element's depth, converted from pixels to device-independent units.
            if (-1 != SelectedIndex)
            {
                drawingContext.PushOpacity(0.5);
                SolidColorBrush selSuiDaoBrush = new SolidColorBrush(Colors.MediumSeaGreen);
                Pen myPen = new Pen(new SolidColorBrush(Colors.Black), 1);
                float fCurEleHeightPixel = 0;
                float fCurEleTopPixel = 0;
                if (_dataEle != null)
                {
                    fCurEleHeightPixel = (float)DrawImageTool.PixelToIndependentdevice(getCurDepthSWHeight(_dataEle.Depth));
                    fCurEleTopPixel = (float)DrawImageTool.PixelToIndependentdevice((float)DepthToY(_dataEle.Depth));
                    float nLeftPixel = (float)_dVerAxisWidth;
                    drawingContext.DrawRectangle(selSuiDaoBrush, myPen, new Rect(nLeftPixel, fCurEleTopPixel, drawingRect.Width, fCurEleHeightPixel));
                }

                myPen = null;
            }
            // The mouse line is a full-height vertical line at the last stored mouse X.
            if (null != _cursorInfo)
            {
                Pen myPen = new Pen(new SolidColorBrush(App.DisplaySetting.ClrMouseLine), 1);
                drawingContext.DrawLine(myPen, new Point(_currentPt.X, drawingRect.Top), new Point(_currentPt.X, drawingRect.Bottom));
                myPen = null;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Takes focus so later key presses reach this control.
            this.Focus();
            Point pt = e.GetPosition(this);
            if (null == this.Items)
            {
                return;
            }
            // Converts the click to bitmap pixels, since ToDepth works in the same pixel space as
            // DepthToY. The resulting index is only reported when it falls inside the curve's
            // depth count.
            float fPixelY = (float)DrawImageTool.IndependentdeviceToPixel(pt.Y);
            int nIndex = App.ParallelSeismicFile.getDeepIndex(ToDepth(fPixelY));
            if (nIndex >= 0 && nIndex < this.DeepCount())
            {
                OnDeepIndexChanged(nIndex);
            }
        }

        protected override void DrawFullBitmap()
        {
            base.DrawFullBitmap();
            // The assist line is drawn after the base drawing so it is copied onto the latest full
            // bitmap.
            DrawAssitLines();
        }

        protected override void PrepareDraw()
        {
            base.PrepareDraw();
            if (ShareElement.IsInDesignMode(this)) return;

            // The resource width is in device-independent units. Its pixel value becomes both the
            // ruler strip width and the left margin.
            _dVerAxisWidth = (double)(System.Windows.Application.Current.FindResource("VerticalAxis.Normal.Width"));
            _fVerAxisWidthPixel = (float)DrawImageTool.IndependentdeviceToPixel(_dVerAxisWidth);

            _bitmapFullWidth = (int)DrawImageTool.IndependentdeviceToPixel(this.ActualWidth);
            _bitmapFullHeight = (int)DrawImageTool.IndependentdeviceToPixel(this.ActualHeight);
            _leftMarginPixel = _fVerAxisWidthPixel;

            // A zero-sized control leaves the previous range and ratios untouched.
            if (_bitmapFullWidth == 0 || _bitmapFullHeight == 0) return;

            SectionDataCollection sectionData = this.Items;

            if (null == this.Items)
            {
                return;
            }
            _minY = sectionData.TailDepth;
            _maxY = sectionData.HeadDepth;

            float fLastShiftDepth = App.ParallelSeismicFile.ShiftLayers.getLastShiftDepth();
            // Swapping guarantees _minY <= _maxY, which the ruler loop and depth-to-pixel maths
            // assume.
            if (MyMath.GreaterThan(_minY, _maxY))
            {
                ShareElement.swap(ref _minY, ref _maxY);
            }
            // Equal ends fall back to a ratio of 1 to avoid dividing by zero.
            _pixelRatioX = MyMath.Equal(_maxX, _minX) ? 1 : (_bitmapFullWidth - _fVerAxisWidthPixel - _borderThickness * 2) / (_maxX - _minX);
            // The last shift depth is added to the range, which leaves room below the deepest
            // point. Example: height 600, border 1, range 100, shift 10 gives 598 / 110 ≈ 5.44
            // pixels per depth unit.
            _pixelRatioY = MyMath.Equal(_maxY, _minY) ? 1 : (_bitmapFullHeight - _borderThickness * 2) / (_maxY - _minY + fLastShiftDepth);
        }

        protected override void DrawRuler(System.Drawing.Graphics backBufferGraphics)
        {
            base.DrawRuler(backBufferGraphics);
            sRulerInfo physicalRuler = PrepareDrawRuler(_maxY - _minY);
            int nBigRulerSectionNum = physicalRuler.BigCellsNum;
            int nSmallRulerSectionNum = physicalRuler.SmallCellsNum;
            float fBigRulerUnitValue = physicalRuler.BigCellUnitValue;

            float fBigUnitPixel = fBigRulerUnitValue * _pixelRatioY;
            // When the ruler has no small cells, these stay 0 and the small-tick loop below does
            // not run.
            float fSmallUnitPixel = 0 == nSmallRulerSectionNum ? 0 : fBigUnitPixel / nSmallRulerSectionNum;
            float fSmallUnitValue = 0 == nSmallRulerSectionNum ? 0 : fBigRulerUnitValue / nSmallRulerSectionNum;

            System.Drawing.SolidBrush solidBrushForBackground
                = new System.Drawing.SolidBrush(ShareElement.ConvertClr(DrawImageTool.NormalBackGroundClr));
            // Clears the ruler strip so old labels do not show through.
            backBufferGraphics.FillRectangle(solidBrushForBackground,
                new System.Drawing.RectangleF(0, _borderThickness, _fVerAxisWidthPixel, _bitmapFullHeight - 2 * _borderThickness));

            System.Drawing.Font axisFont = new System.Drawing.Font(_fontFamily, _fontSize);

            System.Drawing.Pen blackPen = new System.Drawing.Pen(System.Drawing.Color.Black,
                (float)DrawImageTool.ScaleUIPixel(1.00));

            System.Drawing.SolidBrush myBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

            backBufferGraphics.DrawLine(blackPen, new System.Drawing.PointF(_fVerAxisWidthPixel, 0),
                new System.Drawing.PointF(_fVerAxisWidthPixel, (float)_bitmapFullHeight));

            // Labels end 5 scaled pixels left of the big ticks, right-aligned against this X.
            float fBigRulerLocationX = (float)(_fVerAxisWidthPixel - DrawImageTool.ScaleUIPixel(5) - _borderThickness);

            // The bottom label always shows _maxY, placed 1.1 text heights above the bottom edge.
            // Its measured size is reused for every other label.
            string strUnitData = string.Format("{0:F1}", _maxY); ;
            System.Drawing.SizeF singleStringSize = backBufferGraphics.MeasureString(strUnitData, axisFont);
            float fStartPointX = (float)(fBigRulerLocationX - singleStringSize.Width);

            float fStartPointY = (float)(_bitmapFullHeight - singleStringSize.Height * 1.1);
            DrawImageTool.DrawMyString(backBufferGraphics, strUnitData, fStartPointX, fStartPointY,
                (int)(singleStringSize.Width + 1), (int)(singleStringSize.Height + 1), axisFont, myBrush);

            for (int nBigRulerIndex = 0; nBigRulerIndex < nBigRulerSectionNum; nBigRulerIndex++)
            {
                // Big tick i sits at _minY + i steps. With a 4-unit step and _minY 10, ticks read
                // 10, 14, 18 and so on.
                float fBigRulerValue = _minY + nBigRulerIndex * fBigRulerUnitValue;
                float fRulerHeight = _borderThickness + nBigRulerIndex * fBigUnitPixel;

                // Small ticks start 2 scaled pixels further right, so they are shorter than big
                // ones. They stop once their value would pass _maxY.
                for (int nSmallRulerIndex = 1; nSmallRulerIndex < nSmallRulerSectionNum; nSmallRulerIndex++)
                {
                    float fSmallRulerLocationX = (float)(fBigRulerLocationX + DrawImageTool.ScaleUIPixel(2));
                    float fSmallRulerHeight = (float)(fRulerHeight + nSmallRulerIndex * fSmallUnitPixel);
                    if (MyMath.GreaterThan(fBigRulerValue + nSmallRulerIndex * fSmallUnitValue, _maxY))
                    {
                        break;
                    }
                    backBufferGraphics.DrawLine(blackPen, new System.Drawing.PointF(fSmallRulerLocationX, fSmallRulerHeight), new System.Drawing.PointF(_fVerAxisWidthPixel, fSmallRulerHeight));
                }
                backBufferGraphics.DrawLine(blackPen, new System.Drawing.PointF(fBigRulerLocationX, fRulerHeight), new System.Drawing.PointF(_fVerAxisWidthPixel, fRulerHeight));


                strUnitData = string.Format("{0:F1}", fBigRulerValue);
                fStartPointX = (float)(fBigRulerLocationX - singleStringSize.Width);
                // The first label is top-aligned so it stays inside the bitmap; the others are
                // centred on their tick.
                fStartPointY = nBigRulerIndex == 0 ? fRulerHeight : (float)(fRulerHeight - singleStringSize.Height / 2);
                // Labels that would overlap the fixed _maxY label at the bottom, or that are at or
                // past _maxY, are skipped.
                if (MyMath.GreaterThan(fStartPointY, _bitmapFullHeight - singleStringSize.Height * 1.1f) || MyMath.GreaterThanEqual(fBigRulerValue, _maxY))
                {
                    continue;
                }
                DrawImageTool.DrawMyString(backBufferGraphics, strUnitData, fStartPointX, fStartPointY,
                (int)(singleStringSize.Width + 1), (int)(singleStringSize.Height + 1), axisFont, myBrush);
            }
        }

        /// <summary>
        /// A range of at most 1 uses 0.2 steps with no small ticks. Otherwise the big step is the
        /// integer part of range / 5, and at least 1. Example: range 23 gives a step of 4 and 23 / 4 = 5
        /// (truncated) + 1 = 6 big ticks.
        /// </summary>
        private sRulerInfo PrepareDrawRuler(float fAbsoluteY)
        {
            sRulerInfo physicalRuler = new sRulerInfo() { BigCellsNum = 5, BigCellUnitValue = 1.0f, SmallCellsNum = 10 };
            if (MyMath.LessThanEqual(fAbsoluteY, 1))
            {
                physicalRuler.BigCellUnitValue = 0.2f;
                physicalRuler.SmallCellsNum = 0;
            }
            else
            {
                int fBigRulerUnitValue = Math.Max(1, (int)(fAbsoluteY / 5));
                physicalRuler.BigCellUnitValue = fBigRulerUnitValue;
            }

            // The +1 counts the tick at _minY itself. A tick beyond the range is filtered out in
            // DrawRuler by its _maxY checks.
            physicalRuler.BigCellsNum = (int)((float)fAbsoluteY / physicalRuler.BigCellUnitValue) + 1;
            return physicalRuler;
        }

        protected override void DrawWave(System.Drawing.Graphics backBufferGraphics)
        {
            base.DrawWave(backBufferGraphics);
            if (ShareElement.IsInDesignMode(this) || this.Items == null)
            {
                return;
            }

            List<DataElement> lstNeedDatas = GetRelevantDatas();

            if (null == lstNeedDatas || 0 >= lstNeedDatas.Count)
            {
                return;
            }
            // Waves start right of the ruler strip and border.
            float fCurSectionStart = _fVerAxisWidthPixel + _borderThickness;
            float fCurSectionTop = _borderThickness;
            // 单道波形线
            System.Drawing.Pen pen;
            // Curve number 2 draws every element with a 1-pixel light green pen as an MSE wave.
            // Any other number uses the first configured curve style.
            pen = (2 == this.CurveNumber)
                ? new System.Drawing.Pen(System.Drawing.Color.LightGreen, 1)
                : DrawImageTool.GeneraterPen(App.DisplaySetting.CurveStyleItems[0]);

            foreach (DataElement curDataEle in lstNeedDatas)
            {
                DataElement dataEle = curDataEle;
                if (null == dataEle || dataEle.IsInvalid())
                {
                    continue;
                }
                // Each element's band starts at its depth offset from _minY scaled by the vertical
                // ratio. Its height comes from getCurDepthSWHeight.
                fCurSectionTop = _borderThickness + (dataEle.Depth - _minY) * _pixelRatioY;
                float fDeepTotalHeightPixel = getCurDepthSWHeight(dataEle.Depth);
                //绘制波形
                if (2 == this.CurveNumber)
                {
                    DrawMSEWave(backBufferGraphics, dataEle, pen, fCurSectionStart,
                        fCurSectionTop, fDeepTotalHeightPixel);
                    continue;
                }
                float fSingleWavePixelPerDepth = SingleWavePixelPerDepth(dataEle, fDeepTotalHeightPixel);
                DrawSingleWave(backBufferGraphics, fCurSectionStart, fCurSectionTop, fDeepTotalHeightPixel, _pixelRatioX, fSingleWavePixelPerDepth, dataEle.pDatas, dataEle.DataLen,
                    dataEle.SampleInterval, pen);

            }
        }

         protected override void DrawAssitLines()
        {
            base.DrawAssitLines();
            if (ShareElement.IsInDesignMode(this) || this.Items == null)
            {
                return;
             }

            List<DataElement> lstNeedDatas = GetRelevantDatas();

            if (null == lstNeedDatas || 0 >= lstNeedDatas.Count)
            {
                return;
            }

            if (null == _bitmapRender || null == _bitmapFull)
            {
                return;
            }

            // The whole full bitmap is copied into the render bitmap, so the line below is drawn
            // on a fresh copy each time. The render bitmap stays locked while GDI+ writes into it.
            int nByteOneLen = _bitmapFullHeight * _bitmapFull.BackBufferStride;
            _bitmapRender.Lock();
            _bitmapFull.Lock();
            _bitmapRender.WritePixels(new Int32Rect(0, 0, _bitmapFullWidth, _bitmapFullHeight), _bitmapFull.BackBuffer,
                nByteOneLen, _bitmapFull.BackBufferStride);
            _bitmapFull.Unlock();

            // Wraps the render back buffer in place as 24-bit RGB with the same stride. The buffer
            // created by CreateWriteableBitmap has to use that layout for the drawing to land
            // correctly.
            using (System.Drawing.Bitmap targetGraphics 
                = new System.Drawing.Bitmap(_bitmapFullWidth, _bitmapFullHeight, _bitmapRender.BackBufferStride, 
                System.Drawing.Imaging.PixelFormat.Format24bppRgb, _bitmapRender.BackBuffer))
            {

            using (System.Drawing.Graphics backBufferGraphics = System.Drawing.Graphics.FromImage(targetGraphics))
            {
                backBufferGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                System.Drawing.Pen penQZ = DrawImageTool.GeneraterPen(App.DisplaySetting.CurveStyleItems[2]);
                float fCurSectionStart = _fVerAxisWidthPixel + _borderThickness;
                float fCurSectionTop = _borderThickness;
                System.Drawing.PointF[] drawTpLinePoints = new System.Drawing.PointF[lstNeedDatas.Count];

                int nPointIndex = 0;
                foreach (DataElement curDataEle in lstNeedDatas)
                {
                    DataElement dataEle = curDataEle;
                    if (null == dataEle || dataEle.IsInvalid())
                    {
                        continue;
                    }
                    fCurSectionTop = _borderThickness + (dataEle.Depth - _minY) * _pixelRatioY;
                    float fDeepTotalHeightPixel = getCurDepthSWHeight(dataEle.Depth);
                    // The point sits at the element's Tp, scaled horizontally, and vertically in
                    // the middle of its depth band.
                    float fX = fCurSectionStart + dataEle.Tp * _pixelRatioX;

                    drawTpLinePoints[nPointIndex] = new System.Drawing.PointF(fX, fCurSectionTop + (fDeepTotalHeightPixel / 2));
                    nPointIndex++;
                }
                // Skipped elements leave unused slots at the end of the array, and DrawLines would
                // draw them all. They are filled with the last valid point, giving zero-length
                // segments. Example: with 5 elements where the 2nd and 4th are invalid, slots 3
                // and 4 repeat slot 2.
                if (nPointIndex < lstNeedDatas.Count && 0 < nPointIndex)
                {
                    for (int i = nPointIndex; i < lstNeedDatas.Count; i++)
                    {
                        drawTpLinePoints[i] = new System.Drawing.PointF(drawTpLinePoints[nPointIndex - 1].X, drawTpLinePoints[nPointIndex - 1].Y);
                    }
                }
                // DrawLines needs at least two points. When no point was valid, nothing is drawn.
                if (0 < nPointIndex && 1 < drawTpLinePoints.Length)
                {
                    backBufferGraphics.DrawLines(penQZ, drawTpLinePoints);
                }
                drawTpLinePoints = null;
                backBufferGraphics.Flush();
                backBufferGraphics.Dispose();
            }
            }
            // Marking the whole area dirty before Unlock makes WPF show the new pixels on the next
            // render.
            _bitmapRender.AddDirtyRect(new Int32Rect(0, 0, _bitmapFullWidth, _bitmapFullHeight));
            _bitmapRender.Unlock();
        }

        protected override void DrawBorder(System.Drawing.Graphics backBufferGraphics)
        {
            base.DrawBorder(backBufferGraphics);
        }

        protected override void CreateBitmap()
        {
            base.CreateBitmap();

            if (0 >= _bitmapFullWidth || 0 >= _bitmapFullHeight)
            {
                _bitmapFull = null;
                _bitmapRender = null;
                return;
            }
            // Both bitmaps are recreated only when the size changes; an unchanged size reuses
            // them.
            int width = null == _bitmapFull ? 0 : _bitmapFull.PixelWidth;
            int height = null == _bitmapFull ? 0 : _bitmapFull.PixelHeight;

            if (width == _bitmapFullWidth && height == _bitmapFullHeight)
            {
                return;
            }
            _bitmapFull = null;
            _bitmapRender = null;
            GC.Collect();
            _bitmapFull = DrawImageTool.CreateWriteableBitmap(_bitmapFullWidth, _bitmapFullHeight);
            _bitmapRender = DrawImageTool.CreateWriteableBitmap(_bitmapFullWidth, _bitmapFullHeight);
        }

        /// <summary>
        /// The bitmap OnRender shows: a copy of _bitmapFull with the Tp line drawn on top.
        /// </summary>
        private System.Windows.Media.Imaging.WriteableBitmap _bitmapRender;
        /// <summary>
        /// Ruler width in device-independent units. It holds 50 until PrepareDraw reads it from
        /// resources.
        /// </summary>
        private double _dVerAxisWidth = 50;
        private float _fVerAxisWidthPixel = 50;
    }
}
