/*
 * Holds one pending command string per kind (shutdown, transfer, break, tel), each under its own
 * subkey of HKEY_CURRENT_USER\galtezo with a write method and a read-and-clear method. Writers
 * create the subkey when absent and overwrite the value, so only the latest unread command is
 * kept. Readers return the value and then blank it, so a written command is delivered once. Errors
 * are logged and never thrown, and readers return null on failure.
 */
using System;
using Microsoft.Win32;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.Model.WinCommands
{
    internal class RegistryHelper
    {
        public static void WriteShutdownCommandToRegistry(string item)
        {
            try
            {
                // CreateSubKey opens the key if it exists and creates it otherwise. SetValue
                // replaces any earlier command not yet read.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezoshutdownparameter"))
                {
                    key.SetValue("galtezoshutdown", item);

                }
                log4galtezo.Info("Shutdown komutu registry'e yazıldı: " + item);
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Shutdown komutu Registry yazma hatası: " + ex.Message);
            }
        }

        public static string ReadAndClearShutdownCommand()
        {
            try
            {
                // OpenSubKey returns null if the key was never written. The null-conditionals then
                // make the method return null without clearing anything.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"galtezo\galtezoshutdownparameter", writable: true))
                {
                    string value = key?.GetValue("galtezoshutdown")?.ToString();

                    // Veriyi sıfırla (boşalt)
                    key?.SetValue("galtezoshutdown", string.Empty);

                    // After a clear, the next read returns an empty string rather than null. For
                    // example, write "X", read gives "X", read again gives "". Callers test
                    // IsNullOrWhiteSpace to cover both cases.
                    return value;
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Shutdown komutu Registry okuma/sıfırlama hatası: " + ex.Message);
                // Null here means the key could not be read or cleared, such as when access is
                // denied. The value may remain in place for a later read.
                return null;
            }
        }

        /// <summary>
        /// Stores the transfer command that ProtocolCommandHandler.CheckAndHandleTransferCommand
        /// reads back.
        /// </summary>
        public static void WriteTransferCommandToRegistry(string item)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezotransferparameter"))
                {
                    key.SetValue("galtezotransfer", item);
                }
                log4galtezo.Info("Transfer komutu registry'e yazıldı: " + item);
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Transfer komutu Registry yazma hatası: " + ex.Message);
            }
        }

        /// <summary>
        /// Same read-then-blank pattern as the shutdown reader, using the galtezotransferparameter
        /// key.
        /// </summary>
        public static string ReadAndClearTransferCommand()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"galtezo\galtezotransferparameter", writable: true))
                {
                    string value = key?.GetValue("galtezotransfer")?.ToString();

                    // Veriyi sıfırla (boşalt)
                    key?.SetValue("galtezotransfer", string.Empty);

                    return value;
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Transfer komutu Registry okuma/sıfırlama hatası: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Stores the break command under galtezobreakparameter, overwriting any unread one.
        /// </summary>
        public static void WriteBreakCommandToRegistry(string item)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                {
                    key.SetValue("galtezobreak", item);
                }
                log4galtezo.Info("Break komutu registry'e yazıldı: " + item);
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Break komutu Registry yazma hatası: " + ex.Message);
            }
        }

        /// <summary>
        /// Same read-then-blank pattern, using the galtezobreakparameter key and galtezobreak
        /// value.
        /// </summary>
        public static string ReadAndClearBreakCommand()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"galtezo\galtezobreakparameter", writable: true))
                {
                    string value = key?.GetValue("galtezobreak")?.ToString();

                    // Veriyi sıfırla (boşalt)
                    key?.SetValue("galtezobreak", string.Empty);

                    return value;
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Break komutu Registry okuma/sıfırlama hatası: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Stores the tel command under galtezotelparameter, overwriting any unread one.
        /// </summary>
        public static void WriteTelCommandToRegistry(string item)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezotelparameter"))
                {
                    key.SetValue("galtezotel", item);

                }
                log4galtezo.Info("Tel komutu registry'e yazıldı: " + item);
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Tel komutu Registry yazma hatası: " + ex.Message);
            }
        }

        /// <summary>
        /// Same read-then-blank pattern, using the galtezotelparameter key and galtezotel value.
        /// </summary>
        public static string ReadAndClearTelCommand()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"galtezo\galtezotelparameter", writable: true))
                {
                    string value = key?.GetValue("galtezotel")?.ToString();

                    // Veriyi sıfırla (boşalt)
                    key?.SetValue("galtezotel", string.Empty);

                    return value;
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Tel komutu Registry okuma/sıfırlama hatası: " + ex.Message);
                return null;
            }
        }
    }
}
