/*
 * Passes a boolean binding value straight through to a menu item's enabled state, in both
 * directions.
 */
using System;
using System.Windows.Data;

namespace SOLVEZA
{
    /// <summary>
    /// 波列图右键菜单的可用状态：IsEnableCopy/IsEnablePaste 直接作为 MenuItem.IsEnabled。
    /// </summary>
    public class ProfileContextMenuConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Only a boxed true gives true; null or any non-bool value gives false, so the item
            // stays disabled.
            return value is bool && (bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return value is bool && (bool)value;
        }
    }
}
