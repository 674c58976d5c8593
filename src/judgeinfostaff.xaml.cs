using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SOLVEZA.Model;
using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    /// <summary>
    /// Interaction logic for JudgeInfoStaff.xaml
    /// </summary>
    public partial class JudgeInfoStaff : UserControl
    {
        #region Constructors
        public JudgeInfoStaff()
        {
            InitializeComponent();
        }
        
        #endregion

        private void comboxLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Update Data
        /// </summary>
        /// <param name="bSaveAndValidate">if set to <c>true</c> 
        /// [from UI to Data ]; otherwise [from Data to UI].</param>
        public void UpdateData(bool bSaveAndValidate)
        {
            // The boxes are bound to the open file's experiment parameters.
            if (!bSaveAndValidate)
            {
                mainPanel.DataContext = App.ParallelSeismicFile.ExperimentPara;
            }
            UpdateTargetData(bSaveAndValidate);
        }

        /// <summary>
        /// Updates the data of target.
        /// </summary>
        /// <param name="bSaveAndValidate">if set to <c>true</c>
        /// [from UI toD ata]; otherwise [from Data to UI].</param>
        private void UpdateTargetData(bool bSaveAndValidate)
        {
            ShareElement.UpdateTargetData(txtTestPileLen, TextBox.TextProperty, bSaveAndValidate);
            ShareElement.UpdateTargetData(txtModifyPileLen, TextBox.TextProperty, bSaveAndValidate);
            ShareElement.UpdateTargetData(txtPileVelocity, TextBox.TextProperty, bSaveAndValidate);
            ShareElement.UpdateTargetData(txtVelocity, TextBox.TextProperty, bSaveAndValidate);
            ShareElement.UpdateTargetData(txtDescription,
               TextBox.TextProperty, bSaveAndValidate);
        }
    }
}
