/*
 * Brings the local SQLite database, kept under the user's roaming application-data folder, up to
 * the current schema. Fixer runs three steps in order: CreateTables makes the folder and both
 * tables when missing, FixPhonebook adds any missing Groups and Netsantral columns, and FixHistory
 * rebuilds History so an INTEGER Duration column becomes TEXT with its rows kept. Each step opens
 * its own connection and catches and logs its own exceptions. CheckAccountTable is a separate
 * public entry that creates an Accounts table when absent and lets exceptions reach its caller.
 */
using Galtezo.Logger;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Windows;

namespace Galtezo.Model.AfterUpdate
{
    public class Databasefix
    {
        /// <summary>
        /// Folder path ending in a separator, so the constructor can append the file name directly
        /// and CreateTables can create the folder from it.
        /// </summary>
        string databaseFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\netgsmresources\\database\\");
        string connectionString;
        public Databasefix()
        {
            // Connection string for galtezodb.db inside that folder; opening it creates the file
            // if it is absent.
            connectionString = "Data Source=" + databaseFilePath + "galtezodb.db";
        }
        /// <summary>
        /// All steps can run again safely: the tables are created only when missing, phonebook
        /// columns are added only when missing, and History is rebuilt only while Duration is
        /// still INTEGER. A failure in the phonebook step does not stop the history step.
        /// </summary>
        public void Fixer()
        {
            // Order matters: tables must exist before the later steps read their columns. On a
            // fresh database the created shapes already have the phonebook columns and a TEXT
            // Duration, so the other two steps change nothing.
            CreateTables();
            FixPhonebook();
            FixHistory();
        }
        /// <summary>
        /// On a first start there is no database yet: creates its folder and the History and
        /// Phonebook tables in their current shape. Existing tables are left to the steps below.
        /// </summary>
        private void CreateTables()
        {
            try
            {
                // Creates the folder chain if missing and does nothing if it exists; SQLite cannot
                // create a database file in a folder that does not exist.
                Directory.CreateDirectory(databaseFilePath);
                using (var connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    // Both CREATE statements run in one command; IF NOT EXISTS leaves an existing
                    // table and its data untouched, whatever its columns.
                    string createTablesQuery = @"
                    CREATE TABLE IF NOT EXISTS History (
                        Id INTEGER NOT NULL UNIQUE,
                        Caller TEXT,
                        Called TEXT,
                        Date TEXT,
                        Hour TEXT,
                        CallState TEXT,
                        ReasonOfState TEXT,
                        Direction TEXT,
                        Duration TEXT,
                        IsCheckedHistory TEXT DEFAULT 'False',
                        RemoteCaller TEXT,
                        Line TEXT,
                        IsCompleted TEXT,
                        UniqueId TEXT,
                        endDate TEXT,
                        endHour TEXT,
                        CallStateForXAML TEXT,
                        PRIMARY KEY (Id AUTOINCREMENT)
                    );
                    CREATE TABLE IF NOT EXISTS Phonebook (
                        Id INTEGER PRIMARY KEY AUTOINCREMENT,
                        Ad TEXT,
                        Soyad TEXT,
                        Telefon TEXT,
                        Groups TEXT DEFAULT 0,
                        Netsantral TEXT DEFAULT 0
                    );
                ";
                    using (var command = new SQLiteCommand(createTablesQuery, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so Fixer still goes on to FixPhonebook and
                // FixHistory.
                Log4Net.log4galtezo.Error("Veritabanı tabloları oluşturulurken hata oldu. " + ex);
            }
        }
        private void FixPhonebook()
        {
            try
            {
                string tableName = "Phonebook";
                // Column name to declared type for each phonebook column that must exist;
                // AddColumn adds DEFAULT 0 to each.
                var newColumns = new Dictionary<string, string>
                {
                    { "Groups", "TEXT" },
                    { "Netsantral", "TEXT" }
                };
                using (var connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();

                    // Eklemek istediğimiz her sütun için
                    var existingColumns = GetTableColumns(connection, tableName);
                    // Each column is checked and added separately, so one that already exists does
                    // not stop the other from being added.
                    foreach (var column in newColumns)
                    {
                        // Sütunun zaten tabloda olup olmadığını kontrol et
                        if (!existingColumns.ContainsKey(column.Key))
                        {
                            // Sütun yoksa, yeni sütunu ekle
                            AddColumn(connection, tableName, column.Key, column.Value);
                            Log4Net.log4galtezo.Debug($"'{column.Key}' sütunu başarıyla eklendi.");
                        }
                        else
                        {
                            Log4Net.log4galtezo.Debug($"'{column.Key}' sütunu zaten mevcut.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Fix phonebook hata.");
            }
        }
        private void FixHistory()
        {
            try
            {
                using (var connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();

                    // Duration sütununun tipinin INTEGER olup olmadığını kontrol et
                    bool isDurationInteger = false;
                    string checkDurationTypeQuery = "PRAGMA table_info(History);";
                    using (var command = new SQLiteCommand(checkDurationTypeQuery, connection))
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string columnName = reader["name"].ToString();
                                // Upper-casing lets a declared type of "integer" or "Integer"
                                // match as well.
                                string columnType = reader["type"].ToString().ToUpper();
                                if (columnName.Equals("Duration", StringComparison.OrdinalIgnoreCase) && columnType == "INTEGER")
                                {
                                    isDurationInteger = true;
                                    break;
                                }
                            }
                        }
                    }

                    // The rebuild runs create, copy, drop and rename as separate statements with
                    // no transaction around them, so each one commits on its own; an exception
                    // midway leaves the earlier steps applied and is only logged.
                    if (isDurationInteger)
                    {
                        Console.WriteLine("Duration sütunu INTEGER, tip değişikliği yapılıyor...");

                        // Mevcut verileri koruyarak yeni bir tablo oluştur
                        string createNewTableQuery = @"
                    CREATE TABLE IF NOT EXISTS History_temp (
                        Id INTEGER NOT NULL UNIQUE,
                        Caller TEXT,
                        Called TEXT,
                        Date TEXT,
                        Hour TEXT,
                        CallState TEXT,
                        ReasonOfState TEXT,
                        Direction TEXT,
                        Duration TEXT,  -- Duration sütunu artık TEXT
                        IsCheckedHistory TEXT DEFAULT 'false',
                        RemoteCaller TEXT,
                        Line TEXT,
                        IsCompleted TEXT,
                        UniqueId TEXT,
                        endDate TEXT,
                        endHour TEXT,
                        CallStateForXAML TEXT,
                        PRIMARY KEY (Id AUTOINCREMENT)
                    );
                ";

                        using (var command = new SQLiteCommand(createNewTableQuery, connection))
                        {
                            command.ExecuteNonQuery();
                        }

                        // Verileri kopyala
                        string copyDataQuery = @"
                    INSERT INTO History_temp (Id, Caller, Called, Date, Hour, CallState, ReasonOfState, Direction, Duration, IsCheckedHistory, RemoteCaller, Line, IsCompleted, UniqueId, endDate, endHour, CallStateForXAML)
                    SELECT Id, Caller, Called, Date, Hour, CallState, ReasonOfState, Direction, Duration, IsCheckedHistory, RemoteCaller, Line, IsCompleted, UniqueId, endDate, endHour, CallStateForXAML FROM History;
                ";

                        using (var command = new SQLiteCommand(copyDataQuery, connection))
                        {
                            command.ExecuteNonQuery();
                        }

                        // The old table is dropped only after the copy statement has succeeded; if
                        // the copy throws, History is still in place.
                        string dropOldTableQuery = "DROP TABLE History;";
                        using (var command = new SQLiteCommand(dropOldTableQuery, connection))
                        {
                            command.ExecuteNonQuery();
                        }

                        // Yeni tabloyu eski tablo ismiyle yeniden adlandır
                        string renameTableQuery = "ALTER TABLE History_temp RENAME TO History;";
                        using (var command = new SQLiteCommand(renameTableQuery, connection))
                        {
                            command.ExecuteNonQuery();
                        }

                        Console.WriteLine("Sütun tipi başarıyla TEXT olarak değiştirildi ve veriler korundu.");
                    }
                    else
                    {
                        Console.WriteLine("Duration sütunu INTEGER değil, işlem yapılmadı.");
                    }
                    // Close is explicit; disposing the connection at the end of the using would
                    // close it as well.
                    connection.Close();
                }
                
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Fix history hata.");
            }
        }
        /// <summary>
        /// Returns column name to declared type for the table, and an empty dictionary when the
        /// table does not exist; names are matched by exact, case-sensitive key.
        /// </summary>
        private Dictionary<string, string> GetTableColumns(SQLiteConnection connection, string tableName)
        {
            var columns = new Dictionary<string, string>();
            // Tablodaki kolonları almak için "PRAGMA table_info" kullanıyoruz.
            string query = $"PRAGMA table_info({tableName})";
            using (var command = new SQLiteCommand(query, connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    string columnName = reader["name"].ToString();
                    string columnType = reader["type"].ToString();
                    columns.Add(columnName, columnType);
                }
            }
            return columns;
        }

        // Yeni sütunu tabloya ekler
        private void AddColumn(SQLiteConnection connection, string tableName, string columnName, string columnType)
        {
            // DEFAULT 0 also fills existing rows, so every phonebook row already present gets '0'
            // in the new TEXT column.
            string query = $"ALTER TABLE {tableName} ADD COLUMN {columnName} {columnType} DEFAULT 0";
            using (var command = new SQLiteCommand(query, connection))
            {
                command.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Not called by Fixer and has no catch, so connection or SQL errors reach the caller. When
        /// Accounts already exists its columns are neither checked nor changed; only a message is
        /// written.
        /// </summary>
        public void CheckAccountTable()
        {
            // Kontrol edilecek tablo adı
            string tableName = "Accounts";

            // Eklenmek istenen yeni sütunlar
            string[] newColumns = {
                "new_column1 TEXT",  // Örnek sütun: Metin tipi
                "new_column2 INTEGER"  // Örnek sütun: Tam sayı tipi
            };

            using (var connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                // Tablonun var olup olmadığını kontrol et
                if (!TableExists(connection, tableName))
                {
                    // Tablo yoksa, yeni tablo oluştur
                    CreateTable(connection, tableName, newColumns);
                }
                else
                {
                    // Tablo varsa, bir mesaj göster
                    Console.WriteLine($"'{tableName}' adında tablo zaten var.");
                }
            }
        }
        private static bool TableExists(SQLiteConnection connection, string tableName)
        {
            // The table name is bound as a parameter; a row comes back only when a table with that
            // exact name exists.
            string query = "SELECT name FROM sqlite_master WHERE type='table' AND name=@tableName";
            using (var command = new SQLiteCommand(query, connection))
            {
                command.Parameters.AddWithValue("@tableName", tableName);
                using (var reader = command.ExecuteReader())
                {
                    // True when at least one matching row exists, false otherwise.
                    return reader.Read();
                }
            }
        }

        static void CreateTable(SQLiteConnection connection, string tableName, string[] columns)
        {
            // With the arguments from CheckAccountTable this builds "CREATE TABLE Accounts (id
            // INTEGER PRIMARY KEY, new_column1 TEXT, new_column2 INTEGER)"; without IF NOT EXISTS
            // it throws if the table is already there, so callers check TableExists first.
            string query = $"CREATE TABLE {tableName} (id INTEGER PRIMARY KEY, {String.Join(", ", columns)})";
            using (var command = new SQLiteCommand(query, connection))
            {
                command.ExecuteNonQuery(); // Tabloyu oluştur
            }
            Console.WriteLine($"'{tableName}' adında tablo oluşturuldu ve yeni sütunlar eklendi.");
        }
    }
}
