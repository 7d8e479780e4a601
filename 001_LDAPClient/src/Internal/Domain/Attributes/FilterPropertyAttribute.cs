/*
 * Tags an LdapFilter field with its filter type, a query template holding a {0} slot for the
 * search value, and an optional description. Each field can carry only one.
 */
using LDAPClient.Internal.Domain.Enum;
using System;

namespace LDAPClient.Internal.Domain.Attributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class FilterPropertyAttribute : Attribute
    {
        private eFilterType m_key;
        private string m_query;
        private string m_desc;

        public FilterPropertyAttribute(eFilterType key, string query, string description = null)
        {
            m_key = key;
            m_query = query;
            m_desc = description;
        }

        public eFilterType Key => m_key;
        public string Query => m_query;
        public string Description => m_desc;
    }
}
