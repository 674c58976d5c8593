/*
 * Draws trend lines over a curve view, lets the user create, reshape, select and delete them with
 * the mouse, and draws the extension lines for the pile-body and bearing-layer types. Line data
 * lives in App.ParallelSeismicFile.TrendLines, and the owning container does every conversion
 * between stored trend coordinates and screen points. Reset must run first, because until it does
 * _trendLines is null and IsPreconditionValid stops every action. A left press starts a
 * rubber-band line or grabs an endpoint, and the left release either commits it through
 * DoTrendLineOK, InsertTrendLine and PrepareCheckTrendLineValid or discards it through
 * FinishTrendDraw.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using SOLVEZA.Control.Utility;

namespace SOLVEZA.View.MainView.Curve
{
    public class TrendLineGraph
    {
        public Point TrendStartPoint
        {
            get
            {
                return _trendStartPt;
            }

            set
            {
                _trendStartPt = value;
            }
        }

        public Point TrendEndPoint
        {
            get
            {
                return _trendEndPt;
            }

            set
            {
                _trendEndPt = value;
            }
        }

        /// <summary>
        /// True only while DoTrendLineOK runs InsertTrendLine, so the validity handler and
        /// OnTrendLineChanged can tell that a commit is in progress.
        /// </summary>
        public bool DoingSureTrendLine
        {
            get
            {
                return _isDoingSureTrendLine;
            }
        }

        /// <summary>
        /// When an endpoint drag is under way, true means the line's stored StartPt stays put and
        /// its EndPt moves; PtInTrendLineEndPoint sets it.
        /// </summary>
        private bool _isFixedStartPt = true;
        /// <summary>
        /// Serves as the pixel tolerance for hitting a line, as the radius of the endpoint circles
        /// and as half the side of the endpoint hit box.
        /// </summary>
        public const int ErrorPixel = 5;
        //T：设置字体大小、风格与属性
        protected float _fontSize = 11.25f;
        protected string _fontFamily = "微软雅黑";

        private AnalyzedTrendLine _trendLines;
        private TrendLineData _selTrendLine;
        /// <summary>
        /// Drag points are in screen coordinates. _trendStartPt is the anchored end and _trendEndPt
        /// the end that follows the mouse; FinishTrendDraw sets both back to (0,0).
        /// </summary>
        private Point _trendStartPt = new Point(0, 0);
        private Point _trendEndPt = new Point(0, 0);
        /// <summary>
        /// The drag flag; IsDragingTrendLine reports exactly this value.
        /// </summary>
        private bool _isAddingNewTrendLine;
        private bool _isDoingSureTrendLine;
        private bool _isModifingTrendLinePoint;
        private TrendLineGraphContainer _owner;
        /// <summary>
        /// An optional veto: PrepareCheckTrendLineValid accepts a line when no handler is attached,
        /// and otherwise uses the handler's boolean result (with several handlers, the last one's
        /// result).
        /// </summary>
        private event CheckTrendLineValidHandler _checkTrendLineValidEvent;

        public TrendLineGraph(TrendLineGraphContainer owner)
        {
            _owner = owner;
        }

        public bool IsPreconditionValid()
        {
            if (_owner == null || _trendLines == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reloads the line collection and selection from the open file and drops any drag in
        /// progress; call it before any other member.
        /// </summary>
        public void Reset()
        {
            _trendLines = App.ParallelSeismicFile.TrendLines;
            _selTrendLine = _trendLines.SelectedLine;
            FinishTrendDraw();
        }

        /// <summary>
        /// Returns the line within ErrorPixel of pt, or null. A result of 0 from
        /// PointToLineDistance also counts as a hit. A hit in the loop also makes that line the
        /// collection's selected line.
        /// </summary>
        public TrendLineData SelectTrendLine(Point pt)
        {
            if (!IsPreconditionValid() || _trendLines.TrendLineCount == 0)
            {
                return null;
            }

            Point p1, p2;
            double dis = 0.0;

            //优先判断趋势线。
            if (_trendLines.SelectedLine != null)
            {
                p1 = _owner.ConvertPt(_trendLines.SelectedLine.StartPt);
                p2 = _owner.ConvertPt(_trendLines.SelectedLine.EndPt);
                if (0 == AlgorthmGeometry.PointToLineDistance(pt, p1, p2, out dis) || dis < ErrorPixel)
                {
                    return _trendLines.SelectedLine;
                }
            }

            for (int i = 0; i < _trendLines.TrendLineCount; i++)
            {
                p1 = _owner.ConvertPt(_trendLines[i].StartPt);
                p2 = _owner.ConvertPt(_trendLines[i].EndPt);
                // Skips lines whose screen span does not cover pt vertically. This assumes StartPt
                // is drawn above EndPt, and the distance test alone would also accept points on
                // the infinite extension of a line.
                if (pt.Y < p1.Y || pt.Y > p2.Y)
                {
                    continue;
                }

                if (0 == AlgorthmGeometry.PointToLineDistance(pt, p1, p2, out dis) || dis < ErrorPixel)
                {
                    return _trendLines.Select(i);
                }
            }

            //无选择的趋势线
            return null;
        }

        /// <summary>
        /// Draws the live overlay: the rubber-band line while dragging, then the selection
        /// highlight. It draws nothing while the owner's IsTrigger is set.
        /// </summary>
        public void DrawDynamicTrendLine(DrawingContext drawingContext)
        {
            if (!IsPreconditionValid())
            {
                return;
            }

            if (_owner.IsTrigger || _trendLines == null)
            {
                return;
            }

            //绘制趋势线
            if (IsDragingTrendLine() && !(_trendStartPt == _trendEndPt))
            {
                DrawFlexibleLine(drawingContext, _owner.ConvertDrawPt(_trendStartPt), _owner.ConvertDrawPt(_trendEndPt), true);
            }

            //绘制选择的趋势线
            DrawSelectTrendLine(drawingContext);
        }

        /// <summary>
        /// Renders the lines onto a GDI+ Graphics, for output outside WPF. Each line is solid, with
        /// 10-pixel endpoint circles and green 7-on/3-off dashed extensions.
        /// </summary>
        public void DrawTrendLine(System.Drawing.Graphics graphic, float fStartDepth, int ShiftDepth)
        {
            if (!IsPreconditionValid() || _trendLines.TrendLineCount == 0)
            {
                return;
            }

            //中间变量，方便调用趋势线最小气泵压力
            _trendLines.MINGAS = _owner.GetTrendLineMinimumGas();
            System.Drawing.Pen myPen = DrawImageTool.GeneraterPen(App.DisplaySetting.CurveStyleItems[4]);
            System.Drawing.Pen MyExtandPen = new System.Drawing.Pen(System.Drawing.Color.Green, 1);
            MyExtandPen.DashPattern = new float[] { 7, 3 };
            // Once both a pile-body line and a bearing-layer line exist, no extensions are drawn,
            // because InsertTrendLine has already stretched their stored ends.
            bool hasTwoLine = (_trendLines.HasBearingLayLine && _trendLines.HasPileLine) ? true : false;
            for (int i = 0; i < _trendLines.TrendLineCount; i++)
            {
                System.Drawing.PointF p1 = _owner.ConvertDrawingPt(_trendLines[i].StartPt);
                System.Drawing.PointF p2 = _owner.ConvertDrawingPt(_trendLines[i].EndPt);
                graphic.DrawLine(myPen, p1, p2);

                if (!hasTwoLine)
                {
                    // A pile-body line is extended up to its ExtandUp point. When no bearing layer
                    // exists yet, it is also extended down to the view edge.
                    if (eTrendLineType.PILEBODY == _trendLines[i].LineType)
                    {
                        Point basep;
                        ExtandUp(_owner.ConvertPt(_trendLines[i].StartPt), _owner.ConvertPt(_trendLines[i].EndPt), out basep);
                        graphic.DrawLine(MyExtandPen, new System.Drawing.PointF((float)basep.X, (float)basep.Y), p1);

                        if (!_trendLines.HasBearingLayLine)
                        {
                            //往下延长线，判断是否存在承力层
                            ExtandDown(_owner.ConvertPt(_trendLines[i].StartPt), _owner.ConvertPt(_trendLines[i].EndPt), out basep);
                            graphic.DrawLine(MyExtandPen, p2, new System.Drawing.PointF((float)basep.X, (float)basep.Y));
                        }
                    }
                    // A bearing-layer line mirrors the pile-body rule: it always extends down, and
                    // it extends up only when no pile-body line exists.
                    if (eTrendLineType.BEARINGLAYER == _trendLines[i].LineType)
                    {
                        Point ExtandP;
                        ExtandDown(_owner.ConvertPt(_trendLines[i].StartPt), _owner.ConvertPt(_trendLines[i].EndPt), out ExtandP);
                        graphic.DrawLine(MyExtandPen, p2, new System.Drawing.PointF((float)ExtandP.X, (float)ExtandP.Y));

                        if (!_trendLines.HasPileLine)
                        {
                            //往上延长线，判断是否存在承力层
                            ExtandUp(_owner.ConvertPt(_trendLines[i].StartPt), _owner.ConvertPt(_trendLines[i].EndPt), out ExtandP);
                            graphic.DrawLine(MyExtandPen, new System.Drawing.PointF((float)ExtandP.X, (float)ExtandP.Y), p1);
                        }
                    }
                }

                graphic.DrawEllipse(myPen, new System.Drawing.RectangleF(p1.X - 5, p1.Y - 5, 10, 10));
                graphic.DrawEllipse(myPen, new System.Drawing.RectangleF(p2.X - 5, p2.Y - 5, 10, 10));
            }
            myPen = null;
            MyExtandPen = null;
        }

        /// <summary>
        /// Draws the committed lines in WPF. Unlike the GDI+ overload, it folds the extension into
        /// the solid stroke, so with only one of the two special types present a pile-body line is
        /// drawn from its ExtandUp point to its end, and a bearing-layer line from its start to its
        /// ExtandDown point.
        /// </summary>
        public void DrawTrendLine(DrawingContext drawingContext)
        {
            if (!IsPreconditionValid())
            {
                return;
            }

            int TrendNum = _trendLines.TrendLineCount;
            Pen myPen = DrawImageTool.GeneraterMPen(App.DisplaySetting.CurveStyleItems[4]);
            bool hasTwoLine = (_trendLines.HasBearingLayLine && _trendLines.HasPileLine ? true : false);
            SolidColorBrush mySolidColorBrush = new SolidColorBrush(App.DisplaySetting.CurveStyleItems[4].clrValue);

            for (int i = 0; i < TrendNum; i++)
            {
                Point p1 = _owner.ConvertPt(_trendLines[i].StartPt);
                Point p2 = _owner.ConvertPt(_trendLines[i].EndPt);

                drawingContext.DrawEllipse(null, myPen, p1, ErrorPixel, ErrorPixel);
                drawingContext.DrawEllipse(null, myPen, p2, ErrorPixel, ErrorPixel);
                if (!hasTwoLine)
                {
                    if (eTrendLineType.PILEBODY == _trendLines[i].LineType)
                    {
                        Point basep;
                        ExtandUp(p1, p2, out basep);
                        drawingContext.DrawLine(myPen, basep, p2);
                    }
                    else if (eTrendLineType.BEARINGLAYER == _trendLines[i].LineType)
                    {
                        Point ExtandP;
                        ExtandDown(p1, p2, out ExtandP);
                        drawingContext.DrawLine(myPen, p1, ExtandP);
                    }
                    else
                    {
                        drawingContext.DrawLine(myPen, p1, p2);
                    }
                }
                else
                {
                    drawingContext.DrawLine(myPen, p1, p2);
                }
            }
        }

        /// <summary>
        /// Highlights the collection's current selection with a dashed 2-pixel line, white during
        /// an endpoint drag and OrangeRed otherwise, and resyncs _selTrendLine as it does so. It
        /// relies on the caller having checked that _trendLines is not null.
        /// </summary>
        public void DrawSelectTrendLine(DrawingContext drawingContext)
        {
            if (!App.DisplaySetting.IsSelectedTrendLine)
            {
                return;
            }

            _selTrendLine = _trendLines.SelectedLine;
            if (_selTrendLine != null && App.ParallelSeismicFile != null)
            {
                Point p1 = _owner.ConvertPt(_selTrendLine.StartPt);
                Point p2 = _owner.ConvertPt(_selTrendLine.EndPt);
                System.Windows.Media.Pen myPen = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(_isModifingTrendLinePoint ? System.Windows.Media.Colors.White : System.Windows.Media.Colors.OrangeRed), 2);
                myPen.DashStyle = new System.Windows.Media.DashStyle(new List<double>() { 5, 3 }, 2);
                drawingContext.DrawLine(myPen, p1, p2);
                myPen = null;
            }
        }

        private FormattedText GetFormattedText(string text, System.Windows.Media.SolidColorBrush brush, System.Windows.FlowDirection flowd = FlowDirection.LeftToRight)
        {
            return ShareElement.GetFormattedText(text, 14, "Microsoft YaHei", flowd, 0, brush);
        }

        /// <summary>
        /// 用于选中趋势线的端点.
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="_Tline"></param>
        /// <returns></returns>
        public bool PtInTrendLineEndPoint(Point pt, TrendLineData _Tline)
        {
            if (!IsPreconditionValid() || _owner.IsTrigger)
            {
                return false;
            }

            if (_Tline == null)
            {
                return false;
            }

            _isFixedStartPt = PtInTrendPointRect(pt, _Tline.StartPt);
            if (_isFixedStartPt || PtInTrendPointRect(pt, _Tline.EndPt))
            {
                _isFixedStartPt = !_isFixedStartPt;
                Point p1 = _owner.ConvertPt(_Tline.EndPt);
                Point p2 = _owner.ConvertPt(_Tline.StartPt);
                _trendStartPt = _isFixedStartPt ? p2 : p1;
                _trendEndPt = _isFixedStartPt ? p1 : p2;
                _isModifingTrendLinePoint = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Begins a drag at pt, but only while App.DisplaySetting.TendencyState is on. It then
        /// tries to select a line under pt.
        /// </summary>
        public void LeftButtonDown(Point pt)
        {
            if (!IsPreconditionValid() || !App.DisplaySetting.TendencyState)
            {
                return;
            }

            _trendStartPt = pt;
            _trendEndPt = pt;
            _isAddingNewTrendLine = true;

            if (0 > _trendLines.TrendLineCount)
            {
                return;
            }

            // SelectTrendLine may change the collection's selected line here even though the drag
            // begun above continues.
            _selTrendLine = SelectTrendLine(pt);
            if (_selTrendLine == null)
            {
                return;
            }

            App.DisplaySetting.IsSelectedTrendLine = true;
            //移动允许的范围
            if (!PtInTrendLineEndPoint(pt, _selTrendLine) && eTrendLineType.BEARINGLAYER == _selTrendLine.LineType)
            {
                _isAddingNewTrendLine = false;
            }
            _owner.InvalidateVisual();
        }

        public void LeftButtonUp(Point pt)
        {
            if (!IsPreconditionValid() || !App.IsFileOpen)
            {
                return;
            }

            // The line is committed only if the drag covered more than 10 pixels; shorter drags
            // count as clicks and are discarded. The point is converted to main-window
            // coordinates, because DoTrendLineOK passes it on for message box placement and type
            // detection.
            if (IsDragingTrendLine() && AlgorthmGeometry.Distance(_trendStartPt, _trendEndPt) > 10)
            {   
                Point mousePos = _owner.TransformToAncestor(Application.Current.MainWindow).Transform(pt);
                DoTrendLineOK(mousePos);
            }
            else
            {
                FinishTrendDraw();
            }
        }

        /// <summary>
        /// A right-click on a line selects and highlights it, then asks for confirmation before
        /// deleting. Cancelling clears the selection again.
        /// </summary>
        public void RightButtonDown(Point pt)
        {
            if (!IsPreconditionValid() || !App.DisplaySetting.TendencyState)
            {
                return;
            }

            Point mousePos = _owner.TransformToAncestor(Application.Current.MainWindow).Transform(pt);
            if (_trendLines != null && _trendLines.TrendLineCount > 0)
            {
                TrendLineData Tl = SelectTrendLine(pt);
                if (Tl != null)
                {
                    _selTrendLine = Tl;
                    App.DisplaySetting.IsSelectedTrendLine = true;
                    _owner.InvalidateVisual();

                    if (myMessageBox.Show(mousePos, CLanguageHelper.FromResourceDictionary("MessageBox.FitTrendLines.DoSureToDelete"), CLanguageHelper.FromResourceDictionary("MessageBox.Prompt"), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        DoDeleteTrendLine();
                    }
                    else
                    {
                        App.DisplaySetting.IsSelectedTrendLine = false;
                        _selTrendLine = null;
                    }
                }
            }           
        }

        public bool IsDragingTrendLine()
        {
            return _isAddingNewTrendLine;
        }

        public bool IsSelectingTrendLine()
        {
            return _selTrendLine != null ? true : false;
        }

        /// <summary>
        /// Ends any drag or endpoint edit. It does not touch the selection or
        /// _isDoingSureTrendLine.
        /// </summary>
        public void FinishTrendDraw()
        {
            _isAddingNewTrendLine = false;
            _isModifingTrendLinePoint = false;
            _isFixedStartPt = false;
            _trendStartPt.X = 0;
            _trendStartPt.Y = 0;
            _trendEndPt.X = 0;
            _trendEndPt.Y = 0;
        }

        public event CheckTrendLineValidHandler CheckTrendLineValid
        {
            add
            {
                _checkTrendLineValidEvent += new CheckTrendLineValidHandler(value);
            }
            remove
            {
                _checkTrendLineValidEvent -= new CheckTrendLineValidHandler(value);
            }
        }

        /// <summary>
        /// Does nothing when the two drag points coincide. Otherwise it brackets the insert with
        /// _isDoingSureTrendLine and always clears the drag state afterwards, whether or not the
        /// insert succeeded.
        /// </summary>
        private void DoTrendLineOK(Point pt)
        {
            if (!IsPreconditionValid())
            {
                return;
            }

            if (_trendStartPt == _trendEndPt)
            {
                return;
            }

            _isDoingSureTrendLine = true;
            InsertTrendLine(pt);
            FinishTrendDraw();
            _isDoingSureTrendLine = false;
        }

        /// <summary>
        /// Validates, stores and, where needed, auto-extends the dragged line. It returns false
        /// when the type is unknown, when the validity handler vetoes the line, or when PushBack
        /// rejects it.
        /// </summary>
        private bool InsertTrendLine(Point pt)
        {
            eTrendLineType newLineType = eTrendLineType.UNKNOW;
            if (!PrepareCheckTrendLineValid(pt, out newLineType))
            {
                return false;
            }


           //如果趋势线中存在打桩入岩，自动延长趋势线使得贯穿全桩身长度与全承力层厚度
           bool HasPileLine = _trendLines.HasPileLine;
           bool HasBearingLayLine = _trendLines.HasBearingLayLine;
            if (!_trendLines.PushBack(_owner.StaffNumber, _owner.ConvertTrendPtF(_trendStartPt), _owner.ConvertTrendPtF(_trendEndPt), newLineType))
            {
                return false;
            }
            if (!HasPileLine || !HasBearingLayLine)
            {
                if (_trendLines.HasPileLine && _trendLines.HasBearingLayLine)
                {
                    Point basep;
                    if (null != _trendLines.PileBodyLine)
                    {
                        // The pile body's start is moved up to the ExtandUp point and the bearing
                        // layer's end down to the ExtandDown point. Both are stored back in trend
                        // coordinates, so later draws no longer need extensions.
                        ExtandUp(_owner.ConvertPt(_trendLines.PileBodyLine.StartPt), _owner.ConvertPt(_trendLines.PileBodyLine.EndPt), out basep);
                        _trendLines.PileBodyLine.SetStartPoint(_owner.ConvertTrendPtF(basep));
                    }
                    if (null != _trendLines.BearinglayerLine)
                    {
                        Point ExtandP;
                        ExtandDown(_owner.ConvertPt(_trendLines.BearinglayerLine.StartPt), _owner.ConvertPt(_trendLines.BearinglayerLine.EndPt), out ExtandP);
                        _trendLines.BearinglayerLine.SetEndPoint(_owner.ConvertTrendPtF(ExtandP));
                    }
                }
            }

            // Listeners are notified after the extension, so they see the final geometry. The
            // local selection is then resynced to whatever the collection selected.
            _owner.OnTrendLineChanged();

            _selTrendLine = _trendLines.SelectedLine;
            if (_selTrendLine != null)
            {
                App.DisplaySetting.IsSelectedTrendLine = true;
            }

            return true;
        }

        /// <summary>
        /// Delete takes no argument and acts on the collection's state; the caller has just made
        /// the target selected through SelectTrendLine.
        /// </summary>
        private void DoDeleteTrendLine()
        {
            if (!IsPreconditionValid())
            {
                return;
            }

            FinishTrendDraw();
            if (_trendLines != null && _selTrendLine != null)
            {
                _trendLines.Delete();
                _owner.OnTrendLineChanged();
                App.DisplaySetting.IsSelectedTrendLine = false;
                _selTrendLine = null;
            }
        }

        //向上延长线，给X坐标赋初值，绘制桩身常规线用
        private void ExtandUp(Point p1, Point p2, out Point pt)
        {
            pt = new System.Windows.Point(0, 0);
            double k = 1.0;
            double b = 0;
            AlgorthmGeometry.CalculateLineFormat(p1, p2, out k, out b);
            if (MyMath.Equal(k, 0))  //直线趋势
            {
                return;
            }
            if (MyMath.Equal(p1.X, p2.X))//横线趋势
            {
                pt.X = p1.X;
            }
            else
            {
                if (b < 0)
                {
                    pt.X = -1 * b / k;
                }
                else
                {
                    pt.Y = b;
                }
                return;
            }
        }

        /// <summary>
        /// Finds where the line leaves the view at the right or bottom edge. It starts from the
        /// bottom-right corner, which is also the result when k is 0, and returns (p1.X, height)
        /// when both X values are equal.
        /// </summary>
        private void ExtandDown(Point p1, Point p2, out Point pt)
        {
            pt = new System.Windows.Point(0, 0);
            if (!IsPreconditionValid())
            {
                return;
            }
            pt = new Point(_owner.ActualWidth, _owner.ActualHeight);
            double k = 1.0;
            double b = 0;
            if (MyMath.Equal(p1.X, p2.X))  //横线趋势
            {
                pt.X = p1.X;
                return;
            }
            AlgorthmGeometry.CalculateLineFormat(p1, p2, out k, out b);
            if (MyMath.Equal(k, 0))  //直线趋势
            {
                return;
            }
            // J is the line's Y at the right edge. If that lies below the view, the line hits the
            // bottom first. For example, width 200, height 100, k = 2 and b = −30 give J = 370, so
            // the result is ((100+30)/2, 100) = (65, 100).
            double J = k * _owner.ActualWidth + b;

            if (J > _owner.ActualHeight)
            {
                pt.X = (_owner.ActualHeight - b) / k;
                pt.Y = _owner.ActualHeight;
            }
            else
            {
                pt.X = _owner.ActualWidth;
                pt.Y = J;
            }
        }

        /// <summary>
        /// Draws the rubber-band line. The fixed end gets an OrangeRed circle and the moving end a
        /// yellow one, with a yellow line between them, a red slope label and blue dashed
        /// extensions to both view edges. If both points coincide it draws only a circle.
        /// </summary>
        private void DrawFlexibleLine(DrawingContext drawingContext, Point ps, Point pe, bool isFixedS)
        {
            Pen MyPen1 = new Pen(new SolidColorBrush(Colors.OrangeRed), 2);
            if (ps == pe)
            {
                drawingContext.DrawEllipse(null, MyPen1, _trendStartPt, ErrorPixel, ErrorPixel);
            }
            else
            {
                Pen MyPenL = new Pen(new SolidColorBrush(Colors.Yellow), 2);
                Pen MyPen = new Pen(new SolidColorBrush(Colors.DodgerBlue), 1);
                MyPen.DashStyle = System.Windows.Media.DashStyles.Dash;
                MyPenL.Freeze();
                drawingContext.DrawEllipse(null, isFixedS ? MyPen1 : MyPenL, ps, ErrorPixel, ErrorPixel);
                drawingContext.DrawEllipse(null, !isFixedS ? MyPen1 : MyPenL, pe, ErrorPixel, ErrorPixel);
                drawingContext.DrawLine(MyPenL, ps, pe);

                TrendPointF startPt = _owner.ConvertTrendPtF(ps);
                TrendPointF endPt = _owner.ConvertTrendPtF(pe);
                double Speed = 0.0;
                if (startPt.x == endPt.x)
                {
                    Speed = 0.0;
                }
                else
                {
                    // The slope is computed in trend coordinates and scaled by 10^6, so Δy 3 over
                    // Δx 2000 shows "1500.00". Equal X values show 0 rather than dividing by zero.
                    Speed = 1e6 * (endPt.y - startPt.y) / (endPt.x - startPt.x);
                }
                SolidColorBrush myColorBrush = new SolidColorBrush(Colors.Red);
                FormattedText myText = GetFormattedText(Speed.ToString("f2"), myColorBrush);
                // The label sits 8 pixels right of and 8 pixels above the moving end.
                Point textPoint = new Point(pe.X + 8, pe.Y - 8);
                drawingContext.DrawText(myText, textPoint);


                Point p2;
                ExtandUp(ps, pe, out p2);
                Point p1;

                ExtandDown(ps, pe, out p1);
                drawingContext.DrawLine(MyPen, p2, ps);
                drawingContext.DrawLine(MyPen, pe, p1);

                MyPenL = null;
                MyPen = null;
            }
            MyPen1 = null;
        }

        /// <summary>
        /// Sets the line's type and reports whether it may be stored. For an endpoint edit, the
        /// collection checks the reshaped selected line; for a new line, it classifies the line
        /// from the drop point and both ends. An UNKNOW type is rejected silently, while a veto
        /// from the handler shows an insufficient-data message for the pile body or, for any other
        /// type, for the bearing stratum.
        /// </summary>
        private bool PrepareCheckTrendLineValid(Point pt, out eTrendLineType eTrendLine)
        {
            if (_isModifingTrendLinePoint)
            {
                eTrendLine = _trendLines.CheckSelectLineModifyPointValid(_owner.ConvertTrendPtF(_trendStartPt), _owner.ConvertTrendPtF(_trendEndPt), _isFixedStartPt);
            }
            else
            {
                eTrendLine = _trendLines.GetTrendLineType(pt, _owner.ConvertTrendPtF(_trendStartPt), _owner.ConvertTrendPtF(_trendEndPt));
            }

            if (eTrendLineType.UNKNOW == eTrendLine)
            {
                return false;
            }

            if (_checkTrendLineValidEvent == null || _checkTrendLineValidEvent(eTrendLine))
            {
                return true;
            }
            else
            {
                string sInfo = (eTrendLineType.PILEBODY == eTrendLine) ? CLanguageHelper.FromResourceDictionary("MessageBox.FitTrendLines.PileBodyDataInsufficient") : CLanguageHelper.FromResourceDictionary("MessageBox.FitTrendLines.BearingStratumDataInsufficient");
                myMessageBox.Show(pt, sInfo, CLanguageHelper.FromResourceDictionary("MessageBox.Prompt"), MessageBoxButton.OK);
                return false;
            }
        }

        /// <summary>
        /// Hides the selection highlight and repaints.
        /// </summary>
        private void DoPrepareModifyTrend()
        {
            if (!IsPreconditionValid())
            {
                return;
            }

            App.DisplaySetting.IsSelectedTrendLine = false;
            _owner.InvalidateVisual();
        }

        /// <summary>
        /// Hit-tests pt against a 10×10 box centered on the endpoint's screen position;
        /// Rect.Contains also counts points on the edge.
        /// </summary>
        private bool PtInTrendPointRect(Point pt, TrendPointF ptLine)
        {
            Point p1 = _owner.ConvertPt(ptLine);

            Rect myRect = new Rect(p1.X - 5, p1.Y - 5, 10, 10);
            if (myRect.Contains(pt))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }


}
