/*
 * Runs one LDAP search per call. SearchDirectory binds a connection through EnsureConnection,
 * sends a request built from an LdapFilter and maps each entry's cn and telephonenumber into
 * DirectoryData. Its finally block then disposes the connection. Failures are logged with the
 * tenant as prefix and swallowed, so callers get an empty or partial list instead of an exception.
 */
using LDAPClient.Config;
using LDAPClient.Internal.Application;
using LDAPClient.Internal.Domain.Models;
using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Net;

namespace LDAPClient
{
    public class LdapClient : IDisposable
    {
        private readonly LdapConfig _config;
        private readonly string _username;
        private readonly string _password;
        private readonly string _tenant;
        private LdapConnection _connection;

        public LdapClient(LdapConfig config, string tenant, string password)
        {
            _config = config;
            // For tenant "abc" and CredentialRoute "example", the bind name is uid=abc,dc=example.
            _username = $"uid={tenant},dc={config.CredentialRoute}";
            _password = password;
            _tenant = tenant;
        }

        public List<DirectoryData> SearchDirectory( LdapFilter filter)
        {
            var _datas = new List<DirectoryData>();
            try
            {
                EnsureConnection();

                // The search base gets a dc= prefix, and no attribute list is requested.
                var request = new SearchRequest($"dc={filter.Setting.SearchBase}", filter.GetFilter(), filter.Setting.SearchScope);

                var response = (SearchResponse)_connection.SendRequest(request);

                foreach (SearchResultEntry entry in response.Entries)
                {
                    _datas.Add(new DirectoryData()
                    {
                        Name = GetValueFromAttribute(entry.Attributes, "cn"),
                        TelephoneNumber = GetValueFromAttribute(entry.Attributes, "telephonenumber")
                    });
                }
            }
            catch (Exception ex)
            {
                Log($"Search request exception: {ex}");
            }
            finally
            {
                // The connection is closed here on every path, so each call binds anew. The null
                // check in EnsureConnection therefore matters only within a single call.
                Dispose();
            }

            return _datas;
        }

        private void EnsureConnection()
        {
            if (_connection == null)
            {
                _connection = new LdapConnection($"{_config.ServerHost}:{_config.ServerPort}");
                _connection.AuthType = _config.AuthType;
                _connection.SessionOptions.ProtocolVersion = _config.Version;

                try
                {
                    _connection.Bind(new NetworkCredential(_username, _password));
                }
                catch (Exception ex)
                {
                    Log($"LDAP bind exception: {ex}");
                    // Rethrown so that SearchDirectory skips the search; its catch then logs the
                    // error a second time.
                    throw new Exception($"LDAP bind exception: {ex}");
                }
            }
        }

        private string GetValueFromAttribute(SearchResultAttributeCollection attributes, string attributeName)
        {
            var value = attributes[attributeName];

            // Only the first value of a multi-valued attribute is kept; a missing or empty
            // attribute gives null.
            if (value != null && value.Count > 0)
            {
                return value[0]?.ToString();
            }

            return null;
        }

        public void Log(string message)
        {
            Pkg.Logger.Console(message, _tenant);
        }

        public void Dispose()
        {
            _connection?.Dispose();
            // Clearing the field lets EnsureConnection build a fresh connection and makes repeated
            // calls harmless.
            _connection = null;
        }
    }
}
