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
            // Only the UI-to-data direction does anything; false leaves both UI and data
            // unchanged.
            if (bSaveAndValidate)
            {
                UpdateTargetData(true);
            }
        }

        /// <summary>
        /// Updates the data of target.
        /// </summary>
        /// <param name="bSaveAndValidate">if set to <c>true</c>
        /// [from UI toD ata]; otherwise [from Data to UI].</param>
        private void UpdateTargetData(bool bSaveAndValidate)
        {
            if (bSaveAndValidate)
            {
                // Only the description box is written back; the other fields are not touched here.
                ShareElement.UpdateTargetData(txtDescription,
                   TextBox.TextProperty, bSaveAndValidate);
            }
        }
    }
}
