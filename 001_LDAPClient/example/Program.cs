/*
 * Command-line example: builds an LDAP connection config and a search filter from positional
 * arguments, runs one directory search through LdapClient and prints each entry's name and
 * telephone number, tab-separated.
 */
using LDAPClient;
using LDAPClient.Config;
using LDAPClient.Internal.Application;
using LDAPClient.Internal.Domain.Enum;
using LDAPClient.Internal.Domain.Models;
using System;
using System.DirectoryServices.Protocols;

// Usage: host port route tenant password searchBase type [value]
// type: GET_ALL_DATA, SEARCH_BY_NAME, SEARCH_BY_NUMBER or SEARCH_BY_NAME_OR_NUMBER
if (args.Length < 7)
{
    // With fewer than seven arguments it prints the usage and exits with code 1.
    Console.WriteLine("usage: host port route tenant password searchBase type [value]");
    return 1;
}

// int.Parse throws on a non-numeric port, so a bad port ends the program with an exception, not
// the usage text.
var config = new LdapConfig
{
    ServerHost = args[0],
    ServerPort = int.Parse(args[1]),
    CredentialRoute = args[2],
    AuthType = AuthType.Basic,
    Version = 3
};
var setting = new FilterSetting
{
    SearchBase = args[5],
    Type = Enum.Parse<eFilterType>(args[6]),
    Value = args.Length > 7 ? args[7] : ""
};

using var client = new LdapClient(config, args[3], args[4]);
foreach (var entry in client.SearchDirectory(new LdapFilter(setting)))
    Console.WriteLine($"{entry.Name}\t{entry.TelephoneNumber}");
return 0;
