/*
 * Holds the print page settings (page-number style, header and footer text, size, position and
 * font, margins and gutter) as change-notifying properties, and derives the printable layout from
 * them. The page is fixed at 210 by 297 millimetres. MainViewPageHeight combines the margins with
 * the blocks from CalculateHeaderHeight and CalculateFooterHeight, and it in turn feeds
 * LineNumberPerPage, LineHeight, MaxTableRowsNum and the graph-size methods. Text is measured
 * through ShareElement in pixels and turned back into millimetres with the static 96-dpi helpers.
 * SetDefault must run before font names are looked up, as the font list starts null.
 */
using System;
using System.Linq;
using SOLVEZA.Control.Utility;
using System.Windows;

namespace SOLVEZA
{
    public class PrintPageInfo : System.ComponentModel.INotifyPropertyChanged
    {
        public PrintPageInfo()
        {

        }
        /// <summary>
        /// Copies the page-number, header, footer, margin and gutter settings into the backing
        /// fields. _pageNumHeight, the header and footer distances, the table font name and the
        /// font list keep their defaults, so SetDefault is still needed before font lookups.
        /// </summary>
        public PrintPageInfo(PrintPageInfo others)
        {
            this._isPrintNumber = others.IsPrintNumber;
            this._numberPosIndex = others.NumberPosIndex;
            this._startPageNum = others.StartPageNum;
            this._pageNumType = others.PageNumType;
            this._pageTotal = others.PageTotal;
            this._isCheckHead = others.IsCheckHead;
            this._headHeight = others.HeadHeight;
            this._headPosIndex = others.HeadPosIndex;
            this._headFontIndex = others.HeadFontIndex;
            this._headContent = others.HeadContent;
            this._isCheckFoot = others.IsCheckFoot;
            this._footHeight = others.FootHeight;
            this._footPosIndex = others.FootPosIndex;
            this._footFontIndex = others.FootFontIndex;
            this._footContent = others.FootContent;
            this._topMargin = others.TopMargin;
            this._leftMargin = others.LeftMargin;
            this._bottomMargin = others.BottomMargin;
            this._rightMargin = others.RightMargin;
            this._gutter = others.Gutter;
            this._gutterpos = others.GutterPos;
        } 
        /// <summary>
        /// Takes the same field list as the copy constructor but writes into an existing object.
        /// Because it assigns fields directly, no PropertyChanged is raised and bound controls are
        /// not told of the new values.
        /// </summary>
        public void Copy(PrintPageInfo others)
        {
            this._isPrintNumber = others.IsPrintNumber;
            this._numberPosIndex = others.NumberPosIndex;
            this._startPageNum = others.StartPageNum;
            this._pageNumType = others.PageNumType;
            this._pageTotal = others.PageTotal;
            this._isCheckHead = others.IsCheckHead;
            this._headHeight = others.HeadHeight;
            this._headPosIndex = others.HeadPosIndex;
            this._headFontIndex = others.HeadFontIndex;
            this._headContent = others.HeadContent;
            this._isCheckFoot = others._isCheckFoot;
            this._footHeight = others.FootHeight;
            this._footPosIndex = others.FootPosIndex;
            this._footFontIndex = others.FootFontIndex;
            this._footContent = others.FootContent;
            this._topMargin = others.TopMargin;
            this._leftMargin = others.LeftMargin;
            this._bottomMargin = others.BottomMargin;
            this._rightMargin = others.RightMargin;
            this._gutter = others.Gutter;
            this._gutterpos = others.GutterPos;
        }
        /// <summary>
        /// Allocates the two-entry font list on the first call and reloads both names from the
        /// resource dictionary on every call. The same array is reused, so references taken earlier
        /// from FontFamilyNames see the new strings.
        /// </summary>
        public void SetDefault()
        {
            if (_fontFamilyNames == null)
                _fontFamilyNames = new string[2];
            _fontFamilyNames[0] = CLanguageHelper.FromResourceDictionary("PrintPage.Font.One");
            _fontFamilyNames[1] = CLanguageHelper.FromResourceDictionary("PrintPage.Font.Two");
            return;
        }
        

        /// <summary>
        /// Returns the pixel area left for a graph: the main view width and height each less 2 mm,
        /// converted with truncation, with the height reduced by a table of nTableRowsNum + 1 rows.
        /// With default margins and no header, footer or page numbers, the main view is 162 by 247
        /// mm, which gives 604 by 925 px before the table is subtracted.
        /// </summary>
        public void CaculateGraphSize(int nTableRowsNum, out int nGraphWidth, out int nGraphHeight)
        {
            nGraphWidth = (int)(MillimetersToPixels(MainViewPageWidth - 2));
            nGraphHeight = (int)(MillimetersToPixels(MainViewPageHeight - 2));

            nGraphHeight = nGraphHeight - GetParaTableHeight(nTableRowsNum + 1);
        }
        /// <summary>
        /// Works like CaculateGraphSize but in points. Millimetres less 2 are divided by 10,
        /// converted at 28.35 points per centimetre and rounded up, so 160 mm gives ceil(453.6) =
        /// 454. The table subtracted here uses plain LineHeight per row, without the 1.4 points per
        /// row that the pixel version adds.
        /// </summary>
        public void CaculateGraphSizePoints(int nTableRowsNum, out float fGraphWidth, out float fGraphHeight)
        {
            fGraphWidth = (float)Math.Ceiling(CentimetersToPoints(((MainViewPageWidth - 2)) / 10));
            fGraphHeight = (float)Math.Ceiling(CentimetersToPoints(((MainViewPageHeight - 2)) / 10));

            fGraphHeight = fGraphHeight - GetParaTableHeightPoints(nTableRowsNum + 1);
        }

        /// <summary>
        /// Each row is LineHeight plus 1.4 points, converted to pixels and rounded up. For example,
        /// 3 rows at 16.7 pt give 54.3 pt, which is 72.4 px, so 73.
        /// </summary>
        public int GetParaTableHeight(int nTableRowsNum)
        {
            int nPixelsHeight = (int)(Math.Ceiling(PointsToPixels(nTableRowsNum * (LineHeight + 1.4))));

            return nPixelsHeight;
        }
        public float GetParaTableHeightPoints(int nTableRowsNum)
        {
            float fPointsHeight = (float)(nTableRowsNum * LineHeight);

            return fPointsHeight;
        }

        /// <summary>
        /// Returns 0 when the header is unticked or empty. Otherwise the header text is measured
        /// against the main view width, with HeadHeight converted from points to pixels as the
        /// size. The pixel height is truncated to whole millimetres and HeaderDistance (15 by
        /// default) is added, so 30 px becomes 7 mm and the result is 22, which MainViewPageHeight
        /// then compares with TopMargin.
        /// </summary>
        public float CalculateHeaderHeight()
        {
            if (!ShouldPrintHeader)
                return 0;
            double dPageWidth = (MillimetersToPixels(MainViewPageWidth));
            return (float)(PixeslToMillimeters(ShareElement.MeasureStringHeight(_headContent, (float)PointsToPixels(_headHeight), GetFontName(_headFontIndex), dPageWidth))) + _fHeaderDistance;
        }
        public float CalculateFooterHeight()
        {
            // With no footer printed, the bottom block is just the page-number line. When page
            // numbers share the footer position, they are appended as a second line and measured
            // with the footer. When they sit at another position, the taller of the footer block
            // and the page-number line is used.
            if (!ShouldPrintFooter)
                return CalculatePageNumbersHeight();
            string strText = _footContent;
            // The sample number is page 10 of 10 in the chosen style, offset by StartPageNum.
            if (_isPrintNumber && _numberPosIndex == _footPosIndex)
                strText += "\r\n" + GetPageNumberText(10, 10);
            double dPageWidth = (MillimetersToPixels(MainViewPageWidth));
            double dHeight = ShareElement.MeasureStringHeight(strText, (float)PointsToPixels(_footHeight), GetFontName(_footFontIndex), dPageWidth);
            if (_isPrintNumber && _numberPosIndex == _footPosIndex)
                return (float)PixeslToMillimeters(dHeight) + _fFooterDistance;
            return Math.Max((float)(PixeslToMillimeters(dHeight)) + _fFooterDistance, CalculatePageNumbersHeight());
        }
        /// <summary>
        /// Returns 0 when page numbers are off. Otherwise it measures a fixed sample line in the
        /// footer font and size. FooterDistance is added here only when no footer is printed; when
        /// a footer is printed, CalculateFooterHeight adds the distance to the footer block
        /// instead.
        /// </summary>
        public float CalculatePageNumbersHeight()
        {
            if (!IsPrintNumber)
                return 0;
            double dPageWidth = (MillimetersToPixels(MainViewPageWidth));
            double dHeight = ShareElement.MeasureStringHeight("第1页，共1页", (float)PointsToPixels(_footHeight), GetFontName(_footFontIndex), dPageWidth);
            if (ShouldPrintFooter)
                return (float)PixeslToMillimeters(dHeight);
            return (float)(PixeslToMillimeters(dHeight)) + _fFooterDistance;
        }
        /// <summary>
        /// Builds padding so the footer text and the page number, at different positions, can share
        /// one line. It returns false with both strings empty when the footer is not printed,
        /// numbers are off, or both share a position. Otherwise strLeftBlank goes before the first
        /// item and strMiddleBlank goes between the two.
        /// </summary>
        public bool GetBlankString(out string strLeftBlank, out string strMiddleBlank)
        {
            strLeftBlank = "";
            strMiddleBlank = "";
            if (!ShouldPrintFooter || !_isPrintNumber || _footPosIndex == _numberPosIndex)
                return false;
            int nFooterPos = _footPosIndex;
            int nNumberPos = _numberPosIndex;
            string strFooter = _footContent;
            string strNumber = GetPageNumberText(10,10);
            double dFooterWidth = ShareElement.MeasureStringWidth(strFooter, (float)PointsToPixels(_footHeight), GetFontName(_footFontIndex));
            double dNumberWidth = ShareElement.MeasureStringWidth(strNumber, (float)PointsToPixels(_footHeight), GetFontName(_footFontIndex));


            // Orders the pair so the first variables describe the leftmost item, whether that is
            // the footer or the page number. Position, width and text are swapped together so they
            // stay matched.
            if (nFooterPos > nNumberPos)
            {
                MyMath.swap(ref nFooterPos, ref nNumberPos);
                MyMath.swap(ref dFooterWidth, ref dNumberWidth);
                MyMath.swap(ref strFooter, ref strNumber);
            }
            double dPageWidth = (MillimetersToPixels(MainViewPageWidth));
            double dLeftOffset = 0;

            // When the first item is at the left, strLeftBlank stays empty and the gap puts the
            // second item at the centred start (page - second)/2. For example, with a 612 px page,
            // a 100 px first item and a 60 px second: (612-60)/2 = 276, so the gap is 176 px. Max
            // clamps the gap to 0 when the first item already reaches past that point.
            if (nFooterPos == 0)
            {
                double dMiddleOffset = (dPageWidth - dNumberWidth) / 2;
                dLeftOffset = Math.Max(0, dMiddleOffset - dFooterWidth);
            }
            else
            {
                // Here the first item is at position 1 and the second at 2. The leading blank
                // centres the first item, and the gap pushes the second to end at the right edge.
                // With the same widths, the lead is (612-100)/2 = 256 and the gap is
                // 612-60-(256+100) = 196 px.
                double dMiddleOffset = (dPageWidth - dFooterWidth) / 2;
                strLeftBlank = ShareElement.GenerateBlankString((float)PointsToPixels(_footHeight), GetFontName(_footFontIndex), dMiddleOffset);

                dLeftOffset = Math.Max(0, dPageWidth - dNumberWidth - (dMiddleOffset + dFooterWidth));
            }


            strMiddleBlank = ShareElement.GenerateBlankString((float)PointsToPixels(_footHeight), GetFontName(_footFontIndex), dLeftOffset);

            return true;
        }

        /// <summary>
        /// Indices 0 and 1 select the names loaded by SetDefault, which must have run first. Any
        /// other index, including a negative one, falls back to NormalFontName.
        /// </summary>
        public string GetFontName(int nFontIndex)
        {
            if (nFontIndex < 0 || nFontIndex >= 2)
                return (NormalFontName);

            return _fontFamilyNames[nFontIndex];
        }

        /// <summary>
        /// The shown number is StartPageNum plus pagenumber. Style 1 wraps it in dots and style 2
        /// in dashes. Styles 3 and 4 use format strings from the resource dictionary, and style 4
        /// also gets the total nPageCount + StartPageNum. Any other style gives the bare number,
        /// and with start 0, page 3 and style 2 the result is -3-.
        /// </summary>
        public string GetPageNumberText(int pagenumber, int nPageCount)
        {
            int n = _startPageNum + pagenumber;
            if (_pageNumType == 1)
            {
                return "." + n.ToString() + ".";
            }
            else if (_pageNumType == 2)
            {
                return "-" + n.ToString() + "-";
            }
            else if (_pageNumType == 3)
            {
                return string.Format(CLanguageHelper.FromResourceDictionary("PrintPage.PageNumber.Style.ThreeFormat"), n);
            }
            else if (_pageNumType == 4)
            {
                return string.Format(CLanguageHelper.FromResourceDictionary("PrintPage.PageNumber.Style.FourFormat"), n, nPageCount + _startPageNum);
            }

            return n.ToString();
        }

        #region Property Support
        /// <summary>
        /// The setters below call this only when the stored value actually changes, so assigning an
        /// equal value causes no binding update.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Page Property
        /// <summary>
        /// A fixed label matching the 210 by 297 mm values of PageWidth and PageHeight.
        /// </summary>
        public string sPageSize
        {
            get { return ("A4"); }
        }
        public int PageWidth
        {
            get { return (210); }
        }
        public int PageHeight
        {
            get { return (297); }
        }
        /// <summary>
        /// Subtracts from the page height the larger of TopMargin and the header block, and the
        /// larger of BottomMargin and the footer block. A header or footer therefore cuts into the
        /// body only once it is taller than its margin. Each read may remeasure text through
        /// ShareElement, and the properties built on this one repeat that work.
        /// </summary>
        public double MainViewPageHeight
        {
            get
            {
                return (PageHeight - Math.Max(TopMargin, CalculateHeaderHeight()) - Math.Max(BottomMargin, CalculateFooterHeight()));
            }
        }
        public double MainViewPageWidth
        {
            get
            {
                return (PageWidth - LeftMargin - RightMargin);
            }
        }
        /// <summary>
        /// Converts the height from centimetres to points, then divides by LineSpacing (12) and by
        /// 1.360 and truncates. The default 247 mm gives 700.245 pt, then 58.35, then 42.9, so 42
        /// lines.
        /// </summary>
        public int LineNumberPerPage
        {
            get
            {
                int nLineNumberPerPage = (int)Math.Truncate(CentimetersToPoints(MainViewPageHeight / 10) / LineSpacing / 1.360);

                return nLineNumberPerPage;
            }
        }
        /// <summary>
        /// Spreads the body height evenly over LineNumberPerPage lines, rounded to one decimal:
        /// 700.245 / 42 = 16.67, which becomes 16.7 pt. When no whole line fits, it avoids dividing
        /// by zero by returning LineSpacing × 1.36 truncated to one decimal, which is 16.3 pt.
        /// </summary>
        public double LineHeight
        {
            get
            {
                int nLineNumberPerPage = LineNumberPerPage;
                if (nLineNumberPerPage == 0)
                    return Math.Truncate(LineSpacing * 13.6) / 10;
                double dHeight = (int)(CentimetersToPoints(MainViewPageHeight / 10) / nLineNumberPerPage * 10 + 0.5) / 10d;
                return dHeight;
            }
        }
        public float NormalFontSize
        {
            get { return (11.0f); }
        }
        public float LineSpacing
        {
            get { return (12.0f); }
        }
        public string NormalFontName
        {
            get
            {
                return "SimSun";
            }
        }
        public string TableFontName
        {
            get
            {
                return _strTableFontName;
            }
        }
        /// <summary>
        /// Converts the 11-point size to pixels at 96 dpi, about 14.67 px. A new Font is created on
        /// each read.
        /// </summary>
        public System.Drawing.Font TableFont
        {
            get
            {
                return new System.Drawing.Font(_strTableFontName, NormalFontSize * 96 / 72, System.Drawing.GraphicsUnit.Pixel);
            }
        }
        /// <summary>
        /// Turns LineHeight into millimetres rounded to one decimal, divides the body height by it,
        /// truncates and holds back one row. For example, 16.7 pt is 5.9 mm, 247 / 5.9 = 41.9, so
        /// 41, and the result is 40.
        /// </summary>
        public int MaxTableRowsNum
        {
            get
            {
                float fLineHeight = (int)(PointsToMillimeters(LineHeight) * 10 + 0.5) / 10f;
                int nNum = (int)Math.Truncate(MainViewPageHeight / fLineHeight);
                return nNum - 1;
            }
        }
        /// <summary>
        /// Gives the width between the margins only, in pixels at 96 dpi, rounded to nearest: 162
        /// mm is 612.28, so 612.
        /// </summary>
        public int UsedPageWidth
        {
            get
            {
                return (int)((PageWidth - LeftMargin - RightMargin) / 25.4 * 96 + 0.5);
            }
        }
        /// <summary>
        /// Uses only the top and bottom margins, not the header or footer heights. With page
        /// numbers on, 24 px are removed before rounding: 247 mm is 933.5 px, so 934, or 910 with
        /// numbers.
        /// </summary>
        public int UsedPageHeight
        {
            get
            {
                int nHeight = PageHeight - TopMargin - BottomMargin;
                if (_isPrintNumber)
                    nHeight = (int)(nHeight / 25.4 * 96 - 24 + 0.5);
                else
                    nHeight = (int)(nHeight / 25.4 * 96 + 0.5);
                return nHeight;
            }
        }
        public const double CellLeftPadding = 2;
        public const double CellPixelLeftPadding = (2.65);
        public const double CellTopPadding = (0);
        public int FooterToBottom
        {
            get
            {
                return (96 - 30);
            }
        }
        public int HeaderToTop
        {
            get
            {
                return (96 - 39);
            }
        }

        public int MaxCharCountPerLine
        {
            get
            {
                return (30);
            }
        }
        #endregion

        #region help function
        /// <summary>
        /// These conversions assume 96 pixels and 72 points per inch. The metric factors are 28.35
        /// points per centimetre here and 2.85 points per millimetre below, so the result depends
        /// slightly on which helper is used.
        /// </summary>
        public static double CentimetersToPoints(double dCentimeters)
        {
            return (dCentimeters * 28.35D);
        }
        public static double PointsToCentimeters(double dPoints)
        {
            return (dPoints / 28.35D);
        }
        public static double MillimetersToPoints(double dMillimeters)
        {
            return (dMillimeters * 2.85D);
        }
        public static double PointsToMillimeters(double dPoints)
        {
            return (dPoints / 2.85D);
        }
        public static double PixelsToPoints(double dPixels)
        {
            return (dPixels / 96 * 72);
        }
        public static double PointsToPixels(double dPoints)
        {
            return (dPoints / 72 * 96);
        }
        /// <summary>
        /// Both millimetre–pixel conversions truncate toward zero, so a round trip can lose up to a
        /// whole unit. For example, 10 mm is 37.8 px, kept as 37, which converts back to 9.79 mm,
        /// kept as 9.
        /// </summary>
        public static double MillimetersToPixels(double dMillimeters)
        {
            return Math.Truncate(dMillimeters / 25.4 * 96);
        }
        public static double PixeslToMillimeters(double dPixels)
        {
            return Math.Truncate(dPixels / 96 * 25.4);
        }
        #endregion

        #region Member variable
        private bool _isPrintNumber;
        /// <summary>
        /// The page-number, header and footer positions share the 0–2 scale. CalculateFooterHeight
        /// and GetBlankString compare the page-number and footer positions directly.
        /// </summary>
        private int _numberPosIndex;
        private int _pageTotal = 1;
        private int _startPageNum;
        private int _pageNumType;
        private int _pageNumHeight = 12;


        private bool _isCheckHead;
        /// <summary>
        /// _headHeight and _footHeight are treated as point values when converted to pixels for
        /// measuring. They default to 12, and the spinner in PrintHeaderFoot steps them by one.
        /// </summary>
        private int _headHeight = 12;
        private string _headContent = "";
        private int _headPosIndex;
        private int _headFontIndex;


        private bool _isCheckFoot;
        private int _footHeight = 12;
        private string _footContent = "";
        private int _footPosIndex;
        private int _footFontIndex;


        /// <summary>
        /// Margins are in millimetres against the fixed 210 × 297 page.
        /// </summary>
        private int _leftMargin = 24;
        private int _topMargin = 25;
        private int _rightMargin = 24;
        private int _bottomMargin = 25;

        private int _gutter;
        private int _gutterpos;

        /// <summary>
        /// Added, in millimetres, to the measured header or footer text height.
        /// </summary>
        private float _fHeaderDistance = 15;
        private float _fFooterDistance = 17.5f;
        private string _strTableFontName = "SimSun";

        /// <summary>
        /// Null until SetDefault runs, and FontFamilyNames returns this same array.
        /// </summary>
        private string[] _fontFamilyNames;
        #endregion
        #region member property


        public bool IsPrintNumber
        {
            get { return _isPrintNumber; }
            set
            {
                if (_isPrintNumber != value)
                {
                    _isPrintNumber = value; OnPropertyChanged("IsPrintNumber");
                }
            }
        }

        public int NumberPosIndex
        {
            get { return _numberPosIndex; }
            set
            {
                if (_numberPosIndex != value)
                {
                    _numberPosIndex = value; OnPropertyChanged("NumberPosIndex");
                }
            }
        }

        public int StartPageNum
        {
            get { return _startPageNum; }
            set
            {
                if (_startPageNum != value)
                {
                    _startPageNum = value; OnPropertyChanged("StartPageNum");
                }
            }
        }

        public int PageNumType
        {
            get { return _pageNumType; }
            set
            {
                if (_pageNumType != value)
                {
                    _pageNumType = value; OnPropertyChanged("PageNumType");
                }
            }
        }

        public int PageTotal
        {
            get { return _pageTotal; }
            set
            {
                if (_pageTotal != value)
                {
                    _pageTotal = value; OnPropertyChanged("PageTotal");
                }
            }
        }

        public int PageNumHeight
        {
            get { return _pageNumHeight; }
            set
            {
                if (_pageNumHeight != value)
                {
                    _pageNumHeight = value; OnPropertyChanged("PageNumHeight");
                }
            }
        }

        public bool IsCheckHead
        {
            get { return _isCheckHead; }
            set
            {
                if (_isCheckHead != value)
                {
                    _isCheckHead = value; OnPropertyChanged("IsCheckHead");
                }
            }
        }

        public int HeadHeight
        {
            get { return _headHeight; }
            set
            {
                if (_headHeight != value)
                {
                    _headHeight = value; OnPropertyChanged("HeadHeight");
                }
            }
        }

        public int HeadPosIndex
        {
            get { return _headPosIndex; }
            set
            {
                if (_headPosIndex != value)
                {
                    _headPosIndex = value; OnPropertyChanged("HeadPosIndex");
                }
            }
        }

        /// <summary>
        /// Values of 2 or more are stored and reported as 1, which keeps the index within the two
        /// loaded names. Negative values are kept and map to NormalFontName in GetFontName. The
        /// change check compares the raw value, so setting 5 over a stored 1 still raises the
        /// notification.
        /// </summary>
        public int HeadFontIndex
        {
            get { return _headFontIndex >= 2 ? 1 : _headFontIndex; }
            set
            {
                if (_headFontIndex != value)
                {
                    _headFontIndex = value;
                    if (_headFontIndex >= 2)
                        _headFontIndex = 1;
                    OnPropertyChanged("HeadFontIndex");
                }
            }
        }

        public string HeadContent
        {
            get { return _headContent; }
            set
            {
                if (_headContent != value)
                {
                    _headContent = value; OnPropertyChanged("HeadContent");
                }
            }
        }

        public bool IsCheckFoot
        {
            get { return _isCheckFoot; }
            set
            {
                if (_isCheckFoot != value)
                {
                    _isCheckFoot = value; OnPropertyChanged("IsCheckFoot");
                }
            }
        }

        public int FootHeight
        {
            get { return _footHeight; }
            set
            {
                if (_footHeight != value)
                {
                    _footHeight = value; OnPropertyChanged("FootHeight");
                }
            }
        }

        public int FootPosIndex
        {
            get { return _footPosIndex; }
            set
            {
                if (_footPosIndex != value)
                {
                    _footPosIndex = value; OnPropertyChanged("FootPosIndex");
                }
            }
        }

        /// <summary>
        /// Clamps the index in the same way as HeadFontIndex.
        /// </summary>
        public int FootFontIndex
        {
            get { return _footFontIndex >= 2 ? 1 : _footFontIndex; }
            set
            {
                if (_footFontIndex != value)
                {
                    _footFontIndex = value;
                    if (_footFontIndex >= 2)
                        _footFontIndex = 1;
                    OnPropertyChanged("FootFontIndex");
                }
            }
        }

        public string FootContent
        {
            get { return _footContent; }
            set
            {
                if (_footContent != value)
                {
                    _footContent = value; OnPropertyChanged("FootContent");
                }
            }
        }

        public int LeftMargin
        {
            get { return _leftMargin; }
            set
            {
                if (_leftMargin != value)
                {
                    _leftMargin = value; OnPropertyChanged("LeftMargin");
                }
            }
        }

        public int TopMargin
        {
            get { return _topMargin; }
            set
            {
                if (_topMargin != value)
                {
                    _topMargin = value; OnPropertyChanged("TopMargin");
                }
            }
        }

        public int RightMargin
        {
            get { return _rightMargin; }
            set
            {
                if (_rightMargin != value)
                {
                    _rightMargin = value; OnPropertyChanged("RightMargin");
                }
            }
        }

        public int BottomMargin
        {
            get { return _bottomMargin; }
            set
            {
                if (_bottomMargin != value)
                {
                    _bottomMargin = value; OnPropertyChanged("BottomMargin");
                }
            }
        }

        public int Gutter
        {
            get { return _gutter; }
            set { if (_gutter != value) { _gutter = value; OnPropertyChanged("Gutter"); } }
        }

        public int GutterPos
        {
            get { return _gutterpos; }
            set { if (_gutterpos != value) { _gutterpos = value; OnPropertyChanged("GutterPos"); } }
        }

        public string[] FontFamilyNames
        {
            get { return _fontFamilyNames; }
        }

        /// <summary>
        /// HeaderDistance and FooterDistance raise no change notification and are not copied by
        /// Copy or by the copy constructor.
        /// </summary>
        public float HeaderDistance
        {
            get { return _fHeaderDistance; }
            set { _fHeaderDistance = value; }
        }
        public float FooterDistance
        {
            get { return _fFooterDistance; }
            set { _fFooterDistance = value; }
        }

        /// <summary>
        /// A header counts only when its box is ticked and it has text, and the footer rule below
        /// is the same. These two properties gate the height and blank-string calculations.
        /// </summary>
        public bool ShouldPrintHeader
        {
            get { return _isCheckHead && !string.IsNullOrEmpty(_headContent); }
        }
        public bool ShouldPrintFooter
        {
            get { return _isCheckFoot && !string.IsNullOrEmpty(_footContent); }
        }
        #endregion
    }
}
