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
            // The string "true" or a bool true shows the element. Hidden keeps the element's
            // layout space.
            if ("true".Equals(value) || true.Equals(value))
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
