/*
 * Maps a call-history entry's text to a brush for WPF binding by looking for localized direction
 * words, then localized outcome words, inside the lowercased text. Convert picks a color and hands
 * it to GetSolidBrush, which keeps one brush per color in this instance's SolidBrushes dictionary,
 * so repeated rows share brush objects. Every failure path returns a brush instead of throwing,
 * and converting back yields false. ColorFromName is a separate static helper that turns a color
 * name into an opaque media color.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;
using System.Runtime.ExceptionServices;
using System.Security;
using Galtezo.Properties.Languages;

namespace Galtezo.Converters
{
    [ValueConversion(typeof(bool), typeof(SolidColorBrush))]
    public class HistoryDirectionToColorConverter : IValueConverter
    {
        /// <summary>
        /// Cache of brushes keyed by color, filled by GetSolidBrush and kept for the lifetime of
        /// this converter instance.
        /// </summary>
        public IDictionary<Color, SolidColorBrush> SolidBrushes;

        [SecurityCritical]
        public HistoryDirectionToColorConverter()
        {
            try
            {
                // If this assignment fails, the field stays null and GetSolidBrush falls into its
                // catch on every call.
                SolidBrushes = new Dictionary<Color, SolidColorBrush>();
            }
            catch (Exception) { }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public SolidColorBrush GetSolidBrush(Color color)
        {
            try
            {
                SolidColorBrush solidColorBrush = null;

                // On a miss the new brush is stored, so a second request for the same color
                // returns the same object.
                if (SolidBrushes.TryGetValue(color, out solidColorBrush) == false)
                {
                    solidColorBrush = new SolidColorBrush(color);
                    SolidBrushes.Add(color, solidColorBrush);
                }

                return solidColorBrush;
            }
            catch (Exception)
            {
                // This fallback brush is built fresh and never cached, so each failing call yields
                // a new object.
                return new SolidColorBrush(Color.FromRgb(79, 146, 139));
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Lowercasing both this text and each localized word makes the matching
                // case-insensitive; a null value throws here and ends in the catch fallback.
                string colorName = value.ToString().ToLower();

                // Incoming is tested before Outgoing, so text containing both words takes this
                // branch; within each branch Successful is tested first, so text holding both
                // Successful and Busy gets the success color.
                if (colorName.Contains(Lang.Incoming.ToLower()))
                {
                    if (colorName.Contains(Lang.Successful.ToLower()))
                    {
                        return GetSolidBrush(Color.FromRgb(44, 159, 251));
                    }
                    else if (colorName.Contains(Lang.Unanswered.ToLower()))
                    {
                        return GetSolidBrush(Color.FromRgb(237, 57, 63));
                    }
                    else if (colorName.Contains(Lang.Busy.ToLower()))
                    {
                        return GetSolidBrush(Color.FromRgb(237, 57, 63));
                    }
                    else
                    {
                        // Incoming text with no recognized outcome gets the same brush as a
                        // successful incoming call, just as unmatched outgoing text below gets the
                        // successful outgoing brush.
                        return GetSolidBrush(Color.FromRgb(44, 159, 251));
                    }
                }
                else if (colorName.Contains(Lang.Outgoing.ToLower()))
                {
                    if (colorName.Contains(Lang.Successful.ToLower()))
                    {
                        return GetSolidBrush(Color.FromRgb(141, 198, 70));
                    }
                    else if (colorName.Contains(Lang.Unanswered.ToLower()))
                    {
                        return GetSolidBrush(Color.FromRgb(237, 57, 63));
                    }
                    else if (colorName.Contains(Lang.Busy.ToLower()))
                    {
                        return GetSolidBrush(Color.FromRgb(237, 57, 63));
                    }
                    else
                    {
                        return GetSolidBrush(Color.FromRgb(141, 198, 70));
                    }
                }
                else
                {
                    // With no direction word, only exact matches against these fixed literals get
                    // the brush used for unanswered calls; any other text gets the default brush.
                    if (colorName == "arkaplancagrisi")
                    {
                        return GetSolidBrush(Color.FromRgb(237, 57, 63));
                    }
                    else if (colorName == "rejected by dnd")
                    {
                        return GetSolidBrush(Color.FromRgb(237, 57, 63));
                    }
                    else if (colorName == "background call")
                    {
                        return GetSolidBrush(Color.FromRgb(237, 57, 63));
                    }
                    else
                    {
                        return GetSolidBrush(Color.FromRgb(44, 159, 251));
                    }
                }
            }
            catch (Exception)
            {
                // Same color as the default branch, so an error renders like an unrecognized
                // entry.
                return GetSolidBrush(Color.FromRgb(44, 159, 251));
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Conversion back yields false whatever the input.
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public static Color ColorFromName(string colorName)
        {
            try
            {
                // An unknown name gives a color whose components are all zero, so the result
                // matches the catch branch; any alpha is dropped because FromRgb always produces
                // an opaque color.
                System.Drawing.Color color = System.Drawing.Color.FromName(colorName);
                return Color.FromRgb(color.R, color.G, color.B);
            }
            catch (Exception)
            {
                return Color.FromRgb(0, 0, 0);
            }
        }
    }
}
