/*
 * Converts between a bound int and its text in WPF bindings, and maps text that cannot be parsed
 * to 0.
 */
namespace SOLVEZA
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class Int32ToTextBoxConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing needs the source to be an int; another type throws here.
            return ((int)value).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int intText;
            // Text that is null, not a string, or not a valid int becomes 0.
            if (int.TryParse(value as string, out intText))
            {
                return intText;
            }
            return 0;
        }
    }
}
