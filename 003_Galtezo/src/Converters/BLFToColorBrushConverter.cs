/*
 * Maps a color name given as the bound value to a cached SolidColorBrush. The value is turned into
 * text, upper-cased and matched against six names, each mapped to a fixed RGB color, and anything
 * else falls back to the same color as "GRAY". GetSolidBrush stores one brush per Color in
 * SolidBrushes, so equal colors share a single brush instance. ConvertBack returns false, and
 * ColorFromName converts a System.Drawing color name to a WPF Color.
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
    public class BLFToColorBrushConverter : IValueConverter
    {
        /// <summary>
        /// Per-instance brush cache filled on demand by GetSolidBrush; equal Color values map to
        /// one stored brush.
        /// </summary>
        public IDictionary<System.Windows.Media.Color, System.Windows.Media.SolidColorBrush> SolidBrushes;

        public BLFToColorBrushConverter()
        {
            this.SolidBrushes = new Dictionary<System.Windows.Media.Color, System.Windows.Media.SolidColorBrush>();
        }

        public System.Windows.Media.SolidColorBrush GetSolidBrush(System.Windows.Media.Color color)
        {
            System.Windows.Media.SolidColorBrush sb = null;
            // A cache miss creates the brush once and stores it; every later request for that
            // Color returns the stored instance.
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
            // ToString is called on the value first, so a null value throws
            // NullReferenceException; upper-casing makes the match case-insensitive, e.g. "green"
            // and "Green" both hit the "GREEN" case.
            switch (value.ToString().ToUpper())
            {
                case "GREEN":
                    return GetSolidBrush(Color.FromRgb(89, 165, 152));
                case "RED":
                    return GetSolidBrush(Color.FromRgb(224, 67, 96));
                case "YELLOW":
                    return GetSolidBrush(Color.FromRgb(206, 176, 18));
                case "GRAY":
                    return GetSolidBrush(Color.FromRgb(52, 75, 91));
                case "PURPLE":
                    return GetSolidBrush(Color.FromRgb(153, 51, 255));
                case "BROWN":
                    return GetSolidBrush(Color.FromRgb(139, 69, 19));
                default:
                    // Unknown names use the same RGB as "GRAY", so both resolve to one cached
                    // brush: "blue" falls here and gets the very instance "gray" produced.
                    return GetSolidBrush(Color.FromRgb(52, 75, 91));
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Always returns false; the brush is not mapped back to a name.
            return false;
        }
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public static System.Windows.Media.Color ColorFromName(string colorName)
        {
            // FromRgb yields an opaque Color, so alpha from the System.Drawing color is not
            // carried over.
            System.Drawing.Color col = System.Drawing.Color.FromName(colorName);
            return System.Windows.Media.Color.FromRgb(col.R, col.G, col.B);
        }
    }
}
