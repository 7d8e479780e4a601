/*
 * Copies the settings file whose path TorriTecConfig returns into a fixed folder under the roaming
 * application data, overwriting any earlier copy; Send just calls the static ConfigFile.
 */
using System;
using System.IO;
using Galtezo.Model.Renravel;
using static Galtezo.Logger.Log4Net;


namespace Galtezo.Model.Altavel
{
    /// <summary>
    /// Hands the settings to CalveTec: copies this user's user.config to
    /// %APPDATA%\Evbenex\Galtezo\AltavelConfig\user.config, where CalveTec reads it.
    /// </summary>
    public class CalveTecConfig
    {
        private static readonly string TargetFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\AltavelConfig");

        public static void ConfigFile()
        {
            try
            {
                // CreateDirectory does nothing if the folder already exists, so repeated calls are
                // harmless.
                Directory.CreateDirectory(TargetFolder);
                string source = TorriTecConfig.staticconfigfileLocation();
                // If the source file is missing, nothing is copied and nothing is logged.
                if (File.Exists(source))
                {
                    File.Copy(source, Path.Combine(TargetFolder, "user.config"), true);
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Config dosyası kopyalanırken hata oldu. " + ex);
            }
        }

        public void Send()
        {
            try
            {
                // ConfigFile catches and logs its own errors, so this handler only sees exceptions
                // that escape it.
                ConfigFile();
            }
            catch (Exception ex)
            {
                log4galtezo.Error("CalveTec modulü güncellenirken hata oldu. " + ex);
            }
        }
    }
}
