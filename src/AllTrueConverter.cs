/*
 * Combines the values of a WPF multi-binding into one bool that is true only when every value is a
 * boxed true. Converting back is refused.
 */
using System;
using System.Windows.Data;

namespace SOLVEZA
{
    /// <summary>
    /// 多值绑定：全部输入为 true 时返回 true，否则（含未就绪的值）返回 false。
    /// </summary>
    public class AllTrueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (values == null)
            {
                return false;
            }
            foreach (object value in values)
            {
                if (!(value is bool) || !(bool)value)
                {
                    return false;
                }
            }
            // An empty values array skips the loop, so it yields true.
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
