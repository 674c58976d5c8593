/*
 * Draws waveform, depth-time and velocity charts into WPF WriteableBitmaps. Each bitmap's locked
 * back buffer is wrapped in a GDI+ Bitmap, drawn on with System.Drawing.Graphics, then marked
 * dirty and unlocked. The three chart methods share one pipeline: validate input, derive
 * pixel-per-unit scales, optionally reserve a title band plus top and left ruler margins, draw
 * rulers, then data, then trend lines. Pens come from the App print style items by fixed index.
 * The rest saves, loads and copies images and converts between device pixels and
 * device-independent units using scale factors that GetScreenScaleRate stores.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SOLVEZA
{
    /// <summary>
    /// Stateless drawing helpers plus two shared scale factors; every member is static, and the
    /// scale factors stay 1 until GetScreenScaleRate runs.
    /// </summary>
    public class DrawImageTool
    {
        /// <summary>
        /// Default bitmap DPI, also used by TitleHeight to turn the title font's point size into
        /// pixels at 72 points per inch.
        /// </summary>
        const int Resolution = 96;
        /// <summary>
        /// The GDI+ wrappers below always treat the back buffer as Format24bppRgb, which stores 3
        /// bytes per pixel in B, G, R order, the same layout as Bgr24; a format with another pixel
        /// size would no longer match the wrapper's stride assumptions.
        /// </summary>
        public static PixelFormat NormalPixelFormat { get; set; } = PixelFormats.Bgr24;
        /// <summary>
        /// Only CreateWriteableBitmap uses this colour; the chart methods clear their own surface
        /// to white afterwards, so it does not show through on charts.
        /// </summary>
        public static System.Windows.Media.Color NormalBackGroundClr { get; set; } = System.Windows.Media.Colors.White;
        /// <summary>
        /// Point size of chart titles; TitleHeight and GetTitleFont both read it, so changing it
        /// moves every chart body down or up.
        /// </summary>
        public static int TitleFontSize { get; set; } = 10;

        // 获取当前显示器的屏幕比例-DPI
        private static float _fPixelsPerDip = 1;
        /// <summary>
        /// Device pixels per device-independent unit; stays 1 until GetScreenScaleRate reads the
        /// main window's transform.
        /// </summary>
        public static float PixelsPerDip { get { return _fPixelsPerDip; } }
        // 获取当前显示器的屏幕比例-MIL
        private static float _fMILRatio = 1;
        /// <summary>
        /// Inverse device scale read from TransformFromDevice; stays 1 until GetScreenScaleRate
        /// runs.
        /// </summary>
        public static float MILRatio { get { return _fMILRatio; } }

        /// <summary>
        /// Returns an unlocked bitmap already painted with NormalBackGroundClr, so callers can Lock
        /// it again and draw on top. The DPI arguments only set the bitmap's metadata; pixel size
        /// is ImgWidth by ImgHeigth either way.
        /// </summary>
        public static WriteableBitmap CreateWriteableBitmap(int ImgWidth, int ImgHeigth, int DPIX = Resolution, int DPIY = Resolution)
        {
            WriteableBitmap writeableBitmap = new WriteableBitmap(ImgWidth, ImgHeigth, DPIX, DPIY, NormalPixelFormat, null);
            // The back buffer may only be written while locked, and the GDI+ bitmap below points
            // straight at that memory.
            writeableBitmap.Lock();
            // Passing the WPF stride and buffer pointer makes GDI+ draw into the WPF pixels in
            // place, with rows lined up even when the stride includes padding.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(ImgWidth, ImgHeigth, writeableBitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, writeableBitmap.BackBuffer))
            {
                using (System.Drawing.Graphics dc = System.Drawing.Graphics.FromImage(bitmap))
                {
                    dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    dc.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    // ConvertClr takes the WPF colour and yields the System.Drawing colour that
                    // Clear needs.
                    dc.Clear(ShareElement.ConvertClr(NormalBackGroundClr));//背景白色
                    // Flush pushes pending GDI+ operations into the buffer before the bitmap
                    // wrapper is released.
                    dc.Flush();
                    dc.Dispose();
                }
                bitmap.Dispose();
            }
            // Marking the whole area dirty while still locked is what makes WPF pick up the pixels
            // GDI+ wrote; without it the displayed image would not refresh.
            writeableBitmap.AddDirtyRect(new Int32Rect(0, 0, ImgWidth, ImgHeigth));
            writeableBitmap.Unlock();
            // These attached text options apply to WPF text rendering; the GDI+ drawing above is
            // not affected by them.
            TextOptions.SetTextRenderingMode(writeableBitmap, TextRenderingMode.ClearType);
            TextOptions.SetTextFormattingMode(writeableBitmap, System.Windows.Media.TextFormattingMode.Ideal);
            return writeableBitmap;
        }


        /// <summary>
        /// 绘制单CH曲线
        /// </summary>
        /// <param name="X">输出区域X坐标</param>
        /// <param name="Y">输出区域Y坐标</param>
        /// <param name="Height">输出区域Height</param>
        /// <param name="pixelRadioX">输出区域单位X轴对应的像素</param>
        /// <param name="pixelRadioY">输出区域单位Y轴对应的像素</param>
        /// <param name="_pen">画笔属性</param>
        public static void DrawSingleWave(System.Drawing.Graphics graphics, float X, float Y, float Height, float pixelRadioX, float pixelRadioY, float[] pdatas, int datalen, System.Drawing.Pen _pen, int nFillMode, System.Drawing.Brush _fillBr)
        {
            // Plots one trace as a polyline centred on the horizontal line at Y, with sample i at
            // X + i * pixelRadioX and value v at Y - v * pixelRadioY, then hands the points to
            // FillWave. It returns without drawing on null or zero-length data or when either
            // scale is infinite or NaN.
            if (pdatas == null || datalen == 0)
            {
                return;
            }

            // A scale becomes infinite or NaN when a caller divides by a zero range; drawing such
            // points would produce unusable coordinates.
            if (float.IsInfinity(pixelRadioX) || float.IsInfinity(pixelRadioY))
            {
                return;
            }

            if (float.IsNaN(pixelRadioX) || float.IsNaN(pixelRadioY))
            {
                return;
            }

            int ndrawLen = datalen;

            //判断提取抽稀倍数
            int extraction = 1;
            // When App asks for thinning, only every extraction-th sample is kept. Example: 1000
            // samples with extraction 3 gives ceil(1000 / 3) = 334 points taken from indices 0, 3,
            // ..., 999.
            if (App.ShouldExtraction())
            {
                extraction = App.CalculateExtractionKenerl(datalen);

                if (extraction > 1)
                {
                    // Ceiling rather than truncation keeps room for the last partial step, so
                    // index 999 in the example is still included.
                    ndrawLen = (int)Math.Ceiling(datalen * 1.0 / extraction);
                }
            }
            // Sized to the thinned count; the loop and padding below write every slot.
            System.Drawing.PointF[] pts = new System.Drawing.PointF[ndrawLen];

            int j = 0;
            // X uses the original sample index i rather than j, so a thinned trace still spans the
            // same horizontal width as the full one.
            for (int i = 0; i < datalen && j < ndrawLen; i += extraction, j++)
            {
                pts[j].X = X + i * pixelRadioX;
                // Screen Y grows downward, so subtracting makes positive samples rise above the
                // centre line.
                pts[j].Y = Y - pdatas[i] * pixelRadioY;
                // Points are clamped one pixel inside a band of Height centred on Y. Example: Y =
                // 100 and Height = 40 give a band from 80 to 120, so a point at 70 becomes 81 and
                // one at 130 becomes 119.
                if (pts[j].Y < Y - Height / 2)
                {
                    pts[j].Y = Y - Height / 2 + 1;
                }
                else if (pts[j].Y > Y + Height / 2)
                {
                    pts[j].Y = Y + Height / 2 - 1;
                }

            }

            // If the loop stops before filling every slot, the remaining points repeat the last
            // computed point, so no default (0,0) entries pull the line to the corner.
            if (j < ndrawLen)
            {
                for (int i = j; i < ndrawLen; i++)
                {
                    pts[i].X = pts[j - 1].X;
                    pts[i].Y = pts[j - 1].Y;
                }
            }

            // Draws the stroke first so the fill added by FillWave sits over it in the same
            // Graphics.
            graphics.DrawLines(_pen, pts);

            // FillWave is given the thinned point count, which is the length of pts.
            FillWave(graphics, pts, ndrawLen, Y, nFillMode, _fillBr);

            pts = null;
        }

        /// <summary>
        /// Fills the area between the curve and the baseline Y. Mode 0 fills one side, mode 1 the
        /// other, mode 2 both in turn; any other value draws nothing. myAlgorithm.insidefill writes
        /// the outline into filledPoints from index 1 on and returns a value treated as the index
        /// of its last point.
        /// </summary>
        public static void FillWave(System.Drawing.Graphics graphics, System.Drawing.PointF[] pts, int datalen, float Y, int nFillMode, System.Drawing.Brush _fillBr)
        {

            // Room for twice the point count plus the extra leading baseline point set at index 0.
            System.Drawing.PointF[] filledPoints = new System.Drawing.PointF[datalen * 2 + 1];

            int ndestlen = 1;
            if (nFillMode == 0 || 2 == nFillMode)
            {//向左填充
                // The boolean argument selects the side of the baseline that insidefill builds the
                // outline for.
                ndestlen = myAlgorithm.insidefill(pts, datalen, filledPoints, true, Y);
                // Index 0 is put on the baseline under the first outline point, so the closed
                // shape starts on Y.
                filledPoints[0].X = filledPoints[1].X;
                filledPoints[0].Y = Y;
                // Every slot after the last written point is set to that point's X on the
                // baseline, so unused slots collapse onto the closing edge instead of adding stray
                // vertices.
                for (int ii = (ndestlen) + 1; ii < datalen * 2 + 1; ii++)
                {
                    filledPoints[ii] = filledPoints[ndestlen];
                    filledPoints[ii].Y = Y;
                }

                // FillClosedCurve passes a closed cardinal spline through the points, so the fill
                // edge is smoothed rather than a straight polygon; Winding fills any
                // self-overlapping parts.
                graphics.FillClosedCurve(_fillBr, filledPoints, System.Drawing.Drawing2D.FillMode.Winding);
            }
            if (nFillMode == 1 || 2 == nFillMode)
            {//右向填充
                // The same buffer is reused for the second side; everything from the first pass is
                // overwritten or reset to the baseline before filling again.
                ndestlen = myAlgorithm.insidefill(pts, datalen, filledPoints, false, Y);
                filledPoints[0].X = filledPoints[1].X;
                filledPoints[0].Y = Y;
                for (int ii = (ndestlen) + 1; ii < datalen * 2 + 1; ii++)
                {
                    filledPoints[ii] = filledPoints[ndestlen];
                    filledPoints[ii].Y = Y;
                }

                graphics.FillClosedCurve(_fillBr, filledPoints, System.Drawing.Drawing2D.FillMode.Winding);
            }
            filledPoints = null;
        }

        /// <summary>
        /// 绘制波形曲线
        /// </summary>
        /// <param name="drawingcontext">曲线绘制的DC</param>
        /// <param name="pen">初始化好的画笔</param>
        public static void DrawPolyLine(System.Windows.Point[] pts, int nPtLen, DrawingContext drawingcontext, System.Windows.Media.Pen pen)
        {
            // Builds a WPF path from the whole pts array and strokes it with pen; the figure is
            // left open and the transparent brush means only the stroke is visible. A null array
            // draws nothing.
            if (pts == null)
            {
                return;
            }

            PathFigure pathFigure = new PathFigure();
            // The segment below also contains pts[0], so the path starts with a zero-length step
            // onto its own start point, which renders as nothing.
            pathFigure.StartPoint = pts[0];

            PolyLineSegment polylineSegment = new PolyLineSegment(pts, true);
            pathFigure.Segments.Add(polylineSegment);

            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures.Add(pathFigure);

            drawingcontext.DrawGeometry(System.Windows.Media.Brushes.Transparent, pen, pathGeometry);

            polylineSegment = null;
            pathGeometry = null;
            pathFigure = null;
        }

        /// <summary>
        /// 绘制采集脉冲波曲线
        /// </summary>
        public static WriteableBitmap DrawTrainWaveGraph(List<DataElement> _dataEles, AnalyzedTrendLine _trendlines, ShiftLayerCollection _shiftLayers, SOLVEZA.Control.Tool.CDrawParameter drawPara, int ImgWidth, int ImgHeight, bool isDrawRuler = false, int DPIX = Resolution, int DPIY = Resolution)
        {
            // Renders one trace per depth row, stacked top to bottom by depth. Each trace gets a
            // horizontal baseline, a waveform scaled so its peak fills half of its band, and
            // optional fill; trend lines go over them. It returns null for no data, an image
            // smaller than 3 pixels either way, or a start depth equal to the end depth.
            if (_dataEles == null || _dataEles.Count == 0)
            {
                return null;
            }

            if (ImgWidth < 3 || ImgHeight < 3)
            {
                return null;
            }

            int eleCount = _dataEles.Count;

            // The clamped indices are written back into drawPara, so the caller's parameter object
            // sees the corrected range.
            if (drawPara.BegDepthIndex < 0)
            {
                drawPara.BegDepthIndex = 0;
            }

            if (drawPara.EndDepthIndex >= eleCount)
            {
                drawPara.EndDepthIndex = eleCount - 1;
            }

            float fStartDepth = _dataEles[drawPara.BegDepthIndex].Depth;
            float fEndDepth = _dataEles[drawPara.EndDepthIndex].Depth;

            // Equal first and last depths leave no depth range for the rows, so no chart is
            // produced.
            if (SOLVEZA.Control.Utility.MyMath.Equal(fStartDepth, fEndDepth))
            {
                return null;
            }

            // The bitmap keeps the full requested size; ImgWidth and ImgHeight are reduced below
            // to the plot area only.
            int imgWidth = ImgWidth;
            int imgheigth = ImgHeight;
            WriteableBitmap retWR_ = CreateWriteableBitmap(ImgWidth, ImgHeight, Resolution, Resolution);
            if (null == retWR_)
            {
                return null;
            }

            // With rulers, the plot loses the title band and top ruler height at the top and the
            // left ruler width at the left. TitleHeight is truncated here but the translation
            // below uses the full fractional value.
            if (isDrawRuler)
            {
                ImgHeight -= App.TOPRULERHEIGHT + (int)TitleHeight;
                ImgWidth -= App.LEFTRULERWIDTH;
            }

            int fulldeepCount = drawPara.DepthCount;
            float showTimeLength = drawPara.ShowTimeLength;
            // Horizontal scale in pixels per sample. Example: an 800-pixel plot showing 400 points
            // gives 2 pixels per sample; zero points falls back to 1.
            float fPixelRadioX = drawPara.ShowPointsNum == 0 ? 1 : ImgWidth * 1.0f / drawPara.ShowPointsNum;
            float fshiftDepth = drawPara.ShiftDepth;
            // When shift layers exist, the last layer's shift replaces the default one for the
            // extra space added below the deepest row.
            if (_shiftLayers != null && _shiftLayers.Count > 0)
            {
                fshiftDepth = _shiftLayers[_shiftLayers.Count - 1].fShift;
            }

            // Vertical scale in pixels per depth unit, covering the depth range plus one shift so
            // the last row's band fits. Example: 600 pixels, depths 0 to 10 and shift 2 give 600 /
            // 12 = 50.
            float fPixelRadioY_ = ImgHeight * 1.0f / (fEndDepth - fStartDepth + fshiftDepth);
            // Height in pixels of one trace band; recomputed per row below from that row's shift.
            float fshiftHeight = drawPara.ShiftDepth * fPixelRadioY_;
            float fpixelRadioPerData = fPixelRadioY_;

            retWR_.Lock();

            // Wraps the full bitmap, including any ruler margins, with the same stride rules as
            // CreateWriteableBitmap.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(imgWidth, imgheigth, retWR_.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, retWR_.BackBuffer))
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    // Clears to white regardless of NormalBackGroundClr.
                    graphics.Clear(System.Drawing.Color.White);
                    //标尺
                    if (isDrawRuler)
                    {
                        // The title is drawn before the translation so it sits at the very top;
                        // everything after it is moved down by TitleHeight.
                        DrawGraphTitle(graphics, imgWidth, CLanguageHelper.FromResourceDictionary("Report.Pst.ProfileSignCurveGraph"));

                        graphics.TranslateTransform(0, TitleHeight);

                        // Converts the shown time length and the first element's sample interval
                        // by dividing by 1000 before passing them as the top ruler range and the
                        // interval.
                        DrawTopRuler(graphics, showTimeLength / 1000.0f, _dataEles[0].SampleInterval / 1000.0f, App.LEFTRULERWIDTH, "ms", ImgWidth, App.TOPRULERHEIGHT);

                        // depths has DepthCount entries filled at the same indices as the data
                        // elements; entries outside BegDepthIndex..EndDepthIndex stay 0.
                        float[] depths = new float[fulldeepCount];

                        for (int i = drawPara.BegDepthIndex; i <= drawPara.EndDepthIndex; i++)
                        {
                            depths[i] = _dataEles[i].Depth;
                        }
                        DrawLeftRuler11(graphics, drawPara.StartDepth, drawPara.ShiftDepth, depths, fulldeepCount, _shiftLayers, App.TOPRULERHEIGHT, App.LEFTRULERWIDTH, ImgHeight);

                        depths = null;
                    }

                    // Style item 0 draws the waveform and item 1 the per-row baseline.
                    System.Drawing.Pen swPen = GeneraterPen(App.PrintContentSetting.PrintStyleItems[0]);
                    System.Drawing.Pen sw1Pen = GeneraterPen(App.PrintContentSetting.PrintStyleItems[1]);
                    System.Drawing.Brush fillBr = new System.Drawing.SolidBrush(ShareElement.ConvertClr(App.DisplaySetting.ClrFill));

                    float fDelayX = 0;
                    // With rulers, every trace starts to the right of the left ruler.
                    if (isDrawRuler)
                    {
                        fDelayX += App.LEFTRULERWIDTH;
                    }

                    float fSWPosY = (float)(fshiftHeight / 2 + 0.5);
                    float fshiftDepth_ = drawPara.ShiftDepth;

                    // i counts drawn rows and stops at DepthCount; j walks the data from
                    // BegDepthIndex, so the shorter of the two ranges ends the loop.
                    for (int i = 0, j = drawPara.BegDepthIndex; i < fulldeepCount && j <= drawPara.EndDepthIndex; i++, j++)
                    {
                        DataElement drawEle_ = _dataEles[j];
                        // A layer shift of zero means no layer covers this depth, so the default
                        // shift is used; without shift layers the default shift is used as well.
                        fshiftDepth_ = _shiftLayers != null ? _shiftLayers.getCurDepthShift(drawEle_.Depth) : 0f;
                        if (SOLVEZA.Control.Utility.MyMath.Equal(fshiftDepth_, 0f))
                        {
                            fshiftDepth_ = drawPara.ShiftDepth;
                        }
                        // Band height follows each row's own shift, so rows in layers with a
                        // larger shift get taller bands.
                        fshiftHeight = fshiftDepth_ * fPixelRadioY_;
                        // Row centre is its depth offset times the scale plus half a band, plus
                        // the top ruler when present. Example: depth 4, start 0, scale 50 and
                        // shift 2 give 200 + 50 = 250.
                        fSWPosY = (drawEle_.Depth - fStartDepth) * fPixelRadioY_ + fshiftHeight / 2 + (isDrawRuler ? App.TOPRULERHEIGHT : 0);

                        //虚线
                        graphics.DrawLine(sw1Pen, new System.Drawing.PointF(fDelayX, fSWPosY), new System.Drawing.PointF(ImgWidth + fDelayX, fSWPosY));

                        // Baselines are drawn before this check, so invalid rows still show their
                        // baseline with no trace.
                        if (drawEle_ == null || drawEle_.IsInvalid())
                        {
                            continue;
                        }

                        //垂直幅值
                        if (SOLVEZA.Control.Utility.MyMath.Equal(drawEle_.VMax, 0))
                        {
                            // A zero peak maps every sample onto the baseline, which avoids
                            // dividing by zero below.
                            fpixelRadioPerData = 0;
                        }
                        else
                        {
                            // Scales the peak to half a band. Example: a 100-pixel band and peak
                            // 250 give 50 / 250 = 0.2 pixels per unit.
                            fpixelRadioPerData = fshiftHeight / 2 / drawEle_.VMax;// 将画波形的部分限制在用来画波形的背景内。
                        }

                        // Caps the sample count at ShowPointsNum so the trace never runs past the
                        // plot width set by fPixelRadioX.
                        DrawSingleWave(graphics, fDelayX, fSWPosY, fshiftHeight, fPixelRadioX, fpixelRadioPerData, drawEle_.pDatas, Math.Min(drawEle_.DataLen, drawPara.ShowPointsNum), swPen, App.DisplaySetting.FillModeIndex, fillBr);
                    }

                    // Trend lines are drawn after all traces so they stay on top; the vertical
                    // offset is the top ruler height or 0.
                    DrawTrendLine(graphics, _trendlines, _shiftLayers, drawPara.StartDepth, _dataEles[0].SampleInterval, fDelayX, isDrawRuler ? App.TOPRULERHEIGHT : 0, fPixelRadioX, fPixelRadioY_);

                    graphics.TranslateTransform(0, 0);
                    graphics.Flush();
                    graphics.Dispose();
                }

                bitmap.Dispose();
            }

            // Must happen before Unlock for WPF to redraw the changed pixels.
            retWR_.AddDirtyRect(new Int32Rect(0, 0, imgWidth, imgheigth));
            retWR_.Unlock();

            return retWR_;
        }

        /// <summary>
        /// Plots each element as a small circle at X from its Tp time and Y from its depth, joins
        /// judged points with line segments when there are no trend lines, and then draws trend
        /// lines. It returns null for an empty collection, an image smaller than 3 pixels, or a
        /// non-finite scale.
        /// </summary>
        public static WriteableBitmap DrawDeepTimeGraph(JudgeDataCollection _jEles, AnalyzedTrendLine _trendLines, ShiftLayerCollection _shiftLayers, SOLVEZA.Control.Tool.CDrawParameter drawPara, int ImgWidth, int ImgHeight, bool isDrawRuler = false, int DPIX = Resolution, int DPIY = Resolution)
        {
            if (_jEles == null || _jEles.Count <= 0)
            {
                return null;
            }

            if (ImgWidth < 3 || ImgHeight < 3)
            {
                return null;
            }

            // Full size is kept for the bitmap; the reduced ImgWidth and ImgHeight are the plot
            // area used for scales.
            int imgWidth = ImgWidth;
            int imgHeight = ImgHeight;
            if (isDrawRuler)
            {
                ImgWidth -= App.LEFTRULERWIDTH;
                ImgHeight -= App.TOPRULERHEIGHT + (int)TitleHeight;//标题 时间 x
            }

            // Horizontal scale in pixels per time unit; a range under 0.0001 falls back to 1.
            float fPixelRadioX = System.Math.Abs(drawPara.TimeRange) < 0.0001f ? 1 : ImgWidth * 1.0f / (drawPara.TimeRange);
            // This FullDepth-based scale is only a fallback; the next step replaces it whenever
            // the last depth plus its shift is non-zero.
            float fPixelRadioY = System.Math.Abs(drawPara.FullDepth) < 0.0001f ? 1 : ImgHeight * 1.0f / (drawPara.FullDepth / 1000);
            float fendDepth = _jEles[_jEles.Count - 1].Depth;
            float fshiftdepth = _shiftLayers.getCurDepthShift(fendDepth);
            if (!SOLVEZA.Control.Utility.MyMath.Equal(fendDepth + fshiftdepth, 0f))
            {
                // Fits depth 0 through the last depth plus one shift into the plot. Example: a
                // 500-pixel plot, last depth 20 and shift 5 give 500 / 25 = 20 pixels per depth
                // unit.
                fPixelRadioY = ImgHeight / (fendDepth + fshiftdepth);
            }
            // Guards against a zero or invalid range before any bitmap is created.
            if (float.IsInfinity(fPixelRadioX) || float.IsNaN(fPixelRadioX) || float.IsInfinity(fPixelRadioY) || float.IsNaN(fPixelRadioY))
            {
                return null;
            }

            float fdelayX = isDrawRuler ? App.LEFTRULERWIDTH : 0;

            WriteableBitmap retWR_ = CreateWriteableBitmap(imgWidth, imgHeight, Resolution, Resolution);
            if (null == retWR_)
            {
                return null;
            }
            retWR_.Lock();
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(imgWidth, imgHeight, retWR_.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, retWR_.BackBuffer))
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    graphics.Clear(System.Drawing.Color.White);
                    if (isDrawRuler)
                    {
                        DrawGraphTitle(graphics, imgWidth, CLanguageHelper.FromResourceDictionary("Report.Pst.DepthTimeCurveGraph"));

                        graphics.TranslateTransform(0, TitleHeight);

                        DrawTopRuler(graphics, drawPara.TimeRange / 1000.0f, drawPara.SampleInterval / 1000.0f, App.LEFTRULERWIDTH, "ms", ImgWidth, App.TOPRULERHEIGHT);

                        float depth = _jEles[_jEles.Count - 1].Depth;
                        // The ruler starts at depth 0 and receives the default shift divided by
                        // 1000.
                        DrawLeftRuler2(graphics, 0, depth, drawPara.ShiftDepth * 1.0f / 1000, _shiftLayers, App.TOPRULERHEIGHT, fPixelRadioY, App.LEFTRULERWIDTH, ImgHeight);
                    }

                    // Style item 2 is the pen for the joined judged points.
                    System.Drawing.Pen swPen = GeneraterPen(App.PrintContentSetting.PrintStyleItems[2]);

                    System.Drawing.Pen judgePen = new System.Drawing.Pen(System.Drawing.Color.Black, 2);
                    System.Drawing.PointF currentpt = new System.Drawing.PointF(0, 0);
                    System.Drawing.PointF dtPt = new System.Drawing.PointF(0, 0);
                    int prevEffectiveIndex = -1;

                    for (int i = 0; i < _jEles.Count; i++)
                    {
                        dtPt.X = fdelayX + _jEles[i].Tp * fPixelRadioX;
                        dtPt.Y = _jEles[i].Depth * fPixelRadioY + (isDrawRuler ? App.TOPRULERHEIGHT : 0);
                        // Every element gets a 4-pixel circle, judged or not.
                        graphics.DrawEllipse(judgePen, new System.Drawing.RectangleF(dtPt.X - 2, dtPt.Y - 2, 4f, 4f));
                        if (_jEles[i].IsJudge)
                        {
                            // Judged points are only joined when there are no trend lines; with
                            // trend lines, DrawTrendLine1 supplies the lines instead.
                            if (_trendLines == null || _trendLines.TrendLineCount == 0)
                            {
                                // A segment is drawn only when time increases from the previous
                                // judged point; the previous point is still advanced when no
                                // segment is drawn.
                                if (prevEffectiveIndex != -1 && _jEles[prevEffectiveIndex].Tp < _jEles[i].Tp)
                                {
                                    graphics.DrawLine(swPen, currentpt, dtPt);
                                }

                                currentpt.X = dtPt.X;
                                currentpt.Y = dtPt.Y;
                                prevEffectiveIndex = i;
                            }

                        }
                    }

                    swPen = null;
                    judgePen = null;

                    // Returns at once when there are no trend lines.
                    DrawTrendLine1(graphics, _trendLines, drawPara.StartDepth, drawPara.ShiftDepth, drawPara.SampleInterval, fdelayX, fPixelRadioX, fPixelRadioY, isDrawRuler);

                    graphics.TranslateTransform(0, 0);

                    graphics.Flush();
                    graphics.Dispose();
                }
                bitmap.Dispose();
            }
            retWR_.AddDirtyRect(new Int32Rect(0, 0, imgWidth, imgHeight));
            retWR_.Unlock();

            return retWR_;
        }

        /// <summary>
        /// Draws a stepped velocity profile against depth: between consecutive judged points the
        /// velocity is depth change over time change, shown as a vertical segment at that
        /// velocity's X. The top ruler is in m/s. The same null and size checks as
        /// DrawDeepTimeGraph apply.
        /// </summary>
        public static WriteableBitmap DrawVelocityHistogram(JudgeDataCollection _jEles, AnalyzedTrendLine _trendLines, ShiftLayerCollection _shiftLayers, SOLVEZA.Control.Tool.CDrawParameter drawPara, int ImgWidth, int ImgHeight, bool isDrawRuler = false, int DPIX = Resolution, int DPIY = Resolution)
        {
            if (_jEles == null || _jEles.Count <= 0)
            {
                return null;
            }

            if (ImgWidth < 3 || ImgHeight < 3)
            {
                return null;
            }

            int imgWidth = ImgWidth;
            int imgHeight = ImgHeight;
            if (isDrawRuler)
            {
                ImgWidth -= App.LEFTRULERWIDTH;
                ImgHeight -= App.TOPRULERHEIGHT + (int)TitleHeight;//标题 时间 x
            }
            // The horizontal axis spans 1.5 times VpMax. Example: a 600-pixel plot and VpMax 4000
            // give 600 / 6000 = 0.1 pixels per m/s.
            float fPixelRadio = ImgWidth * 1.0f / (drawPara.VpMax * 1.5f);

            float fPixelRadioY = 1;
            float fendDepth = _jEles[_jEles.Count - 1].Depth;
            // Same vertical scale rule as DrawDeepTimeGraph, so depths line up between the two
            // charts.
            float fshiftdepth = _shiftLayers.getCurDepthShift(fendDepth);
            if (!SOLVEZA.Control.Utility.MyMath.Equal(fendDepth + fshiftdepth, 0f))
            {
                fPixelRadioY = ImgHeight / (fendDepth + fshiftdepth);
            }

            if (float.IsInfinity(fPixelRadio) || float.IsNaN(fPixelRadio) || float.IsInfinity(fPixelRadioY) || float.IsNaN(fPixelRadioY))
            {
                return null;
            }

            WriteableBitmap retWR_ = CreateWriteableBitmap(imgWidth, imgHeight, Resolution, Resolution);
            if (null == retWR_)
            {
                return null;
            }
            retWR_.Lock();
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(imgWidth, imgHeight, retWR_.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, retWR_.BackBuffer))
            {
                using (System.Drawing.Graphics dc = System.Drawing.Graphics.FromImage(bitmap))
                {
                    dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    dc.Clear(System.Drawing.Color.White);
                    if (isDrawRuler)
                    {
                        DrawGraphTitle(dc, imgWidth, CLanguageHelper.FromResourceDictionary("Report.Pst.HistogramCurveGraph"));

                        dc.TranslateTransform(0, TitleHeight);

                        // Ruler range is 1.5 times VpMax, with one hundredth of that passed as the
                        // interval.
                        DrawTopRuler(dc, drawPara.VpMax * 1.5f, drawPara.VpMax * 1.5f / 100, App.LEFTRULERWIDTH, "m/s", ImgWidth, App.TOPRULERHEIGHT);

                        float depth = _jEles[_jEles.Count - 1].Depth;
                        DrawLeftRuler2(dc, 0, depth, drawPara.ShiftDepth * 1.0f / 1000, _shiftLayers, App.TOPRULERHEIGHT, fPixelRadioY, App.LEFTRULERWIDTH, ImgHeight);
                    }

                    // The computed profile is only drawn without trend lines; DrawTrendLine2 draws
                    // the trend-line version below.
                    if (_trendLines == null || _trendLines.TrendLineCount == 0)
                    {
                        System.Drawing.Pen swPen = GeneraterPen(App.PrintContentSetting.PrintStyleItems[3]);
                        // The first step begins at the plot origin, past any ruler margins.
                        System.Drawing.PointF ptStart = new System.Drawing.PointF(isDrawRuler ? App.LEFTRULERWIDTH : 0, isDrawRuler ? App.TOPRULERHEIGHT : 0);
                        System.Drawing.PointF ptEnd = new System.Drawing.PointF(0, 0);
                        int prevEffectiveIndex = -1;
                        float distance = 0;
                        // dZ1_ holds the previous interval's velocity; starting at 0 means the
                        // first positive interval gets no horizontal connector.
                        float dZ_, dZ1_ = 0;
                        for (int i = 0; i < _jEles.Count; i++)
                        {
                            if (_jEles[i].IsJudge)
                            {
                                ptEnd.Y = _jEles[i].Depth * fPixelRadioY + (isDrawRuler ? App.TOPRULERHEIGHT : 0);
                                if (prevEffectiveIndex != -1)
                                {
                                    // Tp difference divided by 1,000,000, and velocity = depth
                                    // change / that. Example: depths 1 and 2 with Tp 500 apart
                                    // give 0.0005 and a velocity of 2000.
                                    distance = (_jEles[i].Tp - _jEles[prevEffectiveIndex].Tp) / 1000000;
                                    // A zero time difference gives velocity 0, which the check
                                    // below skips.
                                    dZ_ = SOLVEZA.Control.Utility.MyMath.Equal(distance, 0) ? 0 : (_jEles[i].Depth - _jEles[prevEffectiveIndex].Depth) / distance;
                                    ptEnd.X = dZ_ * fPixelRadio;
                                    ptEnd.X += isDrawRuler ? App.LEFTRULERWIDTH : 0;
                                    // Only positive velocities are drawn, as a vertical segment
                                    // from the previous judged depth to the current one.
                                    if (dZ_ > 0)
                                    {
                                        // When the previous interval was also positive, a
                                        // horizontal line at the previous end depth joins the old
                                        // velocity X to the new one, forming the step.
                                        if (dZ1_ > 0)
                                        {
                                            dc.DrawLine(swPen, ptStart, new System.Drawing.PointF(ptEnd.X, ptStart.Y));
                                        }

                                        ptStart.X = ptEnd.X;
                                        ptStart.Y = _jEles[prevEffectiveIndex].Depth * fPixelRadioY + (isDrawRuler ? App.TOPRULERHEIGHT : 0);
                                        dc.DrawLine(swPen, ptStart, ptEnd);
                                    }

                                    dZ1_ = dZ_;

                                    // ptStart always advances to the current point, even after a
                                    // non-positive interval, so later connectors start from there.
                                    ptStart.X = ptEnd.X;
                                    ptStart.Y = ptEnd.Y;
                                }

                                prevEffectiveIndex = i;
                            }
                        }

                        swPen = null;
                    }

                    // Called even without trend lines; DrawTrendLine2 returns at once when there
                    // are none. It receives the full bitmap size, not the plot size.
                    DrawTrendLine2(dc, _trendLines, drawPara.StartDepth, drawPara.ShiftDepth, drawPara.SampleInterval, fPixelRadio, fPixelRadioY, imgWidth, imgHeight, isDrawRuler);

                    dc.TranslateTransform(0, 0);

                    dc.Flush();
                    dc.Dispose();
                }
                bitmap.Dispose();
            }
            retWR_.AddDirtyRect(new Int32Rect(0, 0, imgWidth, imgHeight));
            retWR_.Unlock();
            return retWR_;
        }


        /// <summary>
        /// 绘制左侧标尺
        /// </summary>
        /// <param name="startDepth">起始深度</param>
        /// <param name="Realdeepcount">当前已显示块数</param>
        /// <param name="fullDeepCount">全部显示块数</param> 
        /// <param name="ImgWidth">标尺区域宽度</param>
        /// <param name="ImgHeigth">标尺区域高度</param>
        public static WriteableBitmap DrawLeftRuler(float startDepth, float shiftDepth, int Realdeepcount, int fullDeepCount, int ImgWidth, int ImgHeigth, int DPIX = Resolution, int DPIY = Resolution)
        {
            // Builds a standalone ruler bitmap of fullDeepCount rows, each ImgHeigth /
            // fullDeepCount tall, labelled startDepth + i * interval with the interval equal to
            // shiftDepth / 1000. When labels do not fit, rows are grouped in powers of two.
            double dDepthInterval = shiftDepth * 1.0 / 1000;//显示深度间隔

            int depthCount = fullDeepCount;// 总共行数
            // Divides by fullDeepCount, so the row count must be positive for a finite row height.
            float cellWidth = ImgHeigth * 1.0f / fullDeepCount;//一个shiftheigth对应显示的区域
            float smallCellWidth = cellWidth;

            // This depth is used only to measure a sample label and pick the decimal count; the
            // loop labels from startDepth.
            double dcurDepth = startDepth + Realdeepcount * dDepthInterval;//打印数据起始图形深度
            int ncellinterval = 1;

            int nDecimalNum = ShareElement.GetDecimalNum(dDepthInterval);
            string sDepth = ShareElement.ToString(dcurDepth, nDecimalNum);

            WriteableBitmap retWR_ = DrawImageTool.CreateWriteableBitmap(ImgWidth, ImgHeigth, DPIX, DPIY);
            retWR_.Lock();
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(ImgWidth, ImgHeigth, retWR_.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, retWR_.BackBuffer))
            {
                using (System.Drawing.Graphics dc = System.Drawing.Graphics.FromImage(bitmap))
                {
                    dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    dc.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    dc.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;

                    dc.Clear(System.Drawing.Color.White);
                    System.Drawing.Pen pen = System.Drawing.Pens.Black;
                    System.Drawing.Brush brush = System.Drawing.Brushes.Black;
                    // The ruler edge is the rightmost pixel column.
                    dc.DrawLine(pen, new System.Drawing.Point(ImgWidth - 1, 0), new System.Drawing.Point(ImgWidth - 1, ImgHeigth));
                    float fgraduationX = ImgWidth;
                    float fgraduationY = 0;
                    System.Drawing.Font textFont = new System.Drawing.Font("SimSun", 9);
                    System.Drawing.SizeF textSize = dc.MeasureString(sDepth, textFont);

                    // Each label needs 1.5 times the text height. Example: text 12 high needs 18;
                    // with rows 5 high, 18 / 5 = 3.6, log2 is about 1.85, rounded up to 2, so rows
                    // are grouped by 4.
                    double textSizeHeightInv = textSize.Height * 1.5;
                    if (textSizeHeightInv > cellWidth)
                    {
                        ncellinterval = (int)(Math.Ceiling(Math.Log(textSizeHeightInv / cellWidth, 2)));
                        ncellinterval = (int)(Math.Pow(2, ncellinterval * 1.0));

                        // Integer division drops any leftover rows, and the grouped cell height
                        // and depth step grow by the same factor.
                        depthCount /= ncellinterval;
                        cellWidth *= ncellinterval;
                        dDepthInterval *= ncellinterval;
                    }

                    // Labels are right-aligned 5 pixels left of the edge, using the width of the
                    // sample label measured above.
                    float textposx = (float)(ImgWidth - 5 - textSize.Width);
                    float textposy = fgraduationY;
                    for (int i = 0; i < depthCount; i++)
                    {
                        fgraduationY = i * cellWidth;
                        // With grouping, the label stays half an original row below its tick
                        // rather than half a grouped cell.
                        if (ncellinterval == 1)
                        {
                            textposy = fgraduationY + cellWidth / 2;
                        }
                        else
                        {
                            textposy = fgraduationY + smallCellWidth / 2;
                        }

                        dc.DrawLine(pen, new System.Drawing.PointF(fgraduationX - 5, fgraduationY), new System.Drawing.PointF(fgraduationX, fgraduationY));

                        sDepth = ShareElement.ToString(dDepthInterval * i + startDepth, nDecimalNum);
                        dc.DrawString(sDepth, textFont, brush, new System.Drawing.PointF(textposx, textposy));

                        //最仔深度文本添加单位—
                        if (i == depthCount - 1)
                        {
                            // The unit goes 1.5 text heights below the last label.
                            sDepth = "m";
                            dc.DrawString(sDepth, textFont, brush, new System.Drawing.PointF(textposx, (float)(textposy + textSizeHeightInv)));
                        }
                    }

                    textFont = null;
                    brush = null;
                    pen = null;
                    dc.Flush();
                    dc.Dispose();
                }
                bitmap.Dispose();
            }
            retWR_.AddDirtyRect(new Int32Rect(0, 0, ImgWidth, ImgHeigth));
            retWR_.Unlock();

            return retWR_;
        }

        /// <summary>
        /// Draws two sides of the rectangle with corners (x1, y1) and (x2, y2): left and top when
        /// bLeftTop is true, right and bottom otherwise, so two calls with opposite flags draw the
        /// full outline.
        /// </summary>
        public static void DrawHalfBorder(System.Drawing.Graphics backBufferGraphics, float x1, float y1, float x2, float y2, System.Drawing.Pen pen, bool bLeftTop)
        {
            if (bLeftTop)
            {
                backBufferGraphics.DrawLine(pen, new System.Drawing.PointF(x1, y2), new System.Drawing.PointF(x1, y1));
                backBufferGraphics.DrawLine(pen, new System.Drawing.PointF(x1, y1), new System.Drawing.PointF(x2, y1));
            }
            else
            {
                backBufferGraphics.DrawLine(pen, new System.Drawing.PointF(x2, y1), new System.Drawing.PointF(x2, y2));
                backBufferGraphics.DrawLine(pen, new System.Drawing.PointF(x2, y2), new System.Drawing.PointF(x1, y2));
            }
        }

        /// <summary>
        /// Same as the corner overload, with the far corner given as x + w and y + h.
        /// </summary>
        public static void DrawHalfBorder(System.Drawing.Graphics backBufferGraphics, float x, float y, int w, int h, System.Drawing.Pen pen, bool bLeftTop)
        {
            if (bLeftTop)
            {
                backBufferGraphics.DrawLine(pen, new System.Drawing.PointF(x, y + h), new System.Drawing.PointF(x, y));
                backBufferGraphics.DrawLine(pen, new System.Drawing.PointF(x, y), new System.Drawing.PointF(x + w, y));
            }
            else
            {
                backBufferGraphics.DrawLine(pen, new System.Drawing.PointF(x + w, y), new System.Drawing.PointF(x + w, y + h));
                backBufferGraphics.DrawLine(pen, new System.Drawing.PointF(x + w, y + h), new System.Drawing.PointF(x, y + h));
            }
        }

        /// <summary>
        /// aliment 0 is near, 2 is far, and any other value is centred. Without wrapping the text
        /// is drawn at a point, and with a point origin Center alignment centres the text on x,
        /// which is why DrawGraphTitle passes half the width.
        /// </summary>
        public static void DrawMyString(System.Drawing.Graphics backBufferGraphics, string sValue, float x, float y, float w, float h, System.Drawing.Font font, System.Drawing.Brush brush, int aliment = 0, bool allowWrap = false)
        {
            System.Drawing.StringFormat sF = new System.Drawing.StringFormat();

            if (aliment == 0)
            {
                sF.Alignment = System.Drawing.StringAlignment.Near;
            }
            else
            {
                if (aliment == 2)
                {
                    sF.Alignment = System.Drawing.StringAlignment.Far;
                }
                else
                {
                    sF.Alignment = System.Drawing.StringAlignment.Center;
                }
            }
            // With wrapping, the format also centres vertically inside the rectangle; without it,
            // vertical centring is done by hand below.
            sF.LineAlignment = allowWrap ? System.Drawing.StringAlignment.Center : System.Drawing.StringAlignment.Near;

            System.Drawing.SizeF sz = backBufferGraphics.MeasureString(sValue, font);

            float tx = x;
            // Places the measured text in the middle of height h. Example: h = 26 and text height
            // 14 give y + 6.
            float ty = y + (h - sz.Height) / 2;

            if (allowWrap)
            {
                backBufferGraphics.DrawString(sValue, font, brush, new System.Drawing.RectangleF(x, y, w, h), sF);
            }
            else
            {
                backBufferGraphics.DrawString(sValue, font, brush, new System.Drawing.PointF(tx, ty), sF);
            }
        }

        /// <summary>
        /// Encodes the bitmap as one frame in the chosen format and writes it to filename,
        /// replacing any existing file. An unknown format throws before the file is created.
        /// </summary>
        public static void GenerateImage(System.Windows.Media.Imaging.BitmapSource bitmap, string filename, ImageFormat format = ImageFormat.BMP)
        {
            //创建编码器类
            BitmapEncoder encoder = null;
            switch (format)
            {
                case ImageFormat.JPG:
                    encoder = new JpegBitmapEncoder();
                    break;
                case ImageFormat.PNG:
                    encoder = new PngBitmapEncoder();
                    break;
                case ImageFormat.BMP:
                    encoder = new BmpBitmapEncoder();
                    break;
                case ImageFormat.GIF:
                    encoder = new GifBitmapEncoder();
                    break;
                case ImageFormat.TIF:
                    encoder = new TiffBitmapEncoder();
                    break;
                default:
                    throw new InvalidOperationException();
            }
            // BitmapFrame.Create wraps the source so the encoder can write it as its only frame.
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (System.IO.Stream stream = System.IO.File.Create(filename))
            {
                encoder.Save(stream);
                stream.Close();
            }

            encoder = null;
        }

        /// <summary>
        /// bitmapsource增加数据
        /// </summary>
        public static void PasteToBitmap(System.Windows.Media.Imaging.WriteableBitmap src, System.Windows.Media.Imaging.WriteableBitmap dst, int dstX, int dstY)
        {
            // Copies all of src into dst at (dstX, dstY). It does nothing when either is null,
            // their pixel formats differ, or src would run past dst's right or bottom edge.
            if (null == src || null == dst || src.Format != dst.Format)
            {
                return;
            }
            if (src.PixelWidth + dstX > dst.PixelWidth)
            { return; }
            if (src.PixelHeight + dstY > dst.PixelHeight)
            { return; }
            // Buffer size is the full src back buffer, stride times rows, matching the stride
            // passed to WritePixels.
            int srcSize = src.BackBufferStride * src.PixelHeight;
            dst.Lock();
            dst.WritePixels(new Int32Rect(0, 0, src.PixelWidth, src.PixelHeight), src.BackBuffer, srcSize, src.BackBufferStride, dstX, dstY);
            dst.Unlock();
        }

        /// <summary>
        /// WriteableBitmap 转 BitmapImage
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage writeableBitmap2BitmapImage(WriteableBitmap wBitmap)
        {
            // Converts by encoding to PNG in memory and decoding that into a BitmapImage.
            BitmapImage bmpImage = new BitmapImage();
            BitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(wBitmap));
            using (System.IO.Stream stream = new System.IO.MemoryStream())
            {
                encoder.Save(stream);
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                bmpImage.BeginInit();
                // OnLoad makes the image decode fully during EndInit, so closing the stream
                // afterwards does not affect it.
                bmpImage.CacheOption = BitmapCacheOption.OnLoad;
                bmpImage.StreamSource = stream;
                bmpImage.EndInit();
                stream.Close();
            }

            encoder = null;
            return bmpImage;
        }
        /// <summary>
        /// 根据位图文件返回WriteableBitmap对象
        /// </summary>
        public static WriteableBitmap LoadWriteableBitmap(string strBitmapPath, ImageFormat format = ImageFormat.BMP)
        {
            // Returns null for an empty path or an unreadable stream; a missing file makes the
            // FileStream constructor throw.
            if (string.IsNullOrEmpty(strBitmapPath))
            {
                return null;
            }
            // FileShare.ReadWrite lets the file be opened while another handle is writing it.
            using (System.IO.FileStream fs = new System.IO.FileStream(strBitmapPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            {
                if (!fs.CanRead)
                {
                    return null;
                }
                BitmapDecoder decode;
                // The decoder is chosen by the format argument, not by the file's contents, and
                // PreservePixelFormat keeps the file's own pixel format.
                switch (format)
                {
                    case ImageFormat.JPG:
                        decode = new JpegBitmapDecoder(fs, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                        break;
                    case ImageFormat.PNG:
                        decode = new PngBitmapDecoder(fs, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                        break;
                    case ImageFormat.BMP:
                        decode = new BmpBitmapDecoder(fs, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                        break;
                    case ImageFormat.GIF:
                        decode = new GifBitmapDecoder(fs, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                        break;
                    case ImageFormat.TIF:
                        decode = new TiffBitmapDecoder(fs, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                // writeableBitmap的默认像素格式为bgr32,32字节像素格式包含8位透明度信息，需要转换像素格式。
                WriteableBitmap retWBmp = new WriteableBitmap(decode.Frames[0]);//QQ图片使用了PixelFormats.Bgr24，不需要转换像素格式
                fs.Close();
                return retWBmp;
            }

        }

        /// <summary>
        /// 根据图片文件路径返回BitmapImage对象
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage GetImage(string imagePath)
        {
            // Returns null when the file does not exist.
            if (!System.IO.File.Exists(imagePath))
            {
                return null;
            }

            // Reading all bytes first means the image decodes from memory and the file is not held
            // open.
            using (System.IO.Stream sourceStream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(imagePath)))
            {
                BitmapImage bmpPic = new BitmapImage();
                bmpPic.BeginInit();
                bmpPic.CacheOption = BitmapCacheOption.OnLoad;
                bmpPic.StreamSource = sourceStream;
                bmpPic.EndInit();
                // Freezing makes the image read-only so it can be used from threads other than the
                // one that created it.
                bmpPic.Freeze();
                sourceStream.Close();

                return bmpPic;
            }
        }

        /// <summary>
        /// 根据图片文件路径返回Drawing.Image对象
        /// </summary>
        public static System.Drawing.Image GetDrawingImage(string imagePath)
        {
            // Returns null when the file does not exist; the image is built from an in-memory copy
            // of the file.
            if (!System.IO.File.Exists(imagePath))
            {
                return null;
            }

            // GDI+ may keep reading from the source stream for the life of the image, so the
            // stream is left open for the image.
            System.IO.Stream sourceStream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(imagePath));
            return System.Drawing.Image.FromStream(sourceStream);
        }


        /// <summary>
        /// Draws trend lines on the waveform chart as a line between two 10-pixel circles. The Y
        /// argument is the top ruler offset added to every point.
        /// </summary>
        static void DrawTrendLine(System.Drawing.Graphics graphics, AnalyzedTrendLine _trendLines, ShiftLayerCollection _shiftLayers, float startDepth, float finterval, float DelayX, float Y, float _pixelRadioX, float _pixelRadioY)
        {
            if (_trendLines == null || _trendLines.TrendLineCount == 0)
            {
                return;
            }

            System.Drawing.Pen swPen = GeneraterPen(App.PrintContentSetting.PrintStyleItems[4]);
            for (int i = 0; i < _trendLines.TrendLineCount; i++)
            {
                // Each end gets the shift that applies at its own depth, and ConvertDrawingPt adds
                // half of that band, matching how trace centres are placed in DrawTrainWaveGraph.
                float fly1_ = (_shiftLayers != null ? _shiftLayers.getCurDepthShift((float)_trendLines[i].StartPt.y) : 0f) * _pixelRadioY;
                System.Drawing.PointF startpt = ConvertDrawingPt(_trendLines[i].StartPt, startDepth, finterval, DelayX, fly1_, _pixelRadioX, _pixelRadioY);
                float fly_ = (_shiftLayers != null ? _shiftLayers.getCurDepthShift((float)_trendLines[i].EndPt.y) : 0f) * _pixelRadioY;
                System.Drawing.PointF endpt = ConvertDrawingPt(_trendLines[i].EndPt, startDepth, finterval, DelayX, fly_, _pixelRadioX, _pixelRadioY);

                graphics.DrawLine(swPen, new System.Drawing.PointF(startpt.X, startpt.Y + Y), new System.Drawing.PointF(endpt.X, endpt.Y + Y));

                graphics.DrawEllipse(swPen, new System.Drawing.RectangleF(startpt.X - 5f, startpt.Y - 5 + Y, 10, 10));
                graphics.DrawEllipse(swPen, new System.Drawing.RectangleF(endpt.X - 5f, endpt.Y - 5 + Y, 10, 10));
            }

            swPen = null;
        }

        /// <summary>
        /// x is divided by the sample interval to give a sample index, then scaled by pixels per
        /// sample; y is offset from the start depth and moved down half a band. Example: x = 2000,
        /// interval 250, 2 pixels per sample and 10 for the delay give X = 26.
        /// </summary>
        static System.Drawing.PointF ConvertDrawingPt(TrendPointF pft, float startDepth, float finterval, float _delayX, float _swHeight, float _pixelRadioX, float _pixelRadioY)
        {
            System.Drawing.PointF retPt = new System.Drawing.PointF();

            // _delayX shifts every point right past the left ruler.
            retPt.X = (float)(_delayX + pft.x / finterval * _pixelRadioX);
            retPt.Y = (float)(pft.y - startDepth) * _pixelRadioY + _swHeight / 2;

            return retPt;
        }

        /// <summary>
        /// Draws trend lines on the depth-time chart. Ends use StartPt.x and EndPt.x scaled as
        /// times and StartDepth and EndDepth as depths, plus the top ruler offset when rulers are
        /// drawn.
        /// </summary>
        static void DrawTrendLine1(System.Drawing.Graphics graphics, AnalyzedTrendLine _trendLines, float startDepth, float shiftDepth, float interval, float DelayX, float _pixelRadioX, float _pixelRadioY, bool isDrawRuler)
        {
            if (_trendLines == null || _trendLines.TrendLineCount == 0)
            {
                return;
            }

            System.Drawing.Pen swPen = GeneraterPen(App.PrintContentSetting.PrintStyleItems[4]);
            System.Drawing.Pen zpswPen = new System.Drawing.Pen(System.Drawing.Color.DodgerBlue, 1);

            // Dash lengths are in multiples of pen width, so a 1-pixel pen gives 7-pixel dashes
            // with 3-pixel gaps.
            zpswPen.DashPattern = new float[] { 7, 3 };

            int i = 0;
            int trendLineCount = _trendLines.TrendLineCount;
            System.Drawing.PointF startpt;
            startpt = new System.Drawing.PointF();
            System.Drawing.PointF endpt;
            endpt = new System.Drawing.PointF();

            for (i = 0; i < trendLineCount; i++)
            {

                startpt.X = (float)(DelayX + _trendLines[i].StartPt.x * _pixelRadioX);
                endpt.X = (float)(DelayX + _trendLines[i].EndPt.x * _pixelRadioX);
                startpt.Y = _trendLines[i].StartDepth * _pixelRadioY + (isDrawRuler ? App.TOPRULERHEIGHT : 0);
                endpt.Y = _trendLines[i].EndDepth * _pixelRadioY + (isDrawRuler ? App.TOPRULERHEIGHT : 0);

                graphics.DrawEllipse(swPen, new System.Drawing.RectangleF(startpt.X - 5f, startpt.Y - 5, 10, 10));
                graphics.DrawEllipse(swPen, new System.Drawing.RectangleF(endpt.X - 5f, endpt.Y - 5, 10, 10));
                graphics.DrawLine(swPen, startpt, endpt);

                // When the collection is marked as a zero-pile line, a second dashed line is drawn
                // per trend line from the md fields.
                if (_trendLines.IsZeroPileLine)
                {
                    //零桩是整数采样位置
                    startpt.X = (float)(DelayX + _trendLines[i].mdStartTimeI * interval * _pixelRadioX);
                    // These indices are multiplied by the sample interval to turn them into times
                    // before scaling.
                    endpt.X = (float)(DelayX + _trendLines[i].mdEndTimeI * interval * _pixelRadioX);
                    startpt.Y = _trendLines[i].mdStartDepth * _pixelRadioY + (isDrawRuler ? App.TOPRULERHEIGHT : 0);
                    endpt.Y = _trendLines[i].mdEndDepth * _pixelRadioY + (isDrawRuler ? App.TOPRULERHEIGHT : 0);

                    graphics.DrawEllipse(zpswPen, new System.Drawing.RectangleF(startpt.X - 5f, startpt.Y - 5, 10, 10));
                    graphics.DrawEllipse(zpswPen, new System.Drawing.RectangleF(endpt.X - 5f, endpt.Y - 5, 10, 10));

                    graphics.DrawLine(zpswPen, startpt, endpt);
                }
            }

            swPen = null;
            zpswPen = null;
        }

        /// <summary>
        /// Draws trend lines on the velocity chart as vertical lines at X = LineSlope times the
        /// scale. Lines whose EndPt equals the next StartPt are joined by a connector, and
        /// zero-pile variants are drawn dashed at the same X.
        /// </summary>
        static void DrawTrendLine2(System.Drawing.Graphics graphics, AnalyzedTrendLine _trendLines, float startDepth, float shiftDepth, float interval, float _pixelRadioX, float _pixelRadioY, int imgWidth, int imgHeight, bool isDrawRuler)
        {
            if (_trendLines == null || _trendLines.TrendLineCount == 0)
            {
                return;
            }

            System.Drawing.Pen swPen = GeneraterPen(App.PrintContentSetting.PrintStyleItems[4]);
            System.Drawing.Pen zpswPen = new System.Drawing.Pen(System.Drawing.Color.DodgerBlue, 1);

            zpswPen.DashPattern = new float[] { 7, 3 };

            int i = 0;
            int trendLineCount = _trendLines.TrendLineCount;
            System.Drawing.PointF startpt;
            startpt = new System.Drawing.PointF();
            System.Drawing.PointF endpt;
            endpt = new System.Drawing.PointF();

            System.Drawing.PointF prevendpt;
            prevendpt = new System.Drawing.PointF();

            System.Drawing.PointF prevendpt1;
            prevendpt1 = new System.Drawing.PointF();

            bool bOrderbearing = false;

            for (i = 0; i < trendLineCount; i++)
            {
                bOrderbearing = false;
                startpt.X = (float)(_trendLines[i].LineSlope * _pixelRadioX);
                // X is clamped at 0 before the ruler offset is added and at imgWidth - 5 after it,
                // so the circles stay inside the bitmap.
                if (startpt.X < 0)
                {
                    startpt.X = 0;
                }
                if (isDrawRuler)
                {
                    startpt.X += App.LEFTRULERWIDTH;
                }
                if (startpt.X > imgWidth - 5)
                {
                    startpt.X = imgWidth - 5;
                }
                endpt.X = startpt.X;
                startpt.Y = _trendLines[i].StartDepth * _pixelRadioY + (isDrawRuler ? App.TOPRULERHEIGHT : 0);
                endpt.Y = _trendLines[i].EndDepth * _pixelRadioY + (isDrawRuler ? App.TOPRULERHEIGHT : 0);

                // The connector runs from the previous line's screen end point to this start
                // point, and bOrderbearing records that the zero-pile line should be joined the
                // same way.
                if (i > 0 && _trendLines[i - 1].EndPt == _trendLines[i].StartPt)
                {
                    graphics.DrawLine(swPen, prevendpt1, startpt);
                    bOrderbearing = true;
                }

                graphics.DrawEllipse(swPen, new System.Drawing.RectangleF(startpt.X - 5f, startpt.Y - 5, 10, 10));
                graphics.DrawEllipse(swPen, new System.Drawing.RectangleF(endpt.X - 5f, endpt.Y - 5, 10, 10));

                // Pile-body lines extend up to the top of the plot and bearing layer lines down
                // to the bottom edge; other types span only their own depths.
                if (_trendLines[i].LineType == eTrendLineType.PILEBODY)
                {
                    // Starts at y = 1 without rulers, or at the top ruler height with them.
                    System.Drawing.PointF tmp = new System.Drawing.PointF(startpt.X, 1.0f);
                    if (isDrawRuler)
                    {
                        tmp.Y = App.TOPRULERHEIGHT;
                    }
                    graphics.DrawLine(swPen, tmp, endpt);
                }
                else if (_trendLines[i].LineType == eTrendLineType.BEARINGLAYER)
                {
                    // imgHeight here is the full bitmap height passed by DrawVelocityHistogram,
                    // not the reduced plot height.
                    System.Drawing.PointF tmp = new System.Drawing.PointF(endpt.X, (float)(imgHeight - 1));
                    graphics.DrawLine(swPen, startpt, tmp);
                }
                else
                {
                    graphics.DrawLine(swPen, startpt, endpt);
                }
                // Stored after drawing so the next line's connector starts from this line's end.
                prevendpt1 = endpt;

                // Zero-pile lines reuse this line's clamped X and only take new depths.
                if (_trendLines.IsZeroPileLine)
                {
                    startpt.Y = _trendLines[i].mdStartDepth * _pixelRadioY + (isDrawRuler ? App.TOPRULERHEIGHT : 0);
                    endpt.Y = _trendLines[i].mdEndDepth * _pixelRadioY + (isDrawRuler ? App.TOPRULERHEIGHT : 0);

                    graphics.DrawEllipse(zpswPen, new System.Drawing.RectangleF(startpt.X - 5f, startpt.Y - 5, 10, 10));
                    graphics.DrawEllipse(zpswPen, new System.Drawing.RectangleF(endpt.X - 5f, endpt.Y - 5, 10, 10));

                    if (bOrderbearing)
                    {
                        graphics.DrawLine(zpswPen, prevendpt, startpt);
                    }

                    graphics.DrawLine(zpswPen, startpt, endpt);
                    // prevendpt only changes inside this branch, so zero-pile connectors only ever
                    // join zero-pile lines.
                    prevendpt = endpt;
                }
            }

            swPen = null;
            zpswPen = null;
        }

        /// <summary>
        /// Same layout as DrawLeftRuler, but draws onto a supplied Graphics from RulerY down rather
        /// than creating a bitmap.
        /// </summary>
        static void DrawLeftRuler1(System.Drawing.Graphics graphics, float startDepth, float shiftDepth, int Realdeepcount, int fullDeepCount, float RulerY, int RulerWidth, int RulerHeigth)
        {
            double dDepthInterval = shiftDepth * 1.0 / 1000;//显示深度间隔

            int depthCount = fullDeepCount;// 总共行数
            // Divides by fullDeepCount, so it must be positive for a finite row height.
            float cellWidth = RulerHeigth * 1.0f / fullDeepCount;//一个shiftheigth对应显示的区域
            float smallCellWidth = cellWidth;

            double dcurDepth = startDepth + Realdeepcount * dDepthInterval;//打印数据起始图形深度
            int ncellinterval = 1;

            int nDecimalNum = ShareElement.GetDecimalNum(dDepthInterval);
            string sDepth = ShareElement.ToString(dcurDepth, nDecimalNum);


            System.Drawing.Pen pen = System.Drawing.Pens.Black;
            System.Drawing.Brush brush = System.Drawing.Brushes.Black;
            graphics.DrawLine(pen, new System.Drawing.PointF(RulerWidth - 1, RulerY), new System.Drawing.PointF(RulerWidth - 1, RulerHeigth + RulerY));
            float fgraduationX = RulerWidth;
            float fgraduationY = 0;
            System.Drawing.Font textFont = new System.Drawing.Font("SimSun", 9);
            System.Drawing.SizeF textSize = graphics.MeasureString(sDepth, textFont);


            double textSizeHeightInv = textSize.Height * 1.5;
            // Grouping works as in DrawLeftRuler: rows are merged in powers of two until 1.5 text
            // heights fit.
            if (textSizeHeightInv > cellWidth)
            {
                ncellinterval = (int)(Math.Ceiling(Math.Log(textSizeHeightInv / cellWidth, 2)));
                ncellinterval = (int)(Math.Pow(2, ncellinterval * 1.0));

                depthCount /= ncellinterval;
                cellWidth *= ncellinterval;
                dDepthInterval *= ncellinterval;
            }

            float textposx = (float)(RulerWidth - 5 - textSize.Width);
            float textposy = fgraduationY;
            for (int i = 0; i < depthCount; i++)
            {
                // Every tick is offset by RulerY, so the ruler can sit below a title and top
                // ruler.
                fgraduationY = i * cellWidth + RulerY;
                if (ncellinterval == 1)
                {
                    textposy = fgraduationY + cellWidth / 2;
                }
                else
                {
                    textposy = fgraduationY + smallCellWidth / 2;
                }

                graphics.DrawLine(pen, new System.Drawing.PointF(fgraduationX - 5, fgraduationY), new System.Drawing.PointF(fgraduationX, fgraduationY));

                sDepth = ShareElement.ToString(dDepthInterval * i + startDepth, nDecimalNum);
                graphics.DrawString(sDepth, textFont, brush, new System.Drawing.PointF(textposx, textposy));

                //最仔深度文本添加单位—
                if (i == depthCount - 1)
                {
                    sDepth = "m";
                    graphics.DrawString(sDepth, textFont, brush, new System.Drawing.PointF(textposx, (float)(textposy + textSizeHeightInv)));
                }
            }

            textFont = null;
            brush = null;
            pen = null;
        }

        /// <summary>
        /// Labels the ruler with the actual row depths in graduations. It uses the same vertical
        /// scale as DrawTrainWaveGraph, so ticks line up with the trace rows. With shift layers
        /// each layer gets its own section in one shared font size; otherwise the whole range is
        /// one section.
        /// </summary>
        static void DrawLeftRuler11(System.Drawing.Graphics graphics, float startDepth, float shiftDepth, float[] graduations, int graduationCount, ShiftLayerCollection _shiftLayers, float RulerY, int RulerWidth, int RulerHeigth)
        {
            if (graduations == null || graduationCount < 1)
            {
                return;
            }

            System.Drawing.Pen pen = System.Drawing.Pens.Black;

            // The edge line is drawn even when the range turns out to be empty below.
            graphics.DrawLine(pen, new System.Drawing.PointF(RulerWidth - 1, RulerY), new System.Drawing.PointF(RulerWidth - 1, RulerHeigth + RulerY));

            float enddepth = graduations[graduationCount - 1];
            // Equal first and last depths leave no range for the scale, so only the edge line
            // remains.
            if (SOLVEZA.Control.Utility.MyMath.Equal(enddepth, startDepth))
            {
                return;
            }

            float fshiftDepth = shiftDepth;
            if (_shiftLayers != null && _shiftLayers.Count >= 1)
            {
                fshiftDepth = _shiftLayers[_shiftLayers.Count - 1].fShift;
            }
            // Depth range plus the last layer's shift, as in DrawTrainWaveGraph's vertical scale.
            float fPixelRadioY_ = RulerHeigth / (enddepth - startDepth + fshiftDepth);

            float fSize = 9f;
            if (_shiftLayers != null && _shiftLayers.Count >= 1)//创建可变层标尺
            {
                float fsize_ = fSize;
                // Takes the smallest font size that fits every layer's end label, so all sections
                // share one size.
                for (int i = 0; i < _shiftLayers.Count; i++)
                {
                    // The sample label is the truncated end depth plus the shift, which is about
                    // the widest value a section shows.
                    int nDecimalNum = ShareElement.GetDecimalNum((int)_shiftLayers[i].fEndDepth + _shiftLayers[i].fShift);
                    fsize_ = MeasureFontSize(graphics, ShareElement.ToString((int)_shiftLayers[i].fEndDepth + _shiftLayers[i].fShift, nDecimalNum), RulerWidth);
                    if (fsize_ < fSize)
                    {
                        fSize = fsize_;
                    }
                }

                int nstartindex = 0;
                float fRulerY_ = RulerY;
                for (int i = 0; i < _shiftLayers.Count; i++)
                {
                    // Each section starts at its layer's start depth converted to pixels below
                    // RulerY.
                    fRulerY_ = RulerY + (_shiftLayers[i].fStartDepth - startDepth) * fPixelRadioY_;

                    // The returned index tells the next layer where to continue in graduations; -1
                    // means nothing more fell in range, which stops the loop.
                    nstartindex = DrawLeftPartRuler(graphics, pen, _shiftLayers[i].fStartDepth, _shiftLayers[i].fEndDepth, _shiftLayers[i].fShift, graduations, graduationCount, nstartindex, fPixelRadioY_, RulerWidth, fRulerY_, i == _shiftLayers.Count - 1, false, fSize);

                    if (nstartindex == -1)
                    {
                        break;
                    }
                }
            }
            else
            {
                int nDecimalNum = ShareElement.GetDecimalNum((int)enddepth + shiftDepth);
                fSize = MeasureFontSize(graphics, ShareElement.ToString((int)enddepth + shiftDepth, nDecimalNum), RulerWidth);
                // With no layers, bWhole makes one section label every graduation.
                DrawLeftPartRuler(graphics, pen, startDepth, enddepth, shiftDepth, graduations, graduationCount, 0, fPixelRadioY_, RulerWidth, RulerY, true, true, fSize);
            }

            pen = null;
        }

        /// <summary>
        /// Draws one section of DrawLeftRuler11's ruler with one tick per row, spaced one band
        /// apart, and labels taken from graduations from startIndex on. It returns the index after
        /// the last one used, or -1 when no graduation falls in this section.
        /// </summary>
        static int DrawLeftPartRuler(System.Drawing.Graphics graphics, System.Drawing.Pen pen, float startDepth, float endDepth, float shiftDepth, float[] graduations, int graduationCount, int startIndex, float pixelRadioY, float fX, float fY, bool bLast, bool bWhole, float fontSize)
        {
            int nEndIndex = 0;
            int nPeriodPointCount = GetPartGraduationCount(graduations, graduationCount, startDepth, endDepth, startIndex, bLast, bWhole, out nEndIndex);
            if (nPeriodPointCount == 0)
            {
                return -1;
            }

            // Section height in pixels; the last section adds one shift so the deepest row's band
            // is included.
            float fPeriodActualHeight = pixelRadioY * (endDepth - startDepth + (bLast ? shiftDepth : 0));

            float fPeriodDisplayHeight = shiftDepth * pixelRadioY;

            double dDepthInterval = shiftDepth;
            // Only used to measure label size for spacing and alignment.
            double dcurDepth = (int)(endDepth) + dDepthInterval;
            int ncellinterval = 1;
            int nDecimalNum = ShareElement.GetDecimalNum(dDepthInterval);
            string sDepth = ShareElement.ToString(dcurDepth, nDecimalNum);

            System.Drawing.Brush brush = System.Drawing.Brushes.Black;

            float fgraduationX = fX;
            float fgraduationY = 0;
            System.Drawing.Font textFont = new System.Drawing.Font("SimSun", fontSize);
            System.Drawing.SizeF textSize = graphics.MeasureString(sDepth, textFont);

            double textSizeHeightInv = textSize.Height * 1.5;
            // If 1.5 text heights exceed one band, only every 2^n-th label is drawn, with n
            // rounded up from log2 of the ratio.
            if (textSizeHeightInv > fPeriodDisplayHeight)
            {
                ncellinterval = (int)(Math.Ceiling(Math.Log(textSizeHeightInv / fPeriodDisplayHeight, 2)));
                ncellinterval = (int)(Math.Pow(2, ncellinterval * 1.0));
            }

            float textposx = (float)(fX - 5 - textSize.Width);
            float textposy = fgraduationY;

            for (int i = 0; i < nPeriodPointCount; i++)
            {
                fgraduationY = i * fPeriodDisplayHeight + fY;
                if (ncellinterval == 1)
                {
                    textposy = fgraduationY + (fPeriodDisplayHeight - textSize.Height) / 2;
                }
                else
                {
                    textposy = fgraduationY + (fPeriodDisplayHeight - textSize.Height) / 2;
                }

                graphics.DrawLine(pen, new System.Drawing.PointF(fgraduationX - 5, fgraduationY), new System.Drawing.PointF(fgraduationX, fgraduationY));

                // Labels are skipped if they would start within one text height of the section
                // bottom; the last section also keeps two heights clear so the unit label has
                // room.
                if (i % ncellinterval == 0 && textposy < fY + fPeriodActualHeight - textSize.Height)
                {
                    if (bLast && textposy >= fY + fPeriodActualHeight - 2f * textSize.Height)
                    {
                    }
                    else
                    {
                        // i + startIndex maps the section's row to its depth in the shared
                        // graduations array.
                        sDepth = ShareElement.ToString(graduations[i + startIndex], nDecimalNum);
                        graphics.DrawString(sDepth, textFont, brush, new System.Drawing.PointF(textposx, textposy));
                    }
                }
            }

            if (bLast)
            {
                sDepth = "m";
                // The unit sits one text height above the section bottom.
                graphics.DrawString(sDepth, textFont, brush, new System.Drawing.PointF(textposx, fY + fPeriodActualHeight - textSize.Height));
            }

            textFont = null;
            brush = null;

            return nEndIndex + 1;
        }

        /// <summary>
        /// Draws the left ruler for the depth-time and velocity charts, with major ticks every
        /// shiftDepth and minor ticks every fifth of it. Each shift layer gets its own section, and
        /// all sections share the smallest font that fits. It does nothing for an infinite or NaN
        /// scale.
        /// </summary>
        static void DrawLeftRuler2(System.Drawing.Graphics graphics, float startDepth, float endDepth, float shiftDepth, ShiftLayerCollection _shiftLayers, float RulerY, float pixelRadioY, int rulerWidth, int rulerHeight)
        {
            if (float.IsInfinity(pixelRadioY) || float.IsNaN(pixelRadioY))
            {
                return;
            }
            System.Drawing.Pen pen = System.Drawing.Pens.Black;

            // The edge is drawn at rulerWidth itself, which is where the plot area starts in those
            // charts.
            graphics.DrawLine(pen, new System.Drawing.PointF(rulerWidth, RulerY), new System.Drawing.PointF(rulerWidth, rulerHeight + RulerY));
            pen = null;
            // Minor tick spacing is one fifth of the shift, giving 5 minor cells per major cell.
            float defaultSmallCellValueSingle = shiftDepth * 0.2f;

            float fSize = 9f;
            if (_shiftLayers != null && _shiftLayers.Count > 0)
            {
                float fsize_ = fSize;
                for (int i = 0; i < _shiftLayers.Count; i++)
                {
                    int nDecimalNum = ShareElement.GetDecimalNum((int)_shiftLayers[i].fEndDepth + _shiftLayers[i].fShift);
                    fsize_ = MeasureFontSize(graphics, ShareElement.ToString((int)_shiftLayers[i].fEndDepth + _shiftLayers[i].fShift, nDecimalNum), rulerWidth * 1.0f);
                    if (fsize_ < fSize)
                    {
                        fSize = fsize_;
                    }
                }

                for (int i = 0; i < _shiftLayers.Count; i++)
                {
                    // The first section starts at the ruler's start depth rather than the layer's
                    // own start, so it reaches the top of the chart.
                    DrawLeftPartRuler2(graphics, i == 0 ? startDepth : _shiftLayers[i].fStartDepth, _shiftLayers[i].fEndDepth, _shiftLayers[i].fShift, pixelRadioY, defaultSmallCellValueSingle, rulerWidth, RulerY, fSize, i == _shiftLayers.Count - 1);
                }
            }
            else
            {
                int nDecimalNum = ShareElement.GetDecimalNum((int)endDepth + shiftDepth);
                fSize = MeasureFontSize(graphics, ShareElement.ToString((int)endDepth + shiftDepth, nDecimalNum), rulerWidth * 1.0f);
                DrawLeftPartRuler2(graphics, startDepth, endDepth, shiftDepth, pixelRadioY, defaultSmallCellValueSingle, rulerWidth, RulerY, fSize, true);
            }
        }

        /// <summary>
        /// 绘制一部分左标尺
        /// </summary>
        static float DrawLeftPartRuler2(System.Drawing.Graphics graphics, float startDepth, float endDepth, float shiftDepth, float pixelRadioY, float defaultSmallCellValue, float RulerX, float RulerY, float fontSize, bool bLast = false)
        {
            // Sections are placed by absolute depth from RulerY, so depth 0 is at the top of the
            // plot.
            float fRulerY = RulerY + startDepth * pixelRadioY;
            // A zero shift gives no tick spacing; the section is skipped and its start position is
            // returned.
            if (SOLVEZA.Control.Utility.MyMath.Equal(shiftDepth, 0))
            {
                return fRulerY;
            }

            float fPeriodActualWidth = Math.Abs(endDepth - startDepth) + (bLast ? shiftDepth : 0);
            float fPeriodActualHeight = fPeriodActualWidth * pixelRadioY;

            // Major tick count is the section length over the shift, rounded. Example: depths 0 to
            // 10 with shift 2 on the last section give 12 / 2 = 6 ticks at 0, 2, ..., 10.
            int nPeriodPointCount = (int)(fPeriodActualWidth / shiftDepth + 0.5);

            float fPeriodDisplayHeight = shiftDepth * pixelRadioY;

            double dDepthInterval = shiftDepth;
            double dcurDepth = (int)(endDepth) + dDepthInterval;
            int ncellinterval = 1;
            int nDecimalNum = ShareElement.GetDecimalNum(dDepthInterval);
            string sDepth = ShareElement.ToString(dcurDepth, nDecimalNum);


            System.Drawing.Pen pen = System.Drawing.Pens.Black;
            System.Drawing.Brush brush = System.Drawing.Brushes.Black;

            float fgraduationX = RulerX;
            float fgraduationY = 0;
            System.Drawing.Font textFont = new System.Drawing.Font("SimSun", fontSize);
            System.Drawing.SizeF textSize = graphics.MeasureString(sDepth, textFont);

            // Uses 1.2 text heights per label, tighter than the 1.5 used by DrawLeftPartRuler.
            double textSizeHeightInv = textSize.Height * 1.2f;
            if (textSizeHeightInv > fPeriodDisplayHeight)
            {
                ncellinterval = (int)(Math.Ceiling(Math.Log(textSizeHeightInv / fPeriodDisplayHeight, 2)));
                ncellinterval = (int)(Math.Pow(2, ncellinterval * 1.0));
            }

            float fsmallCellDisplayHeight = defaultSmallCellValue * pixelRadioY;
            int nSmallCellCount = 5;
            if (!SOLVEZA.Control.Utility.MyMath.Equal(defaultSmallCellValue, 0))
            {
                // Minor ticks per major cell, rounded; 5 when the minor step is zero.
                nSmallCellCount = (int)(shiftDepth / defaultSmallCellValue + 0.5f);
            }
            float textposx = (float)(RulerX - 5 - textSize.Width);
            for (int i = 0; i < nPeriodPointCount; i++)
            {
                fgraduationY = i * fPeriodDisplayHeight + fRulerY;

                graphics.DrawLine(pen, new System.Drawing.PointF(fgraduationX - 5, fgraduationY), new System.Drawing.PointF(fgraduationX, fgraduationY));

                for (int k = 1; k < nSmallCellCount; k++)
                {
                    float fvalue_ = fgraduationY + k * fsmallCellDisplayHeight;
                    // Converts the tick back to a depth and stops minor ticks past the section
                    // end, or one shift past it for the last section.
                    if ((fvalue_ - RulerY) / pixelRadioY > (bLast ? endDepth + shiftDepth : endDepth))
                    {//limit drawing small cell
                        break;
                    }
                    graphics.DrawLine(pen, new System.Drawing.PointF(fgraduationX - 3, fvalue_), new System.Drawing.PointF(fgraduationX, fvalue_));
                }

                if (i == 0 || i % ncellinterval == 0)
                {
                    if (fgraduationY < fRulerY + fPeriodActualHeight - textSize.Height)
                    {
                        // In the last section the bottom three text heights stay free for the
                        // end-depth and unit labels drawn below.
                        if (bLast && fgraduationY >= fRulerY + fPeriodActualHeight - 3f * textSize.Height)
                        {
                        }
                        else
                        {
                            // Labels are computed as startDepth + i * shift, not read from data.
                            sDepth = ShareElement.ToString(startDepth + i * shiftDepth, nDecimalNum);
                            graphics.DrawString(sDepth, textFont, brush, new System.Drawing.PointF(textposx, fgraduationY));
                        }
                    }
                }
            }

            if (bLast)
            {
                // The end depth is written at the last major tick and the unit two text heights
                // above it.
                sDepth = ShareElement.ToString(endDepth, nDecimalNum);
                graphics.DrawString(sDepth, textFont, brush, new System.Drawing.PointF(textposx, fgraduationY));
                sDepth = "m";
                graphics.DrawString(sDepth, textFont, brush, new System.Drawing.PointF(textposx, fgraduationY - 2f * textSize.Height));
            }
            textFont = null;
            brush = null;
            pen = null;

            // Returns the Y of the last major tick, or the section start when no tick was drawn.
            return fgraduationY;
        }


        /// <summary>
        /// Draws a horizontal axis at y = rulerHeight from RulerX across rulerWidth. It starts with
        /// 4 major cells, each split into 5 minor cells, labelled 0, 1/4, 2/4 and 3/4 of totalvalue
        /// with no decimals. Cells are subdivided by powers of two when they are wider than a label
        /// needs.
        /// </summary>
        static void DrawTopRuler(System.Drawing.Graphics graphics, double totalvalue, double interval, float RulerX, string sRulerUnit, int rulerWidth, int rulerHeight)
        {
            int cellnum = 4;//单元格折分 把totalvalue区间折分成cellnum个
            double cellintervalvalue = totalvalue / cellnum;//一个单元格对应的标尺刻度数
            // Cell width is rounded to whole pixels, so the last cell may end a pixel or two short
            // of the full width.
            float cellWidth = (int)(rulerWidth * 1.0 / cellnum + 0.5);//一个cellintervalvalue对应显示的长度

            float smallcellWidth = cellWidth / 5;//默认小单元格宽度

            // Only used to measure a sample label; interval has no other effect.
            double dcurvalue = totalvalue + interval;//打印数据起始图形时间位置
            string sValue = dcurvalue.ToString("0.00");

            int ncellinterval = 1;

            System.Drawing.Brush brush = System.Drawing.Brushes.Black;
            System.Drawing.Pen pen = new System.Drawing.Pen(brush, 1);


            float fgraduationY = rulerHeight;
            graphics.DrawLine(pen, new System.Drawing.PointF(RulerX, fgraduationY), new System.Drawing.PointF(rulerWidth + RulerX, fgraduationY));

            System.Drawing.Font textFont = new System.Drawing.Font("SimSun", 9);
            System.Drawing.SizeF textSize = graphics.MeasureString(sValue, textFont);

            double tmsizex = textSize.Width * 1.5;
            // Example: an 800-pixel ruler gives 200-pixel cells; with a 30-pixel label, 1.5 times
            // that is 45, 200 / 45 is about 4.44, log2 is about 2.15, rounded up to 3, so there
            // are 8 times more cells, 32 cells of 25 pixels.
            if (cellWidth > tmsizex)
            {
                ncellinterval = (int)(Math.Ceiling(Math.Log(cellWidth / tmsizex, 2)));
                ncellinterval = (int)(Math.Pow(2, ncellinterval * 1.0));
                cellnum *= ncellinterval;
                cellintervalvalue /= ncellinterval;
                cellWidth /= ncellinterval;
            }

            smallcellWidth = cellWidth / 5;

            System.Drawing.StringFormat sF = new System.Drawing.StringFormat();
            sF.Alignment = System.Drawing.StringAlignment.Near;

            // Labels sit 5 pixels above the axis line.
            int textposy = (int)(rulerHeight - 5 - textSize.Height);
            int textposx = 0;
            float fgraduationX = 0;

            for (int i = 0; i < cellnum; i++)
            {
                fgraduationX = cellWidth * i + RulerX;
                graphics.DrawLine(pen, new System.Drawing.PointF(fgraduationX, fgraduationY - 5), new System.Drawing.PointF(fgraduationX, fgraduationY));

                float fItemGraduationX = 0;
                for (int k = 1; k < 5; k++)
                {
                    fItemGraduationX = fgraduationX + k * smallcellWidth;
                    graphics.DrawLine(pen, new System.Drawing.PointF(fItemGraduationX, fgraduationY - 3), new System.Drawing.PointF(fItemGraduationX, fgraduationY));
                }
                dcurvalue = i * cellintervalvalue;
                sValue = dcurvalue.ToString("0");
                textSize = graphics.MeasureString(sValue, textFont);
                // Each label is centred on its tick using its own measured width.
                textposx = (int)(fgraduationX - textSize.Width / 2);
                graphics.DrawString(sValue, textFont, brush, new System.Drawing.Point(textposx, textposy), sF);
            }

            // The unit goes one line above the labels, measured from the last label's height, at
            // the bitmap's left edge rather than at RulerX.
            textposy -= (int)textSize.Height;

            if (!string.IsNullOrEmpty(sRulerUnit))
            {
                textSize = graphics.MeasureString(sRulerUnit, textFont);

                textposx = (int)(textSize.Width / 2);

                graphics.DrawString(sRulerUnit, textFont, brush, new System.Drawing.Point(textposx, textposy), sF);
            }

            textFont = null;
            brush = null;
            pen = null;
        }

        /// <summary>
        /// Builds a GDI+ pen whose width is lineWidthIndex + 1. Style 1 is solid, 0 dashed, 2
        /// dotted, 3 dash-dot and 4 dash-dot-dot; any other index stays solid. Dash lengths are
        /// multiples of the pen width.
        /// </summary>
        public static System.Drawing.Pen GeneraterPen(CurveStyleItem _styleItem)
        {
            System.Drawing.Pen swPen = new System.Drawing.Pen(ShareElement.ConvertClr(_styleItem.clrValue), _styleItem.lineWidthIndex + 1);

            if (_styleItem.lineStyleIndex == 1)
            {
                return swPen;
            }

            if (_styleItem.lineStyleIndex == 0)
            {
                swPen.DashPattern = new float[] { 7, 3 };
            }
            else if (_styleItem.lineStyleIndex == 2)
            {
                swPen.DashPattern = new float[] { 1, 3 };
            }
            else if (_styleItem.lineStyleIndex == 3)
            {
                swPen.DashPattern = new float[] { 5, 3, 1, 3 };
            }
            else if (_styleItem.lineStyleIndex == 4)
            {
                swPen.DashPattern = new float[] { 5, 3, 1, 3, 1, 3 };
            }

            return swPen;
        }

        /// <summary>
        /// WPF counterpart of GeneraterPen with the same style indices. WPF dash lengths are also
        /// multiples of the pen thickness, and the second DashStyle argument offsets where the
        /// pattern starts.
        /// </summary>
        public static Pen GeneraterMPen(CurveStyleItem _styleItem)
        {
            Pen mswPen = new Pen(new System.Windows.Media.SolidColorBrush(_styleItem.clrValue), _styleItem.lineWidthIndex + 1);

            if (_styleItem.lineStyleIndex == 1)
            {
                return mswPen;
            }

            if (_styleItem.lineStyleIndex == 0)
            {
                mswPen.DashStyle = new DashStyle(new double[] { 7, 3 }, 2);
            }
            else if (_styleItem.lineStyleIndex == 2)
            {
                mswPen.DashStyle = new DashStyle(new double[] { 1, 3 }, 2);
            }
            else if (_styleItem.lineStyleIndex == 3)
            {
                mswPen.DashStyle = new DashStyle(new double[] { 5, 3, 1, 3 }, 2 * 2);
            }
            else if (_styleItem.lineStyleIndex == 4)
            {
                mswPen.DashStyle = new DashStyle(new double[] { 5, 3, 1, 3, 1, 3 }, 2 * 3);
            }

            return mswPen;
        }

        static void DrawGraphTitle(System.Drawing.Graphics graphics, int width, string szTitle)
        {
            // Title font size comes from TitleFontSize.
            System.Drawing.Font midTextFont = GetTitleFont();

            System.Drawing.SolidBrush textbrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

            // x = width / 2 with centred alignment puts the title in the middle of the bitmap, and
            // height TitleHeight centres it vertically in the title band.
            DrawMyString(graphics, szTitle, width / 2, 0, width, TitleHeight, midTextFont, textbrush, 1, false);

            midTextFont = null;
            textbrush = null;
        }

        static System.Drawing.Font GetTitleFont()
        {
            return new System.Drawing.Font("SimSun", TitleFontSize, System.Drawing.FontStyle.Bold);
        }

        static float TitleHeight
        {
            get
            {
                // Twice the font size in pixels at 96 DPI. Example: 10 points gives 10 * 96 * 2 /
                // 72 = about 26.7 pixels.
                return TitleFontSize * Resolution * 2f / 72;
            }
        }

        /// <summary>
        ///  计算分段的间隔数 
        /// </summary>
        /// <param name="graduations">深度数组</param>
        /// <param name="graduationCount">数据长度</param>
        public static int GetPartGraduationCount(float[] graduations, int graduationCount, float startDepth, float endDepth, int startIndex, bool bLast, bool bWhole, out int endIndex)
        {
            endIndex = startIndex;
            // A null or empty array, or a start index past the end, gives 0, which
            // DrawLeftPartRuler turns into -1.
            if (graduations == null || graduationCount == 0 || startIndex >= graduationCount)
            {
                return 0;
            }
            int nPeriodCount = 0;

            if (!bWhole)
            {
                for (int i = startIndex; i < graduationCount; i++)
                {
                    // GreaterThanEqual and LessThan from MyMath decide the section boundaries for
                    // each graduation.
                    if (SOLVEZA.Control.Utility.MyMath.GreaterThanEqual(graduations[i], endDepth))
                    {
                        if (bLast)
                        {
                            nPeriodCount++;
                            endIndex = i;
                        }
                        break;
                    }
                    else if (SOLVEZA.Control.Utility.MyMath.GreaterThanEqual(graduations[i], startDepth) && SOLVEZA.Control.Utility.MyMath.LessThan(graduations[i], endDepth))
                    {
                        nPeriodCount++;
                        endIndex = i;
                    }
                }
            }
            else
            {
                nPeriodCount = graduationCount;
                endIndex = graduationCount - 1;
            }

            return nPeriodCount;
        }

        /// <summary>
        ///  测量合适的字体大小
        /// </summary>
        private static float MeasureFontSize(System.Drawing.Graphics graphics, string strText, float fWidth)
        {
            float fSize = 9;
            System.Drawing.Font textFont = new System.Drawing.Font("SimSun", fSize);
            System.Drawing.SizeF textSize = graphics.MeasureString(strText, textFont);

            while (fWidth < textSize.Width * 1.3f && fSize >= 3)
            {
                fSize = fSize - 0.5f;
                textFont = new System.Drawing.Font("SimSun", fSize);
                textSize = graphics.MeasureString(strText, textFont);
            }
            textFont = null;
            return fSize;
        }

        /// <summary>
        /// Reads the main window's device transforms and keeps the larger axis scale for each
        /// direction. If the window is not yet connected to a presentation source, nothing changes
        /// and both factors stay at their previous values, 1 initially.
        /// </summary>
        public static void GetScreenScaleRate()
        {
            PresentationSource source = PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow);
            if (source == null)
            {
                return;
            }

            CompositionTarget compositionTarget = source.CompositionTarget;

            if (compositionTarget == null)
            {
                return;
            }

            // M11 and M22 of TransformToDevice are device pixels per device-independent unit on
            // each axis, for example 1.5 at 144 DPI.
            double dDevX = compositionTarget.TransformToDevice.M11;
            double dDevY = compositionTarget.TransformToDevice.M22;

            double dInvDevX = compositionTarget.TransformFromDevice.M11;
            double dInvDevY = compositionTarget.TransformFromDevice.M22;

            _fPixelsPerDip = (float)Math.Max(dDevX, dDevY);
            _fMILRatio = (float)Math.Max(dInvDevX, dInvDevY);
        }

        /// <summary>
        /// Example: 10 design pixels at a 1.5 scale give 15.
        /// </summary>
        public static double ScaleUIPixel(double nDesignPixel)
        {
            return nDesignPixel * _fPixelsPerDip;
        }

        /// <summary>
        /// Divides by MILRatio, the inverse scale, so at a 1.5 scale MILRatio is about 0.667 and 10
        /// becomes 15. The input is returned unchanged when PixelsPerDip is zero.
        /// </summary>
        public static double ToMIL(double dUI)
        {
            if (SOLVEZA.Control.Utility.MyMath.Equal((double)_fPixelsPerDip, 0))
            {
                return dUI;
            }
            return dUI / _fMILRatio;
        }

        public static double IndependentdeviceToPixel(double dMIL)
        {
            // Gives the same result as ToMIL.
            return ToMIL(dMIL);
        }

        public static double PixelToIndependentdevice(float fPixel)
        {
            // A NaN or zero scale returns the input unchanged so the division below never runs on
            // it.
            if (double.IsNaN(_fPixelsPerDip) || SOLVEZA.Control.Utility.MyMath.Equal((double)_fPixelsPerDip, 0))
            {
                return fPixel;
            }

            // Divides out the device scale to get device-independent units.
            return fPixel / _fPixelsPerDip;
        }

        /// <summary>
        /// 客户端坐标转换设备DPI坐标
        /// 从客户端坐标系转换到设备坐标系
        /// </summary>
        public static Dpi GetDpiFromVisual(System.Windows.Media.Visual visual)
        {
            // Returns the visual's DPI as 96 times its device scale; a visual not connected to a
            // presentation source reports 96 on both axes. Example: a 1.25 scale gives 120.
            PresentationSource source = PresentationSource.FromVisual(visual);

            double dpiX = 96, dpiY = 96;
            if (source?.CompositionTarget != null)
            {
                dpiX = 96 * source.CompositionTarget.TransformToDevice.M11;
                dpiY = 96 * source.CompositionTarget.TransformToDevice.M22;
            }

            return new Dpi(dpiX, dpiY);
        }

    } // end class
} // end namespace
