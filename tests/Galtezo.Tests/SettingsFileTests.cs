using System;
using System.IO;
using Galtezo.Model.Altavel;
using Galtezo.Model.Renravel;
using Xunit;

namespace Galtezo.Tests
{
    [Collection("Galtezo")]
    public class SettingsFileTests
    {
        [Fact]
        public void SettingsFileIsCopiedWhereCalveTecAndTorriTecReadIt()
        {
            // The program's per-user settings file, where Windows' settings provider keeps it
            // (Mono's provider saves under another name, so the test writes it there itself).
            string userConfig = CalveTecConfig.configfileLocation();
            Directory.CreateDirectory(Path.GetDirectoryName(userConfig));
            File.WriteAllText(userConfig, "<configuration><userSettings><Galtezo.Properties.Settings><setting name=\"UserName\" serializeAs=\"String\">" +
                "<value>1001</value></setting></Galtezo.Properties.Settings></userSettings></configuration>");
            try
            {
                new CalveTecConfig().Send();
                new TorriTecConfig().Send();

                string galtezo = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\");
                Assert.Equal(File.ReadAllText(userConfig), File.ReadAllText(galtezo + @"AltavelConfig\user.config"));
                Assert.Equal(File.ReadAllText(userConfig), File.ReadAllText(galtezo + @"RenravelConfig\user.config"));
            }
            finally
            {
                File.Delete(userConfig);
            }
        }
    }
}
