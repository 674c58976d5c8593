/*
 * Turns a boolean into menu visibility: true collapses the item, and false, null or a non-bool
 * value shows it.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace SOLVEZA
{
    /// <summary>
    /// 趋势线状态(TendencyState)到菜单可见性：趋势线状态下隐藏，否则显示。
    /// </summary>
    public class ProfileMenuVisibilityConverter2 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return (value is bool && (bool)value) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Hidden and Collapsed both map back to true, so only Visible and Collapsed convert
            // back to the value they came from.
            return (Visibility)value != Visibility.Visible;
        }
    }
}
