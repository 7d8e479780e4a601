using System;
using System.Collections.Generic;
using System.Linq;
using LDAPClient;
using LDAPClient.Config;
using LDAPClient.Internal.Application;
using LDAPClient.Internal.Domain.Enum;
using LDAPClient.Internal.Domain.Models;
using Galtezo.Properties;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.Model.LDAP
{
    /// <summary>
    /// Searches the LDAP directory through LDAPClient for the contact book's LDAP panel. Host,
    /// port, user and password come from the panel; the bind route, the search base and the
    /// authentication type from the settings. The panel's scope text is the description of one
    /// of LdapFilter's templates; the name or the number box gives its value.
    /// </summary>
    public class Ldapclient
    {
        public List<DirectoryData> connectLdap(string host, int port, string username, string password, string searchScope, string nameFilter, string numberFilter)
        {
            try
            {
                var config = new LdapConfig
                {
                    ServerHost = host,
                    ServerPort = port,
                    CredentialRoute = Settings.Default.LdapCredentialRoute,
                    AuthType = Settings.Default.LdapAuthType,
                    Version = 3
                };
                eFilterType type = LdapFilter.GetFilterAttributes().Where(f => f.Description == searchScope).Select(f => f.Key).DefaultIfEmpty(eFilterType.GET_ALL_DATA).First();
                string value = type == eFilterType.SEARCH_BY_NAME ? nameFilter : type == eFilterType.SEARCH_BY_NUMBER ? numberFilter : string.Empty;
                var setting = new FilterSetting
                {
                    Type = type,
                    Value = value ?? string.Empty,
                    SearchBase = Settings.Default.LdapSearchBase
                };
                using (var client = new LdapClient(config, username, password))
                {
                    return client.SearchDirectory(new LdapFilter(setting));
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("LDAP araması yapılırken hata oldu. " + ex);
                return new List<DirectoryData>();
            }
        }
    }
}
