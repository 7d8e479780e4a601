/*
 * Turns a FilterSetting into an LDAP filter string. Each public static field carries a
 * FilterPropertyAttribute whose Query is a template. GetFilter finds the field whose name equals
 * the setting's eFilterType name and reads its template. It then fills the {0} slot with the
 * escaped, normalized value plus wildcards. GetFilterAttributes lists every such template with its
 * description so the choices can be offered.
 */
using LDAPClient.Internal.Domain.Attributes;
using LDAPClient.Internal.Domain.Enum;
using LDAPClient.Internal.Domain.Models;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace LDAPClient.Internal.Application
{
    public class LdapFilter
    {
        /// <summary>
        /// The fields hold no values. Only their names and attributes matter, so each name must
        /// match an eFilterType member exactly.
        /// </summary>
        [FilterProperty(eFilterType.GET_ALL_DATA, "(objectClass=*)", "Tüm kayıtlar")]
        public static string GET_ALL_DATA;

        [FilterProperty(eFilterType.SEARCH_BY_NAME, "(cn={0})", "İsme göre filtrele")]
        public static string SEARCH_BY_NAME;

        [FilterProperty(eFilterType.SEARCH_BY_NUMBER, "(telephonenumber={0})", "Telefon numarasına göre filtrele")]
        public static string SEARCH_BY_NUMBER;

        /// <summary>
        /// The same value fills both {0} slots, so one input matches either attribute.
        /// </summary>
        [FilterProperty(eFilterType.SEARCH_BY_NAME_OR_NUMBER, "(|(cn={0})(telephonenumber={0}))", "İsim veya telefon numarasına göre filtrele")]
        public static string SEARCH_BY_NAME_OR_NUMBER;

        private FilterSetting _setting;

        public FilterSetting Setting => _setting;

        public LdapFilter(FilterSetting setting)
        {
            _setting = setting;
        }

        public string GetFilter()
        {
            string filter = GetFilterAttribute();

            if (filter == null)
                return null;

            // The all-records template has no slot, so Value is never read for this type.
            if (_setting.Type == eFilterType.GET_ALL_DATA)
                return filter;

            // With IsFullTextSearch set, no wildcard is added. Otherwise a trailing * is added,
            // plus a leading * when IsSearchWithIn is set. For Value "Ali" and SEARCH_BY_NAME this
            // gives (cn=ali), (cn=ali*) or (cn=*ali*).
            return string.Format(filter, (!_setting.IsFullTextSearch && _setting.IsSearchWithIn ? "*" : "") + EscapeFilterValue(_setting.Value) + (_setting.IsFullTextSearch ? "" : "*"));
        }

        /// <summary>
        /// Replaces each character that has meaning in a filter with a backslash and two hex
        /// digits, so input a*b becomes a\2ab and cannot add wildcards or terms.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            var builder = new StringBuilder(value.Length);

            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': builder.Append("\\5c"); break;
                    case '*': builder.Append("\\2a"); break;
                    case '(': builder.Append("\\28"); break;
                    case ')': builder.Append("\\29"); break;
                    case '\0': builder.Append("\\00"); break;
                    default: builder.Append(c); break;
                }
            }

            return builder.ToString();
        }

        private string GetFilterAttribute()
        {
            FieldInfo enumType = typeof(LdapFilter).GetField(_setting.Type.ToString());

            if (enumType != null)
            {
                FilterPropertyAttribute attribute = (FilterPropertyAttribute)Attribute.GetCustomAttribute(enumType, typeof(FilterPropertyAttribute));

                if (attribute != null)
                {
                    return attribute.Query;
                }
            }

            return null;
        }


        public static List<FilterPropertyAttribute> GetFilterAttributes()
        {
            List<FilterPropertyAttribute> filters = new List<FilterPropertyAttribute>();

            FieldInfo[] fields = typeof(LdapFilter).GetFields();

            foreach (FieldInfo field in fields)
            {
                FilterPropertyAttribute attribute = (FilterPropertyAttribute)Attribute.GetCustomAttribute(field, typeof(FilterPropertyAttribute));

                if (attribute != null)
                {
                    filters.Add(attribute);
                }
            }

            return filters;
        }
    }
}
