/*
 * Turns a command saved in the current user's registry into an action. SendCommandToHandlerAsync
 * maps a known command name to its subkey under HKCU\galtezo, reads the value named after that
 * command, HTML-decodes it and passes it on to CheckForOtherProtocolMessagesAsync. That method
 * splits the text and forwards it to the UrlProtocolHandler built in the constructor. A true
 * result from a galtezo action starts restarter.bat, and any exception blanks a fixed set of
 * stored values.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Ozeki;
using Ozeki.Common;
using Ozeki.Media;
using Ozeki.VoIP;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Galtezo.Logger;
using Galtezo.Model;
using Galtezo.Model.SoftphoneEngine;
using MessageBox = System.Windows.MessageBox;
using Galtezo.Model.ProtocolHandler;
using System.Windows.Controls;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.ViewModel
{
    /// <summary>
    /// Reads a command string that a link launch stored under HKCU\galtezo, parses it, hands it to
    /// UrlProtocolHandler and, when the handler reports success, starts restarter.bat.
    /// </summary>
    public class CommandHandlerViewModel : INotifyPropertyChanged


    {

        #region---Properties
        private UrlProtocolHandler urlProtocolHandler;


        public Thread _Thread { get; private set; }

        #endregion


        public CommandHandlerViewModel()
        {

            // Always true because the field has no initializer, so each view-model gets its own
            // UrlProtocolHandler.
            if (urlProtocolHandler == null)
            {
                urlProtocolHandler = new UrlProtocolHandler();

            }

            Log4Net.log4galtezo.Info("CommandHandlerViewModel devrede");
           
        }





        /// <summary>
        /// Runs synchronously: it invokes the async void parser, which returns at its first await,
        /// so no result or failure reaches the caller. The parser logs its own errors.
        /// </summary>
        public void SendCommandToHandlerAsync(string Key)
        {
          

            try
            {
                string path = "";
                // Each accepted name selects subkey "<name>parameter" and reads the value with the
                // same name. For example, "telto" reads value "telto" from
                // HKCU\galtezo\teltoparameter. An unknown name returns with nothing read or
                // logged.
                switch (Key)
                {
                    case "keygaltezo":
                        path = @"galtezo\keygaltezoparameter";
                        Log4Net.log4galtezo.Debug("keygaltezo");
                        break;
                    case "registergaltezo":
                        path = @"galtezo\registergaltezoparameter";
                        Log4Net.log4galtezo.Debug("registergaltezo");
                        break;
                    case "galtezotek":
                        path = @"galtezo\galtezotekparameter";
                        Log4Net.log4galtezo.Debug("galtezotek");
                        break;
                    case "galtezoatb":
                        path = @"galtezo\galtezoatbparameter";
                        Log4Net.log4galtezo.Debug("galtezoatb");
                        break;
                    case "galtezoshutdown":
                        path = @"galtezo\galtezoshutdownparameter";
                        Log4Net.log4galtezo.Debug("galtezoshutdown");
                        break;
                    case "galtezotel":
                        path = @"galtezo\galtezotelparameter";
                        Log4Net.log4galtezo.Debug("galtezotel");
                        break;
                    case "telto":
                        path = @"galtezo\teltoparameter";
                        Log4Net.log4galtezo.Debug("telto");
                        break;
                    default:
                        return;
                }

                // A missing subkey or a missing value ends the call without any log entry.
                using (RegistryKey galtezoKey = Registry.CurrentUser.OpenSubKey(path, true))
                {
                    if (galtezoKey != null)
                    {
                        object galtezoValue = galtezoKey.GetValue(Key);
                        if (galtezoValue != null)
                        {
                            Log4Net.log4galtezo.Debug(Key + " => value received");
                            // The stored text is HTML-decoded here and later URL-unescaped, so
                            // both entity-encoded and percent-encoded characters end up resolved.
                            CheckForOtherProtocolMessagesAsync(OzHttpUtility.HtmlDecode( galtezoValue.ToString()));

                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
               Log4Net.log4galtezo.Error("An error occurred while sending commands. " + ex.ToString());
            }



           

        }

        /// <summary>
        /// Expected shape is "scheme:action=payload", for example "x:galtezo=%3Cxml%3E" gives
        /// scheme "x", action "galtezo", payload "&lt;xml&gt;". Only the first ':' and first '='
        /// act as separators, so text after a further ':' or '=' is not part of the payload.
        /// </summary>
        private async void CheckForOtherProtocolMessagesAsync(string urlprotocolargs)
        {
            

            try
          {
                if (string.IsNullOrEmpty(urlprotocolargs))
                    return;

                Log4Net.log4galtezo.Debug("URL PROTOCOL HANDLER GEREKLI BILGILER : " + urlprotocolargs.Length + " chars");

                // All split checks run before the scheme test, so a tel value reaches
                // HandleTelProtocolAsync only if its second segment contains '='. For example,
                // "tel:100" gives one action part and returns.
                string[] splitted = urlprotocolargs.Split(':');
                // String.Split always returns at least one element, so the length check below is
                // the one that can stop parsing.
                if (splitted.Length == 0)
                    return;

                string scheme = splitted[0].Trim().ToLower();
                if (splitted.Length < 2)
                    return;

                string[] actionParts = splitted[1].Split('=');
                if (actionParts.Length < 2)
                    return;

                // Only the action is trimmed and lower-cased; the payload keeps its case and
                // spacing.
                string action = Uri.UnescapeDataString(actionParts[0].Trim().ToLower());
                string rawXml = Uri.UnescapeDataString(actionParts[1]);
                Log4Net.log4galtezo.Debug("URL PROTOCOL HANDLER GEREKLI BILGILER : " + "action: " + action);


                if (scheme == "tel")
                {
                    // Gets the whole split array instead of action and payload, and never leads to
                    // a restart.
                    await urlProtocolHandler.HandleTelProtocolAsync(splitted);
                    return;
                }
                else if (action == "galtezo")
                {
                    // Each of the five galtezo actions passes its name and payload to the same
                    // handler method. True starts the restarter; false does nothing more. Any
                    // other action falls through with no effect.
                    if (await urlProtocolHandler.HandleGaltezoProtocolAsync(action, rawXml))
                        RestartApplication();
                    return;
                }
                else if (action == "galtezotek")
                {
                    if (await urlProtocolHandler.HandleGaltezoProtocolAsync(action, rawXml))
                        RestartApplication();
                    return;
                }
                else if (action == "galtezoatb")
                {
                    if (await urlProtocolHandler.HandleGaltezoProtocolAsync(action, rawXml))
                         RestartApplication();
                    return;
                }
                else if (action == "registergaltezo")
                {
                    if (await urlProtocolHandler.HandleGaltezoProtocolAsync(action, rawXml))
                        RestartApplication();
                    return;
                }
                else if (action == "keygaltezo")
                {
                   if (await urlProtocolHandler.HandleGaltezoProtocolAsync(action, rawXml))
                    RestartApplication();
                    return;
                }


            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("CheckForOtherProtocolMessagesAsync Error: " + ex);
                // Blanks the keygaltezo, registergaltezo, galtezotek and galtezoshutdown values.
                // On the next read, the empty string is dropped by the IsNullOrEmpty check.
                await ResetAllRegistryKeysAsync();
            }
        }
        /// <summary>
        /// Starts restarter.bat from the folder of the running assembly, hidden and without the
        /// shell. It does not wait for the batch file or end the current process itself, and a
        /// start failure is only logged.
        /// </summary>
        private void RestartApplication()
        {
            try
            {
                string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                Process executingProcess = new Process();
                executingProcess.StartInfo = new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    WorkingDirectory = dir,
                    FileName = @"restarter.bat",
                    UseShellExecute = false
                };
                executingProcess.Start();
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("RestartApplication Error: " + ex);
            }

        }

            private async Task ResetAllRegistryKeysAsync()
        {
            ClearRegistryKey(@"keygaltezoparameter", "keygaltezo");
            ClearRegistryKey(@"registergaltezoparameter", "registergaltezo");
            ClearRegistryKey(@"galtezotekparameter", "galtezotek");
            ClearRegistryKey(@"galtezoshutdownparameter", "galtezoshutdown");

            // No asynchronous work is done; the task is already complete once the four values are
            // written.
            await Task.CompletedTask;
        }

        private void ClearRegistryKey(string keyName, string valueName)
        {
            // Missing subkeys are skipped through the null-conditional call, and existing values
            // are overwritten with an empty string, not deleted.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey($@"galtezo\{keyName}", true))
            {
                key?.SetValue(valueName, string.Empty);
            }
        }


        #region---EventHandlers

        public event PropertyChangedEventHandler PropertyChanged;


        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion


    }
}
