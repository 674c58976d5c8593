namespace SOLVEZA
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class Text2DateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ShareElement.StrToDateTime(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a boxed DateTime. The text comes from
            // ShareElement.DateTimeToStr, in the format given as the parameter.
            return ShareElement.DateTimeToStr((DateTime)value, parameter as string);
        }
    }
}
