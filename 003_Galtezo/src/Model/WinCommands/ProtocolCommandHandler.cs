/*
 * Handles shutdown and blind-transfer commands left in the HKCU registry through RegistryHelper.
 * Reading a command also clears it, so each one is acted on at most once. A command must start
 * with its galtezo: prefix. The rest is URL-decoded, trimmed, and must begin with "<" and end with
 * ">" before it is parsed as XML, and the element the handler needs is then looked up.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Properties;
using Ozeki.VoIP;
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Xml;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.Model.WinCommands
{
    class ProtocolCommandHandler
    {
        MediaHandler mediaHandler;

        readonly SynchronizationContext context = SynchronizationContext.Current;

        public ProtocolCommandHandler()
        {
            if (mediaHandler == null)
            {
                mediaHandler = MediaHandler.Instance;
            }
        }

        public void CheckAndHandleShutdownCommand()
        {
            try
            {
                string shutdownCommand = RegistryHelper.ReadAndClearShutdownCommand();

                if (string.IsNullOrWhiteSpace(shutdownCommand))
                    return;

                if (!shutdownCommand.StartsWith("galtezo:galtezoshutdown="))
                    return;

                // Example: "galtezo:galtezoshutdown=%3Cshutdown%3Etrue%3C%2Fshutdown%3E" decodes
                // to "<shutdown>true</shutdown>".
                string ShutdownItem = Uri.UnescapeDataString(
                shutdownCommand.Substring("galtezo:galtezoshutdown=".Length)
                    ).Trim();

                if (!ShutdownItem.StartsWith("<") || !ShutdownItem.EndsWith(">"))
                    return;

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(ShutdownItem);

                XmlNode node = doc.SelectSingleNode("//shutdown");
                // Lower-casing makes "True" or "TRUE" count. A missing element or any other text
                // leaves the app running.
                if (node == null || node.InnerText.ToLower() != "true")
                {
                    log4galtezo.Info("Shutdown TRUE değil.");
                    return;
                }
                // Shutdown is marshalled to the WPF dispatcher thread with a synchronous Invoke.
                Application.Current.Dispatcher.Invoke(Application.Current.Shutdown);
            }
            catch (Exception)
            {
            }
        }

        public void CheckAndHandleTransferCommand()
        {
            // The value is cleared even when it proves invalid below, so a bad command is dropped
            // rather than retried.
            string command = RegistryHelper.ReadAndClearTransferCommand(); // Registry'den oku ve sıfırla

            if (string.IsNullOrWhiteSpace(command))
                return;

            log4galtezo.Info("Registry'den alınan transfer komutu: " + command);

            try
            {
                // 1. Komut formatı kontrolü (galtezo:galtezotransfer= ile başlamalı)
                if (!command.StartsWith("galtezo:galtezotransfer="))
                {
                    log4galtezo.Warn("Komut beklenen formatta değil, prefix eksik.");
                    return;
                }

                // 2. XML kısmını al ve decode et
                var decodedXmlStartingPoint = "galtezo:galtezotransfer=";

                string transferItem = Uri.UnescapeDataString(
                    command.Substring(decodedXmlStartingPoint.Length)
                ).Trim();

                // 4. XML sadece < ile başlayıp > ile bitmeli, değilse parse etme
                if (!transferItem.StartsWith("<") || !transferItem.EndsWith(">"))
                {
                    log4galtezo.Warn("Komut XML formatında değil: " + transferItem);
                    return;
                }

                // 5. XML Document yükleme
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(transferItem);

                // 6. XML'deki verileri alma
                XmlNode node = doc.SelectSingleNode("//username");

                // If the XML has no username element, node is null, and the resulting exception is
                // logged by the catch below.
                if (!string.IsNullOrEmpty(node.InnerText))
                {
                    // Only the first call slot is transferred, and only when isTimeUp is true.
                    // Otherwise the command is logged and discarded, because the registry value is
                    // already cleared.
                    if (mediaHandler.call != null && mediaHandler.isTimeUp)
                    {
                        var call = mediaHandler.call as Ozeki.VoIP.IOzPhoneCall; call.BlindTransfer(node.InnerText);
                        log4galtezo.Info("Komut ile hat-1 Blind transfer yapıldı.");
                    }
                    else
                    {
                        log4galtezo.Info("Süre dolmadı veya hatta çağrı yok. ?:" + mediaHandler.isTimeUp.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Komut işleme sırasında hata: " + ex);
            }
        }
        /// <summary>
        /// Kills every process with this name. A failure on one process is ignored so the loop goes
        /// on to the rest.
        /// </summary>
        void KillProcess(string name)
        {
            foreach (var process in Process.GetProcessesByName(name))
            {
                try
                {
                    process.Kill();
                }
                catch { }
            }
        }
    }
}
