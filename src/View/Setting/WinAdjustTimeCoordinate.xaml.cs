/*
 * Lets the user choose a time range in ms, bounded by the sample's total length. The constructor
 * fills the text boxes from the current range. OK parses both boxes and, only if the range is
 * valid, stores the values and sets DialogResult to true; otherwise it shows the allowed bounds
 * and leaves the values unchanged.
 */
using System.Globalization;
using System.Windows;

namespace SOLVEZA.View.Setting
{
    /// <summary>
    /// 调整时距图的时间坐标范围(ms)。
    /// </summary>
    public partial class WinAdjustTimeCoordinate : Window
    {
        /// <summary>
        /// 可设置的最大时间(ms)
        /// </summary>
        private float _fTotalTime;

        /// <summary>
        /// These hold the constructor values until OK succeeds, so a cancelled dialog reports the
        /// range it opened with.
        /// </summary>
        public float MinimumTimeValue { get; private set; }

        public float MaximumTimeValue { get; private set; }

        /// <param name="fMinimum">当前最小时间(ms)</param>
        /// <param name="fMaximum">当前最大时间(ms)</param>
        /// <param name="fTotalTimes">采样总时长(us)</param>
        public WinAdjustTimeCoordinate(float fMinimum, float fMaximum, float fTotalTimes)
        {
            InitializeComponent();
            MinimumTimeValue = fMinimum;
            MaximumTimeValue = fMaximum;
            // The total arrives in us and is kept in ms to compare with the typed values, so 50000
            // us becomes 50 ms.
            _fTotalTime = fTotalTimes / 1000;
            // ToString uses the current culture, the same one TryParse uses in OnOKClick, so the
            // shown text parses back.
            txtMinimum.Text = fMinimum.ToString("0.000");
            txtMaximum.Text = fMaximum.ToString("0.000");
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            float fMinimum, fMaximum;
            // Rejects unparsable text, a negative minimum, an empty or inverted range and a
            // maximum past the total. With a 50 ms total, 0 to 50 passes and 10 to 10 fails.
            if (!float.TryParse(txtMinimum.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out fMinimum)
                || !float.TryParse(txtMaximum.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out fMaximum)
                || fMinimum < 0 || fMinimum >= fMaximum || fMaximum > _fTotalTime)
            {
                txtError.Text = string.Format("0 <= Minimum < Maximum <= {0:0.000}", _fTotalTime);
                return;
            }
            MinimumTimeValue = fMinimum;
            MaximumTimeValue = fMaximum;
            DialogResult = true;
        }
    }
}
