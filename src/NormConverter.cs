/*
 * Maps a bound int to a bool telling whether it equals the integer in the converter parameter, and
 * maps true back to that integer.
 */
namespace SOLVEZA
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class NormConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert.ToInt32 accepts the parameter as either "2" or 2. A value of 2 with
            // parameter "2" gives true.
            return (int)value == System.Convert.ToInt32(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A false value returns null, so nothing is written back to the int.
            if (!(bool)value) return null;
            return System.Convert.ToInt32(parameter.ToString());
        }
    }
}
