/*
 * Panel for editing a test file's descriptive data: a TestFileInfo object is the DataContext of
 * mainPanel, and UpdateData moves values between it and the currently open
 * App.ParallelSeismicFile. Saving first pushes each control's binding into TestFileInfo, then
 * parses its strings into the file's project and experiment parameters; loading formats the model
 * values back into strings. SwitchPileShape shows or hides the second dimension inputs to match
 * the pile shape, and remembers the last shape so repeated calls with the same shape do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;


namespace SOLVEZA
{
    /// <summary>
    /// FileInfoStafff.xaml 的交互逻辑
    /// </summary>
    public partial class FileInfoStafff : UserControl
    {
        /// <summary>
        /// 桩身形状
        /// 0-圆桩;1-方桩
        /// </summary>
        private int _oldPileShape;
        /// <summary>
        /// Set once in the constructor as mainPanel's DataContext; assigning a different object
        /// later would not rebind the panel.
        /// </summary>
        public TestFileInfo TestFileInfo;
        /// <summary>
        /// Reference to the open file's ExperimentPara, taken again on every UpdateData;
        /// assignments through it change the file's parameter object directly.
        /// </summary>
        private ExperimentParameter _expParamerter; // 需要浅拷贝
        public FileInfoStafff()
        {
            InitializeComponent();

            this.comboConcrete.ItemsSource = null;
            this.comboConcrete.ItemsSource = App.ConcreteLst;
            this.TestFileInfo = new TestFileInfo();
            mainPanel.DataContext = TestFileInfo;
        }
        ~FileInfoStafff()
        {
            this.TestFileInfo = null;
        }
        private void comboPileShape_SelectionChanged(object sender, SelectionChangedEventArgs e)
        { 
            // SelectedIndex is −1 when nothing is selected, which SwitchPileShape treats as out of
            // range.
            int nPileShape = comboPileShape.SelectedIndex;
            SwitchPileShape(nPileShape);
        }
        private void comboConcrete_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }
        private void SwitchPileShape(int nPileShape)
        {
            // An out-of-range shape is remembered without touching visibility, so the next valid
            // shape, even the previous one, is applied instead of being skipped by the equality
            // check below.
            if (nPileShape < 0 || nPileShape > 2)          // 校验下.
            {
                _oldPileShape = nPileShape;
                return;
            }
            // _oldPileShape starts at 0, so a first call with 0 returns here and the controls keep
            // the visibility set in XAML.
            if(_oldPileShape == nPileShape)
            {
                return;
            }

            // 方桩.
            if (nPileShape == 1)
            { 
                // Only shape 1 shows the second size box, second expansion box and their labels;
                // shapes 0 and 2 hide them, and Hidden keeps their layout space.
                labelMul1.Visibility = Visibility.Visible;
                txtPileDiameter2.Visibility = Visibility.Visible;
                labelMul2.Visibility = Visibility.Visible;
                txtKuodi2.Visibility = Visibility.Visible;
            }
            // 圆桩.
            else
            {
                labelMul1.Visibility = Visibility.Hidden;
                txtPileDiameter2.Visibility = Visibility.Hidden;
                labelMul2.Visibility = Visibility.Hidden;
                txtKuodi2.Visibility = Visibility.Hidden;
            }
            _oldPileShape = nPileShape;
        }
        #region---方法---
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SwitchPileShape(this.TestFileInfo.nPileShape);
            if (App.ParallelSeismicFile != null)
            {
                // _expParamerter stays null if no file exists at load time; UpdateData takes it
                // again from the current file.
                _expParamerter = App.ParallelSeismicFile.ExperimentPara;
            }
        }

        /// <summary>
        /// 将UI上的数据刷新到文件信息中,或者从文件中更新UI上的数据.
        /// </summary>
        /// <param name="bSaveAndValidate">true-将数据更新到模型中;false-从数据模型中更新到数据面板上.</param>
        /// <returns></returns>
        public bool UpdateData(bool bSaveAndValidate = true)
        {
            // Without an open file nothing is read or written and false is returned.
            if (App.ParallelSeismicFile == null || !App.ParallelSeismicFile.IsOpen)
            {
                return false;
            }
            _expParamerter = App.ParallelSeismicFile.ExperimentPara;

            // 从数据面板上更新到数据模型中.
            if (bSaveAndValidate)
            {                
                // Pushing the bindings first makes TestFileInfo hold the latest typed text before
                // it is parsed.
                UpdateTargetData(true);

                // 文件信息->数据模型.
                // 工程参数.
                App.ParallelSeismicFile.ProParameter.BoltNumber = TestFileInfo.StrBoltNumber;

                // 实验参数.
                try
                {
                    _expParamerter.PileShape = System.Convert.ToByte(TestFileInfo.nPileShape);
                    // A round pile (0) stores one diameter; any other shape stores length from the
                    // first box and width from the second.
                    if (TestFileInfo.nPileShape == 0)
                    {
                        _expParamerter.Diameter = int.Parse(TestFileInfo.StrDiameter1); 
                    }
                    else
                    {
                        _expParamerter.Length = int.Parse(TestFileInfo.StrDiameter1);
                        _expParamerter.Width = int.Parse(TestFileInfo.StrDiameter2);
                    }

                    // ShiftDirection 0 writes the depth to StartDepth, any other value to
                    // EndDepth; loading at the else branch uses the same rule.
                    if (_expParamerter.ShiftDirection == 0)
                    {
                        _expParamerter.StartDepth = float.Parse(TestFileInfo.StrTestDepth); 
                    }
                    else
                    {
                        _expParamerter.EndDepth = float.Parse(TestFileInfo.StrTestDepth);
                    }

                    // The UI value is scaled by 1000 and truncated, so "1.5" is stored as 1500 and
                    // "1.2345" as 1234.
                    float holeDistance = float.Parse(TestFileInfo.StrHoleDistance) * 1000;
                    _expParamerter.HoleDistance = (int)holeDistance;
                }
                catch (System.FormatException)
                {
                    // Fields assigned before the failing parse keep their new values;
                    // ConcreteGrade and Remark are not updated.
                    return false;
                }
                _expParamerter.ConcreteGrade = ShareElement.IndexToConreteGrade(TestFileInfo.nConreteGrade); 

            
                // 备注.
                App.ParallelSeismicFile.ProParameter.Remark = TestFileInfo.StrRemark;
            }

            // 数据模型->UI.
            else
            {
                // 工程参数.
                TestFileInfo.StrBoltNumber = App.ParallelSeismicFile.ProParameter.BoltNumber;
                
                // 实验参数.
                TestFileInfo.nPileShape = _expParamerter.PileShape;
                // Called after nPileShape is set so the controls match the loaded shape; the model
                // value is whatever byte was stored.
                SwitchPileShape(TestFileInfo.nPileShape);
                TestFileInfo.StrKuoDi1 = "0";
                TestFileInfo.StrKuoDi2 = "0";
                if (_expParamerter.PileShape == 0)
                {
                    TestFileInfo.StrDiameter1 = _expParamerter.Diameter.ToString("");
                }
                else
                {
                    TestFileInfo.StrDiameter1 = _expParamerter.Length.ToString();
                    TestFileInfo.StrDiameter2 = _expParamerter.Width.ToString();
                }
                if (_expParamerter.ShiftDirection == 0)
                {
                    TestFileInfo.StrTestDepth = _expParamerter.StartDepth.ToString("0.00"); 
                }
                else
                {
                    TestFileInfo.StrTestDepth = _expParamerter.EndDepth.ToString("0.00");
                }

                // Reverses the save scaling: 1500 becomes 1.5 and is shown as "1.500".
                float holeDistance = _expParamerter.HoleDistance*1.0f/ 1000;
                TestFileInfo.StrHoleDistance = holeDistance.ToString("0.000");

                // Interval and sample length are only displayed; the save branch never reads them
                // back.
                TestFileInfo.StrInterval = _expParamerter.SampleInterval.ToString("0");
                TestFileInfo.StrSampleLen = _expParamerter.SampleLength.ToString();
                TestFileInfo.nConreteGrade = ShareElement.ConcreteGradeToIndex(_expParamerter.ConcreteGrade);

                // 备注.
                TestFileInfo.StrRemark = App.ParallelSeismicFile.ProParameter.Remark;
            }
            return true;
        }
        
         
        private void UpdateTargetData(bool bSaveAndValidate)
        {
            // A false argument does nothing; each call pushes the control's bound value into
            // TestFileInfo.
            if (bSaveAndValidate)
            {
                ShareElement.UpdateTargetData(txtBoltNumber, TextBox.TextProperty, true);
                ShareElement.UpdateTargetData(comboPileShape, Selector.SelectedIndexProperty, true);
                ShareElement.UpdateTargetData(txtPileDiameter1, TextBox.TextProperty, true);
                ShareElement.UpdateTargetData(txtPileDiameter2, TextBox.TextProperty, true);
                ShareElement.UpdateTargetData(txtKuodi1, TextBox.TextProperty, true);
                ShareElement.UpdateTargetData(txtKuodi2, TextBox.TextProperty, true);
                ShareElement.UpdateTargetData(txtTestDepth, TextBox.TextProperty, true);
                ShareElement.UpdateTargetData(txtDistance, TextBox.TextProperty, true);
                ShareElement.UpdateTargetData(comboConcrete, Selector.SelectedIndexProperty, true);
                ShareElement.UpdateTargetData(txtRemark, TextBox.TextProperty, true);
            }
        }
        #endregion

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter only pushes the control values into TestFileInfo; the file's parameters change
            // only through UpdateData(true).
            if (e.Key == Key.Return)
            {
                UpdateTargetData(true);
            }
        }
    }
}
