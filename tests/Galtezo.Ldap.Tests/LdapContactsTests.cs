using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Galtezo.Model.AfterUpdate;
using Galtezo.Model.ContactBook;
using Galtezo.Model.LDAP;
using Galtezo.Properties;
using LDAPClient.Tests;
using Xunit;

namespace Galtezo.Ldap.Tests
{
    /// <summary>
    /// The LDAP panel's search (Ldapclient), the import of its entries into the contact book and
    /// their export, against slapd on 127.0.0.1. %APPDATA% (the database and the export files) is a
    /// fresh folder for the run.
    /// </summary>
    public class LdapContactsTests : IClassFixture<SlapdFixture>, IDisposable
    {
        private static readonly string AppData = Path.Combine(Path.GetTempPath(), "galtezo-ldap-" + Guid.NewGuid().ToString("N"));
        private readonly SlapdFixture slapd;

        public LdapContactsTests(SlapdFixture slapd)
        {
            this.slapd = slapd;
            Directory.CreateDirectory(AppData);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);
            Settings.Default.LdapCredentialRoute = "corp";
            Settings.Default.LdapSearchBase = "people";
        }

        public void Dispose() => Directory.Delete(AppData, true);

        private System.Collections.Generic.List<LDAPClient.Internal.Domain.Models.DirectoryData> Search(string scope, string name, string number) =>
            new Ldapclient().connectLdap("127.0.0.1", slapd.Port, "ank", "secret", scope, name, number);

        [Fact]
        public void FoundEntriesAreAddedToTheContactBook()
        {
            new Databasefix().Fixer();
            var book = new ContactsToDatabase();
            book.DeletePhoneBook();

            // As the contact book does with each entry of the search: name, empty surname, number.
            foreach (var entry in Search("İsme göre filtrele", "", ""))
                book.InsertToContacts(entry.Name, "", entry.TelephoneNumber);

            Assert.Equal("Ali Veli 1001,Ayse Kaya ,Cagri Ozturk 1002", string.Join(",", book.SelectFromContacts().Select(c => c.Ad + " " + c.Telefon)));

            // The contact book deletes the selected entry by what it read back, a number or none.
            var ayse = book.SelectFromContacts()[1];
            book.DeleteFromContacts(ayse.Ad, ayse.Soyad, ayse.Telefon);
            Assert.Equal("Ali Veli 1001,Cagri Ozturk 1002", string.Join(",", book.SelectFromContacts().Select(c => c.Ad + " " + c.Telefon)));
        }

        [Theory]
        [InlineData("İsme göre filtrele", "ali", "9", "Ali Veli")]
        [InlineData("Telefon numarasına göre filtrele", "x", "1002", "Cagri Ozturk")]
        // "All records" takes every entry under the search base, the base itself (no name) included.
        [InlineData("Tüm kayıtlar", "x", "9", ",Ali Veli,Ayse Kaya,Cagri Ozturk")]
        [InlineData(null, "x", "9", ",Ali Veli,Ayse Kaya,Cagri Ozturk")]
        public void ScopeTextPicksTheFilterAndItsBox(string? scope, string name, string number, string expected)
        {
            Assert.Equal(expected, string.Join(",", Search(scope, name, number).Select(d => d.Name).OrderBy(n => n)));
        }

        [Fact]
        public void EntriesAreExportedToCsvAndExcel()
        {
            var found = Search("İsme göre filtrele", "a", "").OrderBy(d => d.Name).ToList();

            Assert.Equal(2, LDAPExporter.LDAPExporterControl(found, 1));
            Assert.Equal(new[] { "Name,TelephoneNumber", "Ali Veli,1001", "Ayse Kaya," }, File.ReadAllLines(Path.Combine(AppData, "GaltezoLDAP.csv")));

            Assert.Equal(2, LDAPExporter.LDAPExporterControl(found, 2));
            using (var workbook = new XLWorkbook(Path.Combine(AppData, "GaltezoLDAP.xlsx")))
            {
                var rows = workbook.Worksheet(1).RowsUsed().Select(r => r.Cell(1).GetString() + "|" + r.Cell(2).GetString());
                Assert.Equal(new[] { "Name|TelephoneNumber", "Ali Veli|1001", "Ayse Kaya|" }, rows);
            }

            Assert.Equal(0, LDAPExporter.LDAPExporterControl(found, 3));
        }
    }
}
