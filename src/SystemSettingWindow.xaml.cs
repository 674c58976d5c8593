/*
 * Edits display settings in a dialog. Window_Loaded copies the current values from
 * App.DisplaySetting into an s_SystemSetting that serves as the binding source; the stretch gear
 * comes from the open file when there is one. Any property change on that object sets a flag, and
 * OK copies the values back only when the flag is set and the bound fields pass validation. The
 * ValidationRule classes set the ranges the input fields accept.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;



namespace SOLVEZA
{
    public partial class SystemSettingWindow :WindowBase
    {
        private s_SystemSetting _sysParameter ;
        private bool _isParameterChanged = false;

        public SystemSettingWindow()
        {
            InitializeComponent();
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            // Any failing binding rule keeps the dialog open.
            if (!ShareElement.IsValid(this))
            {
                return;
            }
            // Values are written back only after an edit; a dialog confirmed without changes
            // writes nothing.
            if (_isParameterChanged)
            {
                App.DisplaySetting.DefaultZoomInScale = _sysParameter.ZoomInScale;
                App.DisplaySetting.HorShiftPoint = _sysParameter.HorShiftPoint;
                App.DisplaySetting.VerShiftScale = _sysParameter.VerShiftScale;
                App.DisplaySetting.SpectrumReIndex = _sysParameter.SepctrumReIndex;
                App.DisplaySetting.StretchCompressGrear = _sysParameter.StretchGear;
                // Stretch and compress read the open file's gear count.
                if (App.IsFileOpen)
                    App.ParallelSeismicFile.AnalyzedPara.StretchCompressGrear = _sysParameter.StretchGear;
                App.DisplaySetting.IsEnableTestDate = _sysParameter.EnableTestDate;
                App.DisplaySetting.ShowTrigger = _sysParameter.ShowTrigger;   //显示大小通道波形信息
                

            }

            this.DialogResult = true;
            e.Handled = true;
        }
        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            e.Handled = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
           
            _sysParameter = new s_SystemSetting()
            {

                ZoomInScale = App.DisplaySetting.DefaultZoomInScale,
                HorShiftPoint = App.DisplaySetting.HorShiftPoint,
                VerShiftScale = App.DisplaySetting.VerShiftScale,
                SepctrumReIndex = App.DisplaySetting.SpectrumReIndex,
                StretchGear = App.IsFileOpen ? App.ParallelSeismicFile.AnalyzedPara.StretchCompressGrear : App.DisplaySetting.StretchCompressGrear,
                 EnableTestDate = App.DisplaySetting.IsEnableTestDate,
                 ShowTrigger = App.DisplaySetting.ShowTrigger   
                
            };

            // Subscribed after the object is filled, so loading the initial values does not count
            // as a change.
            _sysParameter.PropertyChanged += new PropertyChangedEventHandler(_sysParameter_PropertyChanged);
            this.DataContext = _sysParameter;

            if (YesButton != null)
            {
                YesButton.Click += new RoutedEventHandler(OnOKClick);
            }
            if (this.NoButton != null)
            {
                this.NoButton.Click += new RoutedEventHandler(OnCancelClick);
            }


        }

        void _sysParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _isParameterChanged = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }
    }
    public class ZoomInScaleCheck : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            int zoomvalue;
            // Text that is not an integer, or is outside 20 to 300 inclusive, gets the localized
            // message.
            if (int.TryParse(value.ToString(), out zoomvalue)
                && zoomvalue >= 20 && zoomvalue <= 300)
                return ValidationResult.ValidResult;
            return new ValidationResult(false,
                CLanguageHelper.FromResourceDictionary("DlgSystemSettings.CustomMagnifiedFactor.Validation"));
        }
    }
    public class HorShiftMoveCheck : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            int horshiftvalue;
            // Accepts whole numbers from 0 to 300 inclusive.
            if (int.TryParse(value.ToString(), out horshiftvalue)
                && horshiftvalue >= 0 && horshiftvalue <= 300)
                return ValidationResult.ValidResult;
            return new ValidationResult(false,
                CLanguageHelper.FromResourceDictionary("DlgSystemSettings.HorShiftPoint.Validation"));
        }
    }
    public class VerShiftScaleCheck : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            int verscalevalue;
            // Accepts whole numbers from 0 to 100 inclusive.
            if (int.TryParse(value.ToString(), out verscalevalue) && verscalevalue >= 0 && verscalevalue <= 100)
                return ValidationResult.ValidResult;
           
            return new ValidationResult(false,
                CLanguageHelper.FromResourceDictionary("DlgSystemSettings.VerShiftPoint.Validation"));
        }
    }

    public class SepctrumReIndexCheck : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            int specindex;
            if (int.TryParse(value.ToString(), out specindex))
            {
                //特殊处理特征=1
                if (specindex == 1 || ShareElement.IsPower2(specindex))
                    return ValidationResult.ValidResult;
            }
            return new ValidationResult(false,
                CLanguageHelper.FromResourceDictionary("DlgSystemSettings.RefineIndex.Validation"));
        }

    }

    public class StretchGearCheck : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            int stretchGear;
            // The upper bound is App.CurMaxStretchGrear, read on each check and appended to the
            // message: with a maximum of 8, input 9 fails with a message ending in 8, and input 1
            // also fails.
            if (int.TryParse(value.ToString(), out stretchGear) && stretchGear >= 2 && stretchGear <= App.CurMaxStretchGrear)
                return ValidationResult.ValidResult;

            string err = CLanguageHelper.FromResourceDictionary("DlgSystemSettings.StrechGears.Validation");
            err += string.Format("{0:D}", App.CurMaxStretchGrear);
            return new ValidationResult(false, err);
        }




    }
}
