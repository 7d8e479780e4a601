/*
 * Exercises ContactsToDatabase against a database recreated for each test. Ordinary contacts and
 * extensions share one table: SelectFromContacts returns both, while the Netsantral queries return
 * only extensions. Names flattens a result to "first last number" entries joined by commas, so a
 * whole listing can be compared in one assertion.
 */
using System.Linq;
using Galtezo.Model.ContactBook;
using Xunit;

namespace Galtezo.Tests
{
    [Collection("Galtezo")]
    public class ContactBookTests
    {
        private readonly ContactsToDatabase book = new ContactsToDatabase();

        public ContactBookTests()
        {
            AppDataFixture.FreshDatabase();
        }

        private static string Names(System.Collections.Generic.List<Contacts> contacts) =>
            string.Join(",", contacts.Select(c => c.Ad + " " + c.Soyad + " " + c.Telefon));

        [Fact]
        public void ContactIsInsertedSearchedUpdatedAndDeleted()
        {
            Assert.Equal(1, book.InsertToContacts("Ali", "Veli", "05321234567"));
            Assert.Equal(1, book.InsertToContacts("Ayse", "Kaya", "05329999999"));

            // The search term matches part of Ali's number only, so one row comes back.
            Assert.Equal("Ali Veli 05321234567", Names(book.SelectFromContactSearch("1234")));

            book.UpdateContact("Ali", "Yilmaz", "05321234567");
            // After the surname change, both rows are still listed in insertion order.
            Assert.Equal("Ali Yilmaz 05321234567,Ayse Kaya 05329999999", Names(book.SelectFromContacts()));

            book.DeleteFromContacts("Ali", "Yilmaz", "05321234567");
            Assert.Equal("Ayse Kaya 05329999999", Names(book.SelectFromContacts()));

            // DeletePhoneBook empties the listing completely.
            book.DeletePhoneBook();
            Assert.Empty(book.SelectFromContacts());
        }

        [Fact]
        public void ExtensionsFromTheLicenceFormTheNetsantralListOnce()
        {
            book.InsertToContacts("Ali", "Veli", "1001");
            book.InsertExtensionsToContacts("2001", "", "Sales", "Satis");
            // The same extension is inserted twice but must appear only once.
            book.InsertExtensionsToContacts("2001", "", "Sales", "Satis");

            // The empty second argument leaves the surname blank, hence the double space.
            Assert.Equal("Sales  2001", Names(book.SelectFromContactsForNetsantral()));
            Assert.Equal("Sales  2001", Names(book.SelectFromContactSearchForNetsantral("Sal")));
            // An ordinary contact never appears in the Netsantral search, even when its name
            // matches.
            Assert.Empty(book.SelectFromContactSearchForNetsantral("Ali"));
            // The full listing holds the ordinary contact and the single extension, two rows in
            // all.
            Assert.Equal(2, book.SelectFromContacts().Count);
        }
    }
}
