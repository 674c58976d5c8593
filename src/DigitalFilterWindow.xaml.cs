/*
 * Dialog that asks for a filter range, a low- or high-pass choice and a cutoff frequency, and
 * hands them to DigitalFilterEvent subscribers on OK. The cutoff box shows the stored frequency
 * for the chosen filter kind.
 */
using System.Windows;
using System.Windows.Controls;

namespace SOLVEZA
{
    /// <summary>
    /// 数字滤波：选择范围（0 = 全部深度，1 = 当前深度）、低通/高通和截止频率（Hz），确定时发出 DigitalFilterEvent
    /// </summary>
    public partial class DigitalFilterWindow : Window
    {
        private int _lowFilter;
        private int _highFilter;

        public event DigitalFilterHandler DigitalFilterEvent;

        /// <summary>
        /// 两个频率为文件中记录的上次低通、高通频率（ExperimentParameter.LowFilter/HighFilter）
        /// </summary>
        public DigitalFilterWindow(int lowFilter, int highFilter)
        {
            InitializeComponent();
            _lowFilter = lowFilter;
            _highFilter = highFilter;
            cmbRange.SelectedIndex = 0;
            cmbFilter.SelectedIndex = 0;
        }

        private void OnFilterChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is low-pass and shows the stored low cutoff; any other index shows the high
            // cutoff.
            txtPass.Text = (cmbFilter.SelectedIndex == 0 ? _lowFilter : _highFilter).ToString();
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            int pass;
            // Non-numeric text keeps the dialog open, with no event and no message.
            if (!int.TryParse(txtPass.Text, out pass))
            {
                return;
            }
            if (DigitalFilterEvent != null)
            {
                DigitalFilterEvent(cmbRange.SelectedIndex, cmbFilter.SelectedIndex == 0, pass);
            }
            // Setting DialogResult closes the dialog and makes ShowDialog return true.
            DialogResult = true;
        }
    }
}
