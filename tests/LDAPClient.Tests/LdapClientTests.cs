/*
 * Runs LdapClient against the slapd server from SlapdFixture, which all tests of the class share,
 * binding as tenant ank over LDAP v3 on loopback. Filter wraps one FilterSetting with search base
 * people in an LdapFilter. The search tests check the name and number read from each entry. The
 * theory checks the filter string GetFilter builds for each filter type.
 */
using LDAPClient.Config;
using LDAPClient.Internal.Application;
using LDAPClient.Internal.Domain.Enum;
using LDAPClient.Internal.Domain.Models;
using System.DirectoryServices.Protocols;
using System.Linq;
using Xunit;

namespace LDAPClient.Tests
{
    public class LdapClientTests : IClassFixture<SlapdFixture>
    {
        private readonly SlapdFixture _slapd;

        public LdapClientTests(SlapdFixture slapd) => _slapd = slapd;

        private LdapClient Client(string password) => new LdapClient(new LdapConfig
        {
            ServerHost = "127.0.0.1",
            ServerPort = _slapd.Port,
            CredentialRoute = "corp",
            AuthType = AuthType.Basic,
            Version = 3
        }, "ank", password);

        private static LdapFilter Filter(eFilterType type, string value, bool fullText = false, bool within = false) =>
            new LdapFilter(new FilterSetting { SearchBase = "people", Type = type, Value = value, IsFullTextSearch = fullText, IsSearchWithIn = within });

        [Fact]
        public void SearchDirectory_ReturnsNameAndNumberOfEachMatchingEntry()
        {
            // The name search for a matches two entries. The one without a telephone number yields
            // null, which shows as nothing after the bar.
            var found = Client("secret").SearchDirectory(Filter(eFilterType.SEARCH_BY_NAME, "a"));

            Assert.Equal(new[] { "Ali Veli|1001", "Ayse Kaya|" },
                found.Select(d => $"{d.Name}|{d.TelephoneNumber}").OrderBy(s => s));
            Assert.Null(found.Single(d => d.Name == "Ayse Kaya").TelephoneNumber);
        }

        [Fact]
        public void SearchDirectory_WrongPasswordGivesEmptyList()
        {
            // A failed bind gives an empty list instead of an exception.
            Assert.Empty(Client("wrong").SearchDirectory(Filter(eFilterType.GET_ALL_DATA, "")));
        }

        /// <summary>
        /// Values are lowercased and Turkish letters are folded to Latin ones, so Şükrü Göç becomes
        /// sukru goc. A plain search appends *, a search within wraps the value in *, and full text
        /// adds no wildcard even when within is set. GET_ALL_DATA ignores the value. The filter
        /// characters * ( ) \ are escaped as \2a \28 \29 \5c.
        /// </summary>
        [Theory]
        [InlineData(eFilterType.GET_ALL_DATA, "ali", false, false, "(objectClass=*)")]
        [InlineData(eFilterType.SEARCH_BY_NAME, "Ali", false, false, "(cn=ali*)")]
        [InlineData(eFilterType.SEARCH_BY_NUMBER, "100", false, true, "(telephonenumber=*100*)")]
        [InlineData(eFilterType.SEARCH_BY_NAME_OR_NUMBER, "ali", true, true, "(|(cn=ali)(telephonenumber=ali))")]
        [InlineData(eFilterType.SEARCH_BY_NAME, "a*(b)\\", true, false, "(cn=a\\2a\\28b\\29\\5c)")]
        [InlineData(eFilterType.SEARCH_BY_NAME, "Şükrü Göç", false, false, "(cn=sukru goc*)")]
        public void GetFilter_BuildsTheTemplateOfTheTypeWithEscapedFoldedValue(eFilterType type, string value, bool fullText, bool within, string expected)
        {
            Assert.Equal(expected, Filter(type, value, fullText, within).GetFilter());
        }
    }
}
