/*
 * Draws a velocity-versus-depth chart for the open ParallelSeismicFile, with depth running down
 * the control and velocity across it. Both axes are scaled by pixel ratios recomputed on every
 * render. Each OnRender fills the background, then Draw rescales and draws the judged-layer
 * velocity steps and the selected-depth line, then DrawTrendLine draws the trend segments, and
 * last come the mouse crosshair and its depth and velocity readout. Every value label passes
 * through IsOverLapRect, which nudges its box away from boxes already recorded in
 * _trendInfoRectLst during the same render. Mouse moves update the crosshair, and a left click
 * inside the file's depth range selects the layer index getDeepIndex returns and reports it
 * through OnDeepIndexChanged.
 */
#region Installed Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

#endregion

using SOLVEZA.Model;
using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    /// <summary>
    /// Class HistogramGraphStaff
    /// </summary>
    public class HistogramGraphStaff : MyBaseStaff
    {
        #region Fields

        /// <summary>
        /// Drawing area with its origin at 0,0; its width and height are reset to the control's
        /// actual size at the start of every render, and all clamping of points and label boxes
        /// uses its edges.
        /// </summary>
        private Rect _WaveRect;
        /// <summary>
        /// Boxes of the labels drawn so far in the current render, each paired with the depth it
        /// labels; IsOverLapRect searches it, and the label methods append to it and re-sort it
        /// with RectComparer.
        /// </summary>
        private List<sDepthAndRect> _trendInfoRectLst;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes the <see cref="HistogramGraphStaff"/> class.
        /// </summary>
        static HistogramGraphStaff()
        {
            // Points the default style key at this type so a style declared for
            // HistogramGraphStaff is applied instead of the base class's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HistogramGraphStaff),
                new FrameworkPropertyMetadata(typeof(HistogramGraphStaff)));
        }

        #endregion



        #region Override methods

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Placeholder size only; OnRender overwrites the width and height before anything is
            // drawn.
            _WaveRect = new Rect(0, 0, 100, 100);
            // Must exist before the first render because DrawTrendLine and the label methods use
            // the list without a null check.
            _trendInfoRectLst = new List<sDepthAndRect>();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            Pen _pen = new Pen(new SolidColorBrush(Colors.Black), 1);


            // Resizing the drawing area first matters because Draw, DrawTrendLine and every clamp
            // below read its edges.
            _WaveRect.Width = ActualWidth;
            _WaveRect.Height = ActualHeight;

            SolidColorBrush BackgroundBrush = new SolidColorBrush(Clr_BackGround);
            drawingContext.DrawRectangle(BackgroundBrush, null, _WaveRect);

            BackgroundBrush = null;

            // Three border lines are drawn, top, left and bottom; the right side is left open.
            drawingContext.DrawLine(_pen, new Point(_WaveRect.Right, _WaveRect.Top), new Point(_WaveRect.Left, _WaveRect.Top));
            drawingContext.DrawLine(_pen, new Point(_WaveRect.Left, _WaveRect.Top), new Point(_WaveRect.Left, _WaveRect.Bottom));
            drawingContext.DrawLine(_pen, new Point(_WaveRect.Left, _WaveRect.Bottom), new Point(_WaveRect.Right, _WaveRect.Bottom));

            // Draw also recomputes the pixel ratios, so it has to run before DrawTrendLine and the
            // cursor readout, which multiply or divide by them.
            Draw(drawingContext);

            if (App.ParallelSeismicFile != null
                && App.ParallelSeismicFile.IsOpen
                )
            {
                DrawTrendLine(drawingContext);

                float fMinDepth = App.ParallelSeismicFile.get_MinDepth();

                // The readout inverts the scaling: at 20 px/m a cursor at Y = 150 reads 7.5 m, and
                // at 0.1 px per m/s a cursor at X = 250 reads 2500 m/s, since CalculatePixelRatio
                // sets _delayX to 0.
                float fDepth = Convert.ToSingle(_currentPt.Y / _pixelRadioY);
                float fVelocity = (float)((_currentPt.X - _delayX) / _pixelRadioX);

                string strdepth = string.Format("H={0:N}m", fDepth);
                FormattedText formattedTextDepth = GetFormattedText(strdepth, 12, FlowDirection.LeftToRight);
                // Depth text sits just above the cursor point and the velocity text starts at it,
                // so the two lines stack without overlapping.
                drawingContext.DrawText(formattedTextDepth, new Point(_currentPt.X, _currentPt.Y - formattedTextDepth.Height));

                formattedTextDepth = null;

                strdepth = string.Format("V={0:N}m/s", fVelocity);
                formattedTextDepth = GetFormattedText(strdepth, 12, FlowDirection.LeftToRight);
                drawingContext.DrawText(formattedTextDepth, new Point(_currentPt.X, _currentPt.Y));

                formattedTextDepth = null;

                Pen pen = new Pen(new SolidColorBrush(App.DisplaySetting.ClrMouseLine), 1);
                // Crosshair spans the whole drawing area, with a vertical line at the cursor X and
                // a horizontal line at the cursor Y.
                drawingContext.DrawLine(pen, new Point(_currentPt.X, _WaveRect.Top), new Point(_currentPt.X, _WaveRect.Height));
                drawingContext.DrawLine(pen, new Point(0, _currentPt.Y), new Point(_WaveRect.Width, _currentPt.Y));

                pen = null;
            }

            _pen = null;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.NewValue != e.OldValue)
            {
                string strName = e.Property.Name;
                // Only a resize or a change of SelectedIndex triggers a repaint here; other
                // property changes are ignored.
                switch (strName)
                {
                    case "ActualHeight":
                    case "ActualWidth":
                        {
                            InvalidateVisual();
                            break;
                        }
                    case "SelectedIndex":
                        {
                            // Clearing the selection to -1 does not repaint, so the old selection
                            // line stays on screen until something else invalidates the control.
                            if (SelectedIndex != -1)
                            {
                                InvalidateVisual();
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            Point pt = e.GetPosition(this);

            // Guards the depth division below against a zero vertical ratio.
            if (_pixelRadioY == 0)
            {
                return;
            }

            if (App.ParallelSeismicFile == null
                || !App.ParallelSeismicFile.IsOpen
                )
            {
                return;
            }

            ExperimentParameter expPara = App.ParallelSeismicFile.ExperimentPara;

            #region
            // Converts the click to metres with the last render's scale, e.g. Y = 150 at 20 px/m
            // gives 7.5 m.
            float fDepth = (float)(pt.Y / _pixelRadioY);

            float fMinDepth = App.ParallelSeismicFile.get_MinDepth();
            float fMaxDepth = App.ParallelSeismicFile.get_MaxDepth();

            // Clicks above the file's minimum depth or below its maximum are ignored, as are all
            // clicks while ShiftDepth is 0.
            if (fDepth >= fMinDepth
                && fDepth <= fMaxDepth
                && expPara.ShiftDepth != 0
                )
            {
                // The index is stored and the chart repainted so the selection line moves, and
                // only then are listeners told.
                SelectedIndex = App.ParallelSeismicFile.getDeepIndex(fDepth);
                InvalidateVisual();
                OnDeepIndexChanged(SelectedIndex);
            }
            #endregion
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (App.ParallelSeismicFile == null || !App.ParallelSeismicFile.IsOpen)
            {

            }
            else
            {
                Point pt = e.GetPosition(this);

                // Positions left of _delayX are not taken, so the crosshair stays at its last
                // accepted spot; a negative Y is clamped to the top edge.
                if (pt.X >= _delayX)
                {
                    _currentPt.X = pt.X;
                    _currentPt.Y = pt.Y < 0 ? 0 : pt.Y;

                    InvalidateVisual();
                }
            }
        }

        #endregion
        /// <summary>
        /// 重绘;
        /// </summary>
        public void ReDraw(int _sel)
        {
            // Invalidates unconditionally, unlike OnPropertyChanged, which skips repainting when
            // the index is -1.
            SelectedIndex = _sel;
            InvalidateVisual();
        }

        /// <summary>
        /// Recomputes the scale from the current size and file as horizontal pixels per m/s and
        /// vertical pixels per metre; when no file is open the previous ratios are kept.
        /// </summary>
        private void CalculatePixelRatio()
        {
            double ActualHeight = this.ActualHeight;
            double ActualWidth = this.ActualWidth;

            if (
                App.ParallelSeismicFile != null
                && App.ParallelSeismicFile.IsOpen
                )
            {
                ExperimentParameter pExperimentPara = App.ParallelSeismicFile.ExperimentPara;

                // The horizontal axis spans 1.5 times the file's largest velocity, the same span
                // the top ruler uses; a maximum of 4000 m/s gives 6000, and a 600-pixel width then
                // gives 0.1 px per m/s.
                TotalTimes = App.ParallelSeismicFile.get_MaxVp() * 1.5f;
                // The vertical axis runs from 0 to the larger of the start and end depths,
                // whichever shift direction was used.
                TotalDepth = Math.Max(pExperimentPara.EndDepth, pExperimentPara.StartDepth);

                if (TotalTimes != 0)
                {
                    _pixelRadioX = Convert.ToSingle(ActualWidth / TotalTimes);
                }
                else
                {
                    // A zero span falls back to a ratio of 1, so later multiplications and the
                    // click handler's division stay defined.
                    _pixelRadioX = 1;
                }

                if (TotalDepth != 0)
                {
                    // Height is floored to whole pixels before dividing: 400.7 pixels over 20 m
                    // gives 20 px/m.
                    _pixelRadioY = (float)((int)Math.Floor(ActualHeight) / TotalDepth);
                }
                else
                {
                    _pixelRadioY = 1;
                }

                _delayX = 0;
            }
        }

        /// <summary>
        /// Scales the chart, draws the judged-layer velocity steps, then overlays the
        /// selected-layer line.
        /// </summary>
        private void Draw(DrawingContext drawingContext)
        {
            ParallelSeismicFile pstFile = App.ParallelSeismicFile;

            if (pstFile == null || !pstFile.IsOpen)
            {
                return;
            }

            CalculatePixelRatio();

            JudgeDataCollection judgelst = pstFile.JudgeLst;

            DrawJudgeLine(drawingContext, judgelst);

            // 层位变换的深度位置;
            #region
            if (SelectedIndex >= 0 && SelectedIndex < judgelst.Count)
            {
                Pen pen = new Pen(new SolidColorBrush(App.DisplaySetting.ClrSelDeepIndex), 2); //ClrSelDeepIndex

                Point pt1 = new Point(_delayX, 0);
                Point pt2 = new Point();
                pt1.X = 0;
                pt1.Y = judgelst[SelectedIndex].Depth * _pixelRadioY;

                pt2.X = _WaveRect.Width;
                pt2.Y = pt1.Y;

                drawingContext.DrawLine(pen, pt1, pt2);

                pen = null;
            }
            #endregion
        }

        /// <summary>
        /// 绘制层位标定曲线;
        /// </summary>
        private void DrawJudgeLine(DrawingContext drawingContext, List<JudgeInfoElement> _judgelst)
        {
            // Only entries with IsJudge set take part. Each pair of consecutive judged entries
            // gives an interval velocity, which is the depth difference divided by the Tp
            // difference scaled down by 1,000,000. It is drawn as a vertical bar at X = velocity ×
            // _pixelRadioX that spans the interval's depths.
            Pen pen = DrawImageTool.GeneraterMPen(App.DisplaySetting.CurveStyleItems[(int)eCurveStyleIndex.e_TJudge]);
            Pen VelocityPen = new Pen(new SolidColorBrush(Colors.Black), 2);

            int judgeLen = _judgelst.Count;

            Point pt1 = new Point(_delayX, 0);
            Point pt2 = new Point();

            float fShiftJudgeDepth = App.ParallelSeismicFile.get_ShiftDepth() / 1000f;
            float _pixelRadioYY = _pixelRadioY;

            // Index of the previous judged entry; it stays -1 until the first one is found, so the
            // first judged entry only sets the starting depth.
            int PreSel = -1;
            double fTime_DiffValue = 0;

            double fVelocity = 0;
            // Velocity of the previous interval; a horizontal step joining two bars is drawn only
            // when both intervals have a positive velocity.
            double fPreElocity = 0;

            ExperimentParameter pExperimentPara = App.ParallelSeismicFile.ExperimentPara;
            float fStartDepth = 0;
            float fEndDepth = 0;
            if (pExperimentPara.ShiftDirection != 0)
            {
                fStartDepth = pExperimentPara.StartDepth;
            }
            else
            {
                fEndDepth = pExperimentPara.EndDepth;
            }

            for (int i = 0; i < judgeLen; i++)
            {
                if (_judgelst[i].IsJudge)
                {
                    pt2.Y = _judgelst[i].Depth * _pixelRadioY;

                    if (PreSel != -1)
                    {
                        // Worked case: depths of 2 m and 4 m with a scaled time difference of
                        // 0.001 give 2000 m/s, which at 0.1 px per m/s lands at X = 200.
                        fTime_DiffValue = (_judgelst[i].Tp
                            - _judgelst[PreSel].Tp) / (1000 * 1000);


                        // Equal times would divide by zero, so that interval gets velocity 0 and
                        // produces no bar.
                        if (MyMath.Equal(fTime_DiffValue, 0))
                        {
                            fVelocity = 0;

                        }
                        else
                        {
                            fVelocity = ((_judgelst[i].Depth - _judgelst[PreSel].Depth)
                                / fTime_DiffValue);
                        }


                        pt2.X = fVelocity * _pixelRadioX;

                        // X is kept inside the drawing area, between 1 and one pixel short of the
                        // right edge.
                        if (pt2.X < 1)
                        {
                            pt2.X = 1;
                        }

                        if (pt2.X >= _WaveRect.Right)
                        {
                            pt2.X = _WaveRect.Right - 1;
                        }

                        // A non-positive velocity skips all drawing for the interval but still
                        // moves the reference point and sets the previous velocity, which also
                        // suppresses the next step.
                        if (fVelocity > 0)
                        {

                            if (fPreElocity > 0)
                            {
                                // Horizontal step at the shared boundary depth, from the previous
                                // bar's X to this one's.
                                drawingContext.DrawLine(pen,
                                    pt1,
                                    new Point(pt2.X, pt1.Y)
                                    );
                            }

                            // The bar starts at the previous judged depth, so it covers exactly
                            // this interval.
                            pt1.X = pt2.X;
                            pt1.Y = _judgelst[PreSel].Depth * _pixelRadioY;

                            drawingContext.DrawLine(pen, pt1, pt2);

                            // Labels the bar with its velocity; the previous depth is the key used
                            // if the label has to be moved off another one.
                            DrawLineVelocity(drawingContext, pt1, pt2, fVelocity, _judgelst[PreSel].Depth);
                        }

                        pt1.X = pt2.X;
                        pt1.Y = pt2.Y;


                        fPreElocity = fVelocity;
                    }

                    PreSel = i;
                }
            }

            pen = null;
        }

        /// <summary>
        /// 绘制趋势线;
        /// </summary>
        private void DrawTrendLine(DrawingContext drawingContext)
        {
            // Clearing here also drops the boxes recorded by the judged-layer labels drawn earlier
            // in the same render, so trend labels are placed only around one another.
            _trendInfoRectLst.Clear();

            AnalyzedTrendLine trendLines = App.ParallelSeismicFile.TrendLines;

            if (trendLines == null || trendLines.TrendLineCount == 0)
            {
                return;
            }

            Pen pen = DrawImageTool.GeneraterMPen(
                App.DisplaySetting.CurveStyleItems[(int)eCurveStyleIndex.e_trendLine]);

            // Second pen, dashed blue, for the md points drawn when IsZeroPileLine is set.
            Pen mzpen = new Pen(new SolidColorBrush(Colors.DodgerBlue), 1);
            mzpen.DashStyle = new DashStyle(new double[] { 7, 3 }, 2);

            int nTrendLineCount = trendLines.TrendLineCount;

            Point prePt = new Point();
            Point preMdPt = new Point();

            // Set when this segment starts exactly where the previous one ended; it adds connector
            // lines and suppresses start labels, and it is reset at the end of each pass.
            bool bNeedSupplment = false;

            for (int i = 0; i < nTrendLineCount; i++)
            {
                // Both ends use the segment's LineSlope as X, so each trend segment is vertical at
                // the X of its velocity.
                Point ptSart = ConvertToPoint(trendLines[i].StartPt, trendLines[i].LineSlope);
                Point ptEnd = ConvertToPoint(trendLines[i].EndPt, trendLines[i].LineSlope);

                // Touching segments are joined by a line from the previous end point to this start
                // point.
                if (i > 0 && trendLines.IsSameEndPoint(trendLines[i - 1].EndPt, trendLines[i].StartPt) == true)
                {
                    bNeedSupplment = true;
                    drawingContext.DrawLine(pen, prePt, ptSart);
                }

                drawingContext.DrawEllipse(null, pen, ptSart, 5, 5);
                drawingContext.DrawEllipse(null, pen, ptEnd, 5, 5);

                //开大到
                if (trendLines[i].LineType == eTrendLineType.PILEBODY)
                {
                    // PILEBODY segments are extended up to the top edge and BEARINGLAYER segments
                    // down to the bottom edge; any other type only joins its two points.
                    Point ftpPt = new Point(ptSart.X, 0);
                    drawingContext.DrawLine(pen, ftpPt, ptEnd);
                }//承压层
                else if (trendLines[i].LineType == eTrendLineType.BEARINGLAYER)
                {
                    Point xycPt = new Point(ptEnd.X, _WaveRect.Height);
                    drawingContext.DrawLine(pen, ptSart, xycPt);
                }//普通
                else
                {
                    drawingContext.DrawLine(pen, ptSart, ptEnd);
                }

                // Midpoint depth, e.g. 7 m for a segment from 4 m to 10 m, is the key used when
                // this velocity label must be moved off another.
                float fDepth = trendLines[i].StartDepth + (trendLines[i].EndDepth - trendLines[i].StartDepth) / 2;
                DrawLineVelocity(drawingContext, ptSart, ptEnd, trendLines[i].LineSlope, fDepth);


                //开始点交集;
                if (i > 0 && !bNeedSupplment)
                {
                    // The first segment and joined segments get no start label; the side flag is
                    // true when the previous end lies left of this start.
                    DrawPointInfo(drawingContext, ptSart, trendLines[i].StartPt, (prePt.X < ptSart.X), false);
                }
                if (i != (nTrendLineCount - 1))
                {
                    Point nextStartPt = ConvertToPoint(trendLines[i + 1].StartPt, trendLines[i + 1].LineSlope);
                    // The end label's side depends on where the next segment starts; for the last
                    // segment the comparison is always false, so its label takes DrawPointInfo's
                    // right-hand branch.
                    DrawPointInfo(drawingContext, ptEnd, trendLines[i].EndPt, (ptEnd.X < nextStartPt.X), false);
                }
                else
                {
                    DrawPointInfo(drawingContext, ptEnd, trendLines[i].EndPt, (ptEnd.X < ptEnd.X), false);
                }

                // Remembered for the next segment's connector and start-label side.
                prePt = ptEnd;

                #region Md;

                // md points take the segment's X, because ConvertToPoint ignores a point's own x,
                // so they differ from the main points only in depth.
                if (trendLines.IsZeroPileLine)
                {
                    TrendPointF mdStartPt = new TrendPointF((float)trendLines[i].mdStartTimeI, (float)trendLines[i].mdStartDepth);
                    TrendPointF mdEndPt = new TrendPointF((float)trendLines[i].mdEndTimeI, (float)trendLines[i].mdEndDepth);

                    ptSart = ConvertToPoint(mdStartPt, trendLines[i].LineSlope);
                    ptEnd = ConvertToPoint(mdEndPt, trendLines[i].LineSlope);

                    drawingContext.DrawEllipse(null, mzpen, ptSart, 5, 5);
                    drawingContext.DrawEllipse(null, mzpen, ptEnd, 5, 5);

                    if (bNeedSupplment)
                    {
                        drawingContext.DrawLine(mzpen, preMdPt, ptSart);
                    }

                    drawingContext.DrawLine(mzpen, ptSart, ptEnd);

                    // md labels are drawn only where the md depth differs from the main depth, so
                    // one depth is not labelled twice.
                    if (i > 0
                        && !(bNeedSupplment)
                        && !MyMath.Equal(trendLines[i].mdStartDepth, trendLines[i].StartDepth))
                    {
                        DrawPointInfo(drawingContext, ptSart, mdStartPt, (preMdPt.X < ptSart.X), true);
                    }

                    if (!(MyMath.Equal(trendLines[i].mdEndDepth, trendLines[i].EndDepth)))
                    {
                        Point nextStartPt;
                        if (i != (nTrendLineCount - 1))
                        {
                            TrendPointF nextMdPt = new TrendPointF((float)trendLines[i + 1].mdStartTimeI, (float)trendLines[i + 1].mdStartDepth);
                            nextStartPt = ConvertToPoint(nextMdPt, trendLines[i + 1].LineSlope);
                        }
                        else
                        {
                            // For the last segment the next-start point is its own end, which
                            // makes the side flag false.
                            nextStartPt = ptEnd;
                        }

                        DrawPointInfo(drawingContext, ptEnd, mdEndPt, (ptEnd.X < nextStartPt.X), true);
                    }

                    preMdPt = ptEnd;
                }
                #endregion

                // Reset on every pass, so a join affects only the segment that starts at it.
                bNeedSupplment = false;
            }

            pen = null;
            mzpen = null;
        }

        /// <summary>
        /// Maps a trend point to pixels, with X taken from the slope rather than the point's own x
        /// and Y from its depth; slope 2500 at 0.1 px per m/s gives X = 250, and 12.5 m at 20 px/m
        /// gives Y = 250.
        /// </summary>
        private Point ConvertToPoint(TrendPointF pft, double _slope)
        {
            float fMinDepth = App.ParallelSeismicFile.get_MinDepth();
            float fShiftDepth = App.ParallelSeismicFile.ExperimentPara.ShiftDepth;
            float fAdccuracy = (App.ParallelSeismicFile.ExperimentPara.SampleInterval / (1000 * 1000));

            Point ptDest = new Point();

            ptDest.X = (float)(_slope * _pixelRadioX);
            // A negative X is moved to 1 and anything past the right edge to 5 pixels inside it,
            // while Y is clamped to the top and bottom edges.
            if (ptDest.X < 0)
            {
                ptDest.X = 1;
            }

            if (ptDest.X > _WaveRect.Right)
            {
                ptDest.X = _WaveRect.Right - 5;
            }

            ptDest.Y = pft.y * _pixelRadioY;

            if (ptDest.Y < _WaveRect.Top)
            {
                ptDest.Y = _WaveRect.Top;
            }

            if (ptDest.Y > _WaveRect.Bottom)
            {
                ptDest.Y = _WaveRect.Bottom;
            }

            return ptDest;
        }

        /// <summary>
        /// 绘制趋势详细信息;
        /// </summary>
        private void DrawPointInfo(DrawingContext drawingContext, Point pt,
            TrendPointF ptf, bool bleft, bool bZero = false)
        {
            // A depth label such as (12.50m) goes 5 pixels beside the point. With bleft set it
            // goes on the left unless the point sits at the left edge. Without it, the label goes
            // on the right unless the point is within 5 pixels of the right edge.
            string str = string.Format("({0:N2}m)", ptf.y);
            FormattedText formattedText = GetFormattedText(str, 12, FlowDirection.LeftToRight);


            if (bleft)
            {
                if (pt.X <= 1)
                {
                    pt.X += 5;
                    // In the edge cases Y is reduced by half the text height here and again below,
                    // so the label rises a full text height.
                    pt.Y -= formattedText.Height / 2;
                }
                else
                {
                    pt.X -= formattedText.Width + 5;
                }
            }
            else
            {
                if (pt.X >= (_WaveRect.Right - 5))
                {
                    pt.X -= (formattedText.Width + 5);
                    pt.Y -= formattedText.Height / 2;
                }
                else
                {
                    pt.X += 5;
                }
            }
            // In the normal case this centres the label vertically on the point.
            pt.Y -= formattedText.Height / 2;

            SolidColorBrush brush;

            if (bZero == true)
            {
                brush = new SolidColorBrush(Colors.PaleGreen);
            }
            else
            {
                brush = new SolidColorBrush(Colors.LightSeaGreen);
            }

            // Only the background box is translucent; Pop comes before DrawText so the text is
            // drawn at full opacity.
            drawingContext.PushOpacity(0.7);

            // The box is the text area padded by 1 pixel on every side.
            Rect _theRect = new Rect(
                pt.X - 1,
                pt.Y - 1,
                formattedText.Width + 2,
                formattedText.Height + 2);

            // IsOverLapRect may move the box, and the text is then drawn at the box's moved
            // corner.
            IsOverLapRect(((float)ptf.y), ref _theRect);

            pt.X = _theRect.X;
            pt.Y = _theRect.Y;

            drawingContext.DrawRectangle(brush, null, _theRect);

            drawingContext.Pop();

            drawingContext.DrawText(formattedText, pt);

            // 注入列表;
            _trendInfoRectLst.Add(new sDepthAndRect { fDepth = (float)ptf.y, Range = _theRect });
            // Each new box is recorded and the list re-sorted, so later labels in this render
            // avoid it.
            _trendInfoRectLst.Sort(new RectComparer());
        }

        private void DrawLineVelocity(DrawingContext drawingContext, Point pt1,
            Point pt2, double slope, float _fDepth)
        {
            float fAdccuracy = (App.ParallelSeismicFile.ExperimentPara.SampleInterval / (1000 * 1000));

            // Anchored at the segment's X and midpoint depth, and raised one text height so the
            // text ends at the midpoint.
            Point ptmidle = new Point(pt1.X, pt1.Y + (pt2.Y - pt1.Y) / 2);

            string strText = string.Format("({0:N2}m/s)", slope);
            FormattedText formattedText = GetFormattedText(strText, 12, FlowDirection.LeftToRight);

            // Near the right edge the label goes left of the segment; otherwise it goes 2 pixels
            // to its right.
            if (pt1.X >= _WaveRect.Right - 5)
            {
                ptmidle.X -= formattedText.Width + 2;
            }
            else
            {
                ptmidle.X += 2;
            }

            ptmidle.Y -= formattedText.Height;

            SolidColorBrush brush = new SolidColorBrush(Colors.Orange);

            drawingContext.PushOpacity(0.7);


            Rect _theRect = new Rect(
                ptmidle.X - 1,
                ptmidle.Y - 1,
                formattedText.Width + 2,
                formattedText.Height + 2);

            // The depth passed in is only the ordering key for overlap resolution; it is not
            // drawn.
            IsOverLapRect(_fDepth, ref _theRect);
            ptmidle.X = _theRect.X;
            ptmidle.Y = _theRect.Y;

            drawingContext.DrawRectangle(brush, null, _theRect);

            drawingContext.Pop();

            drawingContext.DrawText(formattedText, ptmidle);

            _trendInfoRectLst.Add(new sDepthAndRect { fDepth = _fDepth, Range = _theRect });
            _trendInfoRectLst.Sort(new RectComparer());
        }


        #region "检测重叠";

        /// <summary>
        /// Moves a label box so it stays inside the drawing area and, where possible, clear of
        /// boxes already recorded. The box is changed in place through ref. If no free spot turns
        /// up, it keeps its clamped position.
        /// </summary>
        private void IsOverLapRect(float _fDepth, ref System.Windows.Rect _rect)
        {
            // Clamping comes first: at least 1 pixel from the left and top edges, and flush with
            // the right or bottom edge when the box would reach past it.
            if (_rect.X < 1)
            {
                _rect.X = 1;
            }

            if (_rect.X + _rect.Width >= _WaveRect.Right)
            {
                _rect.X = _WaveRect.Right - _rect.Width;
            }


            if (_rect.Y < 1)
                _rect.Y = 1;

            if (_rect.Y + _rect.Height >= _WaveRect.Bottom)
            {
                _rect.Y = _WaveRect.Bottom - _rect.Height;
            }

            // No overlap with any recorded box means the clamped position is final.
            int _index = FindIntersection(_rect);

            if (_index == -1)
            {
                return;
            }
            else
            {
                Rect _intersectRect = _trendInfoRectLst[_index].Range;
                bool bLeft = false;
                bool bRight = false;

                Rect _currRect = new Rect(_rect.X, _rect.Y, _rect.Width, _rect.Height);

                // Up to 10 candidate positions are tried, each relative to the box most recently
                // hit. The order is above or below first, then left, then right, then alternating
                // left and right until both sides run out of room.
                for (int i = 0; i < 10; i++)
                {
                    if (bLeft && bRight)
                    {
                        break;
                    }

                    if (i == 0)
                    {
                        // A hit label deeper than this one pushes the box above it, and a
                        // shallower or equal one pushes it below; a hit box with top 100 and an
                        // 18-pixel box gives Y = 81.
                        if (_trendInfoRectLst[_index].fDepth > _fDepth)
                        {
                            _currRect.Y = _intersectRect.Top - (_rect.Height + 1);

                            // No position is taken on this pass, and the sideways attempts that
                            // follow keep the Y now held in _currRect.
                            if (_currRect.Y < 1)
                            {

                            }
                            else
                            {

                                _index = FindIntersection(_currRect);
                                if (_index == -1)
                                {
                                    _rect.X = _currRect.X;
                                    _rect.Y = _currRect.Y;
                                    return;
                                }

                                _intersectRect = _trendInfoRectLst[_index].Range;
                                // Hitting another box makes the next attempt start from that box.
                                continue;
                            }
                        }
                        else
                        {
                            _currRect.Y = _intersectRect.Bottom + 1;

                            if (_currRect.Y + _rect.Height >= _WaveRect.Bottom + 1)
                            {

                            }
                            else
                            {

                                _index = FindIntersection(_currRect);
                                if (_index == -1)
                                {
                                    _rect.X = _currRect.X;
                                    _rect.Y = _currRect.Y;
                                    return;
                                }

                                _intersectRect = _trendInfoRectLst[_index].Range;
                                continue;
                            }
                        }

                    }
                    else if (i == 1)
                    {
                        // Left attempt: just left of the hit box with a 1-pixel gap, at the
                        // current Y.
                        _currRect.X = _intersectRect.Left - (_rect.Width + 1);

                        if (_currRect.X < 1)
                        {
                            // Running out of room on the left is remembered, so later passes try
                            // only the right.
                            bLeft = true;
                        }
                        else
                        {

                            _index = FindIntersection(_currRect);
                            if (_index == -1)
                            {
                                _rect.X = _currRect.X;
                                _rect.Y = _currRect.Y;
                                return;
                            }

                            _intersectRect = _trendInfoRectLst[_index].Range;
                            continue;
                        }

                    }
                    else if (i == 2)
                    {
                        // Right attempt: 1 pixel past the hit box's right edge.
                        _currRect.X = _intersectRect.Right + 1;
                        if (_currRect.X + _rect.Width >= _WaveRect.Right - 1)
                        {
                            bRight = true;
                        }
                        else
                        {

                            _index = FindIntersection(_currRect);
                            if (_index == -1)
                            {
                                _rect.X = _currRect.X;
                                _rect.Y = _currRect.Y;
                                return;
                            }

                            _intersectRect = _trendInfoRectLst[_index].Range;
                            continue;
                        }
                    }
                    else
                    {
                        // From the fourth pass on, the left side is retried until it is exhausted,
                        // then the right.
                        if (!bLeft)
                        {
                            _currRect.X = _intersectRect.Left - (_rect.Width + 1);

                            if (_currRect.X < 1)
                            {
                                bLeft = true;
                            }
                            else
                            {

                                _index = FindIntersection(_currRect);
                                if (_index == -1)
                                {
                                    _rect.X = _currRect.X;
                                    _rect.Y = _currRect.Y;
                                    return;
                                }

                                _intersectRect = _trendInfoRectLst[_index].Range;
                                continue;
                            }

                        }
                        else if (!bRight)
                        {
                            _currRect.X = _intersectRect.Right + 1;
                            if (_currRect.X + _rect.Width >= _WaveRect.Right - 1)
                            {
                                bRight = true;
                            }
                            else
                            {

                                _index = FindIntersection(_currRect);
                                if (_index == -1)
                                {
                                    _rect.X = _currRect.X;
                                    _rect.Y = _currRect.Y;
                                    return;
                                }

                                _intersectRect = _trendInfoRectLst[_index].Range;
                                continue;
                            }
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Returns the first recorded box, in the list's current sorted order, that
        /// IsRectIntersection reports as crossing the candidate, or -1 when none does.
        /// </summary>
        private int FindIntersection(Rect _rect)
        {
            for (int i = 0; i < _trendInfoRectLst.Count; i++)
            {
                if (myAlgorithm.IsRectIntersection(_rect, _trendInfoRectLst[i].Range))
                {
                    return i;
                }
            }

            return -1;
        }

        #endregion
    }
}
