/*
 * User control whose code-behind only loads its XAML layout.
 */
using System.Windows.Controls;

namespace SOLVEZA
{
    /// <summary>
    /// RealTimeInfoStaff.xaml 的交互逻辑
    /// </summary>
    public partial class RealTimeInfoStaff : UserControl
    {
        public RealTimeInfoStaff()
        {
            InitializeComponent();
        }
    }
}
