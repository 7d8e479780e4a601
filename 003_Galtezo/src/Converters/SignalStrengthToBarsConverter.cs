/*
 * Colors one signal bar: the bound int is compared with that bar's threshold from
 * ConverterParameter. Below the threshold gives Gray, at or above it LimeGreen; e.g. value 3 with
 * "4" is Gray, with "3" LimeGreen.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Data;

namespace Galtezo.Converters
{
    public class SignalStrengthToBarsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int; null or another type throws here.
            int val = (int)value;
            // A null or non-numeric parameter throws during parsing.
            int rule = int.Parse(parameter.ToString()); // XAML'de ConverterParameter üzerinden bir parametre alınıyor.

            if (val < rule)
                return System.Windows.Media.Brushes.Gray;
            else
                return System.Windows.Media.Brushes.LimeGreen;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // DoNothing leaves the binding source unchanged.
            return Binding.DoNothing;
        }
    }
}
