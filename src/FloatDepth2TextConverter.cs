/*
 * Converts between a float and its text for WPF bindings: floats are shown with two decimals, and
 * text is parsed back to a float.
 */
namespace SOLVEZA
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class FloatDepth2TextConverter : IValueConverter
    {
        /// <summary>
        /// 转换float成文本（保留两位精度）
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed as a float, so the bound source must be a float. ToString uses
            // the current culture, not the culture argument, so 1.5f shows as "1.50".
            return ((float)value).ToString("0.00");
        }

        /// <summary>
        /// 转换文本成float
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            float ret;
            // Text that is null, not a string, or unparseable yields 0 instead of throwing.
            if (float.TryParse(value as string, out ret))
            {
                return ret;
            }
            return 0;
        }
    }
}
