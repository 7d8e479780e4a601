/*
 * Formats a bound date for display as day, abbreviated month name and year; ConvertBack returns
 * the value unchanged.
 */
using System;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Windows.Data;


namespace Galtezo.Converters
{
    class DateToStringConverter : IValueConverter
    {
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A DateTime, or the history's "yyyy-MM-dd" text, which is read as one.
            DateTime val = System.Convert.ToDateTime(value, CultureInfo.InvariantCulture);
            // No format provider is given, so the month abbreviation and the '/' date separator
            // come from the current thread culture.
            return val.ToString("dd/MMM/yyyy");

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the displayed string itself, not a DateTime.
            return value;
        }
    }
}
