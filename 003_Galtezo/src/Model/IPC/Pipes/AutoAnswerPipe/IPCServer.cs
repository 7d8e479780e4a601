/*
 * Runs an endless named-pipe server that serves one client at a time and reads UTF-8 text lines
 * from it. The lines "breakstarted" and "breakfinished" become a break-status change, a cleared
 * toast history and a new toast. When a client disconnects, the pipe is disposed and a fresh one
 * waits, so the returned task never completes.
 */
using static Galtezo.Logger.Log4Net;
using Galtezo.Model.NotificationService;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Properties.Languages;
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Galtezo.Model.IPC.Pipes.AutoAnswerPipe
{
    public class IPCServer
    {
        /// <summary>
        /// Ends in a backslash so toast icon paths can be appended by plain concatenation.
        /// </summary>
        private string iconFilePath { get; set; }

        public IPCServer()
        {
            iconFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\netgsmresources\");
        }

        public async Task StartAltavelPipeAsync()
        {
            while (true)
            {
                // With this constructor only one server instance of the pipe name may exist, so
                // each loop turn must dispose its pipe before the next one is created.
                using (var pipeServer = new NamedPipeServerStream("AutoAnswerPipe"))
                {

                    // The log call is queued to the thread pool so it runs apart from the wait and
                    // read path.
                    ThreadPool.QueueUserWorkItem((task) =>
                    {
                        log4galtezo.Debug("Altavel pipe client için bağlantı bekleniyor.");
                    });
                    await pipeServer.WaitForConnectionAsync();

                    ThreadPool.QueueUserWorkItem((task) =>
                    {
                        log4galtezo.Debug("Altavel pipe client bağlantı kuruldu.");
                    });
                    using (var reader = new StreamReader(pipeServer, Encoding.UTF8))
                    {
                        while (true)
                        {
                            string strMessage = await reader.ReadLineAsync();
                            // A null line means the client closed its end, so this leaves the read
                            // loop and the pipe is disposed.
                            if (strMessage == null)
                            {
                                break;
                            }
                            log4galtezo.Info("Message from CalveTec: " + strMessage);
                            // Matching ignores case, so "BreakStarted" also matches; other lines
                            // are only logged.
                            if (strMessage.ToLower().Equals("breakstarted"))
                            {
                                ThreadPool.QueueUserWorkItem((task) =>
                                {
                                    log4galtezo.Debug("Molaya alınma işlemleri yapılacak.");
                                });
                                // History is cleared before the toast, so only the newest break
                                // notice stays visible.
                                EventController.BoolBreakStatusChanged(true);
                                Microsoft.Toolkit.Uwp.Notifications.ToastNotificationManagerCompat.History.Clear();
                                NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastbreakautoansweroff, iconFilePath + @"toastIcons\blue.png");
                            }

                            if (strMessage.ToLower().Equals("breakfinished"))
                            {
                                ThreadPool.QueueUserWorkItem((task) =>
                                {
                                    log4galtezo.Debug("Moladan çıkış işlemleri yapılacak.");
                                });
                                // Same steps as the start case, with false ending the break.
                                EventController.BoolBreakStatusChanged(false);
                                Microsoft.Toolkit.Uwp.Notifications.ToastNotificationManagerCompat.History.Clear();
                                NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastbreakautoansweron, iconFilePath + @"toastIcons\blue.png");
                            }
                        }
                    }
                }
            }
        }
    }
}
