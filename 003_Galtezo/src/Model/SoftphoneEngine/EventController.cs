/*
 * Collects static events that other parts of the app subscribe to, plus a handler for SIP account
 * registration state changes. Each raiser method wraps its argument in a nested EventArgs class
 * and invokes the event with a null sender, and does nothing when no handler is attached. The
 * registration handler logs the new state, raises RegistrationStateChanged, stores the state text
 * in settings, and replaces the visible toast. On a NotRegistered failure it schedules delayed
 * retries by raising RegistrationSend, counted in a shared static counter, and after four retries
 * it shows a final failure toast instead. Settings are saved and both config writers run after
 * every state.
 */
using System;
using System.IO;
using Ozeki.VoIP;
using static Galtezo.Logger.Log4Net;
using System.Threading;
using System.Threading.Tasks;
using System.Security;
using System.Runtime.ExceptionServices;
using Galtezo.Model.Renravel;
using System.Windows;
using Galtezo.Model.Altavel;
using Galtezo.Model.NotificationService;
using Microsoft.Toolkit.Uwp.Notifications;
using Galtezo.Properties;
using Galtezo.Properties.Languages;

namespace Galtezo.Model.SoftphoneEngine
{
    public class EventController
    {
        #region Register State Changed

        /// <summary>
        /// Raised with true on successful registration and false on NotRegistered or Error; the
        /// sender argument is always null.
        /// </summary>
        public static event EventHandler<RegistrationStateChangedEventArgs> RegistrationStateChanged;
        /// <summary>
        /// This retry counter is shared by both error kinds; a successful registration resets it.
        /// </summary>
        static int count { get; set; }

        /// <summary>
        /// Private, so only the registration handler below raises RegistrationStateChanged.
        /// </summary>
        private static void BoolRegStateChanged(bool state)
        {
            RegistrationStateChanged?.Invoke(null, new RegistrationStateChangedEventArgs { State = state });
        }

        public class RegistrationStateChangedEventArgs : EventArgs
        {
            public bool State { get; set; }
        }
        #endregion Register State Changed

        #region Break Status Changed

        /// <summary>
        /// Nothing in this class raises this event itself; it fires only when other code calls
        /// BoolBreakStatusChanged.
        /// </summary>
        public static event EventHandler<BreakStatusEventArgs> BreakStatusChanged;

        public static void BoolBreakStatusChanged(bool breakstatus)
        {
            BreakStatusChanged?.Invoke(null, new BreakStatusEventArgs { Breakstatus = breakstatus });
        }

        public class BreakStatusEventArgs : EventArgs
        {
            public bool Breakstatus { get; set; }
        }
        #endregion Break Status Changed

        #region Topmost Changed

        public static event EventHandler<TopmostChangedEventArgs> TopmostChanged;

        /// <summary>
        /// Wraps the always-on-top selection in TopmostChangedEventArgs, the only nested args class
        /// here that is filled through a constructor.
        /// </summary>
        public static void RaiseTopmostChanged(bool isSelectedAlwaysontop)
        {
            TopmostChanged?.Invoke(null, new TopmostChangedEventArgs(isSelectedAlwaysontop));
        }

        public class TopmostChangedEventArgs : EventArgs
        {
            public bool IsSelectedAlwaysontop { get; set; }

            public TopmostChangedEventArgs(bool IsSelectedAlwaysontop)
            {
                this.IsSelectedAlwaysontop = IsSelectedAlwaysontop;
            }
        }


        #endregion Topmost Changed

        #region Registration Send

        /// <summary>
        /// Raised with true by the retry tasks in the registration handler after their delay; the
        /// handler counts each raise as one retry.
        /// </summary>
        public static event EventHandler<RegistrationSendEventArgs> RegistrationSend;

        public static void BoolRegistrationSend(bool registerError)
        {
            RegistrationSend?.Invoke(null, new RegistrationSendEventArgs { RegisterError = registerError });
        }

        public class RegistrationSendEventArgs : EventArgs
        {
            public bool RegisterError { get; set; }
        }


        #endregion Registration Send

        #region Phonebook

        public static event EventHandler<PhonebookEventArgs> PhonebookSend;

        /// <summary>
        /// Forwards a line string and whether the call is incoming; how the line string is read is
        /// left to subscribers.
        /// </summary>
        public static void PhonebookSendEvent(string line, bool isIncoming)
        {
            PhonebookSend?.Invoke(null, new PhonebookEventArgs { Line = line, IsIncoming = isIncoming });
        }

        public class PhonebookEventArgs : EventArgs
        {
            public string Line { get; set; }
            public bool IsIncoming { get; set; }
        }


        #endregion Phonebook

        #region USB Device Changes

        public static event EventHandler<USBDeviceEventArgs> USBDeviceChanged;

        /// <summary>
        /// This Sender is a string carried inside the args and is separate from the event's own
        /// sender, which is null.
        /// </summary>
        public static void USBDeviceChangedEvent(string sender)
        {
            USBDeviceChanged?.Invoke(null, new USBDeviceEventArgs { Sender = sender });
        }

        public class USBDeviceEventArgs : EventArgs
        {
            public string Sender { get; set; }
        }


        #endregion USB Device Changes
        #region Register State Changed

        /// <summary>
        /// On .NET Framework these two attributes let the catch block below also catch
        /// corrupted-state exceptions such as access violations, which a normal catch would not
        /// receive.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public static void sipAccount_RegStateChanged(object sender, RegistrationStateChangedArgs e)
        {
            try
            {
                // RegistrationRequested only logs; nothing else changes until the settings save at
                // the end.
                if (e.State == RegState.RegistrationRequested)
                {
                    log4galtezo.Info("Sip kaydı isteği geldi.");
                }
                if (e.State == RegState.UnregRequested)
                {
                    log4galtezo.Info("Unregister requested");
                    // Clears this app's earlier toasts from the notification center, so only the
                    // newest registration toast stays visible.
                    ToastNotificationManagerCompat.History.Clear();
                    NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastunregisterrequested, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\netgsmresources\\") + "toastIcons\\green.png");
                }
                // NotRegistered and Error share these reporting steps, but only NotRegistered goes
                // on to the retry logic.
                if (e.State == RegState.NotRegistered || e.State == RegState.Error)
                {
                    BoolRegStateChanged(false);
                    Settings.Default.RegState = "NotRegistered";
                    ToastNotificationManagerCompat.History.Clear();
                    // Kept in a local so the timeout retry task can reuse the same service for its
                    // toast.
                    INotificationService notificationService = NotificationServiceFactory.CreateNotificationService();
                    notificationService.ShowToast(Lang.Toastunregistered, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\netgsmresources\\") + "toastIcons\\green.png");
                    if (e.State == RegState.NotRegistered)
                    {
                        log4galtezo.Info("Sip kaydı isteği başarısız.");
                        // The error value's name is logged here and compared as a string below to
                        // choose the retry kind.
                        log4galtezo.Error(e.Error.ToString() + " Registrasyon Hatasının Sebebi");
                        Settings.Default.RegState = "NotRegistered";
                        ToastNotificationManagerCompat.History.Clear();
                        notificationService.ShowToast(Lang.Toastregisterfailed, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\netgsmresources\\") + "toastIcons\\green.png");

                        #region Registraton Error 
                        //3sn ara ile 4 defa daha register olmak istenir.
                        _ = Task.Run(async () =>
                        {
                            // Check if the registration error is "MaxRegAttemptsReached"
                            if (e.Error.ToString().Equals("MaxRegAttemptsReached") && count < 4)
                            {
                                // Wait for 2 seconds
                                Thread.Sleep(2000);

                                // Log information about the registration attempt
                                log4galtezo.Info("Registraston işlemleri yapılıyor.");

                                // Notify about the registration error, allowing for retries
                                BoolRegistrationSend(true);

                                // Increment the registration attempt count
                                count++;

                                // Log error details for the registration attempt
                                log4galtezo.Error("MaxRegAttemptsReached Registrasyon hatası oldu.Register isteği tekrar gönderildi. Gönderilen " + count.ToString() + ". istek.");
                            }
                        });
                        // Both retry tasks start on every NotRegistered event, but each checks a
                        // different error name, so at most one acts. The count < 4 test runs
                        // inside the task, and the increment happens after the delay. Trace: count
                        // starts at 0, each RequestTimedOut failure adds one after three seconds,
                        // and the fourth retry leaves count at 4.
                        _ = Task.Run(async () =>
                        {

                            // Check if the registration error is "RequestTimedOut"
                            if (e.Error.ToString().Equals("RequestTimedOut") && count < 4)
                            {
                                // Wait for 3 seconds
                                Thread.Sleep(3000);

                                // Notify about the registration error, allowing for retries
                                BoolRegistrationSend(true);

                                // Increment the registration attempt count
                                count++;

                                // Log error details for the registration attempt

                                log4galtezo.Error("RequestTimedOut Registrasyon hatası oldu.Register isteği tekrar gönderildi. Gönderilen " + count.ToString() + ". istek.");
                                // Only the timeout path shows a toast for each retry; the
                                // MaxRegAttemptsReached path only logs.
                                notificationService.ShowToast("Registrasyon hatası oldu. Register isteği tekrar gönderildi.",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\netgsmresources\\") + "toastIcons\\redwhite.png");
                            }
                        });

                        // These checks run right after the tasks start, so they read count before
                        // any pending increment. With count already at 4 from earlier retries, the
                        // next failure of the same kind gets no retry and shows this final toast
                        // instead.
                        if (e.Error.ToString().Equals("MaxRegAttemptsReached") && count == 4)
                        {
                            log4galtezo.Error("MaxRegAttemptsReached oldu. Register istekleri yapıldı fakat register olunamadı.");
                            notificationService.ShowToast("Register istekleri yapıldı fakat register olunamadı. Galtezo üzerinden Register olunuz.",
                                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\netgsmresources\\") + "toastIcons\\redwhite.png");

                        }

                        if (e.Error.ToString().Equals("RequestTimedOut") && count == 4)
                        {
                            log4galtezo.Error("RequestTimedOut oldu. Register istekleri yapıldı fakat register olunamadı.");
                            notificationService.ShowToast("Register istekleri yapıldı fakat register olunamadı. Yapılan istekler zaman aşımına ugradı. Daha sonra tekrar deneyiniz. ",
                                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\netgsmresources\\") + "toastIcons\\redwhite.png");

                        }
                        #endregion
                    }
                }
                // Success resets the shared retry counter to 0, so a later failure gets four new
                // retries.
                if (e.State == RegState.RegistrationSucceeded)
                {
                    count = 0;
                    BoolRegStateChanged(true);
                    Settings.Default.RegState = "Registered";
                    ToastNotificationManagerCompat.History.Clear();
                    NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastregistered, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\netgsmresources\\") + "toastIcons\\green.png");

                    log4galtezo.Info("Sip kaydı isteği başarılı.");
                }
                // Runs for every state, including RegistrationRequested, so the stored RegState
                // text persists after each change.
                Settings.Default.Save();
                // Both config writers run after the settings save on every call of this handler.
                TorriTecConfig.ConfigFile();
                CalveTecConfig.ConfigFile();

            }
            catch (Exception ex)
            {
                // Any exception, including the corrupted-state ones that the attributes allow, is
                // logged and not rethrown, so the caller raising the registration event never sees
                // it.
                log4galtezo.Error("Registrasyon Durum Değişimi esnasında hata ile karşılaşıldı " + ex.ToString());
            }


        }

        #endregion Register State Changed
    }
}
