/*
 * Holds the connection settings that LdapClient reads: server host and port, bind route,
 * authentication type and protocol version.
 */
using System.DirectoryServices.Protocols;

namespace LDAPClient.Config
{
    public class LdapConfig
    {
        public string ServerHost { get; set; }
        public int ServerPort { get; set; }
        public string CredentialRoute { get; set; }
        public AuthType AuthType { get; set; }
        public int Version { get; set; }
    }
}
