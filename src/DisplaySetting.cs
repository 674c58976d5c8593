using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace SOLVEZA
{
    /// <summary>
    /// Display and analysis state shared by the views, dialogs and commands (App.DisplaySetting).
    /// Every setter raises PropertyChanged when the value changes.
    /// </summary>
    public class DisplaySetting : INotifyPropertyChanged
    {
        private Color _clrMouseLine = Colors.Red;
        private Color _clrSelDeepIndex = Colors.MediumSeaGreen;
        private Color _clrFill = Colors.Black;
        private CurveStyleItem[] _curveStyleItems;

        private int _displayMode = 0;
        private int _fillModeIndex = 0;
        private int _highLightProfileI = 1;
        private int _horShiftPoint = 10;
        private int _verShiftScale = 10;
        private int _spectrumReIndex = 8;
        private int _stretchCompressGrear = 4;
        private int _defaultZoomInScale = 300;
        private int _waveZoomInScale = 2;

        private bool _isEnableTestDate = false;
        private bool _showTrigger = false;
        private bool _isExpandGraph = false;
        private bool _isSelectedTrendLine = false;
        private bool _tendencyState = false;
        private bool _canExecuteExport = false;
        private bool _canDelOrInsertNode = true;

        private float _pbStartDepth = 0f;
        private float _pbEndDepth = 0f;
        private float _blStartDepth = 0f;
        private float _blEndDepth = 0f;

        private GRAPHMODE _graphMode = GRAPHMODE.ScatterMode;
        private PROFILEDISPLAYMODE _pfDisplayMode = PROFILEDISPLAYMODE.WaveMode;
        private WAVEMODE _waveMode = WAVEMODE.Time;
        private ELanguage _language = ELanguage.Chinese;

        /// <summary>
        /// Crosshair line that follows the mouse.
        /// </summary>
        public Color ClrMouseLine
        {
            get { return _clrMouseLine; }
            set { SetValue(ref _clrMouseLine, value, "ClrMouseLine"); }
        }

        /// <summary>
        /// Line marking the selected depth in the graphs.
        /// </summary>
        public Color ClrSelDeepIndex
        {
            get { return _clrSelDeepIndex; }
            set { SetValue(ref _clrSelDeepIndex, value, "ClrSelDeepIndex"); }
        }

        /// <summary>
        /// Fill of the waves (see FillModeIndex).
        /// </summary>
        public Color ClrFill
        {
            get { return _clrFill; }
            set { SetValue(ref _clrFill, value, "ClrFill"); }
        }

        /// <summary>
        /// Line styles on screen, in the order of PrintContentSetting.PrintStyleItems: wave,
        /// central axis, depth-time curve (arrival marker), histogram curve, trend curve.
        /// </summary>
        public CurveStyleItem[] CurveStyleItems
        {
            get { return _curveStyleItems; }
            set { SetValue(ref _curveStyleItems, value, "CurveStyleItems"); }
        }

        /// <summary>
        /// Amplitude scale of the waves: 0 each trace's own maximum, 1 the section maximum,
        /// 2 scaled by the trigger factor (DataViewType).
        /// </summary>
        public int DisplayMode
        {
            get { return _displayMode; }
            set { SetValue(ref _displayMode, value, "DisplayMode"); }
        }

        /// <summary>
        /// Wave fill: 0 and 1 fill one side each, 2 both sides, any other value none.
        /// </summary>
        public int FillModeIndex
        {
            get { return _fillModeIndex; }
            set { SetValue(ref _fillModeIndex, value, "FillModeIndex"); }
        }

        /// <summary>
        /// Index of the highlighted section, the one that trace edits apply to.
        /// </summary>
        public int HighLightProfileI
        {
            get { return _highLightProfileI; }
            set { SetValue(ref _highLightProfileI, value, "HighLightProfileI"); }
        }

        /// <summary>
        /// Samples a trace moves per horizontal shift (0-300).
        /// </summary>
        public int HorShiftPoint
        {
            get { return _horShiftPoint; }
            set { SetValue(ref _horShiftPoint, value, "HorShiftPoint"); }
        }

        /// <summary>
        /// Percent a trace moves per vertical shift (0-100).
        /// </summary>
        public int VerShiftScale
        {
            get { return _verShiftScale; }
            set { SetValue(ref _verShiftScale, value, "VerShiftScale"); }
        }

        /// <summary>
        /// Spectrum refine index: 1 or a power of two.
        /// </summary>
        public int SpectrumReIndex
        {
            get { return _spectrumReIndex; }
            set { SetValue(ref _spectrumReIndex, value, "SpectrumReIndex"); }
        }

        /// <summary>
        /// Stretch/compress gear, 2 to App.CurMaxStretchGrear.
        /// </summary>
        public int StretchCompressGrear
        {
            get { return _stretchCompressGrear; }
            set { SetValue(ref _stretchCompressGrear, value, "StretchCompressGrear"); }
        }

        /// <summary>
        /// Custom wave magnification in percent (20-300), used when WaveZoomInScale is 6.
        /// </summary>
        public int DefaultZoomInScale
        {
            get { return _defaultZoomInScale; }
            set { SetValue(ref _defaultZoomInScale, value, "DefaultZoomInScale"); }
        }

        /// <summary>
        /// Index 0-5 into App.CurverZoomInRates; 6 means DefaultZoomInScale.
        /// </summary>
        public int WaveZoomInScale
        {
            get { return _waveZoomInScale; }
            set { SetValue(ref _waveZoomInScale, value, "WaveZoomInScale"); }
        }

        public bool IsEnableTestDate
        {
            get { return _isEnableTestDate; }
            set { SetValue(ref _isEnableTestDate, value, "IsEnableTestDate"); }
        }

        /// <summary>
        /// Whether the grid view shows the trigger channel.
        /// </summary>
        public bool ShowTrigger
        {
            get { return _showTrigger; }
            set { SetValue(ref _showTrigger, value, "ShowTrigger"); }
        }

        /// <summary>
        /// Whether the grid view shows the highlighted section alone, enlarged.
        /// </summary>
        public bool IsExpandGraph
        {
            get { return _isExpandGraph; }
            set { SetValue(ref _isExpandGraph, value, "IsExpandGraph"); }
        }

        public bool IsSelectedTrendLine
        {
            get { return _isSelectedTrendLine; }
            set { SetValue(ref _isSelectedTrendLine, value, "IsSelectedTrendLine"); }
        }

        /// <summary>
        /// Trend-line editing mode.
        /// </summary>
        public bool TendencyState
        {
            get { return _tendencyState; }
            set { SetValue(ref _tendencyState, value, "TendencyState"); }
        }

        public bool CanExecuteExport
        {
            get { return _canExecuteExport; }
            set { SetValue(ref _canExecuteExport, value, "CanExecuteExport"); }
        }

        /// <summary>
        /// Enables deleting and inserting depth nodes (together with an open file).
        /// </summary>
        public bool CanDelOrInsertNode
        {
            get { return _canDelOrInsertNode; }
            set { SetValue(ref _canDelOrInsertNode, value, "CanDelOrInsertNode"); }
        }

        /// <summary>
        /// Depth window (m) of the pile-body points used for trend fitting.
        /// </summary>
        public float PBStartDepth
        {
            get { return _pbStartDepth; }
            set { SetValue(ref _pbStartDepth, value, "PBStartDepth"); }
        }

        public float PBEndDepth
        {
            get { return _pbEndDepth; }
            set { SetValue(ref _pbEndDepth, value, "PBEndDepth"); }
        }

        /// <summary>
        /// Depth window (m) of the bearing-layer points used for trend fitting.
        /// </summary>
        public float BLStartDepth
        {
            get { return _blStartDepth; }
            set { SetValue(ref _blStartDepth, value, "BLStartDepth"); }
        }

        public float BLEndDepth
        {
            get { return _blEndDepth; }
            set { SetValue(ref _blEndDepth, value, "BLEndDepth"); }
        }

        public GRAPHMODE GraphMode
        {
            get { return _graphMode; }
            set { SetValue(ref _graphMode, value, "GraphMode"); }
        }

        public PROFILEDISPLAYMODE PFDisplayMode
        {
            get { return _pfDisplayMode; }
            set { SetValue(ref _pfDisplayMode, value, "PFDisplayMode"); }
        }

        public WAVEMODE WaveMode
        {
            get { return _waveMode; }
            set { SetValue(ref _waveMode, value, "WaveMode"); }
        }

        public ELanguage Language
        {
            get { return _language; }
            set { SetValue(ref _language, value, "Language"); }
        }

        /// <summary>
        /// Sets the line styles to their defaults, the same as the print defaults.
        /// </summary>
        public void SetDefaultCurveStyle()
        {
            CurveStyleItems = new CurveStyleItem[]
            {
                new CurveStyleItem() { clrValue = Colors.Black, lineStyleIndex = 1, lineWidthIndex = 0 },
                new CurveStyleItem() { clrValue = Colors.Black, lineStyleIndex = 1, lineWidthIndex = 0 },
                new CurveStyleItem() { clrValue = Colors.Black, lineStyleIndex = 1, lineWidthIndex = 1 },
                new CurveStyleItem() { clrValue = Colors.Black, lineStyleIndex = 1, lineWidthIndex = 1 },
                new CurveStyleItem() { clrValue = Colors.Green, lineStyleIndex = 1, lineWidthIndex = 1 },
            };
            UpdateLanguage();
        }

        /// <summary>
        /// Re-reads the line-style labels from the current language.
        /// </summary>
        public void UpdateLanguage()
        {
            if (_curveStyleItems == null) return;
            _curveStyleItems[0].sLabelContent = CLanguageHelper.FromResourceDictionary("PrintLineStyle.Wave");
            _curveStyleItems[1].sLabelContent = CLanguageHelper.FromResourceDictionary("PrintLineStyle.CentralAxis");
            _curveStyleItems[2].sLabelContent = CLanguageHelper.FromResourceDictionary("PrintLineStyle.DepthTimeCurve");
            _curveStyleItems[3].sLabelContent = CLanguageHelper.FromResourceDictionary("PrintLineStyle.HistogramCurve");
            _curveStyleItems[4].sLabelContent = CLanguageHelper.FromResourceDictionary("PrintLineStyle.TrendCurve");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void SetValue<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
