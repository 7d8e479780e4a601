/*
 * Replaces six lowercase Turkish letters with ASCII ones, one pair at a time. Uppercase forms such
 * as Ş are left alone, so callers lowercase first.
 */
using System;
using System.Linq;

namespace LDAPClient.Pkg
{
    public class Helper
    {
        public static string ReplaceTurkishCharacters(string str)
        {
            var replacements = new (string from, string to)[]
            {
                ("ö", "o"),
                ("ü", "u"),
                ("ç", "c"),
                ("ğ", "g"),
                ("ş", "s"),
                ("ı", "i")
            };

            foreach (var (from, to) in replacements)
            {
                str = str.Replace(from, to);
            }

            return str;
        }
    }
}
