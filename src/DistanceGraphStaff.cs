/*
 * Draws a depth-versus-time scatter chart of the open file's judged points, with the selected
 * depth, the stored trend lines and their labels, and a cursor readout, and turns mouse input into
 * depth selection and trend-line drawing. OnRender paints the frame, then Draw recomputes the
 * pixel ratios and plots the points, then DrawTrendLine labels each line through DrawPointInfo and
 * DrawLineEquation. The two label methods share _trendInfoRectLst, which is cleared at the start
 * of each trend-line pass and kept sorted by top edge. IsOverLapRect and FindIntersection search
 * that list to move each new label off earlier ones. Mouse handlers forward presses and drags to
 * the TrendLineGraph created in OnInitialized, which calls back IsTrendLineSegmentValid to accept
 * a drawn line.
 */
using System;
using System.Windows;
using SOLVEZA.View;
using System.Windows.Media;
using System.Windows.Input;
using SOLVEZA.View.Setting;   //20200907 提取TimeRange对话记录。。。
using SOLVEZA.Control.Utility;
using SOLVEZA.View.MainView.Curve;
using System.Collections.Generic;

namespace SOLVEZA
{
    /// <summary>
    /// Pairs a drawn label's rectangle with the depth it belongs to; when two labels collide,
    /// IsOverLapRect compares their depths to decide whether the new one moves above or below the
    /// other.
    /// </summary>
    public struct sDepthAndRect
    {
        public float fDepth { set; get; }
        public Rect Range{ set; get; }
    }
    /// <summary>
    /// Orders labels by top edge only; labels with equal tops compare as 0, so List.Sort may leave
    /// them in any order among themselves.
    /// </summary>
    public class RectComparer : IComparer<sDepthAndRect>
    {
        public int Compare(sDepthAndRect x, sDepthAndRect y)
        {
            if (x.Range.Top < y.Range.Top)
            {
                return -1;
            }
            else if (x.Range.Top > y.Range.Top)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Keeps the plot area in _WaveRect, which is resized to the control on every render, and
    /// clamps converted points and labels into it.
    /// </summary>
    public class DistanceGraphStaff : TrendLineGraphContainer
    {
        //第三方面对象成员变量
        private Rect                                _WaveRect;
        private System.Windows.Controls.ContextMenu _contextMenu;
        /// <summary>
        /// Rectangles of the labels drawn in the current trend-line pass, re-sorted by Top after
        /// every insert so that FindIntersection meets upper labels first.
        /// </summary>
        private List<sDepthAndRect>                 _trendInfoRectLst;
        //趋势线相关
        private event TimeCoordinateRangeChangedHandler  _timeCoordinateRangeChangedHandler;
        /// <summary>
        /// Holds the state of the line being dragged; it is created with this control as owner in
        /// OnInitialized, so it is null before initialisation.
        /// </summary>
        private TrendLineGraph                      _trendLineGraph;
        //事件
        public event TimeCoordinateRangeChangedHandler TimeRangeCoordinateChanged
        {
            // Subscribers are stored in the private field, which OnAdjustTimeCoordinate invokes
            // only after the dialog is accepted.
            add
            {
                this._timeCoordinateRangeChangedHandler += new TimeCoordinateRangeChangedHandler(value);
            }
            remove
            {
                this._timeCoordinateRangeChangedHandler -= new TimeCoordinateRangeChangedHandler(value);
            }
        }
        
        public DistanceGraphStaff() 
        {

        }
       
        /// <summary>
        /// Points the default style key at this type, so WPF looks up a theme style for
        /// DistanceGraphStaff rather than for the base class.
        /// </summary>
        static DistanceGraphStaff()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DistanceGraphStaff), new FrameworkPropertyMetadata(typeof(DistanceGraphStaff)));
        }

        /// <summary>
        /// Sets up the fields that OnRender and the label code use; _trendInfoRectLst must exist
        /// before the first render because DrawTrendLine clears it. The validity callback lets the
        /// trend-line graph ask this control whether a dragged line is backed by enough judged
        /// points.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            this._WaveRect = new Rect(0, 0, 100, 100);
            this._trendInfoRectLst = new List<sDepthAndRect>();
            _trendLineGraph = new SOLVEZA.View.MainView.Curve.TrendLineGraph(this);
            //2020/03/18 趋势线有效性判断
            _trendLineGraph.CheckTrendLineValid += new CheckTrendLineValidHandler(this.IsTrendLineSegmentValid);
            InitializedContextMenu();
        }
        /// <summary>
        /// Paints in a fixed order so later layers sit on top: background, the top, left and bottom
        /// border lines, scatter points and selection, and then, only with an open file, the stored
        /// trend lines, the line being dragged and the cursor readout.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Pen axisPen = new Pen(new SolidColorBrush(Colors.Black), 1);

            // _WaveRect follows the control size on every frame; ConvertPt and IsOverLapRect clamp
            // against these bounds.
            _WaveRect.Width = this.ActualWidth;
            _WaveRect.Height = this.ActualHeight;
            //  (0)、绘制背景
            System.Windows.Media.SolidColorBrush backgrdBrush = new SolidColorBrush(this.Clr_BackGround);
            drawingContext.DrawRectangle(backgrdBrush, null, this._WaveRect);
            backgrdBrush = null;

            //  (1)绘制边框坐标轴
            drawingContext.DrawLine(axisPen, new Point(_WaveRect.Right, 0), new Point(_WaveRect.Left, 0));
            drawingContext.DrawLine(axisPen, new Point(_WaveRect.Left, 0), new Point(_WaveRect.Left, _WaveRect.Bottom));
            drawingContext.DrawLine(axisPen, new Point(_WaveRect.Left, _WaveRect.Bottom), new Point(_WaveRect.Right, _WaveRect.Bottom));
            // Draw recomputes _pixelRadioX and _pixelRadioY from the current size before anything
            // below it is drawn.
            this.Draw(drawingContext);
            //  (2)绘制趋线图
            if(App.ParallelSeismicFile != null && App.ParallelSeismicFile.IsOpen)
            {
                this.DrawTrendLine(drawingContext);
                _trendLineGraph.DrawDynamicTrendLine(drawingContext);
                // The depth label sits just above the cursor point and the time label just below
                // it, both starting at the cursor X; example: a cursor mapping to 12.5 prints
                // H=12.50m, and a time of 3400 prints T=3.400ms.
                string str = string.Format("H={0:N}m", this.ToDepth(_currentPt.Y));
                FormattedText fText = this.GetFormattedText(str, 12, FlowDirection.LeftToRight);
                drawingContext.DrawText(fText, new Point(_currentPt.X, _currentPt.Y - fText.Height));
                fText = null;
                str = string.Format("T={0:N3}ms", this.ToTime(_currentPt.X)/1000);
                fText = this.GetFormattedText(str, 12, FlowDirection.LeftToRight);
                drawingContext.DrawText(fText, new Point(_currentPt.X, _currentPt.Y));
                fText = null;
                // The crosshair spans the full plot width and height through the cursor point.
                Pen mousePen = new Pen(new SolidColorBrush(App.DisplaySetting.ClrMouseLine), 1);
                drawingContext.DrawLine(mousePen, new Point(_currentPt.X, 0), new Point(_currentPt.X, this._WaveRect.Height));
                drawingContext.DrawLine(mousePen, new Point(0, _currentPt.Y), new Point(this._WaveRect.Width, _currentPt.Y));
                mousePen = null;
            }
            axisPen = null;
        }
        /// <summary>
        /// Redraws on a size change, or when SelectedIndex changes to anything but -1; clearing the
        /// selection to -1 does not trigger a redraw here.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.NewValue == e.OldValue) 
            { 
                return; 
            }
            string propertyName = e.Property.Name;
            if (propertyName == "ActualHeight" || propertyName == "ActualWidth")
            {
                this.InvalidateVisual();
            }
            else if (propertyName == "SelectedIndex" && this.SelectedIndex != -1)
            {
                this.InvalidateVisual();
            }
        }
        /// <summary>
        /// Selection needs a nonzero depth ratio and an open file; when either guard returns, the
        /// press is not passed to the trend-line graph either.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            System.Windows.Point pt = e.GetPosition(this);
            //点击事件，修改选中Index，与深度轴保持一致，通知外面更新其他曲线图
            if (0 == this._pixelRadioY) { return; }
            if (null == App.ParallelSeismicFile || !App.ParallelSeismicFile.IsOpen) { return; }
            ExperimentParameter expPara = App.ParallelSeismicFile.ExperimentPara;
            float fDepth = this.ToDepth(pt.Y);
            float startDepth = App.ParallelSeismicFile.get_MinDepth();
            float endDepth = App.ParallelSeismicFile.get_MaxDepth();

            // A click selects only inside the file's depth range and only when ShiftDepth is
            // nonzero; the depth is mapped to an index, the chart is redrawn, and the index is
            // raised so other views move to the same depth.
            if (fDepth >= startDepth && fDepth <= endDepth && expPara.ShiftDepth != 0)
            {
                this.SelectedIndex = App.ParallelSeismicFile.getDeepIndex(fDepth);
                this.InvalidateVisual();
                this.OnDeepIndexChanged(this.SelectedIndex);
            }

            // The trend-line graph receives every press that passed the guards, whether or not it
            // fell inside the depth range.
            this._trendLineGraph.LeftButtonDown(pt);
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            this.Focus();
            System.Windows.Point pt = e.GetPosition(this);
            // 本图画的趋势线记在本图的剖面上（StaffNumber 从未设置）；多于两个剖面时没有单一来源，
            // 与无来源的判读点一样取剖面 1
            int source = this.GetProfileSourceOfMostDatas();
            this.StaffNumber = (source < 0) ? 1 : source;
            this._trendLineGraph.LeftButtonUp(pt);
            this.InvalidateVisual();
        }
        /// <summary>
        /// Only a drag that the trend-line graph reports as in progress moves its end point and
        /// redraws; plain mouse movement returns early.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed || !this._trendLineGraph.IsDragingTrendLine())
            {
                return;
            }
            System.Windows.Point pt = e.GetPosition(this);
            this._trendLineGraph.TrendEndPoint = pt;
            this.InvalidateVisual();
        }
        /// <summary>
        /// A right press announces the depth under the cursor to other views without changing this
        /// control's SelectedIndex, then hands the point to the trend-line graph; the event is
        /// marked handled whether or not a file is open.
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            System.Windows.Point pt = e.GetPosition(this);
            if (null != App.ParallelSeismicFile && App.ParallelSeismicFile.IsOpen)
            {
                int nDepthIndex = App.ParallelSeismicFile.getDeepIndex(this.ToDepth(pt.Y));
                this.OnDeepIndexChanged(nDepthIndex);
                this._trendLineGraph.RightButtonDown(pt);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Sets the selection and always requests a redraw, even when the index is unchanged or -1.
        /// </summary>
        public void ReDraw(int _sel)
        {
            SelectedIndex = _sel;
            this.InvalidateVisual();
        }

        /// <summary>
        /// The X ratio is pixels per time unit over the analysed TimeRange, falling back to 100
        /// without analysed parameters; the Y ratio is pixels per depth unit over the height less 2
        /// px. A near-zero total gives a ratio of 1 instead of a division. Example: width 800 and
        /// TimeRange 4000 give 0.2; height 402.7 and TotalDepth 20 give floor(400.7)=400, so 20.
        /// </summary>
        private void CalculatePixelRatio()
        {
            float totalTime = 100;
            if(App.ParallelSeismicFile != null && App.ParallelSeismicFile.AnalyzedPara != null)
            {
                totalTime = App.ParallelSeismicFile.AnalyzedPara.TimeRange;
            }
            this._pixelRadioX = Math.Abs(totalTime) < 0.0001f ? 1 : Convert.ToSingle(this.ActualWidth / totalTime);
            this._pixelRadioY = Math.Abs(TotalDepth) < 0.0001f ? 1 : ((int)Math.Floor(ActualHeight - 2)) / TotalDepth;
            this._delayX = 0;
        }
        
        /// <summary>
        /// Draws nothing without an open file or judge list. Each judged point becomes a 2 px
        /// circle at its time and depth; a selected index inside the list draws a full-width line
        /// at that point's depth times the Y ratio.
        /// </summary>
        private void Draw(DrawingContext drawingcontext)
        {
            ParallelSeismicFile psFile = App.ParallelSeismicFile;
            if(psFile == null || !psFile.IsOpen || psFile.JudgeLst == null)
            {
                return;
            }
            this.CalculatePixelRatio();
            JudgeDataCollection lstJudge = psFile.JudgeLst;

            //	绘制采集点
            DrawImageTool.GeneraterMPen(App.DisplaySetting.CurveStyleItems[2]);
            Pen gatherPointPen = new Pen(new SolidColorBrush(System.Windows.Media.Colors.Black), 2);
            int nSize = lstJudge.Count;
            for (int i = 0; i < nSize; i++)
            {
                drawingcontext.DrawEllipse(null, gatherPointPen, this.ToPixelPoint(lstJudge[i]), 2, 2);
            }
            gatherPointPen = null;
            //	绘制当前深度
            if (this.SelectedIndex >= 0 && this.SelectedIndex < lstJudge.Count)
            {
                Pen curIndexPen = new Pen(new SolidColorBrush(App.DisplaySetting.ClrSelDeepIndex), 2);
                System.Windows.Point beg = new Point(0, lstJudge[SelectedIndex].Depth * _pixelRadioY);
                System.Windows.Point end = new Point(this._WaveRect.Width, beg.Y);
                drawingcontext.DrawLine(curIndexPen, beg, end);
                curIndexPen = null;
            }
        }

        /// <summary>
        /// Because the label list is cleared here, collision avoidance only considers labels from
        /// this pass. The base graph draws the lines themselves; this loop adds the endpoint
        /// labels, the equation label and, for zero-pile files, a dashed second line between the md
        /// points.
        /// </summary>
        private void DrawTrendLine(DrawingContext drawingContext)
        {
            _trendInfoRectLst.Clear();
            AnalyzedTrendLine lstTrendLine = App.ParallelSeismicFile.TrendLines;
            if(null == lstTrendLine || 0 == lstTrendLine.TrendLineCount) { return; }
            this._trendLineGraph.DrawTrendLine(drawingContext);
            
            Pen trendLinePen = new Pen(new SolidColorBrush(System.Windows.Media.Colors.DodgerBlue), 1);
            trendLinePen.DashStyle = new DashStyle(new double[] { 7, 3 }, 2);
            Boolean bDrawStartPt = false;
            for (int i = 0; i < lstTrendLine.TrendLineCount; i++)
            {
                Point lineStartPoint = ConvertPt(lstTrendLine[i].StartPt), 
                    lineEndPoint = ConvertPt(lstTrendLine[i].EndPt);
                // A line that is not a bearing layer always labels its start. A bearing-layer line
                // labels its start only when it is not the first line and its start differs from
                // the previous line's end, so joined segments show each shared point once; &&
                // binds before ||.
                if (eTrendLineType.BEARINGLAYER != lstTrendLine[i].LineType || eTrendLineType.BEARINGLAYER == lstTrendLine[i].LineType && 0 < i && !lstTrendLine.IsSameEndPoint(lstTrendLine[i - 1].EndPt, lstTrendLine[i].StartPt))
                {
                    this.DrawPointInfo(drawingContext, lineStartPoint, lstTrendLine[i].StartPt);
                    bDrawStartPt = true;
                }
                DrawPointInfo(drawingContext, lineEndPoint, lstTrendLine[i].EndPt);
                //不可用的，有用的，得到直线方程, 及其他有用参数
                DrawLineEquation(drawingContext, lineStartPoint, lineEndPoint, lstTrendLine[i]);
                // For zero-pile files the md coordinates are converted and drawn; a depth-only
                // label is added only where the md depth differs from the plotted depth.
                if (lstTrendLine.IsZeroPileLine)
                {
                    TrendPointF ptfStart = new TrendPointF(lstTrendLine[i].mdStartTimeI, lstTrendLine[i].mdStartDepth);
                    TrendPointF ptfEnd = new TrendPointF(lstTrendLine[i].mdEndTimeI, lstTrendLine[i].mdEndDepth);
                    lineStartPoint = ConvertPt(ptfStart);
                    lineEndPoint = ConvertPt(ptfEnd);
                    // The md start gets a label only when the plotted start was labelled in this
                    // iteration, and never for pile-body lines.
                    if (bDrawStartPt && !MyMath.Equal(ptfStart.y, lstTrendLine[i].StartPt.y) && eTrendLineType.PILEBODY != lstTrendLine[i].LineType)
                    {
                        DrawPointInfo(drawingContext, lineStartPoint, ptfStart, false);
                    }
                    if (!MyMath.Equal(ptfEnd.y, lstTrendLine[i].EndPt.y))
                    {
                        DrawPointInfo(drawingContext, lineEndPoint, ptfEnd, false);
                    }
                    //绘制去零桩号对应的点。。。
                    drawingContext.DrawEllipse(null, trendLinePen, lineStartPoint, 5, 5);
                    drawingContext.DrawEllipse(null, trendLinePen, lineEndPoint, 5, 5);
                    drawingContext.DrawLine(trendLinePen, lineStartPoint, lineEndPoint);
                }
                bDrawStartPt = false;
            }
            trendLinePen = null;
        }
        /// <summary>
        /// Keeps converted points inside the plot so that labels and md marks stay within it;
        /// example: a point at Y=-8 becomes Y=0, the top of _WaveRect.
        /// </summary>
        public override Point ConvertPt(TrendPointF pft)
        {
            Point pt = base.ConvertPt(pft);
            //约束在_WaveRect范围内
            if (pt.X < _WaveRect.Left) { pt.X = _WaveRect.Left; }
            if (pt.X > _WaveRect.Right) { pt.X = _WaveRect.Right; }
            if (pt.Y < _WaveRect.Top) { pt.Y = _WaveRect.Top; }
            if (pt.Y > _WaveRect.Bottom) { pt.Y = _WaveRect.Bottom; }
            return pt;
        }
        /// <summary>
        /// When a file is open, the depth is replaced by the file's ConvertToValidDepth result, so
        /// points picked with the mouse use that adjusted depth.
        /// </summary>
        public override TrendPointF ConvertTrendPtF(Point pt)
        {
            TrendPointF ptf = base.ConvertTrendPtF(pt);
            if(App.IsFileOpen)
            {
                ptf.y = App.ParallelSeismicFile.ConvertToValidDepth((float)ptf.y);
            }
            return ptf;
        }
        /// <summary>
        /// Labels a point with depth and time, or with depth alone when bDrawTime is false; the
        /// background is light sea green in the first case and pale green in the second. Example:
        /// y=12.5 and x=3400 print (12.50m,3.40ms). The text starts 5 px right of the point,
        /// vertically centred, inside a rectangle 1 px larger on each side.
        /// </summary>
        private void DrawPointInfo(DrawingContext drawingContext, Point pt, TrendPointF ptf, Boolean bDrawTime = true)
        {
            float fInterval = App.ParallelSeismicFile.ExperimentPara.SampleInterval;
            string str;
            //   趋势线演示图两边界不显示（非去零与去零）
            if (bDrawTime)        { str = string.Format("({0:N2}m,{1:N2}ms)", ptf.y, ptf.x/1000); }
            else                  { str = string.Format("({0:N2}m)", ptf.y); }
            FormattedText fText = this.GetFormattedText(str, 12, FlowDirection.LeftToRight);
            pt.X = pt.X + 5; pt.Y = pt.Y - fText.Height / 2;
            //画一个底影
            System.Windows.Media.SolidColorBrush backGrdBrush = new SolidColorBrush(bDrawTime ? System.Windows.Media.Colors.LightSeaGreen : System.Windows.Media.Colors.PaleGreen );
            // Opacity 0.7 applies only to the background; Pop restores full opacity before the
            // text is drawn.
            drawingContext.PushOpacity(0.7);
            Rect thisTextRect = new Rect(pt.X - 1, pt.Y - 1, fText.Width + 2, fText.Height + 2);
            // IsOverLapRect may move the rectangle, and the text is drawn at its new corner.
            IsOverLapRect((float)ptf.y, ref thisTextRect);
            pt.X = thisTextRect.X; pt.Y = thisTextRect.Y;
            drawingContext.DrawRectangle(backGrdBrush, null, thisTextRect);
            drawingContext.Pop();
            drawingContext.DrawText(fText, pt);
            //	最后将文本矩形加入到list<sDepthAndRect>中
            _trendInfoRectLst.Add(new sDepthAndRect() { fDepth = (float)ptf.y, Range = thisTextRect });
            _trendInfoRectLst.Sort(new RectComparer());  //每次insert之后都要排序。。。
        }
        /// <summary>
        /// Writes the line as Y=slope·X±B with two decimals near the segment midpoint, flipping the
        /// sign so the constant never prints as +-. Example: slope 2.5 and B -3 print Y=2.50X-3.00;
        /// a B equal to 0 under MyMath.Equal prints Y=2.50X.
        /// </summary>
        private void DrawLineEquation(DrawingContext drawingContext, Point pt1, Point pt2, TrendLineData TLine)
        {
            float fInterval = App.ParallelSeismicFile.ExperimentPara.SampleInterval / 1000000;
            Point lineMidPoint = new Point(pt1.X + ((pt2.X - pt1.X) / 2), pt1.Y + ((pt2.Y - pt1.Y) / 2));
            String strLineEquation = "";
            if (MyMath.Equal(TLine.LineB, 0))
            {
                strLineEquation = string.Format("Y={0:N2}X", TLine.LineSlope);
            }
            else if (TLine.LineB > 0)
            {
                strLineEquation = string.Format("Y={0:N2}X+{1:N2}", TLine.LineSlope, TLine.LineB);
            }
            else
            {
                strLineEquation = string.Format("Y={0:N2}X-{1:N2}", TLine.LineSlope, -TLine.LineB);
            }
            FormattedText fText = this.GetFormattedText(strLineEquation, 12, FlowDirection.LeftToRight);
            if (0 > TLine.LineSlope)
            {
                lineMidPoint.X += 2;
            }
            else
            {
                lineMidPoint.X += 5;
            }
            // The depth midway between the line's start and end depths decides above-or-below
            // placement when this label collides with another.
            float fDepth = TLine.StartDepth + (TLine.EndDepth - TLine.StartDepth)/ 2;
            lineMidPoint.Y = lineMidPoint.Y - fText.Height / 2;

            //背景矩形与位移约束
            System.Windows.Media.SolidColorBrush backGrdBrush = new SolidColorBrush(System.Windows.Media.Colors.Orange);
            drawingContext.PushOpacity(0.7);
            Rect thisTextRect = new Rect(lineMidPoint.X - 1, lineMidPoint.Y - 1, fText.Width + 2, fText.Height + 2);
            IsOverLapRect(fDepth, ref thisTextRect);
            lineMidPoint.X = thisTextRect.X; lineMidPoint.Y = thisTextRect.Y;
            drawingContext.DrawRectangle(backGrdBrush, null, thisTextRect);
            drawingContext.Pop();
            drawingContext.DrawText(fText, lineMidPoint);
            //	最后将文本矩形加入到list<sDepthAndRect>中
            _trendInfoRectLst.Add(new sDepthAndRect() { fDepth = fDepth, Range = thisTextRect });
            _trendInfoRectLst.Sort(new RectComparer());  //每次insert之后都要排序。。。
        }
        /// <summary>
        /// Clamps the label into the plot with a 1 px margin on the left and top. If it then
        /// overlaps an earlier label, it tries up to ten offsets relative to that blocking label:
        /// vertical first, then left, then right, then alternating left and right. Each candidate
        /// that stays in bounds is rechecked, and a new overlap makes the newly hit label the next
        /// blocker. If no try succeeds, the rectangle keeps its clamped position.
        /// </summary>
        private void IsOverLapRect(float _fDepth, ref Rect _rect)
        {
            if(_rect.X < 1)
            {
                _rect.X = 1;
            }
            if(_rect.X + _rect.Width >= this._WaveRect.Right)
            {
                _rect.X = this._WaveRect.Right - _rect.Width;
            }
            if(_rect.Y < 1)
            {
                _rect.Y = 1;
            }
            if(_rect.Y + _rect.Height >= this._WaveRect.Bottom)
            {
                _rect.Y = this._WaveRect.Bottom - _rect.Height;
            }
            
            int i = this.FindIntersection(_rect);
            if(i == -1)
            {
                return;
            }
            Rect curRect = this._trendInfoRectLst[i].Range;
            Boolean bChangedLeft = false, bChangedRight = false;
            Rect testRect = new Rect(_rect.X, _rect.Y, _rect.Width, _rect.Height);
            for(int j=0; j<10;j++)
            {   //依次尝试向上(下)、左、右偏移，最多十次
                // Stops once both sides have run out of room.
                if(bChangedLeft && bChangedRight)
                {
                    break;
                }
                Boolean bTestPosition = false;
                // The new label goes above a blocker whose depth is greater and below one whose
                // depth is less or equal. Example: blocker Top 95, new height 16 and blocker depth
                // 10 against 8 give testRect.Y = 95 - 17 = 78.
                if(j == 0)
                {
                    //up  y - rect.Height - 1
                    if (this._trendInfoRectLst[i].fDepth > _fDepth)
                    { 
                        testRect.Y = curRect.Top - (_rect.Height + 1);
                        bTestPosition = testRect.Y >= 1;    //往上走没有超，检查新位置。。。
                    }
                    else
                    {
                        testRect.Y = curRect.Bottom + 1;
                        bTestPosition = testRect.Y + _rect.Height < this._WaveRect.Bottom + 1;
                    }
                }
                else if (j == 1)
                { 
                    //left
                    testRect.X =  curRect.Left - (_rect.Width + 1);
                    if(testRect.X >= 1)
                    {
                        bTestPosition = true;
                    }
                    else
                    {
                        bChangedLeft = true;
                    }
                }
                else if(j == 2)
                {
                    //right
                    testRect.X = curRect.Right + 1;
                    if (testRect.X + _rect.Width < this._WaveRect.Right - 1)
                    {
                        bTestPosition = true;
                    }
                    else
                    {
                        bChangedRight = true;
                    }
                }
                else if (!bChangedLeft)
                {//每隔一个先左后右偏离。
                    testRect.X = curRect.Left - (_rect.Width + 1);
                    if (testRect.X >= 1)
                    {
                        bTestPosition = true;
                    }
                    else
                    {
                        bChangedLeft = true;
                    }
                }
                else if(!bChangedRight)
                {
                    testRect.X = curRect.Right + 1;
                    if (testRect.X + _rect.Width < this._WaveRect.Right - 1)
                    {
                        bTestPosition = true;
                    }
                    else
                    {
                        bChangedRight = true;
                    }
                }
                if (!bTestPosition)
                {
                    continue;
                }
                //不考虑长矩形可能会和更长的矩形相交，一般来说images区域显示区域往下会越来越长
                i = this.FindIntersection(testRect);
                if(-1 == i)
                {
                    _rect.X = testRect.X; _rect.Y = testRect.Y;
                    break;
                }
                else
                {
                    curRect = this._trendInfoRectLst[i].Range;
                }
            }
        }

        /// <summary>
        /// Scans linearly in list order, which is Top order, and returns the first index whose
        /// rectangle intersects, or -1 when none does or the list is empty.
        /// </summary>
        private int FindIntersection(Rect _rect)
        {
            for(int i=0; i<this._trendInfoRectLst.Count; i++)
            {
                if(myAlgorithm.IsRectIntersection(_rect, this._trendInfoRectLst[i].Range))
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Builds a single menu item with a localised header that opens the time-range dialog.
        /// </summary>
        private void InitializedContextMenu()
        {
            _contextMenu = new System.Windows.Controls.ContextMenu();
            this.ContextMenu = _contextMenu;
            System.Windows.Controls.MenuItem menuItem = new System.Windows.Controls.MenuItem();
            menuItem.Header = CLanguageHelper.FromResourceDictionary("View.DistanceGraph.AdjustTimeCoordinate");
            menuItem.Click += new RoutedEventHandler(this.OnAdjustTimeCoordinate);
            _contextMenu.Items.Add(menuItem);
        }
        /// <summary>
        /// The dialog shows the analysed minimum and maximum divided by 1000 and writes back values
        /// times 1000, rounded down; example: entering 0.0125 stores floor(12.5) = 12. The redraw
        /// comes before TimeRangeCoordinateChanged is raised, whose handler in DistanceStaff sets
        /// the top ruler to the dialog values.
        /// </summary>
        private void OnAdjustTimeCoordinate(object sender, RoutedEventArgs e)
        {
            if(null == App.ParallelSeismicFile || !App.ParallelSeismicFile.IsOpen 
                || null == App.ParallelSeismicFile.AnalyzedPara)
            {
                return;
            }
            Model.Entity.AnalyzedParameters analyzedPara = App.ParallelSeismicFile.AnalyzedPara;
            View.Setting.WinAdjustTimeCoordinate dlgInfo = new View.Setting.WinAdjustTimeCoordinate(
                analyzedPara.MinimumTime / 1000, analyzedPara.MaximumTime / 1000, this.TotalTimes);
            dlgInfo.ShowInTaskbar = false;
            bool? rst = dlgInfo.ShowDialog();
            if (rst.HasValue && rst.Value)
            {   
                //修改。。。
                analyzedPara.MinimumTime = (float)Math.Floor(dlgInfo.MinimumTimeValue * 1000);
                analyzedPara.MaximumTime = (float)Math.Floor(dlgInfo.MaximumTimeValue * 1000);
               
                this.InvalidateVisual();
                if (this._timeCoordinateRangeChangedHandler != null)
                {
                    this._timeCoordinateRangeChangedHandler(dlgInfo.MinimumTimeValue, dlgInfo.MaximumTimeValue);
                }
            }
        }
        /// <summary>
        /// Reloads the totals from the new file's parameters and resets the trend-line graph;
        /// TotalDepth takes the larger of start and end depth, whichever direction the shift runs.
        /// </summary>
        public void AfterSwitchFile()
        {
            if (null == App.ParallelSeismicFile || !App.ParallelSeismicFile.IsOpen) { return; }
            ExperimentParameter expPara = App.ParallelSeismicFile.ExperimentPara;
            if (null == expPara) { return; }
            this.TotalTimes = expPara.TotalTimeLength();
            this.TotalDepth = Math.Max(expPara.EndDepth, expPara.StartDepth);
            this._trendLineGraph.Reset();
        }
        //转化为跳转点,由深度知道y值 由时间知道x值
        private Point ToPixelPoint(JudgeInfoElement judgeElement)
        {
            // A null element maps to the origin instead of throwing.
            if (null == judgeElement)
            {
                return new Point(0, 0);
            }
            return new Point(this.TimeToX(judgeElement.Tp), this.DepthToY(judgeElement.Depth));
        }

        /// <summary>
        /// Accepts a dragged line of the given type when enough judged points lie near it within
        /// its depth span; DEFECTS lines are accepted without checking. The loop stops at the first
        /// point deeper than the span, so it relies on JudgeLst being in ascending depth order.
        /// </summary>
        private bool IsTrendLineSegmentValid(eTrendLineType eLineType)
        {
            if(!App.IsFileOpen || null == App.ParallelSeismicFile.JudgeLst || null == this._trendLineGraph)
            {
                return false;
            }
            //绘制壳体结构线。。。
            if (eTrendLineType.DEFECTS == eLineType)
            {
                return true;
            }
            
            float fStartDepth = 0.0f, fEndDepth = 0.0f;
            fStartDepth = this.ToDepth(this._trendLineGraph.TrendStartPoint.Y);
            fEndDepth = this.ToDepth(this._trendLineGraph.TrendEndPoint.Y);
            if (fStartDepth > fEndDepth) { MyMath.swap(ref fStartDepth, ref fEndDepth); }
            // This is the vertical tolerance in pixels, ShiftDepth/1000 times the depth ratio;
            // example: ShiftDepth 250 and ratio 20 give 5 px.
            float deltaDepth = 2 * App.ParallelSeismicFile.ExperimentPara.ShiftDepth /2.0f / 1000f * this._pixelRadioY;
            //迭代分析...
            JudgeDataCollection lstJudgDataInfo = App.ParallelSeismicFile.JudgeLst;
            int liCount = 0;
            foreach (JudgeInfoElement judgeElement in lstJudgDataInfo)
            {
                if (null == judgeElement)
                {
                    continue;
                }
                if (fStartDepth > judgeElement.Depth) { continue; }
                if (fEndDepth < judgeElement.Depth) { break; }
                //(1)判断当前点 至直线距离 小于等于当前像素值
                System.Windows.Point dgCurPt = this.ToPixelPoint(judgeElement);
                double dbSegment = 0; //是否是线段的判断
                int nLineTypeIdx = AlgorthmGeometry.PointToLineDistance(dgCurPt, this._trendLineGraph.TrendStartPoint, this._trendLineGraph.TrendEndPoint, out dbSegment);
                if (-1 != nLineTypeIdx)
                {  //(2)、得到当前若在线段内部，则判断当前点离线段距离5个像素或者竖直ShiftDepth方向
                    // The distance is checked only when PointToLineDistance returns 1, against the
                    // larger of 5 px and deltaDepth; any other index except -1 counts the point
                    // directly.
                    if (nLineTypeIdx != 1 || !(Math.Max(5, deltaDepth) < dbSegment))
                    {
                        ++liCount;
                        // Pile-body lines need 10 nearby points and bearing-layer lines need 3.
                        // Any other type never passes this loop and ends up false.
                        if (eTrendLineType.PILEBODY == eLineType && 10 <= liCount)
                        {
                            return true;
                        }
                        else if (eTrendLineType.BEARINGLAYER == eLineType && 3 <= liCount)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        //获取不跳集的 source （无 Y1数据）的 剖面号
        private int GetProfileSourceOfMostDatas()
        {
            // Returns -1 without an open file or judge list, and also for more than two profiles;
            // otherwise it returns the file's first non-trigger profile index.
            if(!App.IsFileOpen || null == App.ParallelSeismicFile.JudgeLst)
            {
                return -1;
            }
            ParallelSeismicFile psFile = App.ParallelSeismicFile;
            int sourceCount = psFile.ProfileCount;
            if (2 >= sourceCount)
            {
                return psFile.FirstNoneTriggerProfileIndex();
            }
            return -1;
        }
    }
}
