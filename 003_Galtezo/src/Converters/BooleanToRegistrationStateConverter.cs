/*
 * Converts a nullable bool into one of three labels supplied in the ConverterParameter and maps a
 * label back to a bool. The parameter holds the labels for true, false and null, split on
 * Separator; for example with "OK;Fail;None", true gives "OK", false gives "Fail" and null gives
 * "None". Without a parameter Convert returns a fixed text instead. ConvertBack maps the first
 * label to true and everything else to false.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Windows.Data;

namespace Galtezo.Converters
{
    class BooleanToRegistrationStateConverter : IValueConverter
    {
        /// <summary>
        /// Character the parameter is split on; defaults to ';' and can be set per converter
        /// instance, for example in XAML.
        /// </summary>
        public char Separator { get; set; } = ';';
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string param;

            string[] splitparams;

            param = (string)parameter;


            if (param != null)
            {
                // The parameter must yield at least three parts; with fewer, ElementAt throws
                // ArgumentOutOfRangeException on the first missing index.
                splitparams = param.Split(Separator);
                string success = splitparams.ElementAt(0);
                string failed = splitparams.ElementAt(1);
                string unregistered = splitparams.ElementAt(2);
                // A null value compares unequal to both true and false and reaches the third
                // label; a non-bool value throws InvalidCastException at the cast.
                if ((bool?)value == true)
                    return success;
                else if ((bool?)value == false)
                    return failed;
                else
                    return unregistered;
                
            }
            else
                return "Kayıt Yok";

                
        }

        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null parameter throws NullReferenceException here, unlike Convert, which has a
            // fallback for it.
            string[] splitparams = ((string)parameter).Split(Separator);
            string success = splitparams.ElementAt(0);
            string failed = splitparams.ElementAt(1);
            string unregistered = splitparams.ElementAt(2);
            string state = (string)value;
            // Labels are compared exactly and case-sensitively; the third label and any unknown
            // text both give false, so null does not round-trip.
            if (state == success)
            {
                return true;
            }
            else if (state == failed)
            {
                return false;
            }
            else { return false; }
        }





    }
}
