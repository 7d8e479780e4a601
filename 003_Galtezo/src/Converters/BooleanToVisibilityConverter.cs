using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Galtezo.Converters
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Visibility.Hidden;
            // Only the string "true" shows the element. A boxed bool true is not equal to it and
            // gives Hidden. Hidden keeps the element's layout space.
            if ("true".Equals(value))
            {
                return Visibility.Visible;
            }

            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
