/*
 * Draws a ruler scale as a WPF element, with major ticks, minor ticks, numeric labels, a name and
 * a unit, laid out either across the element or down it. Every dependency property registered here
 * carries SampleMetadata flagged SampleOption, so OnPropertyChanged folds changes into one
 * dispatcher-posted RefreshAlex that invalidates the visual. OnRender first calls Initalzed, which
 * caches the size and has CalcCellParameters reset the tick counts. It then draws the baseline and
 * picks one drawing routine from the orientation, BiDirectional and whether GradutaionValues is
 * set. Those routines overwrite shared fields such as _bigcellcount, _smallcellcount and
 * _pixelRadioY, so they rely on that reset having run earlier in the same render.
 */
using System;
using System.CodeDom;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using SOLVEZA.Control;
using MyMath = SOLVEZA.Control.Utility.MyMath;

namespace SOLVEZA
{
    //绘制标尺有左右两个属性分别是GraduationBeg和GraduationEnd

    public class AlexStaff : FrameworkElement
    {
        /// <summary>
        /// Every property below is registered in the static constructor; the CLR wrappers further
        /// down only forward to GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty GraduationBegProperty;
        public static readonly DependencyProperty GraduationEndProperty;
        public static readonly DependencyProperty GraduationStepProperty;
        public static readonly DependencyProperty GraduationUnitProperty;
        public static readonly DependencyProperty SmallCellFmtProperty;
        public static readonly DependencyProperty IsReDrawProperty;
        public static readonly DependencyProperty StaffLoactionProperty;
        public static readonly DependencyProperty StaffOrientationProperty;
        public static readonly DependencyProperty RulerValueOrientationProperty;
        public static readonly DependencyProperty StaffNameProperty;
        public static readonly DependencyProperty StaffUnitProperty;
        public static readonly DependencyProperty BiDirectionalProperty;
        public static readonly DependencyProperty RulerLabelModeProperty;
        public static readonly DependencyProperty GradutaionValuesProperty;
        public static readonly DependencyProperty GraduationCountProperty;
        public static readonly DependencyProperty ShiftLayersCountProperty;
        public static readonly DependencyProperty ShiftLayersArrProperty;

        /// <summary>
        /// Length in pixels of a major tick; also part of the gap between the tick column and the
        /// label column.
        /// </summary>
        private double _pixelbigcell = 5;
        /// <summary>
        /// Length in pixels of a minor tick drawn by DrawSmallRuler.
        /// </summary>
        private double _pixelsmallcell = 3;
        /// <summary>
        /// Number of major ticks the current drawing routine loops over; CalcCellParameters resets
        /// it each render, and the routines then rescale or replace it for their own layout.
        /// </summary>
        private int _bigcellcount = 10;
        /// <summary>
        /// Minor ticks per major cell; DrawPartRulerV1 overwrites it per span, which is why
        /// DrawRulerV saves and restores it.
        /// </summary>
        private int _smallcellcount = 5;
        /// <summary>
        /// Cached size used by all drawing math; Initalzed refreshes both values from ActualWidth
        /// and ActualHeight at the start of each render.
        /// </summary>
        private double _actualwidth = 30;
        private double _actualheight = 300;

        /// <summary>
        /// Graduation steps per major tick; CalcCellParameters sets it to 1 for vertical rulers, so
        /// one tick is worth exactly one step there.
        /// </summary>
        private int _stepCountPerBigCell = 5;
        /// <summary>
        /// Pixels per graduation unit on a vertical ruler, set by DrawRulerV or DrawRulerV2 before
        /// any span is drawn; e.g. 300 px over 0 to 10 gives 30.
        /// </summary>
        private double _pixelRadioY = 1.0;// 每米占的像素数

        /// <summary>
        /// Centimetres per inch.
        /// </summary>
        public const double _inchCm = 2.54;

        /// <summary>
        /// Registers every dependency property with SampleMetadata flagged SampleOption, the flag
        /// OnPropertyChanged checks before it schedules a redraw.
        /// </summary>
        static AlexStaff()
        {
            // With the defaults of 0 to 10 and a 0.02 step, a vertical ruler gets (10 - 0 + 0.02)
            // / 0.02 + 0.5 = 501.5, truncated to 501 major ticks.
            GraduationBegProperty = DependencyProperty.Register("GraduationBeg", typeof(float), typeof(AlexStaff), new SampleMetadata(0.0f, SampleMetadataOptions.SampleOption));//标尺开始大小
            GraduationEndProperty = DependencyProperty.Register("GraduationEnd", typeof(float), typeof(AlexStaff), new SampleMetadata(10.0f, SampleMetadataOptions.SampleOption));//标尺结束大小
            GraduationStepProperty = DependencyProperty.Register("GraduationStep", typeof(float), typeof(AlexStaff), new SampleMetadata(0.02f, SampleMetadataOptions.SampleOption));//最小步长
            GraduationUnitProperty = DependencyProperty.Register("GraduationUnit", typeof(string), typeof(AlexStaff), new SampleMetadata(null, SampleMetadataOptions.SampleOption));//单位
            SmallCellFmtProperty = DependencyProperty.Register("SmallCellFmt", typeof(SmallCellFormat), typeof(AlexStaff), new SampleMetadata(SmallCellFormat.format1, SampleMetadataOptions.SampleOption));

            // IsReDraw works as a trigger: setting it true queues a refresh, and RefreshAlex sets
            // it back to false.
            IsReDrawProperty = DependencyProperty.Register("IsReDraw", typeof(bool), typeof(AlexStaff), new SampleMetadata(false, SampleMetadataOptions.SampleOption));

            //新增
            StaffLoactionProperty = DependencyProperty.Register("StaffLoaction", typeof(StaffLoaction), typeof(AlexStaff), new SampleMetadata(SOLVEZA.StaffLoaction.left, SampleMetadataOptions.SampleOption));//标尺位置 top | bottom
            StaffOrientationProperty = DependencyProperty.Register("StaffOrientation", typeof(StaffOrientation), typeof(AlexStaff), new SampleMetadata(SOLVEZA.StaffOrientation.Vertocal, SampleMetadataOptions.SampleOption));//标尺方向 vertocal | horizontal
            RulerValueOrientationProperty = DependencyProperty.Register("RulerValueOrientation", typeof(RulerValueOrientation), typeof(AlexStaff), new SampleMetadata(SOLVEZA.RulerValueOrientation.Asc, SampleMetadataOptions.SampleOption));//数值刻度方向 Asc|Des
            StaffNameProperty = DependencyProperty.Register("StaffName", typeof(string), typeof(AlexStaff), new SampleMetadata(null, SampleMetadataOptions.SampleOption));//标尺名称
            StaffUnitProperty = DependencyProperty.Register("StaffUnit", typeof(string), typeof(AlexStaff), new SampleMetadata(null, SampleMetadataOptions.SampleOption));//单位
            BiDirectionalProperty = DependencyProperty.Register("BiDirectional", typeof(bool), typeof(AlexStaff), new SampleMetadata(false, SampleMetadataOptions.SampleOption));//是否双向
            RulerLabelModeProperty = DependencyProperty.Register("RulerLabelMode", typeof(RulerLabelMode), typeof(AlexStaff), new SampleMetadata(SOLVEZA.RulerLabelMode.NormalLabel, SampleMetadataOptions.SampleOption));//标尺刻度类型 NormalLabel  MultipleLabel  PSTLabel

            // When this array is non-null, a vertical ruler takes its labels from it (DrawRulerV2)
            // instead of computing them; GraduationCount bounds how many entries are read.
            GradutaionValuesProperty = DependencyProperty.Register("GradutaionValues", typeof(float[]), typeof(AlexStaff), new SampleMetadata(null, SampleMetadataOptions.SampleOption));//非等份的刻度值数组
            GraduationCountProperty = DependencyProperty.Register("GraduationCount", typeof(int), typeof(AlexStaff), new SampleMetadata(0, SampleMetadataOptions.SampleOption));//非等份的刻度值数组大小
            ShiftLayersCountProperty = DependencyProperty.Register("ShiftLayersCount", typeof(int), typeof(AlexStaff), new SampleMetadata(0, SampleMetadataOptions.SampleOption));//台阶符数量
            // Each CShiftLayer gives a span from fStartDepth to fEndDepth with its own tick
            // spacing fShift; ShiftLayersCount says how many leading entries are used, and the
            // code indexes the array up to that count without checking its length.
            ShiftLayersArrProperty = DependencyProperty.Register("ShiftLayersArr", typeof(CShiftLayer[]), typeof(AlexStaff), new SampleMetadata(null, SampleMetadataOptions.SampleOption));//台阶符数组


            // Points the default style key at this type, so a theme style keyed on AlexStaff
            // applies to it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AlexStaff), new FrameworkPropertyMetadata(typeof(AlexStaff)));
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        #region 非等份设置属性

        public float GraduationBeg//开始刻度
        {
            get { return (float)GetValue(GraduationBegProperty); }
            // Only this setter also invalidates the visual directly; bindings and XAML call
            // SetValue and skip the wrapper, so their redraw comes from OnPropertyChanged.
            set { SetValue(GraduationBegProperty, value); InvalidateVisual(); }
        }

        public float GraduationEnd//结束刻度
        {
            get { return (float)GetValue(GraduationEndProperty); }
            set { SetValue(GraduationEndProperty, value); }
        }

        /// <summary>
        /// A step of 0 makes CalcCellParameters return early and keep the previous counts, and
        /// makes DrawPartRulerV1 leave the minor-tick count unchanged.
        /// </summary>
        public float GraduationStep//单位刻度（最小步长 0.01）
        {
            get { return (float)GetValue(GraduationStepProperty); }
            set { SetValue(GraduationStepProperty, value); }
        }

        public string GraduationUnit//单位 米 度 等
        {
            get { return (string)(GetValue(GraduationUnitProperty)); }
            set { SetValue(GraduationUnitProperty, value); }
        }

        public SmallCellFormat SmallCellFmt//刻度读数方式
        {
            get { return (SmallCellFormat)GetValue(SmallCellFmtProperty); }
            set { SetValue(SmallCellFmtProperty, value); }
        }

        public bool IsReDraw//是否重画线
        {
            get { return (bool)(GetValue(IsReDrawProperty)); }
            set { SetValue(IsReDrawProperty, value); }
        }

        //新增
        public StaffLoaction StaffLoaction//刻度数字显示位置
        {
            get { return (StaffLoaction)GetValue(StaffLoactionProperty); }
            set { SetValue(StaffLoactionProperty, value); }
        }

        public StaffOrientation StaffOrientation//标尺方向
        {
            get { return (StaffOrientation)GetValue(StaffOrientationProperty); }
            set { SetValue(StaffOrientationProperty, value); }
        }

        public RulerValueOrientation RulerValueOrientation//数值方向 Asc |Des
        {
            get { return (RulerValueOrientation)GetValue(RulerValueOrientationProperty); }
            set { SetValue(RulerValueOrientationProperty, value); }
        }

        public string StaffName//标尺名称
        {
            get { return (string)(GetValue(StaffNameProperty)); }
            set { SetValue(StaffNameProperty, value); }
        }

        public string StaffUnit//单位 米 度 等
        {
            get { return (string)(GetValue(StaffUnitProperty)); }
            set { SetValue(StaffUnitProperty, value); }
        }

        public bool BiDirectional//是否双向
        {
            get { return (bool)GetValue(BiDirectionalProperty); }
            set { SetValue(BiDirectionalProperty, value); }
        }

        public RulerLabelMode RulerLabelMode//刻度类型 NormalLabel  MultipleLabel  PSTLabel
        {
            get { return (RulerLabelMode)GetValue(RulerLabelModeProperty); }
            set { SetValue(RulerLabelModeProperty, value); }
        }

        #endregion

        #region 等份设置属性

        public float[] GradutaionValues//非等份的刻度值数组
        {
            get { return (float[])GetValue(GradutaionValuesProperty); }
            set { SetValue(GradutaionValuesProperty, value); }
        }

        public int GraduationCount//非等份的刻度值数组数量
        {
            get { return (int)GetValue(GraduationCountProperty); }
            set { SetValue(GraduationCountProperty, value); }
        }

        public int ShiftLayersCount//台阶符数量
        {
            get { return (int)GetValue(ShiftLayersCountProperty); }
            set { SetValue(ShiftLayersCountProperty, value); }
        }

        public CShiftLayer[] ShiftLayersArr//台阶符数组
        {
            get { return (CShiftLayer[])GetValue(ShiftLayersArrProperty); }
            set { SetValue(ShiftLayersArrProperty, value); }
        }

        #endregion

        /// <summary>
        /// Fills the element white, draws the baseline on the side chosen by StaffLoaction, then
        /// hands ticks and labels to one routine. Any exception is only written to the console, and
        /// whatever was drawn before the throw stays in the frame.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            try
            {
                // One frozen half-pixel black pen is shared by every routine in this render;
                // freezing makes it unmodifiable and cheaper to reuse.
                Pen pen = new Pen(new SolidColorBrush(Colors.Black), 0.5);
                pen.Freeze();
                base.OnRender(drawingContext);

                // Must run before the size check and the drawing routines, because it caches the
                // size and resets _bigcellcount and _smallcellcount, which the previous render may
                // have changed.
                Initalzed();

                if (ActualWidth < 3 || ActualHeight < 1)
                {
                    return;
                }

                drawingContext.DrawRectangle(new SolidColorBrush(Colors.White), null, new Rect(0, 0, ActualWidth, ActualHeight));

                Point staffstartpoint = new Point();
                Point staffendpoint = new Point();
                // Vertical: the baseline runs top to bottom at the right edge for a left ruler, or
                // at x = 1 otherwise. Horizontal: it runs across the bottom edge for a top ruler,
                // or along y = 0 otherwise.
                if (this.StaffOrientation == StaffOrientation.Vertocal)
                {
                    staffstartpoint.Y = 0;
                    staffendpoint.Y = _actualheight;
                    if (this.StaffLoaction == StaffLoaction.left)
                    {
                        staffstartpoint.X = staffendpoint.X = _actualwidth;
                    }
                    else
                    {
                        staffstartpoint.X = staffendpoint.X = 1;
                    }
                }
                else
                {
                    staffstartpoint.X = 0;
                    staffendpoint.X = _actualwidth ;
                    if (this.StaffLoaction == StaffLoaction.top)
                    {
                        staffstartpoint.Y = staffendpoint.Y = _actualheight;
                    }
                    else
                    {
                        staffstartpoint.Y = staffendpoint.Y = 0;
                    }
                }
                
                drawingContext.DrawLine(pen, staffstartpoint, staffendpoint);

                // Horizontal rulers choose between the mirrored bi-directional layout and the
                // one-way layout. Vertical rulers use computed values unless a GradutaionValues
                // array is supplied.
                if (this.StaffOrientation == StaffOrientation.Horizontal)
                {
                    if (this.BiDirectional)
                    {
                        DrawBiDirectional(drawingContext, pen);
                    }
                    else
                    {
                        DrawRulerH(drawingContext, pen);
                    }
                }
                else
                {
                    if (this.GradutaionValues == null)
                    {
                        DrawRulerV(drawingContext, pen);
                    }
                    else
                    {
                        DrawRulerV2(drawingContext, pen);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Turns property changes into at most one pending RefreshAlex on the dispatcher, so
        /// setting several properties in a row redraws once, after the current work finishes.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.NewValue == e.OldValue)
            {
                return;
            }

            if (e.Property.Name == "ActualWidth" || e.Property.Name == "ActualHeight")
            {
                // Size changes always post a refresh and bypass the _sampleStatusDirty coalescing
                // used below.
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshAlex), new object[0]);
                return;
            }
            else if (e.Property.Name == "IsReDraw" && IsReDraw == false)
            {
                // RefreshAlex sets IsReDraw back to false after clearing the pending flag. Without
                // this return, that reset would queue another refresh, and every refresh would
                // queue the next.
                return;
            }

            // Only properties whose metadata for this type is SampleMetadata with SampleOption set
            // schedule a redraw; all others fall through.
            SampleMetadata pMetadata = e.Property.GetMetadata(typeof(AlexStaff)) as SampleMetadata;
            if (pMetadata != null && pMetadata.Options.HasFlag(SampleMetadataOptions.SampleOption))
            {
                // The flag stays true until RefreshAlex runs, so further changes before then are
                // absorbed by the call already queued.
                if (_sampleStatusDirty == false)
                {
                    _sampleStatusDirty = true;
                    this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshAlex), new object[0]);
                }
            }
        }
        /// <summary>
        /// True while a RefreshAlex call is waiting on the dispatcher.
        /// </summary>
        private bool _sampleStatusDirty;
        /// <summary>
        /// Clears the pending flag, invalidates the visual so OnRender runs again, and then resets
        /// the IsReDraw trigger. The flag must be cleared first, because the reset re-enters
        /// OnPropertyChanged.
        /// </summary>
        private void RefreshAlex()
        {
            _sampleStatusDirty = false;
            this.InvalidateVisual();
            this.IsReDraw = false;
        }


        /// <summary>
        /// Copies the rendered size into the cached fields. A vertical ruler with zero width, or a
        /// horizontal one with zero height, gets a 30-pixel thickness both in the cache and as its
        /// layout Width or Height.
        /// </summary>
        private void Initalzed()//初始化
        {
            _actualwidth = ActualWidth;
            _actualheight = ActualHeight;

            if (this.StaffOrientation == StaffOrientation.Vertocal)
            {
                if (ActualWidth == 0)//当前宽度为0时，自动设定一个宽度
                {
                    _actualwidth = 30;
                    this.Width = 30;
                }
            }
            else
            {
                if (ActualHeight==0)//当前宽度为0时，自动设定一个高度
                {
                    _actualheight = 30;
                    this.Height = 30;
                }
            }

            CalcCellParameters();
        }

        /// <summary>
        /// Resets the major and minor tick counts from the range and the step; a zero step returns
        /// early and keeps the previous counts. Horizontal rulers get 4 major cells. Vertical
        /// rulers get one major tick per step across the inclusive range, e.g. 0 to 10 at 0.5 gives
        /// (10 + 0.5) / 0.5 + 0.5 = 21.5, truncated to 21.
        /// </summary>
        private void CalcCellParameters()//参数计算
        {

            if (this.GraduationStep == 0)//最小步长为0时不计算
            {
                return;
            }

            double step = this.GraduationStep;

            //计算当前单位刻度所占的像素数
            _bigcellcount = Convert.ToInt32(step + 0.5);
            if (this.StaffOrientation == StaffOrientation.Horizontal)
            {
                // Four cells across the width; DrawBiDirectional depends on exactly this count to
                // put GraduationBeg on the centre tick at index 2.
                _bigcellcount = 5 - 1;
            }
            else
            {
                int total_count = 0;
                total_count = (int)((this.GraduationEnd - this.GraduationBeg + step) / step + 0.5);
                _stepCountPerBigCell = 1;//刻度步长的差值
                _bigcellcount = total_count;//总行数
            }
            // A result of exactly 0 is raised to 1 so later divisions by the count cannot divide
            // by zero.
            if (_bigcellcount == 0)
            {
                _bigcellcount = 1;
            }
            _smallcellcount = 5;
        }

        #region 水平方向标尺绘制

        /// <summary>
        /// Draws a one-way horizontal ruler: _bigcellcount major ticks across the width with minor
        /// ticks between them, the staff name at the first tick, a value on every cc-th tick after
        /// it, and the unit at the right end.
        /// </summary>
        private void DrawRulerH(DrawingContext drawingcontext, Pen pen)
        {
            //绘制标尺
            double bigcellvalue = (this.GraduationEnd - this.GraduationBeg) / (this._bigcellcount);//计算每个小方格代表的值

            double pos_x = 0;//绘制大格子的座标
            double pos_x2 = 0;//绘制文字的座标


            double cellwidth = 0;//单元格的宽度
            double __y1 = 0;//y座标
            double __y2 = 0;//y座标

            pos_x2 = 2;//X偏移量
            __y2 = 2;//y偏移量

            // One cell's value with two decimals is the sample label whose width decides cell
            // subdivision and label spacing.
            string maxBarTitle = bigcellvalue.ToString("0.00");

            FormattedText ft = GetFormattedText(maxBarTitle);
            cellwidth = _actualwidth / this._bigcellcount;//小格子的宽度

            double minwidth = ft.Width;//最小宽度方位
            int rati = 1;
            // If a cell is narrower than the sample label, the cell count is multiplied by the
            // smallest power of two that covers the shortfall, and the value and width per cell
            // are divided by the same factor. Example: 100 px over 4 cells is 25 px; a 30 px label
            // gives log2(1.2) ≈ 0.26, ceiling 1, factor 2, so 8 cells of 12.5 px.
            if (cellwidth < minwidth)
            {
                rati = (int)Math.Ceiling(Math.Log(minwidth / cellwidth, 2));
                rati = (int)Math.Pow(2, rati * 1.0);
                _bigcellcount *= rati;
                bigcellvalue /= rati;
                cellwidth /= rati;
            }

            // Labels go on every cc-th tick, where cc is the number of cells one label (width plus
            // extent) spans, rounded; e.g. 37.5 px of text over 12.5 px cells gives 3.5, truncated
            // to 3. A floor of 1 keeps the modulo below valid.
            int cc = (int)((ft.Width + ft.Extent) / cellwidth + 0.5);
            if (cc == 0)
                cc = 1;

            // Top ruler: ticks rise from the bottom edge and labels sit above them. Otherwise
            // ticks start at y = 0 and labels start one tick length down.
            if (this.StaffLoaction == StaffLoaction.top)
            {
                __y1 = _actualheight - _pixelbigcell;
                __y2 = _actualheight - ft.Height - _pixelbigcell;
            }
            else
            {
                __y1 = 0;
                __y2 = _pixelbigcell;
            }

            for (int i = 0; i < _bigcellcount; i++)//绘制线
            {
                pos_x = i * cellwidth;
                pos_x2 = pos_x;

                drawingcontext.DrawLine(pen, new Point(pos_x, __y1), new Point(pos_x, __y1 + _pixelbigcell));//竖线

                // The ruler is horizontal here, so the cell's left x is passed as the start of its
                // minor ticks.
                DrawSmallRuler(drawingcontext, pen, this.StaffOrientation == StaffOrientation.Vertocal ? __y1 : pos_x, cellwidth, this.GraduationEnd);

                //判断是否是第一个
                if (i == 0)
                {
                    // The first tick carries the staff name instead of a value: 5 px from the left
                    // for Asc, or two name widths in from the right for Des, nudged 0.3 of its
                    // height away from the ticks.
                    if (!string.IsNullOrEmpty(StaffName))
                    {
                        FormattedText __ft = GetFormattedText(StaffName);

                        double __pos_x = this.RulerValueOrientation == RulerValueOrientation.Des ? _actualwidth : 0;
                        __pos_x = this.RulerValueOrientation == RulerValueOrientation.Des ? (int)(__pos_x - __ft.Width * 2) : 5;

                        double __pos_y = __y2;
                        
                        if (this.StaffLoaction == StaffLoaction.top)
                            __pos_y -= __ft.Height * 0.3;
                        else
                            __pos_y += __ft.Height * 0.3;

                        drawingcontext.DrawText(__ft, new Point(__pos_x, __pos_y));
                    }
                }
                else//绘制数值
                {

                    // Ticks between labels get no value, so labels don't overlap.
                    if (i % cc != 0)
                        continue;

                    double i1value = 0;
                    FlowDirection fd = this.RulerValueOrientation == RulerValueOrientation.Des ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                    // Des counts down from the left: tick i shows Beg + (count - i) * cell value,
                    // so for 0 to 10 over 4 cells tick 1 reads 7.5. Asc shows Beg + i * cell
                    // value, 2.5 for the same tick. The x offset is half the sample label width,
                    // to the right for Des and to the left for Asc.
                    if (this.RulerValueOrientation == RulerValueOrientation.Des)
                    {
                        i1value = this.GraduationBeg + (this._bigcellcount - i) * bigcellvalue;
                        pos_x2 += ft.Width / 2.0;//添加偏移量
                    }
                    else if (this.RulerValueOrientation == RulerValueOrientation.Asc)
                    {
                        i1value = this.GraduationBeg + i * bigcellvalue;
                        pos_x2 -= ft.Width / 2.0;
                    }

                    //2023/12/15 修复按照整数绘制时出现截断数值的问题
                    string strFormat;
                    // Horizontal values go through the "0" format, which rounds to whole numbers,
                    // e.g. 7.5 prints as 8.
                    if (this.StaffOrientation == StaffOrientation.Horizontal)
                        strFormat = i1value.ToString("0");
                    else
                        strFormat = i1value.ToString("0.0");

                    FormattedText __ft = GetFormattedText(strFormat, fd);
                    drawingcontext.DrawText(__ft, new Point(pos_x2, __y2));
                }
            }

            // The unit is right-aligned at the far end, half a line lower than the value row for a
            // bottom ruler and two-thirds of a line higher for a top ruler.
            if (!String.IsNullOrEmpty(StaffUnit))
            {
                FormattedText __ft = GetFormattedText(StaffUnit);
                if (StaffLoaction == StaffLoaction.bottom)
                    __y2 += (__ft.Height / 2.0);
                else
                    __y2 -= (__ft.Height * 2.0 / 3);

                pos_x2 = _actualwidth - __ft.Width;
                drawingcontext.DrawText(__ft, new Point(pos_x2, __y2));
            }

            ft = null;
        }

        #endregion

        #region 垂直方向标尺绘制

        /// <summary>
        /// Draws an evenly spaced vertical ruler, either as one span from GraduationBeg to
        /// GraduationEnd or as consecutive shift-layer spans with their own spacing. First it
        /// computes the pixels-per-unit scale that all spans share.
        /// </summary>
        private void DrawRulerV(DrawingContext drawingcontext, Pen pen)
        {
            // PSTLabel mode has its own layout based on _bigcellcount instead of the scale below.
            if(this.RulerLabelMode == RulerLabelMode.PSTLabel)
            {
                DrawRulerPSTV(drawingcontext, pen);
                return;
            }

            if (MyMath.Equal(this.GraduationEnd, this.GraduationStep))
                return;

            // Scale shared by every span: the floored height over the full value range, e.g. 300.7
            // px over 0 to 10 gives 300 / 10 = 30 px per unit.
            _pixelRadioY = (int)Math.Floor(_actualheight) / (this.GraduationEnd - this.GraduationBeg);

            // DrawPartRulerV1 replaces _smallcellcount for each span; the saved value is restored
            // after all spans are drawn.
            int backupvalue = _smallcellcount;

            // Each layer spans from its fStartDepth (GraduationBeg for the first) to its fEndDepth
            // at its fShift spacing. Only the last layer gets bLast, so only it prints the end
            // value and the unit.
            if(this.ShiftLayersCount > 0 && this.ShiftLayersArr != null)
            {
                for (int i = 0; i < this.ShiftLayersCount; i++)
                {
                    DrawPartRulerV1(drawingcontext, pen, i == 0 ? GraduationBeg : this.ShiftLayersArr[i].fStartDepth
                        , this.ShiftLayersArr[i].fEndDepth
                        , this.ShiftLayersArr[i].fShift
                        , (i == (this.ShiftLayersCount - 1)));
                }
            }
            else
            {
                // Without layers, the whole range is one span spaced at GraduationStep.
                DrawPartRulerV1(drawingcontext, pen, GraduationBeg, GraduationEnd, this.GraduationStep, true);

            }



            _smallcellcount = backupvalue;
        }

        /// <summary>
        /// Draws a vertical ruler of _bigcellcount evenly spaced ticks over the height and labels
        /// each with Beg + i times the value per tick. When labels would overlap, the spacing
        /// widens by a power of two. The staff name is drawn rotated at the middle tick, and the
        /// unit after the last label.
        /// </summary>
        private void DrawRulerPSTV(DrawingContext drawingcontext, Pen pen)
        {
            double bigcellvalue = _stepCountPerBigCell * GraduationStep;//计算每个小方格代表的值

            double pos_x = 0;//绘制大格子的座标
            double pos_y = 0;
            float __pos = 0;
            double pos_x2 = 0;//绘制文字的座标
            double pos_y2 = 0;

            // The largest value, one step past the end, formatted with the step's decimal places,
            // is the sample label that sets the label column width and the overlap threshold.
            double maxValue = this.GraduationEnd + this.GraduationStep;
            int decimalNum = ShareElement.GetDecimalNum(this.GraduationStep);
            string strFormat = ShareElement.ToString(maxValue, decimalNum);
            FormattedText lastText = GetFormattedText(strFormat);


            // Pixel spacing per tick from the truncated height, e.g. 300 / 501 ≈ 0.6 px with the
            // default range and step.
            __pos = (int)_actualheight * 1f / this._bigcellcount;

            float __pos_Backup = __pos;

            // Ticks sit against the baseline: at the right edge for a left ruler, at x =
            // _pixelbigcell otherwise. Labels go just right of that for a right ruler, and are
            // right-aligned before the tick column otherwise.
            if (this.StaffLoaction == StaffLoaction.left)
            {
                pos_x = _actualwidth - _pixelbigcell;
            }
            else
            {
                pos_x = _pixelbigcell;
            }

            if(this.StaffLoaction == StaffLoaction.right)
            {
                pos_x2 = _pixelbigcell + 5;
            }
            else
            {
                pos_x2 = _actualwidth - lastText.Width - _pixelbigcell - 5;
            }

            double lastHeight = lastText.Height * 1.5;

            int ratio = 1;

            // Keeps tick spacing at least one and a half label heights. With 0.6 px ticks and 19.5
            // px needed, the ratio is 32.5, log2 ≈ 5.02, ceiling 6, factor 64, so 501 ticks become
            // 501 / 64 = 7 (integer division) ticks about 38 px apart, each worth 64 steps.
            if(this.StaffOrientation == StaffOrientation.Vertocal)
            {
                if(__pos < lastHeight)
                {
                    ratio = (int)Math.Ceiling(Math.Log(lastHeight / __pos, 2));
                    ratio = (int)Math.Pow(2, ratio * 1.0);

                    this._bigcellcount /= ratio;
                    __pos *= ratio;
                    bigcellvalue *= ratio;
                }
            }

            for (int i = 0; i < _bigcellcount; i++)
            {
                pos_y = i * __pos;

                // A label's centre sits half a spacing below its tick; once the spacing is
                // widened, the half spacing from before widening is used, so labels stay close to
                // their own tick.
                if (ratio == 1)
                    pos_y2 = pos_y + __pos / 2;
                else
                    pos_y2 = pos_y + __pos_Backup / 2;

                drawingcontext.DrawLine(pen, new Point(pos_x, pos_y), new Point(pos_x + _pixelbigcell, pos_y));

                //绘制数值
                double i1value = 0;
                FlowDirection fd = FlowDirection.LeftToRight;

                i1value = this.GraduationBeg + i * bigcellvalue;

                if(this.StaffOrientation == StaffOrientation.Horizontal)
                    strFormat = i1value.ToString("0");
                else
                    strFormat = ShareElement.ToString(i1value, decimalNum);

                FormattedText __ft = GetFormattedText(strFormat, fd);

                pos_y2 -= (__ft.Height / 2);
                // Labels whose top would fall above the element are skipped.
                if(pos_y2 > 0)
                {
                    drawingcontext.DrawText(__ft, new Point(pos_x2, pos_y2));
                }

                // The staff name goes at the middle tick's label position, rotated 90 degrees
                // around that point.
                if(i == _bigcellcount / 2)
                {
                    if (!string.IsNullOrEmpty(StaffName))
                    {
                        __ft = GetFormattedText(StaffName);

                        pos_y2 += (__ft.Height / 2.0);

                        RotateTransform rotate = new RotateTransform(90, pos_x2, pos_y2);
                        drawingcontext.PushTransform(rotate);
                        drawingcontext.DrawText(__ft, new Point(pos_x2, pos_y2));
                        drawingcontext.Pop();

                    }
                }
            }

            // The unit goes one line below the last label position from the loop; with no ticks,
            // that position is still 0, so the unit sits one line from the top.
            if (!string.IsNullOrEmpty(this.StaffUnit))
            {
                FormattedText __ft = GetFormattedText(StaffUnit);
                pos_y2 += __ft.Height;
                drawingcontext.DrawText(__ft, new Point(pos_x2, pos_y2));
            }
        }

        /// <summary>
        /// Draws a vertical ruler whose labels come from GradutaionValues: either span by span
        /// across the shift layers, carrying the array index from one span to the next, or as one
        /// span over the whole range.
        /// </summary>
        private void DrawRulerV2(DrawingContext drawingcontext, Pen pen)
        {
            if (this.GradutaionValues == null)
            {
                DrawRulerPSTV(drawingcontext, pen);
                return;
            }

            float startDepth = this.GraduationBeg, endDepth = this.GraduationEnd;
            bool bDraw = false;

            // The scale adds one extra spacing (the last layer's fShift, or GraduationStep without
            // layers) to the range so the final tick fits; e.g. 300 px over 0 to 10 plus 0.5 gives
            // 300 / 10.5 ≈ 28.6 px per unit.
            _pixelRadioY = (int)Math.Floor(_actualheight) / (Math.Abs(endDepth - startDepth + this.getLastShiftDepth()));

            // Needs at least two layers and a non-empty range; a single layer is drawn as one span
            // at GraduationStep, the same as having no layers.
            if (this.ShiftLayersCount > 1 && this.ShiftLayersArr != null && !MyMath.Equal(startDepth, endDepth))
            {
                int itemp = 0;
                for (int i = 0; i < this.ShiftLayersCount; i++)
                {
                    itemp = this.DrawPartRulerV2(drawingcontext, pen, this.ShiftLayersArr[i].fStartDepth, this.ShiftLayersArr[i].fEndDepth, this.ShiftLayersArr[i].fShift, itemp, i == (this.ShiftLayersCount - 1));

                    // -1 means a span found no graduations, so later spans are not drawn.
                    if (itemp == -1)
                        break;
                }

                bDraw = true;
            }

            if (!bDraw)
            {
                // One span from index 0, marked last so the unit is drawn at the bottom.
                DrawPartRulerV2(drawingcontext, pen, this.GraduationBeg, this.GraduationEnd, this.GraduationStep, 0, true, false);

            }
        }

        /// <summary>
        /// Draws the minor ticks inside one major cell, starting after _Y1 (a y on vertical rulers,
        /// an x on horizontal ones). Horizontal cells are split into _smallcellcount parts, e.g. 25
        /// px / 5 gives ticks at +5, +10, +15 and +20. Vertical spacing is a fifth of one
        /// GraduationStep in pixels, e.g. 0.02 * 30 * 0.2 = 0.12 px. Returns true when at least one
        /// tick was drawn, or when _smallcellcount is 0.
        /// </summary>
        private bool DrawSmallRuler(DrawingContext drawingcontext, Pen pen, double _Y1, double cellwidth, float maxValue)
        {
            if (_smallcellcount == 0)
            {
                return true;
            }

            double x = cellwidth / (_smallcellcount);
            if (this.StaffOrientation == StaffOrientation.Vertocal)
            {
                x = (this.GraduationStep * _pixelRadioY) * 0.2f;
            }

            double __x = 0;
            double __y = 0;

            // Minor ticks hug the baseline side: the right edge of a left vertical ruler, the
            // bottom edge of a top horizontal ruler, and the zero edge otherwise.
            if (this.StaffOrientation == StaffOrientation.Vertocal)
            {
                __x = this.StaffLoaction == StaffLoaction.left ? _actualwidth - _pixelsmallcell : 0;
            }
            else
            {
                __y = this.StaffLoaction == StaffLoaction.top ? _actualheight - _pixelsmallcell : 0;
            }

            int __d = 1;

            for (; __d < this._smallcellcount; __d++)
            {

                if (this.StaffOrientation == StaffOrientation.Vertocal)
                {
                    __y = _Y1 + __d * x;

                    // The pixel position divided by the scale gives units measured from the ruler
                    // top, and the loop stops once that passes maxValue. With a zero scale the
                    // value is pinned to maxValue, so this check never stops the loop.
                    float currentValue = MyMath.Equal(_pixelRadioY, 0) ? maxValue : (float)(__y / _pixelRadioY);

                    if (currentValue > maxValue)
                        break;

                    drawingcontext.DrawLine(pen, new Point(__x, __y), new Point(__x + _pixelsmallcell, __y));//横线
                }
                else
                {
                    __x = _Y1 + __d * x;
                    drawingcontext.DrawLine(pen, new Point(__x, __y), new Point(__x, __y + _pixelsmallcell));//竖线
                }
            }
            return __d > 1;
        }

        /// <summary>
        /// Draws a horizontal ruler centred on GraduationBeg, with values rising towards both ends.
        /// With the four cells from CalcCellParameters, the value per cell is (End - Beg) / (4 /
        /// 2). For 0 to 10 that is 5, so ticks 1, 2 and 3 read 5, 0 and 5.
        /// </summary>
        private void DrawBiDirectional(DrawingContext drawingcontext, Pen pen)
        {
            double bigcellvalue = (this.GraduationEnd - this.GraduationBeg) / (this._bigcellcount / 2);//计算每个小方格代表的值

            double pos_x = 0;//绘制大格子的座标
            double pos_x2 = 0;//绘制文字的座标


            double cellwidth = 0;//单元格的宽度
            double pos_y1 = 0;//y座标
            double pos_y2 = 0;//y座标

            pos_x2 = 2;//X偏移量
            pos_y2 = 2;//y偏移量

            // The end value as a whole number is the sample label that places the label row
            // vertically.
            string maxBarTitle = this.GraduationEnd.ToString("0");
            FormattedText ft = GetFormattedText(maxBarTitle);
            cellwidth = _actualwidth / this._bigcellcount;//小格子的宽度

            if (this.StaffLoaction == StaffLoaction.top)
            {
                pos_y1 = _actualheight - _pixelbigcell;
                pos_y2 = _actualheight - ft.Height - _pixelbigcell;
            }
            else
            {
                pos_y1 = 0;
                pos_y2 = _pixelbigcell;
            }

            for (int i = 0; i < this._bigcellcount; i++)//绘制线
            {
                pos_x = i * cellwidth;
                pos_x2 = pos_x;

                drawingcontext.DrawLine(pen, new Point(pos_x, pos_y1), new Point(pos_x, pos_y1 + _pixelbigcell));//竖线
                DrawSmallRuler(drawingcontext, pen, this.StaffOrientation == StaffOrientation.Vertocal ? pos_y1 : pos_x, cellwidth, this.GraduationEnd);

                //第一个不绘制数值
                if (i != 0)
                {

                    double i1value = 0;
                    FlowDirection fd = this.RulerValueOrientation == RulerValueOrientation.Des ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                    // Only indices 1 and 3 get mirrored values, and every other index shows
                    // GraduationBeg, so the layout assumes _bigcellcount is 4.
                    if (i == 1)
                    {
                        i1value = this.GraduationEnd - i * bigcellvalue;
                    }
                    else if (i == 3)
                    {
                        i1value = this.GraduationBeg + (i - this._bigcellcount / 2) * bigcellvalue;
                    }
                    else
                    {
                        i1value = this.GraduationBeg;
                    }

                    //2023/12/15 修复按照整数绘制时出现截断数值的问题
                    string strFormat;
                    if (this.StaffOrientation == StaffOrientation.Horizontal)
                        strFormat = i1value.ToString("0");
                    else
                        strFormat = i1value.ToString("0.0");

                    FormattedText __ft = GetFormattedText(strFormat, fd);
                    // Each label is centred on its tick by moving it left half its own width.
                    pos_x2 -= (__ft.Width / 2.0);

                    drawingcontext.DrawText(__ft, new Point(pos_x2, pos_y2));
                }
            }

            // The unit goes at the left edge, moved vertically the same way as in DrawRulerH.
            if (!String.IsNullOrEmpty(StaffUnit))
            {
                pos_x2 = 2;

                FormattedText __ft = GetFormattedText(StaffUnit);
                if (StaffLoaction == StaffLoaction.bottom)
                    pos_y2 += (__ft.Height / 2.0);
                else
                    pos_y2 -= (__ft.Height * 2.0 / 3);

                drawingcontext.DrawText(__ft, new Point(pos_x2, pos_y2));
            }

            ft = null;
        }

        #endregion

        #region 获取全部刻度值
        /// <summary>
        /// Returns the full value span the ruler represents. Horizontal: GraduationEnd. Vertical:
        /// it first re-runs CalcCellParameters, which resets the shared tick count, then multiplies
        /// ticks by the value per tick; 0 to 10 at 0.02 gives 501 * 1 * 0.02 = 10.02, one step past
        /// the end.
        /// </summary>
        public float GetTotalGraduation()
        {
            if(StaffOrientation == StaffOrientation.Horizontal)
            {
                return GraduationEnd;
            }
            else
            {
                CalcCellParameters();
                return _bigcellcount * this._stepCountPerBigCell * GraduationStep;
            }
        }

        #endregion

        /// <summary>
        /// Draws one span of a value-array ruler from startDepth to endDepth, with ticks fshift
        /// apart, labelled from GradutaionValues starting at startIndex.
        /// DrawImageTool.GetPartGraduationCount gives the tick count and the last index covered.
        /// Zero ticks returns -1; otherwise the next index is returned for the next span. It
        /// overwrites _bigcellcount and uses _pixelRadioY from DrawRulerV2.
        /// </summary>
        public int DrawPartRulerV2(DrawingContext drawingcontext, Pen pen, float startDepth, float endDepth, float fshift, int startIndex, bool bLast = false, bool bCalcCount = true)
        {
            int lastIndex = startIndex;

            int gCount = 0;

            gCount = DrawImageTool.GetPartGraduationCount(GradutaionValues, GraduationCount, startDepth, endDepth, startIndex, bLast, !bCalcCount, out lastIndex);

            if (gCount == 0)
            {
                return -1;
            }



            // Span start in pixels below the ruler top; e.g. a span from 4 on a 0-based ruler at
            // 28.6 px per unit starts near 114 px.
            float __start_pos = (float)((startDepth - GraduationBeg) * _pixelRadioY);
            
            _bigcellcount = gCount;
            float __shift = (float)(fshift * _pixelRadioY);
            float __shift2 = __shift;


            double pos_x = 0;//绘制大格子的座标
            double pos_y = 0;
            double pos_x2 = 0;//绘制文字的座标
            double pos_y2 = 0;

            // The span end, truncated, plus one spacing is the sample label; its decimal places
            // format every label in this span.
            double maxValue = (int)endDepth + fshift;
            int decimalNum = ShareElement.GetDecimalNum(maxValue);
            string strFormat = ShareElement.ToString(maxValue, decimalNum);

            FormattedText lastText = GetFormattedText(strFormat);

            pos_x = this.StaffLoaction == StaffLoaction.left ? _actualwidth - _pixelbigcell : _pixelbigcell;

            double lastHeight = lastText.Height * 1.5;

            int ratio = 1;

            // Labels thin out to every ratio-th tick when ticks are closer than one and a half
            // label heights: 0.5 * 28.6 ≈ 14.3 px against 19.5 px gives log2(1.36) ≈ 0.45, ceiling
            // 1, so every second tick.
            if (this.StaffOrientation == StaffOrientation.Vertocal)
            {
                if (__shift < lastHeight)
                {
                    ratio = (int)Math.Ceiling(Math.Log(lastHeight / __shift, 2));
                    ratio = (int)Math.Pow(2, ratio * 1.0);
                }
            }

            if (this.StaffLoaction == StaffLoaction.right)
            {
                pos_x2 = pos_x + 5;
            }
            else
            {
                pos_x2 = pos_x - 5 - lastText.Width;
            }

            for (int i = 0; i < _bigcellcount; i++)
            {
                pos_y = __start_pos + i * __shift;
                if (ratio == 1)
                    pos_y2 = pos_y + __shift / 2;
                else
                    pos_y2 = pos_y + __shift2 / 2;

                drawingcontext.DrawLine(pen, new Point(pos_x, pos_y), new Point(pos_x + _pixelbigcell, pos_y));

                // A label needs both the thinning step and an array entry; ticks at or past
                // GraduationCount get no label.
                if ((i % ratio == 0) && (i + startIndex < GraduationCount) )
                {
                    //绘制数值
                    double i1value = GradutaionValues[i + startIndex];

                    FlowDirection fd = FlowDirection.LeftToRight;

                    strFormat = ShareElement.ToString(i1value, decimalNum);
                    lastText = GetFormattedText(strFormat, fd);

                    pos_y2 -= (lastText.Height / 2.0);

                    // Only labels that fit entirely within the element's height are drawn.
                    if (pos_y2 > 0 && pos_y2 < (_actualheight - lastText.Height))
                    {
                        drawingcontext.DrawText(lastText, new Point(pos_x2, pos_y2));
                    }
                }
            }

            // The last span puts the unit at the bottom edge, in the label column.
            if (bLast && !string.IsNullOrEmpty(this.StaffUnit))
            {
                FormattedText ft = GetFormattedText(StaffUnit);
                pos_y2 = _actualheight - ft.Height;
                drawingcontext.DrawText(ft, new Point(pos_x2, pos_y2));
            }

            return lastIndex + 1;
        }

        /// <summary>
        /// Draws one evenly spaced vertical span from startDepth to endDepth, with major ticks
        /// fshift apart labelled startDepth + i * fshift and minor ticks between them. The last
        /// span also prints the end value with the unit above it. It sets _bigcellcount and
        /// _smallcellcount for the span and uses _pixelRadioY from DrawRulerV; a zero spacing draws
        /// nothing.
        /// </summary>
        public void DrawPartRulerV1(DrawingContext drawingcontext, Pen pen, float startDepth, float endDepth, float fshift, bool bLast = false)
        {
            if (MyMath.Equal(fshift, 0))
                return;

            //绘制标尺
            double cellheight = (endDepth - startDepth) * _pixelRadioY;//计算每个小方格代表的值

            float __start_pos = (float)((startDepth - GraduationBeg) * _pixelRadioY);
            //小格子的个数
            _bigcellcount = (int)((endDepth - startDepth) / fshift + 0.5);
            //曲线密度
            float __shift = (float)(fshift * _pixelRadioY);

            double pos_x = 0;//绘制大格子的座标
            double pos_y = 0;
            double pos_x2 = 0;//绘制文字的座标
            double pos_y2 = 0;

            double maxValue = (int)endDepth + fshift;
            int decimalNum = ShareElement.GetDecimalNum(fshift);
            string strFormat = ShareElement.ToString(maxValue, decimalNum);

            FormattedText lastText = GetFormattedText(strFormat);

            pos_x = this.StaffLoaction == StaffLoaction.left ? _actualwidth - _pixelbigcell : _pixelbigcell;

            double lastHeight = lastText.Height * 1.5;

            int ratio = 1;
            double __temp = this._stepCountPerBigCell * fshift;

            // Same thinning as the value-array spans: with 0.02 * 30 = 0.6 px ticks and 19.5 px
            // needed, the factor is 64, so labels fall every 64 ticks, 1.28 units apart.
            if (this.StaffOrientation == StaffOrientation.Vertocal)
            {
                if (__shift < lastHeight)
                {
                    ratio = (int)Math.Ceiling(Math.Log(lastHeight / __shift, 2));
                    ratio = (int)Math.Pow(2, ratio * 1.0);
                }
            }

            if (this.StaffLoaction == StaffLoaction.right)
            {
                pos_x2 = _pixelbigcell + 5;
            }
            else
            {
                pos_x2 = _actualwidth - lastText.Width - _pixelbigcell - 5;
            }

            // Minor ticks per major, so that each lies a fifth of GraduationStep apart, matching
            // DrawSmallRuler's vertical spacing: a spacing of 0.02 with step 0.02 gives 0.02 /
            // 0.004 = 5, and a spacing of 0.5 gives 125.
            if (!MyMath.Equal(GraduationStep, 0))
            {
                this._smallcellcount = (int)(fshift / (GraduationStep*0.2f) + 0.5f);
            }

            for (int i = 0; i < _bigcellcount + 1; i++)
            {
                pos_y = __start_pos + i * __shift;
                pos_y2 = pos_y;

                drawingcontext.DrawLine(pen, new Point(pos_x, pos_y), new Point(pos_x + _pixelbigcell, pos_y));
                // In the last span, minor ticks may run one spacing past endDepth; other spans
                // stop at their end.
                DrawSmallRuler(drawingcontext, pen, StaffOrientation == StaffOrientation.Vertocal ? pos_y : pos_x, __shift, bLast ? (endDepth + fshift) : endDepth);

                if (i == 0 || (i % ratio == 0))
                {
                    //绘制数值
                    if (pos_y2 < __start_pos + cellheight - lastText.Height)
                    {
                        // Labels are dropped within one label height of the span end, or within
                        // two in the last span, to leave room for the end value and the unit drawn
                        // after the loop.
                        if (bLast && (pos_y2 > __start_pos + cellheight - 2 * lastText.Height))
                            continue;

                        // __temp is one spacing in value because _stepCountPerBigCell is 1 for
                        // vertical rulers, e.g. tick 64 of a 0.02 span from 0 reads 1.28.
                        double i1value = startDepth + i * __temp;

                        FlowDirection fd = FlowDirection.LeftToRight;

                        strFormat = ShareElement.ToString(i1value, decimalNum);
                        FormattedText ft = GetFormattedText(strFormat, fd);

                        drawingcontext.DrawText(ft, new Point(pos_x2, pos_y2 - ft.Height / 2.0));
                    }
                }
            }

            // The end value is printed at the last tick's label position, pulled up if needed to
            // stay inside the height, with the unit one line above it. Neither appears unless
            // StaffUnit is set.
            if (bLast && !string.IsNullOrEmpty(this.StaffUnit))
            {
                strFormat = ShareElement.ToString(endDepth, decimalNum);
                FormattedText ft = GetFormattedText(strFormat);
                pos_y2 = pos_y2 - (ft.Height / 2.0);

                if (pos_y2 + ft.Height > _actualheight)
                {
                    pos_y2 = _actualheight - ft.Height;
                }

                drawingcontext.DrawText(ft, new Point(pos_x2, pos_y2));

                ft = GetFormattedText(StaffUnit);
                drawingcontext.DrawText(ft, new Point(pos_x2, pos_y2 - ft.Height));
            }
        }
        #region 清空

        /// <summary>
        /// Drops the graduation array and the shift layers. Each property setter passes through
        /// OnPropertyChanged, so the reset queues at most one redraw. Entries are nulled before
        /// ShiftLayersCount is zeroed because the loop bound is that count; when the count is
        /// positive, ShiftLayersArr must be non-null and at least that long.
        /// </summary>
        public void Clear()
        {
            this.GraduationCount = 0;
            this.GradutaionValues = null;

            for(int i=0;i<this.ShiftLayersCount; i++)
            {
                this.ShiftLayersArr[i] = null;
            }

            this.ShiftLayersArr = null;
            this.ShiftLayersCount = 0;
        }
        #endregion

        /// <summary>
        /// Returns the spacing of the last shift layer, or GraduationStep when there are none;
        /// DrawRulerV2 adds it to the range so the final tick fits.
        /// </summary>
        private float getLastShiftDepth()
        {
            if (this.ShiftLayersCount == 0 || this.ShiftLayersArr == null)
                return this.GraduationStep;

            return this.ShiftLayersArr[this.ShiftLayersCount - 1].fShift;
        }

        /// <summary>
        /// Counts the ticks of the layer at pos_zero, rounded: from 0 to fEndDepth for the first
        /// layer, and from fStartDepth to fEndDepth for the others. The last layer adds one closing
        /// tick. E.g. 4 to 10 at 0.5 gives 12, or 13 if last. No layers, an out-of-range index or a
        /// zero spacing gives 0.
        /// </summary>
        private int getShiftLayerCount(int pos_zero, bool bFirst)
        {
            if (this.ShiftLayersCount == 0 || this.ShiftLayersArr == null)
                return 0;

            if (pos_zero < 0 || pos_zero >= this.ShiftLayersCount)
                return 0;

            if (MyMath.Equal(ShiftLayersArr[pos_zero].fShift, 0))
                return 0;

            int iCount = 0;
            if (bFirst)
            {
                iCount = (int)(ShiftLayersArr[pos_zero].fEndDepth / ShiftLayersArr[pos_zero].fShift + 0.5);
            }
            else
            {
                iCount = (int)((ShiftLayersArr[pos_zero].fEndDepth - ShiftLayersArr[pos_zero].fStartDepth) / ShiftLayersArr[pos_zero].fShift + 0.5);
            }

            if (pos_zero == ShiftLayersCount - 1)
            {
                iCount += 1;
            }

            return iCount;
        }

        /// <summary>
        /// Every label and name uses the same font family at size 10 through ShareElement, so
        /// sample labels measured here match the text actually drawn.
        /// </summary>
        private FormattedText GetFormattedText(string text, FlowDirection flowd = FlowDirection.LeftToRight)
        {
            return ShareElement.GetFormattedText(text, 10, "Microsoft YaHei", flowd);
        }
    }
}
