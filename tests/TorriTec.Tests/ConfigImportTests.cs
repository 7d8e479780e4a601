/*
 * Writes a user.config in the layout Galtezo saves its settings in and places it where
 * UpdateConfig.getConfigSettings reads the copy. It then runs the import and compares eight
 * TorriTec settings with the values written. The application data folder is redirected to a
 * temporary one through XDG_CONFIG_HOME and removed again in finally. The assembly attribute turns
 * off parallel runs for the whole test assembly, because tests here change process-wide settings
 * and environment variables.
 */
using System;
using System.IO;
using TorriTec.Model.Config;
using TorriTec.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorriTec.Tests
{
    /// <summary>TorriTec takes its identity from the copy of Galtezo's user.config that Galtezo writes for it.</summary>
    public class ConfigImportTests
    {
        /// <summary>
        /// Builds one serialized string setting element as a user settings section stores it.
        /// </summary>
        private static string Setting(string name, string value) =>
            $"<setting name=\"{name}\" serializeAs=\"String\"><value>{value}</value></setting>";

        [Fact]
        public void ImportsTheRegistrationFromGaltezosConfig()
        {
            // Mono takes %APPDATA% from XDG_CONFIG_HOME: a folder of this test's own, apart from the user's and other tests'.
            string appData = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            // The RenravelConfig folder has to exist before the file can be written into it.
            Directory.CreateDirectory(Path.Combine(appData, "Evbenex", "Galtezo", "RenravelConfig"));
            string galtezoCopy = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\RenravelConfig\user.config");
            try
            {
                // The password as Galtezo stores it: "sip-secret" encrypted with Galtezo's Chipher key.
                File.WriteAllText(galtezoCopy, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><userSettings><Galtezo.Properties.Settings>"
                    + Setting("RegState", "Registered") + Setting("UserName", "1001") + Setting("Domain", "pbx.test")
                    + Setting("Password", "2LotDORMmCK5KvCCO4Z/dj==") + Setting("IsAutoAnswerOn", "True")
                    + Setting("SocketAddr", "http://pbx.test:3000") + Setting("SocketRoom", "k1:k2")
                    + Setting("IsAutoAnswerFromRenravel", "True") + Setting("Volume", "80")
                    + "</Galtezo.Properties.Settings></userSettings></configuration>");

                new UpdateConfig().getConfigSettings();

                var settings = Settings.Default;
                // UserName arrives as RegisterName and the stored Password comes back decrypted.
                // Volume is written but not compared.
                Assert.Equal(new object[] { "Registered", "1001", "pbx.test", "sip-secret", true, "http://pbx.test:3000", "k1:k2", true },
                    new object[] { settings.RegState, settings.RegisterName, settings.Domain, settings.Password, settings.IsAutoAnswerOn, settings.SocketAddr, settings.SocketRoom, settings.IsAutoAnswerFromRenravel });
            }
            finally
            {
                // Clearing the variable keeps later tests from resolving application data to this
                // temporary folder.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
                Directory.Delete(appData, true);
            }
        }
    }
}
