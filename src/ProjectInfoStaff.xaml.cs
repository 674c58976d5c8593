/*
 * Edits the open file's project parameters through a local copy that the panel binds to.
 * UpdateData copies six fields between that copy and App.ParallelSeismicFile.ProParameter, in the
 * direction its flag gives. Saving first flushes the text boxes' Text bindings and afterwards
 * passes the file's parameters to App.PST_Project.UpdateData. Pressing Return only flushes the
 * bindings, so typed text reaches the file only through UpdateData(true).
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace SOLVEZA
{
    /// <summary>
    /// ProjectInfoStaff.xaml 的交互逻辑：编辑当前文件的工程参数(ProjectParamerter)
    /// </summary>
    public partial class ProjectInfoStaff : UserControl
    {
        /// <summary>
        /// 界面上的工程参数副本，UpdateData 时与文件的 ProParameter 相互复制。
        /// </summary>
        private ProjectParamerter _proParameter;

        public ProjectInfoStaff()
        {
            InitializeComponent();

            // The copy is created once and stays the DataContext. UpdateData sets its properties
            // and never replaces it, so the bindings keep the same source object.
            _proParameter = new ProjectParamerter();
            mainPanel.DataContext = _proParameter;
        }

        /// <summary>
        /// 将UI上的数据刷新到文件信息中,或者从文件中更新UI上的数据.
        /// </summary>
        /// <param name="bSaveAndValidate">true-将数据更新到模型中;false-从数据模型中更新到数据面板上.</param>
        public bool UpdateData(bool bSaveAndValidate = true)
        {
            // If no file is open, or the file is closed, nothing is copied in either direction and
            // false is returned.
            if (App.ParallelSeismicFile == null || !App.ParallelSeismicFile.IsOpen)
            {
                return false;
            }

            ProjectParamerter fileParameter = App.ParallelSeismicFile.ProParameter;
            if (bSaveAndValidate)
            {
                // The text boxes are flushed first, as Return does, so the fields copied below
                // include the latest typing.
                UpdateTargetData(true);

                // Fields are copied one by one into the file's existing parameter object. Any
                // field not listed here keeps the value it had in the file.
                fileParameter.ProName = _proParameter.ProName;
                fileParameter.TestUnits = _proParameter.TestUnits;
                fileParameter.ConstructUnits = _proParameter.ConstructUnits;
                fileParameter.TestPerson = _proParameter.TestPerson;
                fileParameter.TestDate = _proParameter.TestDate;
                fileParameter.TestTime = _proParameter.TestTime;
                // The project panel is given the file's object after all six fields are written.
                App.PST_Project.UpdateData(fileParameter);
            }
            else
            {
                // Loading copies the same six fields the other way. It neither flushes bindings
                // nor notifies the project panel.
                _proParameter.ProName = fileParameter.ProName;
                _proParameter.TestUnits = fileParameter.TestUnits;
                _proParameter.ConstructUnits = fileParameter.ConstructUnits;
                _proParameter.TestPerson = fileParameter.TestPerson;
                _proParameter.TestDate = fileParameter.TestDate;
                _proParameter.TestTime = fileParameter.TestTime;
            }
            return true;
        }

        /// <summary>
        /// The flag is passed unchanged to each call, and this class only ever passes true.
        /// </summary>
        private void UpdateTargetData(bool bSaveAndValidate)
        {
            ShareElement.UpdateTargetData(txtProName, TextBox.TextProperty, bSaveAndValidate);
            ShareElement.UpdateTargetData(txtTestUnits, TextBox.TextProperty, bSaveAndValidate);
            ShareElement.UpdateTargetData(txtConstructUnits, TextBox.TextProperty, bSaveAndValidate);
            ShareElement.UpdateTargetData(txtTestPerson, TextBox.TextProperty, bSaveAndValidate);
            ShareElement.UpdateTargetData(txtTestDate, TextBox.TextProperty, bSaveAndValidate);
            ShareElement.UpdateTargetData(txtTestTime, TextBox.TextProperty, bSaveAndValidate);
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // 回车只把文本框提交到界面副本，不写入文件
            if (e.Key == Key.Return)
            {
                UpdateTargetData(true);
            }
        }
    }
}
