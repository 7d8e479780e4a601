/*
 * Checks that ContactsCSVtoDatabase reads a CSV file whose header names the Ad, Soyad and Telefon
 * columns, adds one contact per data row and returns the number added. A file with other headers,
 * or an empty file, adds nothing and returns 0.
 */
using System.IO;
using System.Linq;
using Galtezo.Model.ContactBook;
using Xunit;

namespace Galtezo.Tests
{
    /// <summary>Contacts imported from a CSV file with the contact book's columns.</summary>
    [Collection("Galtezo")]
    public class ContactImportTests
    {
        /// <summary>
        /// Each test overwrites the same file in the fixture's app-data folder; the database is
        /// recreated per test.
        /// </summary>
        private readonly string file = Path.Combine(AppDataFixture.AppData, "contacts.csv");

        public ContactImportTests()
        {
            AppDataFixture.FreshDatabase();
        }

        private static string Book() => string.Join(",", new ContactsToDatabase().SelectFromContacts().Select(c => c.Ad + " " + c.Soyad + " " + c.Telefon));

        [Fact]
        public void CsvRowsAreAddedToTheContactBook()
        {
            // Two data rows after the header give a count of 2, and the Turkish ş is kept as
            // written.
            File.WriteAllText(file, "Ad,Soyad,Telefon\nAli,Veli,05321234567\nAyşe,Kaya,02125550000\n");

            Assert.Equal(2, new ContactsCSVtoDatabase().csvtodatabase(file));
            Assert.Equal("Ali Veli 05321234567,Ayşe Kaya 02125550000", Book());
        }

        [Theory]
        [InlineData("Name,Number\nAli,1001\n")]
        [InlineData("")]
        public void FileWithoutTheContactColumnsAddsNothing(string content)
        {
            // Neither content has the three contact columns, so no row may be imported.
            File.WriteAllText(file, content);

            Assert.Equal(0, new ContactsCSVtoDatabase().csvtodatabase(file));
            Assert.Equal("", Book());
        }
    }
}
