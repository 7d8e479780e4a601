/*
 * Maps a nullable bool bound value to one of three fixed brushes: one for true, one for false and
 * one for null. GetSolidBrush keeps one SolidColorBrush per Color in SolidBrushes, so repeated
 * conversions hand back the same brush instance instead of allocating a new one each time.
 * ConvertBack ignores its input and returns false, and the static ColorFromName turns a
 * System.Drawing color name into a WPF Color.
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
    public class AccountBoolToColorBrushConverter : IValueConverter
    {
        /// <summary>
        /// Cache of brushes keyed by Color, filled lazily by GetSolidBrush and shared by every
        /// conversion on this converter instance; it is public and can be replaced or cleared from
        /// outside.
        /// </summary>
        public IDictionary<System.Windows.Media.Color, System.Windows.Media.SolidColorBrush> SolidBrushes;

        public AccountBoolToColorBrushConverter()
        {
            this.SolidBrushes = new Dictionary<System.Windows.Media.Color, System.Windows.Media.SolidColorBrush>();
        }

        public System.Windows.Media.SolidColorBrush GetSolidBrush(System.Windows.Media.Color color)
        {
            System.Windows.Media.SolidColorBrush sb = null;
            // On a miss the new brush is created and stored, so a later call with an equal Color
            // (same A, R, G and B) returns this same instance; Add cannot hit a duplicate key here
            // because TryGetValue just failed.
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
            // The unboxing cast accepts a boxed bool or null; any other value type, such as a
            // string, throws InvalidCastException here.
            bool? boolValue = (bool?)value;
            if (boolValue.HasValue)
            {
                if (boolValue.Value)
                {
                    return GetSolidBrush(System.Windows.Media.Color.FromRgb(82, 214, 105));
                }
                else
                {
                    return GetSolidBrush(System.Windows.Media.Color.FromRgb(233, 95, 82));
                }
            }
            // Reached only when the bound value is null.
            return GetSolidBrush(System.Windows.Media.Color.FromRgb(171, 173, 173));
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Always returns false, whatever the brush passed in.
            return false;
        }
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public static System.Windows.Media.Color ColorFromName(string colorName)
        {
            // FromRgb builds a fully opaque Color, so any alpha in the named System.Drawing color
            // is dropped and only R, G and B carry over.
            System.Drawing.Color col = System.Drawing.Color.FromName(colorName);
            return System.Windows.Media.Color.FromRgb(col.R, col.G, col.B);
        }
    }
}
