/*
 * Copies the per-user roaming-and-local .NET configuration file into a fixed folder under the
 * roaming ApplicationData directory, overwriting any earlier copy. The instance methods and their
 * static counterparts do the same work, and both Send overloads just call copyConfigFile. Every
 * error is logged and swallowed. If the source path cannot be found, an empty string comes back,
 * File.Exists returns false for it, and nothing is copied.
 */
using System;
using System.Configuration;
using System.IO;
using static Galtezo.Logger.Log4Net;


namespace Galtezo.Model.Renravel
{
    public class TorriTecConfig
    {
        /// <summary>
        /// Returns the user.config path that OpenExeConfiguration resolves for
        /// PerUserRoamingAndLocal. On failure it logs and returns an empty string, which the copy
        /// step treats as a missing file.
        /// </summary>
        private string configfileLocation()
        {
            try
            {
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                return configFile.FilePath;

            }
            catch (Exception ex)
            {
                log4galtezo.Error("Config dosyası lokasyonu alınırken hata oldu. " + ex);
                return "";
            }
        }

        public void copyConfigFile()
        {
            try
            {
                string TargetFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\RenravelConfig\user.config");
                // The folder is created first because File.Copy fails when the target directory is
                // missing. CreateDirectory does nothing if the folder already exists.
                Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\RenravelConfig"));
                // The location is resolved twice, once for the existence check and once for the
                // copy. Overwrite is true, so an earlier copy is replaced.
                if (File.Exists(configfileLocation()))
                {
                    File.Copy(configfileLocation(), TargetFilePath, true);
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Config dosyası kopyalanırken hata oldu. " + ex);
            }
        }

        /// <summary>
        /// The (object, EventArgs) signature lets this be subscribed directly to an event. The
        /// catch here is a second layer, since copyConfigFile already catches its own errors.
        /// </summary>
        public void Send(object sender, EventArgs e)
        {
            try
            {
                copyConfigFile();
            }
            catch (Exception ex)
            {
                log4galtezo.Error("tekstantralModul modulü güncellenirken hata oldu. " + ex);
            }

        }

        public void Send()
        {
            try
            {
                copyConfigFile();
            }
            catch (Exception ex)
            {
                log4galtezo.Error("tekstantralModul modulü güncellenirken hata oldu. " + ex);
            }

        }

        internal static string staticconfigfileLocation()
        {
            try
            {
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                return configFile.FilePath;

            }
            catch (Exception ex)
            {
                log4galtezo.Error("Config dosyası lokasyonu alınırken hata oldu. " + ex);
                return "";
            }
        }

        /// <summary>
        /// Static form of copyConfigFile, callable without creating an instance.
        /// </summary>
        public static void ConfigFile()
        {
            try
            {
                string TargetFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\RenravelConfig\user.config");
                Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\RenravelConfig"));
                if (File.Exists(staticconfigfileLocation()))
                {
                    File.Copy(staticconfigfileLocation(), TargetFilePath, true);
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Config dosyası kopyalanırken hata oldu. " + ex);
            }

        }


    }
}
