using System;
using System.Windows;
using System.Windows.Data;
namespace SOLVEZA
{
    /// <summary>
    /// 此类用于进行Bool类型到Visibility类型的转换。
    /// </summary>
    public class Bool2VisibiliyConverter : IValueConverter
    {
        #region IValueConverter 成员
        /// <summary>
        /// 用于值转换。
        /// </summary>
        /// <param name="value">输入值。</param>
        /// <param name="targetType">输入值的对象类型。</param>
        /// <param name="parameter">额外输入参数。</param>
        /// <param name="culture">文化。</param>
        /// <returns>返回转换后的值。</returns>
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // A null or non-bool value throws here; false maps to Hidden, so the element keeps its
            // layout space rather than collapsing.
            return (bool)value ? Visibility.Visible : Visibility.Hidden;
        }
        /// <summary>
        /// 用于反向值转换。
        /// </summary>
        /// <param name="value">调用Convert方法得到的值。</param>
        /// <param name="targetType">调用Convert方法得到的值的类型。</param>
        /// <param name="parameter">转换类型。</param>
        /// <param name="culture">文化。</param>
        /// <returns>返回反向转换后的值。</returns>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Both Hidden and Collapsed read back as false; only Visible gives true.
            return (Visibility)value == Visibility.Visible ? true : false;
        }
        #endregion
    }
}
