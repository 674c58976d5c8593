/*
 * Converts between a float shown as a whole number and its text in WPF bindings, with null or
 * unparseable input mapped to zero.
 */
namespace SOLVEZA
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class FloatZeroPrecisionToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return "0";
            // The custom format "0" rounds to an integer, so 2.6f shows as "3".
            return ((float)value).ToString("0");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return 0f;
            string str = value as string;
            float ret = 0;
            // TryParse failure leaves ret at 0, and the code returns 0f explicitly.
            if (!float.TryParse(str, out ret)) return 0f;
            return ret;
        }
    }
}
