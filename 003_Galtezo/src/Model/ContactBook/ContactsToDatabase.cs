using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.Model.ContactBook
{
    /// <summary>
    /// Reads and writes the Phonebook table of the local SQLite database. Rows with Netsantral
    /// '1' are the extensions of the switchboard that come with the licence; the agent's own
    /// contacts have '0'. Every method logs its errors: reads then return null, writes 0.
    /// </summary>
    public class ContactsToDatabase
    {
        private readonly string databaseFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\netgsmresources\database\");

        private readonly string connectionString;

        private const string SelectQuery = "SELECT Ad, Soyad, Telefon FROM Phonebook";

        public ContactsToDatabase()
        {
            connectionString = "Data Source=" + databaseFilePath + "galtezodb.db";
        }

        /// <summary>Every contact and extension, by name.</summary>
        public List<Contacts> SelectFromContacts()
        {
            return Select(SelectQuery + " ORDER BY Ad");
        }

        /// <summary>The switchboard's extensions only, by name.</summary>
        public List<Contacts> SelectFromContactsForNetsantral()
        {
            return Select(SelectQuery + " WHERE Netsantral = '1' ORDER BY Ad");
        }

        /// <summary>Contacts whose name, surname or number contains the text.</summary>
        public List<Contacts> SelectFromContactSearch(string text)
        {
            return Select(SelectQuery + " WHERE (Ad LIKE @SearchText OR Soyad LIKE @SearchText OR Telefon LIKE @SearchText) ORDER BY Ad", new SQLiteParameter("@SearchText", "%" + text + "%"));
        }

        /// <summary>Extensions whose name, surname or number contains the text.</summary>
        public List<Contacts> SelectFromContactSearchForNetsantral(string text)
        {
            return Select(SelectQuery + " WHERE Netsantral = '1' AND (Ad LIKE @SearchText OR Soyad LIKE @SearchText OR Telefon LIKE @SearchText) ORDER BY Ad", new SQLiteParameter("@SearchText", "%" + text + "%"));
        }

        /// <summary>Adds one contact and returns the number of rows added.</summary>
        public int InsertToContacts(string ad, string soyad, string tel)
        {
            return Execute("INSERT INTO Phonebook (Ad, Soyad, Telefon) VALUES (@Ad, @Soyad, @Telefon)", Values(ad, soyad, tel));
        }

        /// <summary>
        /// Adds an extension of the switchboard (from the licence answer) with its group, unless
        /// that extension number is already in the book.
        /// </summary>
        public void InsertExtensionsToContacts(string number, string surname, string name, string group)
        {
            Execute("INSERT INTO Phonebook (Ad, Soyad, Telefon, Groups, Netsantral) SELECT @Ad, @Soyad, @Telefon, @Groups, '1' WHERE NOT EXISTS (SELECT 1 FROM Phonebook WHERE Telefon = @Telefon AND Netsantral = '1')", Values(name, surname, number, new SQLiteParameter("@Groups", group)));
        }

        /// <summary>Gives the contact with this number the new name and surname.</summary>
        public void UpdateContact(string ad, string soyad, string tel)
        {
            Execute("UPDATE Phonebook SET Ad = @Ad, Soyad = @Soyad WHERE Telefon = @Telefon", Values(ad, soyad, tel));
        }

        /// <summary>Removes the contact with this name, surname and number.</summary>
        public void DeleteFromContacts(string ad, string soyad, string tel)
        {
            Execute("DELETE FROM Phonebook WHERE Ad = @Ad AND Soyad = @Soyad AND Telefon = @Telefon", Values(ad, soyad, tel));
        }

        /// <summary>Empties the whole phone book.</summary>
        public void DeletePhoneBook()
        {
            Execute("DELETE FROM Phonebook");
        }

        private static SQLiteParameter[] Values(string ad, string soyad, string tel, params SQLiteParameter[] more)
        {
            var values = new List<SQLiteParameter>
            {
                new SQLiteParameter("@Ad", ad),
                new SQLiteParameter("@Soyad", soyad),
                new SQLiteParameter("@Telefon", tel ?? "")
            };
            values.AddRange(more);
            return values.ToArray();
        }

        private List<Contacts> Select(string query, params SQLiteParameter[] parameters)
        {
            try
            {
                List<Contacts> contacts = new List<Contacts>();
                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand(query, connection))
                    {
                        command.Parameters.AddRange(parameters);
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                contacts.Add(new Contacts
                                {
                                    Ad = reader["Ad"].ToString(),
                                    Soyad = reader["Soyad"].ToString(),
                                    Telefon = reader["Telefon"].ToString()
                                });
                            }
                        }
                    }
                }
                return contacts;
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Rehber veritabanından okunurken hata oldu. " + ex);
                return null;
            }
        }

        private int Execute(string query, params SQLiteParameter[] parameters)
        {
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand(query, connection))
                    {
                        command.Parameters.AddRange(parameters);
                        int rows = command.ExecuteNonQuery();
                        log4galtezo.Debug("Rehberde etkilenen kayıt sayısı: " + rows);
                        return rows;
                    }
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Rehber veritabanına yazılırken hata oldu. " + ex);
                return 0;
            }
        }
    }
}
