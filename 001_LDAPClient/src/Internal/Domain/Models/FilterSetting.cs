/*
 * Describes one search: its value, filter type, wildcard flags, search base and scope. Both flags
 * default to off and the scope to Subtree.
 */
using LDAPClient.Internal.Domain.Enum;
using LDAPClient.Pkg;
using System.DirectoryServices.Protocols;

namespace LDAPClient.Internal.Domain.Models
{
    public class FilterSetting
    {
        private string m_value;

        public string Value
        {
            get
            {
                // The value is normalized on read, not on write. The stored text is lowercased and
                // its Turkish letters mapped to ASCII, so "Güneş" is returned as "gunes".
                return Helper.ReplaceTurkishCharacters(m_value.ToLower());
            }
            set
            {
                m_value = value;
            }
        }

        public eFilterType Type { get; set; }
        public bool IsFullTextSearch { get; set; }
        public bool IsSearchWithIn { get; set; }
        public string SearchBase { get; set; }

        public SearchScope SearchScope { get; set; }

        public FilterSetting()
        {
            IsFullTextSearch = false;
            IsSearchWithIn = false;
            SearchScope = SearchScope.Subtree;
        }
    }
}
