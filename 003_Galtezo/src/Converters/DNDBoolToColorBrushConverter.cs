/*
 * Maps a nullable bool bound value to a cached brush: true gets one fixed color, while false and
 * null share a second one. GetSolidBrush keeps one SolidColorBrush per Color in SolidBrushes, so
 * the false and null cases both return the same brush instance. ConvertBack ignores its input and
 * returns false, and the static ColorFromName converts a System.Drawing color name to a WPF Color.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Windows.Data;
using System.Windows.Media;

namespace Galtezo.Converters
{
    [System.Windows.Data.ValueConversion(typeof(bool), typeof(System.Windows.Media.SolidColorBrush))]
    public class DNDBoolToColorBrushConverter : IValueConverter
    {
        /// <summary>
        /// Brush cache keyed by Color, created empty in the constructor and filled by GetSolidBrush
        /// for the life of this converter instance.
        /// </summary>
        public IDictionary<System.Windows.Media.Color, System.Windows.Media.SolidColorBrush> SolidBrushes;
        [System.Security.SecurityCritical]
        public DNDBoolToColorBrushConverter()
        {
            this.SolidBrushes = new Dictionary<System.Windows.Media.Color, System.Windows.Media.SolidColorBrush>();
        }
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public System.Windows.Media.SolidColorBrush GetSolidBrush(System.Windows.Media.Color color)
        {
            System.Windows.Media.SolidColorBrush sb = null;
            // Only the first request for a Color allocates; later ones return the stored brush.
            if (!SolidBrushes.TryGetValue(color, out sb))
            {
                sb = new System.Windows.Media.SolidColorBrush(color);
                SolidBrushes.Add(color, sb);
            }
            return sb;
        }
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Accepts a boxed bool or null; any other type throws InvalidCastException at this
            // cast.
            bool? boolValue = (bool?)value;
            if (boolValue.HasValue)
            {
                if (boolValue.Value)
                {
                    return GetSolidBrush(Color.FromRgb(219, 72, 90));
                }
                else
                {
                    return GetSolidBrush(Color.FromRgb(30, 58, 80));
                }
            }
            // Null gets the same RGB as false, so the cache returns the very brush used for false.
            return GetSolidBrush(Color.FromRgb(30, 58, 80));
        }
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Always false, regardless of the incoming brush.
            return false;
        }
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public static System.Windows.Media.Color ColorFromName(string colorName)
        {
            // FromRgb makes the result opaque, so the source color's alpha is dropped.
            System.Drawing.Color col = System.Drawing.Color.FromName(colorName);
            return System.Windows.Media.Color.FromRgb(col.R, col.G, col.B);
        }
    }
}
