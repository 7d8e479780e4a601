/*
 * Turns a call-history entry's text into one of two fixed strings for WPF binding. The lowercased
 * text is searched for the localized incoming word, then for the outgoing word, and the first
 * match selects the string. Null, empty or unmatched input, and any exception, give an empty
 * string, so the binding target always receives a string. Converting back yields false.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;
using System.Runtime.ExceptionServices;
using System.Security;
using Galtezo.Properties.Languages;

namespace Galtezo.Converters
{
    [ValueConversion(typeof(bool), typeof(SolidColorBrush))]
    public class HistoryDirectionToIconConverter : IValueConverter
    {
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The null check short-circuits before ToString, so null input returns the empty
                // string without reaching the catch.
                if (value != null && !String.IsNullOrEmpty(value.ToString()))
                {
                    string colorName = value.ToString().ToLower();
                    // Incoming is tested first, so text containing both direction words gets the
                    // incoming string; lowercasing the localized word makes the test
                    // case-insensitive.
                    if (colorName.Contains(Lang.Incoming.ToLower()))
                    {
                        return "M329.905 13.097C319.464-1.162 299.44-4.257 285.181 6.183c-1.152 0.844-2.247 1.764-3.276 2.754l-223.84 223.2l2.56-7.04    c2.369-7.005 3.505-14.367 3.36-21.76V78.057c0.424-15.97-10.612-29.967-26.24-33.28c-17.416-3.006-33.971 8.675-36.977 26.09    c-0.337 1.951-0.492 3.93-0.463 5.91v227.04c0 17.673 14.327 32 32 32h227.2c17.673 0.024 32.019-14.284 32.043-31.957    c0.003-1.946-0.172-3.888-0.523-5.803c-3.313-15.628-17.31-26.664-33.28-26.24h-124.8c-6.571 0.013-13.101 1.039-19.36 3.04    l-10.56 3.36l222.24-222.72C336.917 44.373 338.876 26.478 329.905 13.097z";
                    }
                    else if (colorName.Contains(Lang.Outgoing.ToLower()))
                    {
                        return "M303.193 0H76.153C58.479 0.008 44.159 14.341 44.167 32.014c0.001 1.819 0.157 3.634 0.466 5.426    C47.811 53.196 61.844 64.395 77.913 64h124.8c6.571-0.013 13.101-1.039 19.36-3.04l10.56-3.36L10.393 279.84    c-11.653 11.124-13.611 29.019-4.64 42.4c10.441 14.259 30.464 17.355 44.724 6.914c1.152-0.844 2.247-1.764 3.276-2.754    l223.84-223.2l-2.56 7.04c-2.532 6.976-3.831 14.339-3.84 21.76v125.28c-0.395 16.069 10.804 30.101 26.56 33.28    c17.416 3.006 33.971-8.675 36.977-26.09c0.337-1.951 0.492-3.93 0.463-5.91V32C335.193 14.327 320.866 0 303.193 0z";
                    }
                    else
                    {
                        // Text with neither direction word yields an empty string rather than
                        // null.
                        return "";
                    }
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Nothing is converted back; the result is false for any input.
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
