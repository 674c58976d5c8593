/*
 * Edits four depths, the start and end of a PB interval and of a BL interval, ordered from shallow
 * to deep. CLayers holds the values and raises change notices. The window binds one text box to
 * each value through FloatDepth2TextConverter and, in the four-argument constructor, attaches a
 * CDepthRangeValidationRule whose bounds are the neighbouring depths or the file's depth range.
 * OnLayersPropertyChanged keeps those bounds following the neighbours and pushes PB end and BL
 * start apart when they cross. OnOKClick copies the four values to App.DisplaySetting only after
 * the window validates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    /// <summary>
    /// WinLayers.xaml 的交互逻辑
    /// </summary>
    public partial class WinTrendencyLayers : WindowBase
    {
        private CLayers _layers;
        /// <summary>
        /// Each rule is replaced by a bounded one in the four-argument constructor;
        /// OnLayersPropertyChanged updates whichever instances the fields hold.
        /// </summary>
        private CDepthRangeValidationRule _PBSRuler = new CDepthRangeValidationRule();
        private CDepthRangeValidationRule _PBRuler = new CDepthRangeValidationRule();
        private CDepthRangeValidationRule _BLRuler = new CDepthRangeValidationRule();
        private CDepthRangeValidationRule _BLERuler = new CDepthRangeValidationRule();
        /// <summary>
        /// These bindings carry no validation rules, and the four rule fields hold default rules that no binding uses.
        /// </summary>
        public WinTrendencyLayers()
        {
            this.InitializeComponent();
            this._layers = new CLayers();
            this._layers.PropertyChanged += new PropertyChangedEventHandler(OnLayersPropertyChanged);
            this.DataContext = this._layers;
            this.DataBindings1();
            Binding endBinding = new Binding("PBEndDepth") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new FloatDepth2TextConverter() };
            this.txtPBEndD.SetBinding(TextBox.TextProperty, endBinding);
            Binding bldepthBinding = new Binding("BLStartDepth") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new FloatDepth2TextConverter() };
            this.txtBLStartD.SetBinding(TextBox.TextProperty, bldepthBinding);
        }
        public WinTrendencyLayers(float pbsd, float pbed, float blsd, float bled)
        {
            this.InitializeComponent();
            this._layers = new CLayers(pbsd, pbed, blsd, bled);
            this._layers.PropertyChanged += new PropertyChangedEventHandler(OnLayersPropertyChanged);
            this.DataContext = this._layers;
            //binding with validation.
            float fRangeValue =  App.ParallelSeismicFile.get_MinDepth();
            this._PBSRuler = new CDepthRangeValidationRule() { MinValue = fRangeValue, MaxValue = _layers.PBEndDepth};
            Binding PBSBinding = new Binding("PBStartDepth") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,NotifyOnValidationError = true,Converter= new FloatDepth2TextConverter() };
            PBSBinding.ValidationRules.Add(_PBSRuler);
            this.txtPBStartD.SetBinding(TextBox.TextProperty, PBSBinding);

            this._PBRuler = new CDepthRangeValidationRule() { MinValue = _layers.PBStartDepth, MaxValue = _layers.BLStartDepth};
            Binding PBEBinding = new Binding("PBEndDepth") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,NotifyOnValidationError = true ,Converter= new FloatDepth2TextConverter()};
            PBEBinding.ValidationRules.Add(_PBRuler);
            this.txtPBEndD.SetBinding(TextBox.TextProperty, PBEBinding);

            this._BLRuler = new CDepthRangeValidationRule() { MinValue = _layers.PBEndDepth, MaxValue = _layers.BLEndDepth};
            Binding BLBinding = new Binding("BLStartDepth") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged ,NotifyOnValidationError = true,Converter= new FloatDepth2TextConverter()};
            BLBinding.ValidationRules.Add(_BLRuler);
            this.txtBLStartD.SetBinding(TextBox.TextProperty, BLBinding);

            fRangeValue = App.ParallelSeismicFile.get_MaxDepth();
            this._BLERuler = new CDepthRangeValidationRule() { MinValue = _layers.BLStartDepth, MaxValue = fRangeValue};
            Binding BLEBinding = new Binding("BLEndDepth") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged ,NotifyOnValidationError = true,Converter= new FloatDepth2TextConverter()};
            BLEBinding.ValidationRules.Add(_BLERuler);
            this.txtBLEndD.SetBinding(TextBox.TextProperty, BLEBinding);
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.YesButton != null)
            {
                this.YesButton.Click += new RoutedEventHandler(OnOKClick);
            }
            if (this.NoButton != null)
            {
                this.NoButton.Click += new RoutedEventHandler(OnCancelClick);
            }
        }
        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            if (!ShareElement.IsValid(this))
            {
                return;
            }
            // Removing a newly created delegate works because delegates for the same method and
            // target compare equal, so this detaches the handler added in the constructor.
            this._layers.PropertyChanged -= new PropertyChangedEventHandler(OnLayersPropertyChanged);
            App.DisplaySetting.PBStartDepth = _layers.PBStartDepth;
            App.DisplaySetting.PBEndDepth = _layers.PBEndDepth;
            App.DisplaySetting.BLStartDepth = _layers.BLStartDepth;
            App.DisplaySetting.BLEndDepth = _layers.BLEndDepth;
            // Marks the click handled so it is not routed further up the element tree.
            e.Handled = true;
            this.DialogResult = true;
        }
        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            this._layers.PropertyChanged -= new PropertyChangedEventHandler(OnLayersPropertyChanged);
            e.Handled = true;
            this.DialogResult = false;
        }
        private void DataBindings1()
        {
            Binding PBSBinding = new Binding("PBStartDepth") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new FloatDepth2TextConverter() };
            this.txtPBStartD.SetBinding(TextBox.TextProperty, PBSBinding);
            Binding BLEBinding = new Binding("BLEndDepth") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter=new FloatDepth2TextConverter()};
            this.txtBLEndD.SetBinding(TextBox.TextProperty, BLEBinding);
        }
        private void OnLayersPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
           
            // Each change moves the bounds of the rules next to it: PBStartDepth only sets the PB
            // end rule's minimum, and BLEndDepth only sets the BL start rule's maximum.
            if (e.PropertyName == "PBStartDepth")
            {

                this._PBRuler.MinValue = this._layers.PBStartDepth;
            }
            else if (e.PropertyName == "PBEndDepth")
            {
                this._PBSRuler.MaxValue = this._layers.PBEndDepth;
                this._BLRuler.MinValue = this._layers.PBEndDepth;
                // Example: with PB end 20 and BL start 30, a PB end of 35 moves BL start to 35.
                // That setter raises BLStartDepth, whose branch below moves the PB end rule's
                // maximum and the BL end rule's minimum to 35, then finds the two depths equal, so
                // the exchange stops.
                if (_layers.BLStartDepth < _layers.PBEndDepth)
                {
                    this._layers.BLStartDepth = this._layers.PBEndDepth;
                }
            }
            else if (e.PropertyName == "BLStartDepth")
            {
                this._PBRuler.MaxValue = this._layers.BLStartDepth;
                this._BLERuler.MinValue = this._layers.BLStartDepth;
                // In the mirror case, a BL start set below PB end drags PB end down to it, and the
                // re-entrant PBEndDepth branch ends because the depths are then equal.
                if (this._layers.PBEndDepth > _layers.BLStartDepth)
                {
                    _layers.PBEndDepth = _layers.BLStartDepth;
                }
            }
            else if (e.PropertyName == "BLEndDepth")
            {
                this._BLRuler.MaxValue = this._layers.BLEndDepth;
            }
        }
    }
    /// <summary>
    /// Holds the four depths, all zero unless given to the constructor; it does no ordering of its
    /// own.
    /// </summary>
    public class CLayers : INotifyPropertyChanged
    {
        private float _fPBStartDepth = 0.0f;
        private float _fPBEndDepth = 0.0f;
        private float _fBLStartDepth = 0.0f;
        private float _fBLEndDepth = 0.0f;
        public CLayers()
        {
        }
        public CLayers(float pbStartDepth, float pbEndDepth, float blStartDepth, float blEndDepth)
        {
            this._fPBStartDepth = pbStartDepth;
            this._fPBEndDepth = pbEndDepth;
            this._fBLStartDepth = blStartDepth;
            this._fBLEndDepth = blEndDepth;
        }

        public float PBStartDepth
        {
            get { return _fPBStartDepth; }
            set
            {
                // Raising only on a real change is what ends the re-entrant updates in
                // OnLayersPropertyChanged; the comparison is exact float equality.
                if (_fPBStartDepth != value)
                {
                    _fPBStartDepth = value;
                    OnPropertyChanged("PBStartDepth");
                }
            }

        }
        public float PBEndDepth
        {
            get { return _fPBEndDepth; }
            set
            {
                if (_fPBEndDepth != value)
                {
                    _fPBEndDepth = value;
                    OnPropertyChanged("PBEndDepth");
                }
            }
        }
        public float BLStartDepth
        {
            get { return _fBLStartDepth; }
            set
            {
                if (_fBLStartDepth != value)
                {
                    _fBLStartDepth = value;
                    OnPropertyChanged("BLStartDepth");
                }
            }
        }
        public float BLEndDepth
        {
            get { return _fBLEndDepth; }
            set
            {
                if (_fBLEndDepth != value)
                {
                    _fBLEndDepth = value;
                    OnPropertyChanged("BLEndDepth");
                }
            }
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyname)
        {
            // With no subscribers the event field is null, so nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }
        #endregion
    }
    /// <summary>
    /// Accepts text that parses as a float inside MinValue to MaxValue, inclusive when bCanEqual is
    /// true and strict otherwise. Any other input gets a message built from Description and the two
    /// bounds.
    /// </summary>
    public class CDepthRangeValidationRule : ValidationRule
    {
        /// <summary>
        /// These are held as object, so MinValue and MaxValue must be set to boxed floats and
        /// bCanEqual to a boxed bool, because Validate unboxes them with casts that throw for any
        /// other type.
        /// </summary>
        private object _fMinValue = (float)0;
        private object _fMaxValue = (float)0;
        private object _bCanEqual = true;
        /// <summary>
        /// Read from the resource dictionary once per instance, when the rule is created.
        /// </summary>
        private object _strDescription = CLanguageHelper.FromResourceDictionary("DlgTrendFitting.Validation.Description");
        public CDepthRangeValidationRule()
        { }
        public object MinValue
        {
            get { return _fMinValue; }
            set { _fMinValue = value; }
        }
        public object MaxValue
        {
            get { return _fMaxValue; }
            set { _fMaxValue = value; }
        }
        public object bCanEqual
        {
            get { return _bCanEqual; }
            set { _bCanEqual = value; }
        }
        public object Description
        {
            get { return _strDescription; }
            set { _strDescription = value; }
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            float fInput;
            // Parses with the thread's current culture, not the cultureInfo argument. Text that
            // does not parse skips the range test and gets the error message.
            if (float.TryParse(value.ToString(), out fInput))
            {
                bool bEqual = ((bool)this.bCanEqual);
                // Example with bounds 10 and 20: input 20 passes when bCanEqual is true and fails
                // when it is false, while 9.9 fails either way.
                if ((bEqual && MyMath.GreaterThanEqual(fInput, (float)_fMinValue) && MyMath.LessThanEqual(fInput, (float)_fMaxValue)) ||
                    (!bEqual && MyMath.GreaterThan(fInput, (float)_fMinValue) && MyMath.LessThan(fInput, (float)_fMaxValue)))
                {
                    return ValidationResult.ValidResult;
                }
            }
            string strPrompt = "";
            string strFormat = "";
            // Picks one of two resource formats by the same flag; each is given the description,
            // the minimum and the maximum as format arguments 0, 1 and 2.
            if ((bool)_bCanEqual)
            {
                strFormat = CLanguageHelper.FromResourceDictionary("DlgTrendFitting.Validation.CanEqualPromptFormat");
            }
            else
            {
                strFormat = CLanguageHelper.FromResourceDictionary("DlgTrendFitting.Validation.PromptFormat");
            }
            strPrompt = string.Format(strFormat, _strDescription, (float)this.MinValue, (float)this.MaxValue);
            return new ValidationResult(false, strPrompt);
        }
    }
}
