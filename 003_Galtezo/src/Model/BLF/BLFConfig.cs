/*
 * Copies the application's per-user configuration file, as located by ConfigurationManager for
 * PerUserRoamingAndLocal, to a fixed user.config path under the roaming application-data folder.
 * The instance path runs through either Send overload into copyConfigFile, which asks
 * configfileLocation for the source. The static ConfigFile does the same through
 * staticconfigfileLocation for callers without an instance. Each method catches and logs its own
 * exceptions, so no error reaches the caller.
 */
using System;
using System.Configuration;
using System.IO;

namespace Galtezo.Model.BLF
{
    public class BLFConfig
    {
        private string configfileLocation()
        {
            try
            {
                // Returns the path where per-user settings are stored; the file there may not
                // exist yet, which is why callers check File.Exists.
                return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("BLF Config dosyası lokasyonu alınırken hata oldu. " + ex);
                // On failure the empty path makes File.Exists return false, so the copy is
                // skipped.
                return "";
            }
            
        }
        public void copyConfigFile()
        {
            try
            {
                // The destination folder is not created here; if it is missing, File.Copy throws
                // and the catch logs it.
                var destinationFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\BLFConfig\\user.config");
                if (File.Exists(configfileLocation()))
                {
                    // Overwrite is true, so each call replaces the previous copy with the current
                    // settings file.
                    File.Copy(configfileLocation(), destinationFilePath, true);
                }
            }
            catch(Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("BLF Config dosyası kopyalanırken hata oldu. " + ex);
            }
            
        }
        /// <summary>
        /// The (object, EventArgs) signature fits EventHandler, so this can be attached directly to
        /// an event.
        /// </summary>
        public void Send(object sender,EventArgs e)
        {
            try
            {
                copyConfigFile();
            }
            catch(Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("BLF modulü güncellenirken hata oldu. " + ex);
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
                Logger.Log4Net.log4galtezo.Error("BLF modulü güncellenirken hata oldu. " + ex);
            }
        }

        /// <summary>
        /// Static copy of configfileLocation, with the same empty-string result on failure.
        /// </summary>
        private static string staticconfigfileLocation()
        {
            try
            {
                return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error(" BLF Config dosyası lokasyonu alınırken hata oldu. " + ex);
                return "";
            }

        }
        /// <summary>
        /// Static version of copyConfigFile, using the same destination path and overwrite
        /// behaviour.
        /// </summary>
        public static void ConfigFile()
        {
            try
            {
                var destinationFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\BLFConfig\\user.config");
                if (File.Exists(staticconfigfileLocation()))
                {
                    File.Copy(staticconfigfileLocation(), destinationFilePath, true);
                }
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("BLF Config dosyası kopyalanırken hata oldu. " + ex);
            }

        }

    }
}
