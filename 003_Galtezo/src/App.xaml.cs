using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using Galtezo.CryptoGraphy;
using Galtezo.Logger;
using Galtezo.Model.AfterUpdate;
using Galtezo.Model.WinCommands;
using Galtezo.Properties;
using Galtezo.Properties.Languages;
using Galtezo.View;
using static Galtezo.Logger.Log4Net;

namespace Galtezo
{
    /// <summary>
    /// The program's start. A tel: or galtezo: link is handed to the running program through the
    /// HKCU\galtezo registry values its command handler polls. Otherwise the language, the logging
    /// and the licence decide what opens: the main window once the licence login has set Startup
    /// to "Full", the licence window before that. In licence mode the database is made before the
    /// licence window, as the first licence login already writes the switchboard's extensions into
    /// it; in full mode the main view model makes it.
    /// </summary>
    public partial class App : Application
    {
        public static event EventHandler<FirstChanceExceptionEventArgs> FirstChanceExceptionOccurred;

        /// <summary>
        /// Command name → registry subkey and value that CommandHandler reads, for the commands
        /// RegistryHelper has no Write* method for.
        /// </summary>
        private static readonly Dictionary<string, string[]> ProtocolKeys = new Dictionary<string, string[]>
        {
            { "keygaltezo", new[] { @"galtezo\keygaltezoparameter", "keygaltezo" } },
            { "registergaltezo", new[] { @"galtezo\registergaltezoparameter", "registergaltezo" } },
            { "galtezotek", new[] { @"galtezo\netsipptekparameter", "galtezotek" } },
            { "galtezoatb", new[] { @"galtezo\netsippatbparameter", "galtezoatb" } },
            { "telto", new[] { @"galtezo\teltoparameter", "telto" } }
        };

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            AppDomain.CurrentDomain.FirstChanceException += (sender, args) => FirstChanceExceptionOccurred?.Invoke(sender, args);
            LogConfigurator.ConfigureLogging();

            if (HandOverProtocolCommand(string.Join(" ", e.Args)))
            {
                Shutdown();
                return;
            }

            try
            {
                var culture = new CultureInfo(LanguageCode(Settings.Default.Language));
                Thread.CurrentThread.CurrentUICulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
                Lang.Culture = culture;
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Uygulama dili ayarlanırken hata oldu. " + ex);
            }

            if (Chipher.Decrypt(Settings.Default.Startup) == "Full")
            {
                new MainWindow().Show();
            }
            else
            {
                new Databasefix().Fixer();
                // The command handler's poll reads a galtezo:keygaltezo link in licence mode too; only
                // the Altavel portal's answer to it sets Startup to "Full".
                new CommandHandler();
                new LicenseWindow().Show();
            }
        }

        private static string LanguageCode(string language)
        {
            switch (language)
            {
                case "Türkçe": return "tr";
                case "Français": return "fr";
                case "Deutsch": return "de";
                case "Español": return "es";
                default: return "en";
            }
        }

        /// <summary>
        /// Writes a tel:/galtezo: argument where the command handler reads it. Returns true when
        /// another Galtezo already runs, so this one only hands the command on and ends; a first
        /// start goes on and handles the command itself once its command handler runs (in licence
        /// mode too).
        /// </summary>
        internal static bool HandOverProtocolCommand(string argument)
        {
            try
            {
                int colon = argument.IndexOf(':');
                if (colon < 0)
                {
                    return false;
                }
                string scheme = argument.Substring(0, colon).Trim().ToLower();
                string command = scheme == "galtezo" ? argument.Substring(colon + 1).Split('=')[0].Trim().ToLower() : scheme;
                if (scheme != "tel" && scheme != "galtezo")
                {
                    return false;
                }
                switch (command)
                {
                    case "tel": RegistryHelper.WriteTelCommandToRegistry(argument); break;
                    case "galtezobreak": RegistryHelper.WriteBreakCommandToRegistry(argument); break;
                    case "galtezotransfer": RegistryHelper.WriteTransferCommandToRegistry(argument); break;
                    case "galtezoshutdown": RegistryHelper.WriteShutdownCommandToRegistry(argument); break;
                    default:
                        if (!ProtocolKeys.ContainsKey(command))
                        {
                            return false;
                        }
                        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ProtocolKeys[command][0]))
                        {
                            key.SetValue(ProtocolKeys[command][1], argument);
                        }
                        break;
                }
                log4galtezo.Info("Protokol komutu çalışan uygulamaya iletildi: " + command);
                Process current = Process.GetCurrentProcess();
                return Process.GetProcessesByName(current.ProcessName).Length > 1;
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Protokol komutu iletilirken hata oldu. " + ex);
                return false;
            }
        }
    }
}
