/*
 * Asks where to insert a node, forward or back of the selected depth, and at what distance,
 * keeping that distance strictly between zero and the step limit of the chosen direction. The
 * constructor snapshots App.PSTConfig's position and step depth, may force the position and
 * default the distance, then sets up the ruleDistance rule. OnCancel restores the snapshot and
 * OnOK stores the checked direction. OnInsertNodePosChanged swaps the rule's upper bound to match
 * the sender, and MatualCheckValidation marks or clears the text box error by hand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using Aspose.Words;
using Aspose.Words.Drawing;
using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    /// <summary>
    /// WinInsertNode.xaml 的交互逻辑
    /// </summary>
    public partial class WinInsertNode : WindowBase
    {
        private bool _bFirst = true;

        //relative to last pressed OK or Cancel button.
        //in such case we need restore the InsertNodePos to it's initial state and form process gather this info by check the DialogResult.
        private bool _bPressedOk = false;

        /// <summary>
        /// Values read from App.PSTConfig before the constructor changes them; OnCancel writes them
        /// back.
        /// </summary>
        private eINSERTNODEPOS _insertNodePos;
        private float _fInsertStepDepth;

        private float _fMaxStepDepthPre = 999999.0f;
        private float _fMaxStepDepthNext = 999999.0f;

        private CDepthRangeValidationRule _distanceRuler;
        public WinInsertNode()
        {
            InitializeComponent();
        }
        public WinInsertNode(int nNodeType, float fSelDepth, float maxStepDepthPre, float maxStedDepthNext)
        {
            _fMaxStepDepthPre = maxStepDepthPre;
            _fMaxStepDepthNext = maxStedDepthNext;

            InitializeComponent();
           
            _insertNodePos = (eINSERTNODEPOS)App.PSTConfig.InsertNodePos;
            _fInsertStepDepth = App.PSTConfig.InsertStepDepth;
            // A limit at or below PEPS2 leaves no room on that side, so the position is forced to
            // the other side and that button is disabled. If both limits are that small, the
            // second check wins, leaving 0 with both buttons disabled.
            if (MyMath.LessThanEqual(_fMaxStepDepthPre, (float)MyMath.PEPS2))
            {
                App.PSTConfig.InsertNodePos = 1;
                this.rBtnInsertForward.IsEnabled = false;
            }
            if (MyMath.LessThanEqual(_fMaxStepDepthNext, (float)MyMath.PEPS2))
            {
                App.PSTConfig.InsertNodePos = 0;
                this.rBtnInsertBack.IsEnabled = false;
            }
            // The rule's upper bound follows the position as it stands after any forcing above,
            // not the one first read from the config.
            float fStep = (App.PSTConfig.InsertNodePos == (int)eINSERTNODEPOS.INSERT_FORWARD ? _fMaxStepDepthPre : _fMaxStepDepthNext);

            _distanceRuler = this.ruleDistance;
            _distanceRuler.MaxValue = fStep;
            _distanceRuler.bCanEqual =  false;
            _distanceRuler.Description = CLanguageHelper.FromResourceDictionary("DlgInsertNode.DistanceValidation.Description");
            if (_fInsertStepDepth == (float)0f)
            {
                //default set to half
                App.PSTConfig.InsertStepDepth =  (int)( fStep * 1000.0f) / 2 * 0.001f;
            }
            this.labelCur.Content = CLanguageHelper.FromResourceDictionary("DlgInsertNode.CurrentDepth") + string.Format("{0:F2}m", fSelDepth);
            this.txtBlockShiftLayers.Text = App.ParallelSeismicFile.ShiftLayers.ToString();
            if (App.PSTConfig.InsertNodePos == (int)eINSERTNODEPOS.INSERT_FORWARD)
            {
                this.rBtnInsertForward.IsChecked = true;
            }
            else
            {
                this.rBtnInsertBack.IsChecked = true;
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.YesButton != null)
            {
                this.YesButton.Click += new RoutedEventHandler(OnOK);
            }
            if (this.NoButton != null)
            {
                this.NoButton.Click += new RoutedEventHandler(OnCancel);
            }
            this.MatualCheckValidation();
        }
        private void OnOK(object sender, RoutedEventArgs e)
        {
            // Leaves the dialog open while ShareElement.IsValid reports the window invalid.
            if (!ShareElement.IsValid(this))
            {
                return;
            }
            App.PSTConfig.InsertNodePos = (this.rBtnInsertForward.IsChecked == true) ? (int)eINSERTNODEPOS.INSERT_FORWARD : (int)eINSERTNODEPOS.INSERT_BACK;
            this._bPressedOk = true;
            this.DialogResult = true;
        }
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            // Undoes both the forcing and defaulting done in the constructor and any step depth
            // written to the config while the dialog was open.
            App.PSTConfig.InsertNodePos = (int)_insertNodePos;
            App.PSTConfig.InsertStepDepth = _fInsertStepDepth;
            this.DialogResult = false;
        }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
        private void OnInsertNodePosChanged(object sender, RoutedEventArgs e)
        {
            // Ignores events that arrive before the constructor assigns _distanceRuler.
            if (_distanceRuler == null)
            {
                return;
            }
            if ((sender as RadioButton) == this.rBtnInsertForward)
            {
                _distanceRuler.MaxValue = _fMaxStepDepthPre;
            }
            else
            {
                _distanceRuler.MaxValue = _fMaxStepDepthNext;
            }
           
            string strText = this.txtDistance.Text;
            float fStep = _fInsertStepDepth;
            
            // A parsed value that differs from the stored depth is written to the config, and the
            // manual check is skipped. Unparsable text or an unchanged value falls through to the
            // check against the new bound.
            if (float.TryParse(strText, out fStep))
            {
                if (!MyMath.Equal(fStep, App.PSTConfig.InsertStepDepth))
                {
                    App.PSTConfig.InsertStepDepth = fStep;
                    return;
                }
            }
            this.MatualCheckValidation();
        }
        private void MatualCheckValidation()
        {
            if (_distanceRuler == null)
            {
                return;
            }
            // Only the upper bound is checked here. Because the rule is strict, a depth equal to
            // the bound also fails: with a bound of 2.0, a depth of 2.0 is marked invalid with the
            // rule's error.
            if (MyMath.GreaterThanEqual(App.PSTConfig.InsertStepDepth, (float)_distanceRuler.MaxValue))
            {
                BindingExpressionBase bindingExpressBase = this.txtDistance.GetBindingExpression(TextBox.TextProperty);
                Validation.MarkInvalid(bindingExpressBase, new ValidationError(_distanceRuler, this.txtDistance));
            }
            else
            {
                //force cleared.
                if (Validation.GetHasError(this.txtDistance))
                {
                    BindingExpressionBase bindingExpressBase = this.txtDistance.GetBindingExpression(TextBox.TextProperty);
                    Validation.ClearInvalid(bindingExpressBase);
                }
            }
        }
    }
}
