using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace Galtezo.Tests
{
    /// <summary>
    /// Points %APPDATA% (XDG_CONFIG_HOME under Mono) at a fresh folder for this run, so the
    /// program's database and copied settings files stay out of the user's own.
    /// </summary>
    public class AppDataFixture : IDisposable
    {
        public static readonly string AppData = Path.Combine(Path.GetTempPath(), "galtezo-tests-" + Guid.NewGuid().ToString("N"));

        public AppDataFixture()
        {
            Directory.CreateDirectory(AppData);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);
        }

        public void Dispose()
        {
            Directory.Delete(AppData, true);
        }

        /// <summary>Runs SQL on the program's database (the same connection string its classes use).</summary>
        public static string Sql(string sql)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\netgsmresources\database\");
            Directory.CreateDirectory(folder);
            string connectionString = "Data Source=" + folder + "galtezodb.db";
            using (var connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                using (var command = new SQLiteCommand(sql, connection))
                {
                    return command.ExecuteScalar()?.ToString();
                }
            }
        }

        /// <summary>Empties the tables that the program creates on its first start.</summary>
        public static void FreshDatabase()
        {
            new Galtezo.Model.AfterUpdate.Databasefix().Fixer();
            Sql("DELETE FROM History; DELETE FROM Phonebook;");
        }
    }

    [CollectionDefinition("Galtezo")]
    public class GaltezoCollection : ICollectionFixture<AppDataFixture>
    {
    }
}
