/*
 * Shows the project and pile-test parameters of one ParallelSeismicFile and lets them be edited,
 * using a single AnalysisResultData object as the binding source. The constructor fills the combo
 * boxes from App lists and binds their selected indexes: most go to that object, the instrument
 * goes to App.PSTConfig and the test standard to App.PST_Project. grid_para gets the same object
 * as its DataContext. UpdateData copies values between the file and that object in one direction
 * per call, loading the form when the flag is false and writing it back when it is true.
 * Pile-shape changes toggle the second dimension field, and _oldPileShape skips repeated shapes.
 */
using Aspose.Cells;
using SOLVEZA.Control.Tool;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace SOLVEZA
{
    /// <summary>
    /// AnalysisResultBar.xaml 的交互逻辑
    /// </summary>
    public partial class AnalysisResultBar : UserControlBase
    {
        /// <summary>
        /// Shared binding source for the combo boxes and grid_para. The bindings hold this
        /// instance, so assigning a new object here after construction would leave them attached to
        /// the old one while UpdateData uses the new one.
        /// </summary>
        private AnalysisResultData _analysisData;

        public AnalysisResultBar()
        {
            InitializeComponent();

            _analysisData = new AnalysisResultData();  //绑定数据源到UserControl

            cmbConcrete.ItemsSource = null;
            cmbConcrete.ItemsSource = App.ConcreteLst;
            // Concrete grade is kept as a position in App.ConcreteLst; UpdateData converts between
            // the file's grade and this index with ShareElement.
            cmbConcrete.SetBinding(System.Windows.Controls.ComboBox.SelectedIndexProperty,
                    new System.Windows.Data.Binding("ConcreteI") { Source = _analysisData});
            comboxPileShape.SetBinding(System.Windows.Controls.ComboBox.SelectedIndexProperty,
                    new System.Windows.Data.Binding("PileShapeI") { Source = _analysisData });

            cmbPileType.ItemsSource = null;
            cmbPileType.ItemsSource = App.IntegrityLst;
            cmbPileType.SetBinding(System.Windows.Controls.ComboBox.SelectedIndexProperty,
                    new System.Windows.Data.Binding("IntegrityI") { Source = _analysisData });

            grid_para.DataContext = _analysisData;

            //仪器型号
            testMachine.ItemsSource = null;
            testMachine.ItemsSource = App.InstrumentModels;
            // Bound to App.PSTConfig rather than _analysisData, so the instrument choice goes
            // straight to the shared configuration and takes no part in UpdateData.
            testMachine.SetBinding(System.Windows.Controls.ComboBox.SelectedIndexProperty,
                    new System.Windows.Data.Binding("InstrumentIndex") { Source = App.PSTConfig });

            //检测依据
            testDependency.ItemsSource = null;
            testDependency.ItemsSource = App.TestStandard;
            testDependency.SelectedIndex = 0;
            // SetBinding replaces the local value 0 set just above, so the shown standard comes
            // from App.PST_Project.TestNorm.
            testDependency.SetBinding(System.Windows.Controls.ComboBox.SelectedIndexProperty,
                    new System.Windows.Data.Binding("TestNorm") { Source = App.PST_Project });
        }

        /// <summary>
        /// Copies in one direction only: false loads the file's values into _analysisData for
        /// display, and true writes the edited values back into the file.
        /// </summary>
        public void UpdateData(ParallelSeismicFile _pstFile, bool bSaveAndValidate = false)
        {
            if (!bSaveAndValidate)
            {
                
                _analysisData.ProName = _pstFile.ProParameter.ProName;
                _analysisData.TestUnits = _pstFile.ProParameter.TestUnits;
                _analysisData.ConstructUnits = _pstFile.ProParameter.ConstructUnits;
                _analysisData.TestPerson = _pstFile.ProParameter.TestPerson;
                _analysisData.TestDate = _pstFile.ProParameter.TestDate;
                _analysisData.TestTime = _pstFile.ProParameter.TestTime;
                _analysisData.PileShapeI = _pstFile.ExperimentPara.PileShape;
                // Diameter1 carries Diameter for shape 0 and Length for any other shape, while
                // Diameter2 always takes Width; e.g. shape 1 with Length 800 and Width 600 shows
                // 800 and 600.
                _analysisData.Diameter1 = (_pstFile.ExperimentPara.PileShape == 0) ? _pstFile.ExperimentPara.Diameter : _pstFile.ExperimentPara.Length;
                _analysisData.Diameter2 = _pstFile.ExperimentPara.Width;
                // Shows the end depth that the shift direction picks, the same one the save below
                // writes back.
                _analysisData.TestDepth = _pstFile.get_MaxDepth();
                _analysisData.PileLength = _pstFile.ExperimentPara.PrePL;
                _analysisData.ModifyPL = _pstFile.ExperimentPara.ModifyPL;
                _analysisData.PileVelocity = _pstFile.ExperimentPara.Velocity;
                _analysisData.BearingLayerV = _pstFile.ExperimentPara.BLVelocity;
                _analysisData.IntegrityI = _pstFile.ExperimentPara.IntegrityI;
                _analysisData.ConcreteI = ShareElement.ConcreteGradeToIndex(_pstFile.ExperimentPara.ConcreteGrade);
                _analysisData.Remark = _pstFile.ExperimentPara.Description;
            }
            else
            {
                // Runs first so that text still pending in the five listed text boxes reaches
                // _analysisData before it is copied into the file.
                UpdateTargetData(bSaveAndValidate);
                _pstFile.ProParameter.ProName = _analysisData.ProName;
                _pstFile.ProParameter.TestUnits = _analysisData.TestUnits;
                _pstFile.ProParameter.ConstructUnits = _analysisData.ConstructUnits;
                _pstFile.ProParameter.TestPerson = _analysisData.TestPerson;
                _pstFile.ProParameter.TestDate = _analysisData.TestDate;
                _pstFile.ProParameter.TestTime = _analysisData.TestTime;
                _pstFile.ExperimentPara.PileShape = _analysisData.PileShapeI;
                // Only the fields of the current shape are written: shape 0 leaves Length and
                // Width untouched, and other shapes leave Diameter untouched.
                if (_analysisData.PileShapeI == 0)
                {
                    _pstFile.ExperimentPara.Diameter = _analysisData.Diameter1;
                }
                else
                {
                    _pstFile.ExperimentPara.Length = _analysisData.Diameter1;
                    _pstFile.ExperimentPara.Width = _analysisData.Diameter2;
                }

                // The single TestDepth field goes to StartDepth when ShiftDirection is 0 and to
                // EndDepth for any other direction.
                if (_pstFile.ExperimentPara.ShiftDirection == 0)
                {
                    _pstFile.ExperimentPara.StartDepth = _analysisData.TestDepth;
                }
                else
                {
                    _pstFile.ExperimentPara.EndDepth = _analysisData.TestDepth;
                }
                _pstFile.ExperimentPara.PrePL = _analysisData.PileLength;
                _pstFile.ExperimentPara.ModifyPL = _analysisData.ModifyPL;
                _pstFile.ExperimentPara.Velocity = _analysisData.PileVelocity;
                _pstFile.ExperimentPara.BLVelocity = _analysisData.BearingLayerV;
                _pstFile.ExperimentPara.IntegrityI = _analysisData.IntegrityI;
                _pstFile.ExperimentPara.ConcreteGrade = ShareElement.IndexToConreteGrade(_analysisData.ConcreteI);
                _pstFile.ExperimentPara.Description = _analysisData.Remark;
            }
        }

        /// <summary>
        /// Starts at -1 so the first SwitchPileShape call with a selected index always sets the
        /// visibility.
        /// </summary>
        private int _oldPileShape = -1;     
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Applies the visibility for the index the binding has set by load time; later changes
            // arrive through OnPileShapeChanged.
            SwitchPileShape(comboxPileShape.SelectedIndex);
        }

        private void SwitchPileShape(int nPileShape)
        {
            if (nPileShape == _oldPileShape)
            {
                return;
            }

            // Only index 1 shows the second dimension; every other index hides it, and Hidden
            // keeps its layout space.
            if (nPileShape == 1)
            {
                labelMul1.Visibility = Visibility.Visible;
                txtDiameter2.Visibility = Visibility.Visible;
            }
            else
            {
                labelMul1.Visibility = Visibility.Hidden;
                txtDiameter2.Visibility = Visibility.Hidden;
            }
            _oldPileShape = nPileShape;
        }

        private void OnPileShapeChanged(object sender, SelectionChangedEventArgs e)
        {
            int nPileShape;

            nPileShape = comboxPileShape.SelectedIndex;
            
            SwitchPileShape(nPileShape);
        }

        /// <summary>
        /// Does nothing unless the flag is true; only these five text boxes are handed to
        /// ShareElement.UpdateTargetData, and other fields are not touched here.
        /// </summary>
        private void UpdateTargetData(bool bSaveAndValidate)
        {
            if (bSaveAndValidate)
            {
                ShareElement.UpdateTargetData(txtProName, TextBox.TextProperty, true);
                ShareElement.UpdateTargetData(txtTestUnit, TextBox.TextProperty, true);
                ShareElement.UpdateTargetData(txtConLUnit, TextBox.TextProperty, true);
                ShareElement.UpdateTargetData(txtTestPerson, TextBox.TextProperty, true);
                ShareElement.UpdateTargetData(txtDiameter1, TextBox.TextProperty, true);
            }
        }
    }
}
