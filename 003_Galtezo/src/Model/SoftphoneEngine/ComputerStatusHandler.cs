/*
 * Reacts to Windows power-resume, network-availability and IP-address-change events by tearing
 * down the static softphone and phone line held in SoftphoneHandler, building them again and
 * registering with the stored credentials. Each handler acts only when there is no line or the
 * line has lost its registration, and only when auto-register is on. It shows a toast, blocks the
 * event thread for a short delay, then starts a background thread running
 * NetworkAddressChangedThread. That method is serialized by a static semaphore, so overlapping
 * events re-register one at a time. It also waits until all four MediaHandler call slots are empty
 * before registering. With auto-register off, the handlers only show a toast asking the user to
 * check their status.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using Galtezo.CryptoGraphy;
using Galtezo.Model.NotificationService;
using Galtezo.Properties;
using Ozeki.Media;
using Ozeki.VoIP;
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using static Galtezo.Logger.Log4Net;


namespace Galtezo.Model.SoftphoneEngine
{
    public class ComputerStatusHandler
    {
        /// <summary>
        /// Shared MediaHandler singleton. It supplies the four call slots checked before
        /// registering, the SIP/SDP manipulators and the IncomingCall handler that is re-attached
        /// to each new softphone.
        /// </summary>
        MediaHandler mediaHandler;
        SoftphoneHandler softphoneHandler;

        /// <summary>
        /// Replaced on every re-registration run. WaitForCallsToComplete completes it, which
        /// releases the await in NetworkAddressChangedThread.
        /// </summary>
        private TaskCompletionSource<bool> callCompletionSource;
        /// <summary>
        /// Static with an initial and maximum count of 1, so it gives mutual exclusion across all
        /// instances of this class, not just one.
        /// </summary>
        private static readonly SemaphoreSlim networkChangeLock = new SemaphoreSlim(1, 1);
        string iconFilePath { get; set; }

        public ComputerStatusHandler()
        {
            mediaHandler = MediaHandler.Instance;
            softphoneHandler = new SoftphoneHandler();
            // Ends with a backslash so toast icon paths can be built by plain concatenation, e.g.
            // iconFilePath + "toastIcons\blue.png".
            iconFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\netgsmresources\");
        }

        //##Bilgisayarın uyku(sleep) moduna girmesi ve uyandırılması işlemi
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void OnPowerChange(object s, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            try
            {
                switch (e.Mode)
                {
                    // Only Resume triggers work. Suspend leaves the line and softphone untouched.
                    case Microsoft.Win32.PowerModes.Resume:
                        log4galtezo.Error("Kullanıcı Bilgisayarında Uyku modundan çıkıldı");
                        // A line that is still registered is left alone. Re-registration happens
                        // only when no line exists or its registration has been lost.
                        if (SoftphoneHandler.phoneLine == null || (SoftphoneHandler.phoneLine != null && !SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered))
                        {

                            if (Settings.Default.IsSelectedAutoRegister)
                            {
                                //Sadece bir defa register isteği göndersin diye toast silinir
                                ToastNotificationManagerCompat.History.Clear();
                                NotificationServiceFactory.CreateNotificationService().ShowToast(Galtezo.Properties.Languages.Lang.Toastpowerchange, iconFilePath + @"toastIcons\blue.png");
                                // Blocks the power-event thread for 2 seconds before the worker
                                // starts. The other handlers use 1000 ms (availability) and 3000
                                // ms (address change).
                                Task.Delay(2000).Wait();

                                // The thread marks itself background so it does not keep the
                                // process alive at exit. NetworkAddressChangedThread is async
                                // void: it returns at its first await, so the Debug log below can
                                // run before registration finishes, and its exceptions are caught
                                // by its own handler rather than this catch.
                                new Thread(() =>
                                {
                                    try
                                    {
                                        Thread.CurrentThread.IsBackground = true;
                                        NetworkAddressChangedThread();
                                        log4galtezo.Debug("Initial Registrasyon İşlemi yapılıyor");

                                    }
                                    catch (Exception ex)
                                    {
                                        log4galtezo.Error("InitialRegistration threadinde Hata oluştu: " + ex.Message);
                                    }
                                }).Start();
                            }
                        }


                        break;
                    case Microsoft.Win32.PowerModes.Suspend:
                        break;
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Bilgisayarın uyku modundan çıktığı tespit edilirken hata ile karşılaşıldı " + ex.ToString());
            }
        }

        //##Bilgisayarın ağ bağlantısının kesilip gelmesi durumu olayı
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            // Same re-registration flow as OnPowerChange, but with a 1-second delay.
            if (e.IsAvailable)
            {
                try
                {
                    log4galtezo.Error("Kullanıcı Bilgisayarında internet erişilebilirliği sağlandı");

                    if (SoftphoneHandler.phoneLine == null || (SoftphoneHandler.phoneLine != null && !SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered))
                    {

                        if (Settings.Default.IsSelectedAutoRegister)
                        {
                            //Sadece bir defa register isteği göndersin diye toast silinir
                            ToastNotificationManagerCompat.History.Clear();
                            NotificationServiceFactory.CreateNotificationService().ShowToast(Galtezo.Properties.Languages.Lang.Toastnetworkchange, iconFilePath + @"toastIcons\blue.png");
                            Task.Delay(1000).Wait();

                            new Thread(() =>
                            {
                                try
                                {
                                    Thread.CurrentThread.IsBackground = true;
                                    NetworkAddressChangedThread();
                                    log4galtezo.Debug("Initial Registrasyon İşlemi yapılıyor");

                                }
                                catch (Exception ex)
                                {
                                    log4galtezo.Error("InitialRegistration threadinde Hata oluştu: " + ex.Message);
                                }
                            }).Start();
                        }
                    }
                    // Independent of the block above, so it runs on every availability event while
                    // auto-register is off, whatever the registration state.
                    if (!Settings.Default.IsSelectedAutoRegister)
                    {
                        //Sadece bir defa register isteği göndersin diye toast silinir
                        ToastNotificationManagerCompat.History.Clear();
                        NotificationServiceFactory.CreateNotificationService().ShowToast("Galtezo Ağ Değişimi Tespit etti, kayıt durumunuzu kontrol ediniz.", iconFilePath + @"toastIcons\blue.png");
                    }

                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Internet ulaşılabilir ancak tekrar kayıt isteği gönderildiğinde hata ile karşılaşıldı " + ex.ToString());
                }
            }
            else
            {
                // On loss of network with auto-register on, the line is unregistered and disposed
                // but the softphone stays open. Setting phoneLine to null makes the next
                // "available" event see no line and re-register.
                log4galtezo.Error("Kullanıcı Bilgisayarında internet erişilebilirliği aktif değil");
                if (Settings.Default.IsSelectedAutoRegister)
                {
                    Task.Delay(500).Wait();

                    if (SoftphoneHandler.softphone != null && SoftphoneHandler.phoneLine != null)
                    {
                        if (SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered)
                        {
                            SoftphoneHandler.softphone.UnregisterPhoneLine(SoftphoneHandler.phoneLine);
                        }
                        // The state handler is detached before Dispose so the disposed line no
                        // longer reaches EventController.
                        SoftphoneHandler.phoneLine.RegistrationStateChanged -= EventController.sipAccount_RegStateChanged;
                        SoftphoneHandler.phoneLine.Dispose();
                        SoftphoneHandler.phoneLine = null;

                    }
                }
            }
        }

        //##Bilgisayarın ip veya port değişimi durumunda kontrol etmek için
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void NetworkAddressChanged(object sender, EventArgs e)
        {
            try
            {
                log4galtezo.Error("Ağ durumu değişikliği algılandı.");
                if (SoftphoneHandler.phoneLine == null || (SoftphoneHandler.phoneLine != null && !SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered))
                {

                    if (Settings.Default.IsSelectedAutoRegister)
                    {
                        //Sadece bir defa register isteği göndersin diye toast silinir
                        ToastNotificationManagerCompat.History.Clear();
                        NotificationServiceFactory.CreateNotificationService().ShowToast(Galtezo.Properties.Languages.Lang.Toastnetworkchange, iconFilePath + @"toastIcons\blue.png");
                        Task.Delay(3000).Wait();

                        new Thread(() =>
                        {
                            try
                            {
                                Thread.CurrentThread.IsBackground = true;
                                NetworkAddressChangedThread();
                                log4galtezo.Debug("Initial Registrasyon İşlemi yapılıyor");

                            }
                            catch (Exception ex)
                            {
                                log4galtezo.Error("InitialRegistration threadinde Hata oluştu: " + ex.Message);
                            }
                        }).Start();
                    }
                }
                if (!Settings.Default.IsSelectedAutoRegister)
                {
                    //Sadece bir defa register isteği göndersin diye toast silinir
                    ToastNotificationManagerCompat.History.Clear();
                    NotificationServiceFactory.CreateNotificationService().ShowToast("Galtezo Ağ Değişimi Tespit etti, kayıt durumunuzu kontrol ediniz.", iconFilePath + @"toastIcons\blue.png");
                }

            }
            catch (Exception ex)
            {
                log4galtezo.Error("Network adresi değişimini algıladığında hata ile karşılaşıldı " + ex.ToString());
            }


        }

        /// <summary>
        /// True when Windows reports any network interface as available. It does not test whether a
        /// server can be reached.
        /// </summary>
        private bool CheckInternetConnection()
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                // İnternet bağlantısı var
                return true;
            }

            // İnternet bağlantısı yok
            return false;
        }

        //##Internet durumu veya IP ve Port durumu değiştiği anda yeniden register isteği gönderen thread
        private async void NetworkAddressChangedThread()
        {
            // A second event arriving mid-run waits here until the first run releases the
            // semaphore in finally.
            await networkChangeLock.WaitAsync();
            try
            {

                // Teardown order: unregister the line if it is registered, detach and dispose the
                // line, then unhook IncomingCall and close the softphone.
                if (SoftphoneHandler.softphone != null && SoftphoneHandler.phoneLine != null && SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered)
                {
                    SoftphoneHandler.softphone.UnregisterPhoneLine(SoftphoneHandler.phoneLine);
                }

                if (SoftphoneHandler.phoneLine != null)
                {

                    SoftphoneHandler.phoneLine.RegistrationStateChanged -= EventController.sipAccount_RegStateChanged;
                    SoftphoneHandler.phoneLine.Dispose();
                    SoftphoneHandler.phoneLine = null;
                }
                // The softphone is re-created only if one existed. If it was already null, the
                // check below skips registration for the whole run.
                if (SoftphoneHandler.softphone != null)
                {
                    SoftphoneHandler.softphone.IncomingCall -= mediaHandler.Softphone_IncomingCall;
                    SoftphoneHandler.softphone.Close();
                    SoftphoneHandler.softphone = null;

                    SoftphoneHandler.softphone = SoftPhoneFactory.CreateSoftPhone(10000, 20000);

                    // A new softphone instance starts without the manipulators, so each one is set
                    // again when MediaHandler holds it.
                    if (SoftphoneHandler.softphone != null && mediaHandler.sipMessageManipulator != null)
                    {
                        SoftphoneHandler.softphone.SetSIPMessageManipulator(mediaHandler.sipMessageManipulator);
                    }
                    if (SoftphoneHandler.softphone != null && mediaHandler.sdpMessageManipulator != null)
                    {
                        SoftphoneHandler.softphone.SetSDPMessageManipulator(mediaHandler.sdpMessageManipulator);
                    }
                    if (SoftphoneHandler.softphone != null)
                    {
                        SoftphoneHandler.softphone.IncomingCall += mediaHandler.Softphone_IncomingCall;
                        // Codecs are per softphone instance, so the chosen set is enabled again on
                        // the new one.
                        EnableInitialCodecs();
                    }
                }


                if (SoftphoneHandler.softphone != null)
                {
                    // A plaintext password is encrypted and saved once. Later runs see IsEncrypted
                    // as true and skip this step.
                    if (!string.IsNullOrEmpty(Settings.Default.Password) && !Chipher.IsEncrypted(Settings.Default.Password))
                    {
                        //configu şifreliyoruz
                        string encryptedPass = Chipher.Encrypt(Settings.Default.Password);
                        Settings.Default.Password = encryptedPass.ToString();
                        Settings.Default.Save();

                    }

                    if (!string.IsNullOrEmpty(Settings.Default.Password))
                    {
                        // This branch only warns and shows a toast; it does not return. The wait
                        // below is what holds registration back while calls are active.
                        if (mediaHandler.call != null || mediaHandler.call2 != null || mediaHandler.call3 != null || mediaHandler.call4 != null)
                        {
                            log4galtezo.Warn("İnternet bağlantısı düzeldi fakat hatlarda çağrı var. Register isteği erteleniyor.");
                            NotificationServiceFactory.CreateNotificationService().ShowToast("Internet bağlantınızı kontrol ediniz.", iconFilePath + @"toastIcons\redwhite.png");
                        }

                        // WaitForCallsToComplete is async void, so the Task.Run task ends at its
                        // first await. The real wait is on callCompletionSource, which completes
                        // once every call slot is null.
                        callCompletionSource = new TaskCompletionSource<bool>();
                        Task.Run(() => WaitForCallsToComplete());

                        await callCompletionSource.Task;

                        log4galtezo.Debug("Register isteği için şartlar sağlandı.");

                        // Decrypted only for the registration call; the stored setting stays
                        // encrypted.
                        string decryptedPass = Chipher.Decrypt(Settings.Default.Password);
                        softphoneHandler.makeInitialRegistration(Settings.Default.UserName, Settings.Default.DisplayName, decryptedPass, Settings.Default.Domain);
                        Settings.Default.Save();
                    }

                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("NetworkAddressChangedThread threadinde Hata oluştu: " + ex.Message);
            }
            finally
            {
                // Released in finally so a failed run does not block every later network event.
                networkChangeLock.Release();
            }
        }

        /// <summary>
        /// Polls the four call slots once per second. For example, if the last call ends 2.5 s in,
        /// the checks at 0, 1 and 2 s see it active and the check at about 3 s completes the
        /// source.
        /// </summary>
        private async void WaitForCallsToComplete()
        {
            try
            {
                // Çağrılar sonlanana kadar bekleyen bir döngü
                while (mediaHandler.call != null || mediaHandler.call2 != null || mediaHandler.call3 != null || mediaHandler.call4 != null)
                {
                    log4galtezo.Debug("Register isteği için çağrıların tamamlanması bekleniyor.");
                    await Task.Delay(1000); // 1 saniye bekleyelim
                }

                // Çağrılar tamamlandığında await'in tamamlanmasını sağlar
                callCompletionSource.SetResult(true);
            }
            catch (Exception ex)
            {
                log4galtezo.Error("WaitForCallsToComplete task kontrolünde hata oldu." + ex);
            }
        }

        //##Kaydedileceği seçili codecleri aktive etmek için fonksiyon
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void EnableInitialCodecs()
        {
            try
            {
                // Every codec is disabled first, then only audio codecs named exactly PCMA, PCMU,
                // G722, G729 or opus are enabled. Any other codec, including any video codec,
                // stays off. The name match is case-sensitive.
                if (SoftphoneHandler.softphone != null)
                {
                    log4galtezo.Debug("Seçili başlangıç kodekleri aktive etme durumuna geldik ");
                    //tüm codecleri deaktive ederek başlıyoruz
                    foreach (CodecInfo codec in SoftphoneHandler.softphone.Codecs)
                    {
                        SoftphoneHandler.softphone.DisableCodec(codec.PayloadType);
                    }

                    foreach (CodecInfo cinfo in SoftphoneHandler.softphone.Codecs)
                    {

                        if (cinfo.MediaType == CodecMediaType.Audio)
                        {
                            if (cinfo.CodecName.Equals("PCMA") || cinfo.CodecName.Equals("PCMU") || cinfo.CodecName.Equals("G722") || cinfo.CodecName.Equals("G729") || cinfo.CodecName.Equals("opus"))
                            {
                                log4galtezo.Debug("Aktive edilen kodek " + cinfo.CodecName);
                                SoftphoneHandler.softphone.EnableCodec(cinfo.PayloadType);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Başlangıç kodeklerinin aktive edilmesi esnasında hata ile karşılaşıldı " + ex.ToString());
            }

        }

    }
}
