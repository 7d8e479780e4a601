/*
 * Result row holding one directory entry's cn and telephonenumber values.
 */
namespace LDAPClient.Internal.Domain.Models
{
    public class DirectoryData
    {
        public string Name { get; set; }
        public string TelephoneNumber { get; set; }
    }
}
