/*
 * Writes a contact XML file and a history XML file into the resources folder under the common
 * application data path, runs MigrateFiles on each, and checks that both land in the database. It
 * also checks that both source files are gone afterwards. The database is recreated first so
 * Single can find exactly the migrated rows.
 */
using System;
using System.IO;
using System.Linq;
using Galtezo.Migrator;
using Galtezo.Model.ContactBook;
using Galtezo.Model.History;
using Xunit;

namespace Galtezo.Tests
{
    [Collection("Galtezo")]
    public class MigrateFilesTests
    {
        [Fact]
        public void XmlContactsAndHistoryMoveIntoTheDatabase()
        {
            AppDataFixture.FreshDatabase();
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Evbenex\Galtezo\netgsmresources");
            Directory.CreateDirectory(folder);
            // FirstName, LastName and PhoneNumber become the contact's Ad, Soyad and Telefon.
            File.WriteAllText(Path.Combine(folder, "Phonecontact.xml"),
                "<Contacts><Contact FirstName='Ali' LastName='Veli' PhoneNumber='1001'/></Contacts>");
            // The history attributes match the database columns except CallStateForXML, which ends
            // up in CallStateForXAML.
            File.WriteAllText(Path.Combine(folder, "History.xml"),
                "<Histories><History Caller='1001' Called='Agent' Date='2020-01-02' Hour='10:00:00' CallState='Completed' ReasonOfState='' " +
                "Direction='Incoming' Duration='5' IsCheckedHistory='False' RemoteCaller='' Line='Line 1' CallStateForXML='Completed'/></Histories>");

            var migrate = new MigrateFiles();
            // Contacts and history are migrated by separate calls, each reading its own file.
            migrate.MigrateContacts();
            migrate.MigrateHistory();

            var contact = new ContactsToDatabase().SelectFromContacts().Single();
            Assert.Equal("Ali Veli 1001", contact.Ad + " " + contact.Soyad + " " + contact.Telefon);
            var call = new CallHistoryToDatabase().SelectFromHistory().Single();
            Assert.Equal("1001 2020-01-02 Completed", call.Caller + " " + call.Date + " " + call.CallStateForXAML);
            // Both XML files are deleted once their contents are migrated.
            Assert.False(File.Exists(Path.Combine(folder, "Phonecontact.xml")));
            Assert.False(File.Exists(Path.Combine(folder, "History.xml")));
        }
    }
}
