using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace Galtezo.Tests
{
    /// <summary>
    /// Points %APPDATA% (XDG_CONFIG_HOME under Mono) at a fresh folder for this run, so the
    /// program's database and copied settings files stay out of the user's own, and keeps the
    /// program's settings in memory.
    /// </summary>
    public class AppDataFixture : IDisposable
    {
        public static readonly string AppData = Path.Combine(Path.GetTempPath(), "galtezo-tests-" + Guid.NewGuid().ToString("N"));

        public AppDataFixture()
        {
            Directory.CreateDirectory(AppData);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);
            var memory = new MemorySettingsProvider();
            memory.Initialize(nameof(MemorySettingsProvider), null);
            Galtezo.Properties.Settings.Default.Providers.Clear();
            Galtezo.Properties.Settings.Default.Providers.Add(memory);
            foreach (SettingsProperty property in Galtezo.Properties.Settings.Default.Properties)
            {
                property.Provider = memory;
            }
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

    /// <summary>
    /// Keeps the program's settings in memory for the run. Mono rewrites user.config in place on every
    /// Save, and the program saves from its SIP event thread and its registration thread at once,
    /// which under Mono can leave the file empty for every later test.
    /// </summary>
    public class MemorySettingsProvider : SettingsProvider, IApplicationSettingsProvider
    {
        private readonly ConcurrentDictionary<string, object> saved = new ConcurrentDictionary<string, object>();

        public override string ApplicationName { get; set; } = "Galtezo.Tests";

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                var value = new SettingsPropertyValue(property);
                if (saved.TryGetValue(property.Name, out object serialized))
                {
                    value.SerializedValue = serialized;
                }
                values.Add(value);
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            foreach (SettingsPropertyValue value in collection)
            {
                saved[value.Name] = value.SerializedValue;
            }
        }

        public void Reset(SettingsContext context) => saved.Clear();

        public SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty property) => new SettingsPropertyValue(property);

        public void Upgrade(SettingsContext context, SettingsPropertyCollection properties) { }
    }

    [CollectionDefinition("Galtezo")]
    public class GaltezoCollection : ICollectionFixture<AppDataFixture>
    {
    }
}
