/*
 * Checks Databasefix.Fixer in two starting states, then uses the fixed tables through
 * ContactsToDatabase and CallHistoryToDatabase. In the first, the Phonebook and History tables are
 * built in an old shape with one row each; in the second, both tables are missing as on first
 * start. After Fixer, extensions must be insertable beside existing contacts and Duration must be
 * declared TEXT. Existing rows must survive, and a history record must be insertable and findable
 * by its UniqueId.
 */
using System.Linq;
using Galtezo.Model.AfterUpdate;
using Galtezo.Model.ContactBook;
using Galtezo.Model.History;
using Xunit;

namespace Galtezo.Tests
{
    [Collection("Galtezo")]
    public class DatabasefixTests
    {
        [Fact]
        public void DatabaseOfTheOldShapeIsFixedAndKeepsItsRows()
        {
            // The old Phonebook has only name and number columns, and the old History declares
            // Duration as INTEGER. One row is put in each so their survival can be checked.
            AppDataFixture.Sql(@"DROP TABLE IF EXISTS History; DROP TABLE IF EXISTS Phonebook;
                CREATE TABLE Phonebook (Id INTEGER PRIMARY KEY AUTOINCREMENT, Ad TEXT, Soyad TEXT, Telefon TEXT);
                INSERT INTO Phonebook (Ad, Soyad, Telefon) VALUES ('Ali', 'Veli', '1001');
                CREATE TABLE History (Id INTEGER PRIMARY KEY AUTOINCREMENT, Caller TEXT, Called TEXT, Date TEXT, Hour TEXT, CallState TEXT,
                    ReasonOfState TEXT, Direction TEXT, Duration INTEGER, IsCheckedHistory TEXT, RemoteCaller TEXT, Line TEXT,
                    IsCompleted TEXT, UniqueId TEXT, endDate TEXT, endHour TEXT, CallStateForXAML TEXT);
                INSERT INTO History (Caller, Duration, UniqueId) VALUES ('1001', 42, 'old');");

            new Databasefix().Fixer();

            var book = new ContactsToDatabase();
            book.InsertExtensionsToContacts("2001", "", "Sales", "Satis");
            // The old contact 1001 is still listed, next to the newly inserted extension 2001.
            Assert.Equal("1001,2001", string.Join(",", book.SelectFromContacts().Select(c => c.Telefon)));
            // Only the extension counts for Netsantral, not the migrated ordinary contact.
            Assert.Equal("2001", book.SelectFromContactsForNetsantral().Single().Telefon);

            Assert.Equal("TEXT", AppDataFixture.Sql("SELECT type FROM pragma_table_info('History') WHERE name = 'Duration'"));
            // The old integer 42 reads back as the string "42".
            Assert.Equal("42", new CallHistoryToDatabase().SelectFromHistory().Single(r => r.UniqueId == "old").Duration);
        }

        [Fact]
        public void FirstStartCreatesTheTables()
        {
            // Dropping both tables recreates a first start with no schema.
            AppDataFixture.Sql("DROP TABLE IF EXISTS History; DROP TABLE IF EXISTS Phonebook;");

            new Databasefix().Fixer();

            Assert.Equal(1, new ContactsToDatabase().InsertToContacts("Ali", "Veli", "1001"));
            new CallHistoryToDatabase().InsertToHistory("1001", "Agent", "Incoming", "2024-03-07", "09:05:03", "Completed", "", "0", false, "", "Line 1", true, "first", "", "", "Completed");
            // UniqueId "first" is the 13th argument given to InsertToHistory above.
            Assert.True(new CallHistoryToDatabase().IsRecordExist("first"));
        }
    }
}
