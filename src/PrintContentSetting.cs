/*
 * Holds the print-report content choices in four fixed-size arrays of change-notifying items:
 * header fields, graph and table sections, curve styles and statistics columns. The constructor
 * builds each array with default checked states and fills its display text from the language
 * resource dictionary, and ResetItemsName rewrites that text on the existing items. The layout
 * helpers read the checked flags by fixed index, so the index order in the Initialized and Update
 * methods and in CalculateTableRow, CalculateCountInfoColumns, HeaderTableColumnSpan,
 * GetGraphCount and GetHeaderTableColumnUnit must stay aligned. Clear sets every array to null,
 * and the layout helpers then fail until the arrays are assigned again.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace SOLVEZA
{
    /// <summary>
    /// 打印内容设置：表头项、图表项、曲线样式、统计项
    /// </summary>
    public class PrintContentSetting : INotifyPropertyChanged
    {
        /// <summary>
        /// Header field items. Position matters: the resource key set in UpdateTableItemsName and
        /// the span and unit rules both depend on the index.
        /// </summary>
        private sTableItem[] _tableItems;
        private sGraphItem[] _graphItems;
        /// <summary>
        /// The two merge flags are only stored and announced here; nothing else in this class reads
        /// them.
        /// </summary>
        private bool _bIsMergeGraph;
        private bool _bIsMergeResultData;
        /// <summary>
        /// One line style for each printed curve, in the label order set by UpdateStyleItemsName.
        /// </summary>
        private CurveStyleItem[] _printStyleItems;
        /// <summary>
        /// Statistics column items, reusing sTableItem, so names set here also lose any
        /// parenthesised unit text.
        /// </summary>
        private sTableItem[] _countInfoItems;

        /// <summary>
        /// Loops in Clear and in the layout helpers use these counts instead of the array Length,
        /// so any array given to a setter needs at least this many elements or those loops go out
        /// of range.
        /// </summary>
        private int _tableItemsCount = 17;
        private int _graphItemsCount = 5;
        private int _styleItemsCount = 5;
        private int _countInfoCount = 13;

        /// <summary>
        /// The setter compares references only: changing an element or assigning the same array
        /// raises no event here, although each element raises its own.
        /// </summary>
        public sTableItem[] TableItems
        {
            get { return _tableItems; }
            set
            {
                if (_tableItems != value)
                {
                    _tableItems = value;
                    OnPropertyChanged("TableItems");
                }
            }
        }

        public int TableItemsCount
        {
            get { return _tableItemsCount; }
        }

        public sGraphItem[] GraphItems
        {
            get { return _graphItems; }
            set
            {
                if (_graphItems != value)
                {
                    _graphItems = value;
                    OnPropertyChanged("GraphItems");
                }
            }
        }

        public bool MergeGraph
        {
            get { return _bIsMergeGraph; }
            set
            {
                if (_bIsMergeGraph != value)
                {
                    _bIsMergeGraph = value;
                    OnPropertyChanged("MergeGraph");
                }
            }
        }

        public bool MergeResultData
        {
            get { return _bIsMergeResultData; }
            set
            {
                if (_bIsMergeResultData != value)
                {
                    _bIsMergeResultData = value;
                    OnPropertyChanged("MergeResultData");
                }
            }
        }

        public int GraphItemsCount
        {
            get { return _graphItemsCount; }
        }

        /// <summary>
        /// Unlike the other array properties, this setter raises no PropertyChanged, so bound views
        /// are not told when the array is replaced.
        /// </summary>
        public CurveStyleItem[] PrintStyleItems
        {
            get { return _printStyleItems; }
            set { _printStyleItems = value; }
        }

        public int StyleItemsCount
        {
            get { return _styleItemsCount; }
        }

        public sTableItem[] CountInfoItems
        {
            get { return _countInfoItems; }
            set
            {
                if (_countInfoItems != value)
                {
                    _countInfoItems = value;
                    OnPropertyChanged("CountInfoItems");
                }
            }
        }

        public int CountInfoCount
        {
            get { return _countInfoCount; }
        }

        /// <summary>
        /// Each Initialized method builds its array, names it, then resets its count, so all four
        /// arrays exist before the constructor returns.
        /// </summary>
        public PrintContentSetting()
        {
            this.InitializedTableItems();
            this.InitializedGraphItems();
            this.InitializedStyleItems();
            this.InitializedCountItems();
        }

        /// <summary>
        /// Only the text is rewritten; checked flags, colours and indexes stay as they are. Each
        /// Update method returns at once for a null array, so this does nothing for arrays already
        /// cleared.
        /// </summary>
        public void ResetItemsName()
        {
            this.UpdateTableItemsName();
            this.UpdateGraphItemsString();
            this.UpdateStyleItemsName();
            this.UpdateCountItemsName();
        }

        /// <summary>
        /// Slots and fields are written directly rather than through the setters, so no
        /// PropertyChanged is raised for the cleared arrays.
        /// </summary>
        public void Clear()
        {
            if (_tableItems != null)
            {
                for (int i = 0; i < _tableItemsCount; i++)
                {
                    _tableItems[i] = null;
                }
                _tableItems = null;
            }
            if (_graphItems != null)
            {
                for (int i = 0; i < _graphItemsCount; i++)
                {
                    _graphItems[i] = null;
                }
                _graphItems = null;
            }
            if (_printStyleItems != null)
            {
                for (int i = 0; i < _styleItemsCount; i++)
                {
                    _printStyleItems[i] = null;
                }
                _printStyleItems = null;
            }
            if (_countInfoItems != null)
            {
                for (int i = 0; i < _countInfoCount; i++)
                {
                    _countInfoItems[i] = null;
                }
                _countInfoItems = null;
            }
        }

        // 计算表头所需行数（每行 3 列，修正测试深度不参与）
        public int CalculateTableRow()
        {
            // Worked default case: the checked spans in order 2,1 | 2,1 | 1,1,1 | 1,1,1 | 1,1 then
            // the 3-wide item 16 make rows 1 to 4 full, row 5 holds items 12 and 13, and item 16
            // gets row 6, so the result is 6.
            int rowCount = 0;
            int colCount = 0;
            int span = 0;
            for (int i = 0; i < _tableItemsCount; i++)
            {
                // Index 11 is skipped whatever its flag, and the array must be non-null, otherwise
                // this throws.
                if (i != 11 && _tableItems[i].IsChecked)
                {
                    span = this.HeaderTableColumnSpan(i);
                    // An item wider than the room left starts a new row, which leaves blank cells
                    // in the previous one. The colCount != 0 test keeps a wide item from adding an
                    // empty row when the current row is already empty.
                    if (colCount != 0 && colCount + span > 3)
                    {
                        colCount = 0;
                        rowCount++;
                    }
                    colCount += span;
                    // A row filled exactly is closed at once, so the next item starts at column 0.
                    if (colCount == 3)
                    {
                        colCount = 0;
                        rowCount++;
                    }
                }
            }
            // A partly filled last row still counts as a row.
            if (colCount != 0)
            {
                rowCount++;
            }
            return rowCount;
        }

        public int CalculateCountInfoColumns()
        {
            // Items 0–2 and 4–7 are not tested: they are the 7 columns always added below. Only
            // index 3 and indexes 8 to 12 are optional. With the defaults, index 3 is off and only
            // 8 is on among 8–12, so the result is 7 + 1 = 8.
            int columns = _countInfoItems[3].IsChecked ? 1 : 0;
            for (int i = 8; i < _countInfoCount; i++)
            {
                if (_countInfoItems[i].IsChecked)
                {
                    columns++;
                }
            }
            columns += 7;
            return columns;
        }

        /// <summary>
        /// Gives the width of a header item in the 3-column grid used by CalculateTableRow. Index
        /// 16 takes a whole row, indexes 0, 2 and 15 take two columns, and every other index takes
        /// one.
        /// </summary>
        public int HeaderTableColumnSpan(int iHeaderI)
        {
            if (iHeaderI == 16)
            {
                return 3;
            }
            if (iHeaderI == 0 || iHeaderI == 2 || iHeaderI == 15)
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Only the first three graph items are counted, so the checked state of items 3 and 4
        /// never changes the result. With the defaults, items 0 and 1 are on and item 2 is off, so
        /// the result is 2.
        /// </summary>
        public int GetGraphCount()
        {
            int count = 0;
            for (int i = 0; i < 3; i++)
            {
                if (_graphItems[i].IsChecked)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The keys match the header item indexes set in UpdateTableItemsName: 8 gets millimetres,
        /// 10 and 11 get metres, and 12 and 14 get metres per second. Any other index gets an empty
        /// string.
        /// </summary>
        public string GetHeaderTableColumnUnit(int col)
        {
            string unit = "";
            switch (col)
            {
                case 8:
                    unit = "(mm)";
                    break;
                case 10:
                case 11:
                    unit = "(m)";
                    break;
                case 12:
                    unit = "(m/s)";
                    break;
                case 14:
                    unit = "(m/s)";
                    break;
            }
            return unit;
        }

        private void InitializedTableItems()
        {
            // By default, indexes 5, 11, 14 and 15 are unchecked and all other header items are
            // checked.
            _tableItems = new sTableItem[]
            {
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = false },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = false },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = false },
                new sTableItem() { IsChecked = false },
                new sTableItem() { IsChecked = true },
            };
            // The names are assigned through the Name setter, so a parenthesised unit in a
            // resource string is cut off by TrimUnit.
            this.UpdateTableItemsName();
            _tableItemsCount = 17;
        }

        /// <summary>
        /// Indexes 0 to 16 must stay in this order, because CalculateTableRow,
        /// HeaderTableColumnSpan and GetHeaderTableColumnUnit refer to items by these positions.
        /// </summary>
        private void UpdateTableItemsName()
        {
            if (_tableItems == null) return;
            _tableItems[0].Name = CLanguageHelper.FromResourceDictionary("Parameter.ProjectName");
            _tableItems[1].Name = CLanguageHelper.FromResourceDictionary("Parameter.TestDate");
            _tableItems[2].Name = CLanguageHelper.FromResourceDictionary("Parameter.TestUnit");
            _tableItems[3].Name = CLanguageHelper.FromResourceDictionary("Parameter.TestPerson");
            _tableItems[4].Name = CLanguageHelper.FromResourceDictionary("Parameter.PileNo");
            _tableItems[5].Name = CLanguageHelper.FromResourceDictionary("Parameter.ConstructioDate");
            _tableItems[6].Name = CLanguageHelper.FromResourceDictionary("Parameter.TestMachine");
            _tableItems[7].Name = CLanguageHelper.FromResourceDictionary("Parameter.PileForm");
            _tableItems[8].Name = CLanguageHelper.FromResourceDictionary("Parameter.PileDiameter");
            _tableItems[9].Name = CLanguageHelper.FromResourceDictionary("Parameter.StrengthGrade");
            _tableItems[10].Name = CLanguageHelper.FromResourceDictionary("Parameter.ActualTestDepth");
            _tableItems[11].Name = CLanguageHelper.FromResourceDictionary("Parameter.CorrectTestDepth");
            _tableItems[12].Name = CLanguageHelper.FromResourceDictionary("Parameter.PileAvgVelocity");
            _tableItems[13].Name = CLanguageHelper.FromResourceDictionary("Parameter.PileType");
            _tableItems[14].Name = CLanguageHelper.FromResourceDictionary("Parameter.BearingLayerVelocity");
            _tableItems[15].Name = CLanguageHelper.FromResourceDictionary("Parameter.Remark");
            _tableItems[16].Name = CLanguageHelper.FromResourceDictionary("Parameter.IntegrityEvaluation");
        }

        private void InitializedGraphItems()
        {
            // By default, items 0, 1 and 4 are checked, and 2 and 3 are not.
            _graphItems = new sGraphItem[]
            {
                new sGraphItem() { IsChecked = true },
                new sGraphItem() { IsChecked = true },
                new sGraphItem() { IsChecked = false },
                new sGraphItem() { IsChecked = false },
                new sGraphItem() { IsChecked = true },
            };
            this.UpdateGraphItemsString();
            _graphItemsCount = 5;
        }

        /// <summary>
        /// Each graph item gets a short label and a separate description, each from its own
        /// resource key.
        /// </summary>
        private void UpdateGraphItemsString()
        {
            if (_graphItems == null) return;
            _graphItems[0].LabelName = CLanguageHelper.FromResourceDictionary("Report.ProfileSignCurveGraph");
            _graphItems[0].Description = CLanguageHelper.FromResourceDictionary("Report.Pst.ProfileSignCurveGraph");
            _graphItems[1].LabelName = CLanguageHelper.FromResourceDictionary("Report.HistogramCurveGraph");
            _graphItems[1].Description = CLanguageHelper.FromResourceDictionary("Report.Pst.HistogramCurveGraph");
            _graphItems[2].LabelName = CLanguageHelper.FromResourceDictionary("Report.DepthTimeCurveGraph");
            _graphItems[2].Description = CLanguageHelper.FromResourceDictionary("Report.Pst.DepthTimeCurveGraph");
            _graphItems[3].LabelName = CLanguageHelper.FromResourceDictionary("Report.OrigincDataTable");
            _graphItems[3].Description = CLanguageHelper.FromResourceDictionary("Report.Pst.OrigincDataTable");
            _graphItems[4].LabelName = CLanguageHelper.FromResourceDictionary("Report.ResultDataTable");
            _graphItems[4].Description = CLanguageHelper.FromResourceDictionary("Report.Pst.ResultDataTable");
        }

        private void InitializedStyleItems()
        {
            // The order must match the labels in UpdateStyleItemsName. All five start with line
            // style index 1, the first two with width index 0 and the rest with 1, and only the
            // last is green.
            _printStyleItems = new CurveStyleItem[]
            {
                new CurveStyleItem() { clrValue = Colors.Black, lineStyleIndex = 1, lineWidthIndex = 0 },
                new CurveStyleItem() { clrValue = Colors.Black, lineStyleIndex = 1, lineWidthIndex = 0 },
                new CurveStyleItem() { clrValue = Colors.Black, lineStyleIndex = 1, lineWidthIndex = 1 },
                new CurveStyleItem() { clrValue = Colors.Black, lineStyleIndex = 1, lineWidthIndex = 1 },
                new CurveStyleItem() { clrValue = Colors.Green, lineStyleIndex = 1, lineWidthIndex = 1 },
            };
            this.UpdateStyleItemsName();
            _styleItemsCount = 5;
        }

        private void UpdateStyleItemsName()
        {
            if (_printStyleItems == null) return;
            _printStyleItems[0].sLabelContent = CLanguageHelper.FromResourceDictionary("PrintLineStyle.Wave");
            _printStyleItems[1].sLabelContent = CLanguageHelper.FromResourceDictionary("PrintLineStyle.CentralAxis");
            _printStyleItems[2].sLabelContent = CLanguageHelper.FromResourceDictionary("PrintLineStyle.DepthTimeCurve");
            _printStyleItems[3].sLabelContent = CLanguageHelper.FromResourceDictionary("PrintLineStyle.HistogramCurve");
            _printStyleItems[4].sLabelContent = CLanguageHelper.FromResourceDictionary("PrintLineStyle.TrendCurve");
        }

        private void InitializedCountItems()
        {
            // By default, indexes 3 and 9 to 12 are unchecked. Of these, only 3 and 8 to 12 affect
            // CalculateCountInfoColumns.
            _countInfoItems = new sTableItem[]
            {
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = false },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = true },
                new sTableItem() { IsChecked = false },
                new sTableItem() { IsChecked = false },
                new sTableItem() { IsChecked = false },
                new sTableItem() { IsChecked = false },
            };
            this.UpdateCountItemsName();
            _countInfoCount = 13;
        }

        /// <summary>
        /// Index 3 and indexes 8 to 12 are the positions CalculateCountInfoColumns tests, so those
        /// entries must keep their places.
        /// </summary>
        private void UpdateCountItemsName()
        {
            if (_countInfoItems == null) return;
            _countInfoItems[0].Name = CLanguageHelper.FromResourceDictionary("Parameter.No");
            _countInfoItems[1].Name = CLanguageHelper.FromResourceDictionary("Parameter.PileNo");
            _countInfoItems[2].Name = CLanguageHelper.FromResourceDictionary("Parameter.ActualTestDepth");
            _countInfoItems[3].Name = CLanguageHelper.FromResourceDictionary("Parameter.CorrectTestDepth");
            _countInfoItems[4].Name = CLanguageHelper.FromResourceDictionary("Parameter.PileDiameter");
            _countInfoItems[5].Name = CLanguageHelper.FromResourceDictionary("Parameter.PileAvgVelocity");
            _countInfoItems[6].Name = CLanguageHelper.FromResourceDictionary("Parameter.PileIntegrity");
            _countInfoItems[7].Name = CLanguageHelper.FromResourceDictionary("Parameter.PileType");
            _countInfoItems[8].Name = CLanguageHelper.FromResourceDictionary("Parameter.TestDate");
            _countInfoItems[9].Name = CLanguageHelper.FromResourceDictionary("Parameter.ConstructioDate");
            _countInfoItems[10].Name = CLanguageHelper.FromResourceDictionary("Parameter.BearingLayerVelocity");
            _countInfoItems[11].Name = CLanguageHelper.FromResourceDictionary("Parameter.ConcreteGrade");
            _countInfoItems[12].Name = CLanguageHelper.FromResourceDictionary("Parameter.Remark");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local first, so a listener removed between the null check and
        /// the call cannot leave a null delegate to invoke.
        /// </summary>
        private void OnPropertyChanged(string PropertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(PropertyName));
            }
        }
    }

    /// <summary>
    /// 表格项
    /// </summary>
    public class sTableItem : INotifyPropertyChanged
    {
        private bool _isChecked;
        /// <summary>
        /// Starting from an empty string keeps TrimUnit and the setter comparison working on a
        /// non-null value.
        /// </summary>
        private string _name = "";

        public sTableItem()
        {
        }

        /// <summary>
        /// Fields are copied directly, so TrimUnit does not run and no event is raised. A null
        /// argument throws a NullReferenceException.
        /// </summary>
        public sTableItem(sTableItem other)
        {
            _name = other.Name;
            _isChecked = other.IsChecked;
        }

        /// <summary>
        /// Overwrites this item in place without raising PropertyChanged, so bound views are not
        /// updated by a Copy.
        /// </summary>
        public void Copy(sTableItem other)
        {
            _name = other.Name;
            _isChecked = other.IsChecked;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // The comparison uses the untrimmed value, but trimming happens before the event,
                // so listeners always see the trimmed text.
                if (_name != value)
                {
                    _name = value;
                    this.TrimUnit();
                    OnPropertyChanged("Name");
                }
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        // 去掉名称中括号里的单位
        private void TrimUnit()
        {
            // Example: "Pile diameter(mm)" becomes "Pile diameter". Anything after the closing
            // bracket is dropped as well.
            if (string.IsNullOrEmpty(_name)) return;
            int start = _name.IndexOf('(');
            if (-1 == start) return;
            int end = _name.IndexOf(')');
            // No closing bracket (-1), or a closing bracket before the opening one, leaves the
            // name unchanged, for example "a)b(c".
            if (start >= end) return;
            _name = _name.Substring(0, start);
            // Only one trailing carriage return left before the bracket is removed; spaces are
            // kept.
            if (_name.EndsWith("\r"))
            {
                _name = _name.Substring(0, _name.Length - 1);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string PropertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(PropertyName));
            }
        }
    }

    /// <summary>
    /// 图表项
    /// </summary>
    public class sGraphItem : INotifyPropertyChanged
    {
        private bool _isChecked;
        private string _lableName = "";
        private string _description = "";

        public sGraphItem()
        {
        }

        /// <summary>
        /// Copies the fields without going through the setters, so no events are raised.
        /// </summary>
        public sGraphItem(sGraphItem other)
        {
            _lableName = other.LabelName;
            _description = other.Description;
            _isChecked = other.IsChecked;
        }

        /// <summary>
        /// Overwrites this item in place without raising PropertyChanged.
        /// </summary>
        public void Copy(sGraphItem other)
        {
            _lableName = other.LabelName;
            _description = other.Description;
            _isChecked = other.IsChecked;
        }

        public string LabelName
        {
            get { return _lableName; }
            set
            {
                if (_lableName != value)
                {
                    _lableName = value;
                    OnPropertyChanged("LabelName");
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string PropertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(PropertyName));
            }
        }
    }

    /// <summary>
    /// 曲线样式项
    /// </summary>
    public class CurveStyleItem : INotifyPropertyChanged
    {
        private int _styleIndex;
        private int _widthIndex;
        private string _sLabelContent = "";
        /// <summary>
        /// Black is the default colour for items created without an explicit colour.
        /// </summary>
        private Color _clr = Colors.Black;

        public CurveStyleItem()
        {
        }

        /// <summary>
        /// All four fields are copied directly without raising events; Color is a value type, so
        /// the colour itself is copied.
        /// </summary>
        public CurveStyleItem(CurveStyleItem other)
        {
            _sLabelContent = other.sLabelContent;
            _clr = other.clrValue;
            _styleIndex = other.lineStyleIndex;
            _widthIndex = other.lineWidthIndex;
        }

        /// <summary>
        /// Overwrites this item in place without raising PropertyChanged, so bound views keep their
        /// old values.
        /// </summary>
        public void Copy(CurveStyleItem other)
        {
            _sLabelContent = other.sLabelContent;
            _clr = other.clrValue;
            _styleIndex = other.lineStyleIndex;
            _widthIndex = other.lineWidthIndex;
        }

        public string sLabelContent
        {
            get { return _sLabelContent; }
            set
            {
                if (_sLabelContent != value)
                {
                    _sLabelContent = value;
                    OnPropertyChanged("sLabelContent");
                }
            }
        }

        public Color clrValue
        {
            get { return _clr; }
            set
            {
                // Color equality compares the channel values, so setting an equal colour raises no
                // event.
                if (_clr != value)
                {
                    _clr = value;
                    OnPropertyChanged("clrValue");
                }
            }
        }

        public int lineStyleIndex
        {
            get { return _styleIndex; }
            set
            {
                if (_styleIndex != value)
                {
                    _styleIndex = value;
                    OnPropertyChanged("lineStyleIndex");
                }
            }
        }

        public int lineWidthIndex
        {
            get { return _widthIndex; }
            set
            {
                if (_widthIndex != value)
                {
                    _widthIndex = value;
                    OnPropertyChanged("lineWidthIndex");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string PropertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(PropertyName));
            }
        }
    }
}
