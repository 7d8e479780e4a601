/*
 * Lists the filter kinds; names must equal LdapFilter field names.
 */
namespace LDAPClient.Internal.Domain.Enum
{
    public enum eFilterType : int
    {
        GET_ALL_DATA = 1,
        SEARCH_BY_NAME = 2,
        SEARCH_BY_NUMBER = 3,
        SEARCH_BY_NAME_OR_NUMBER = 4,
    }
}
