namespace SOLVEZA
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class Text2DateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ShareElement.StrToDateTime(value as string);
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a boxed DateTime. The text comes from
            // ShareElement.DateTimeToStr.
            return ShareElement.DateTimeToStr((DateTime)value);
        }
    }
}
