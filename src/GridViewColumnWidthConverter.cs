/*
 * Divides a bound width by an integer given as the converter parameter, and multiplies it back in
 * ConvertBack, so a column can take a share of the available width.
 */
namespace SOLVEZA
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class GridViewColumnWidthConverter : IValueConverter
    {
        /// <summary>
        /// Both members are explicit interface implementations, so they can only be called through
        /// IValueConverter.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no width or no parameter, both directions fall back to a fixed 80.0.
            if (value == null || parameter == null)
            {
                return 80.0;
            }
            int number = 0;
            // A parameter that is not an integer string divides by 1. Example: width 400.0 with
            // "4" gives 100.0, and ConvertBack turns 100.0 back into 400.0.
            if (!int.TryParse(parameter as string, out number)) number = 1;
            return (Double)value / number;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return 80.0;
            }
            int number = 0;
            if (!int.TryParse(parameter as string, out number)) number = 1;
            return (Double)value * number;
        }
    }
}
