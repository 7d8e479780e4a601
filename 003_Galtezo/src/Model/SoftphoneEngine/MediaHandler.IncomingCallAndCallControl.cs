using Galtezo.CryptoGraphy;
using Galtezo.Logger;
using Galtezo.Model.NotificationService;
using Galtezo.Properties;
using Galtezo.ViewModel;
using Galtezo.View;
using Galtezo.Model.History;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Ozeki.Media;
using Ozeki.VoIP;
using System.Diagnostics;
using System.Windows.Controls;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Runtime.ExceptionServices;
using System.Security.Principal;
using System.Security;

namespace Galtezo.Model.SoftphoneEngine
{
    using Settings = Galtezo.Properties.Settings;

    public partial class MediaHandler
    {
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void Softphone_IncomingCall(object sender,VoIPEventArgs<IPhoneCall> e)
        {
            try
            {
                //E null ise birşey gelmemiş demektir..
                if(e == null || e.Item==null)
                {
                    // A null event or item means nothing was offered, so the method returns
                    // without touching any line slot or setting.
                    return;
                }
                //Hat 1-2-3-4 de bir çağrı var ise
                if(call!=null || call2 !=null || call3 !=null || call4 !=null)
                {
                    // Reached when at least one of the four slots holds a call. This branch always
                    // returns at its end, so the DND check and the forward-always setting further
                    // down are never consulted while any line is occupied.
                    Logger.Log4Net.log4galtezo.Debug("Gelen Çağrı Yapılıyor ancak hatlarda hala çağrı var. Kontrol ediliyor...");
                    //Not null check in 2. kez duruyor
                    if (e!=null && e.Item != null)
                    {
                        //Dahili meşgulken yönlensin profildeki ayar açık ise
                        if (Settings.Default.Redirect == true && Settings.Default.RedirectType == "Dahili Meşgulken Yönlensin")
                        {
                            // Once forwarded, the call is not handled any further here.
                            e.Item.Forward(Settings.Default.RedirectNumber);
                            Logger.Log4Net.log4galtezo.Info(("Dahili Meşgulken Yönlensin Gelen çağrı yönlendirildi." + e.Item.DialInfo.CallerDisplay + "-" + e.Item.DialInfo.CallerID + "=>>>>" + Settings.Default.RedirectNumber));
                            return;
                        }
                        //Gelen çağrı hala 100 chunk olmasına rağmen line1 devam metodu bitmiş ise
                        if (Application.Current.Properties["Line1CallStatus"] == "Line1CallEnded")
                        {
                            // The LineNCallStatus entries in Application.Current.Properties are
                            // read here but not written. A slot whose status reads ended is
                            // released and its UI row reset, so a stale call object cannot keep
                            // the new call out.
                            Logger.Log4Net.log4galtezo.Debug("Hat-1'deki çağrı bitmiş görünüyor. Call objesi boşaltılıyor.");
                            call = null;
                            UpdateCallInfo("empty", "empty", "Hat-1", "line1", null, "empty", null, "", "","");
                        }
                        if (Application.Current.Properties["Line2CallStatus"] == "Line2CallEnded")
                        {
                            Logger.Log4Net.log4galtezo.Debug("Hat-2'deki çağrı bitmiş görünüyor. Call2 objesi boşaltılıyor.");
                            call2 = null;
                            UpdateCallInfo("empty", "empty", "Hat-2", "line2", null, "empty", "", null, "","");
                        }
                        if (Application.Current.Properties["Line3CallStatus"] == "Line3CallEnded")
                        {
                            Logger.Log4Net.log4galtezo.Debug("Hat-3'deki çağrı bitmiş görünüyor. Call3 objesi boşaltılıyor.");
                            call3 = null;
                            UpdateCallInfo("empty", "empty", "Hat-3", "line3", null, "empty", "", "", null,"");
                        }
                        if (Application.Current.Properties["Line4CallStatus"] == "Line4CallEnded")
                        {
                            Logger.Log4Net.log4galtezo.Debug("Hat-4'deki çağrı bitmiş görünüyor. Call4 objesi boşaltılıyor.");
                            call4 = null;
                            UpdateCallInfo("empty", "empty", "Hat-4", "line4", null, "empty", "", "", "",null);
                        }
                        if (call == null && call2 == null && call3 == null && call4 == null)
                        {
                            call = e.Item;
                            SubscribeToCallEvents(call,"line1");
                            Logger.Log4Net.log4galtezo.Info("Gelen çağrı kabul edildi. " + e.Item.ReasonOfState);
                        }
                        else
                        {
                            // The rejection is written to history only when saving of background
                            // calls is enabled. The record uses RemoteIdOfCall and the
                            // Line1Incoming label, and the status text marks it as a background
                            // call.
                            e.Item.Reject("Busy Here");
                            Logger.Log4Net.log4galtezo.Warn("Gelen çağrı reddedildi. Hatlarda çağrı var. " + e.Item.ReasonOfState);
                            //Tum cagrilari kaydet degeri true ise
                            if (Settings.Default.IsSelectedSaveBackgroundCalls == true)
                            {
                                var callstatus = "Gelen - Background Call";
                                // The date and time are stored as separate "yyyy-MM-dd" and
                                // "HH:mm:ss" strings taken from two DateTime.Now reads, and the
                                // duration is recorded as "0".
                                historyToDatabase.InsertToHistory(e.Item.DialInfo.CallerID + "-" + e.Item.DialInfo.CallerDisplay, Settings.Default.DisplayName, Galtezo.Properties.Languages.Lang.Incoming, DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("HH:mm:ss"), e.Item.CallState.ToString(), e.Item.ReasonOfState, "0", false, RemoteIdOfCall, Properties.Languages.Lang.Line1Incoming, true, e.Item.CallID, "", "",callstatus);
                                // UpdateHistory raises HistoryChanged so that listeners can reload
                                // the history after the insert above.
                                UpdateHistory(true);
                                UpdateBlinker(true, true, 1);
                            }
                        }

                    }
                    // Whether the call was accepted, rejected or skipped because e became null,
                    // processing of a call that arrived while a line was busy ends here.
                    return;
                }
                //DND nin aktif olup olmadığına bakar..
                if (SoftphoneHandler.phoneLine.DoNotDisturb)
                {
                    // DND path: the history row is inserted before Reject, so it records the call
                    // state and ReasonOfState as they were before the rejection.
                    Logger.Log4Net.log4galtezo.Info("Çağrı geldi DND aktif reddedilecek. " + e.Item.ReasonOfState);
                    //Gelen çağrı dnd nin açık olmasından ötürü reject inserted to history mi diye bakar.
                    var callstatus = "Gelen - Rejected By Dnd";
                    historyToDatabase.InsertToHistory(e.Item.DialInfo.CallerID + "-" + e.Item.DialInfo.CallerDisplay, Settings.Default.DisplayName, Galtezo.Properties.Languages.Lang.Incoming, DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("HH:mm:ss"), e.Item.CallState.ToString(), e.Item.ReasonOfState, "0", false, RemoteIdOfCall, Properties.Languages.Lang.Line1Incoming, true, e.Item.CallID, "", "",callstatus);
                    UpdateHistory(true);
                    UpdateBlinker(true, true, 1);
                    e.Item.Reject("DND");
                }
                else
                {
                    // Forward-always applies only when no line is busy and DND is off. If Forward
                    // throws, the call is rejected with no reason given, so the offer still gets
                    // an answer.
                    if (Settings.Default.Redirect == true && Settings.Default.RedirectType == "Her Durumda Yönlensin")
                    {
                        try
                        {
                            e.Item.Forward(Settings.Default.RedirectNumber);
                            Logger.Log4Net.log4galtezo.Info(("Her Durumda Yönlensin Gelen çağrı yönlendirildi." + e.Item.DialInfo.CallerDisplay + "-" + e.Item.DialInfo.CallerID + "=>>>>" + Settings.Default.RedirectNumber));
                        }
                        catch (Exception ex)
                        {
                            Logger.Log4Net.log4galtezo.Error("Her Durumda Yönlensin Gelen Çağrı da hata oldu:" + ex.ToString());
                            e.Item.Reject();
                        }

                    }
                    else
                    {
                        Logger.Log4Net.log4galtezo.Info("Gelen Çağrı Yapılıyor Arayan Numara-"+e.Item.DialInfo.CallerDisplay+" - "+e.Item.DialInfo.CallerID);
                        //eğer ses(mikrofon ve hoparlör) device count 0 ise legasyon ayarlarında aygıt kontrol işaretli type 2 veya 3 ödabu kodun çalışması gerekiyor
                        if (Speaker.GetDevicesCount() == 0 || Microphone.GetDevicesCount() == 0)
                        {
                            if (e != null && e.Item != null && Settings.Default.IsSelectedMediaDeviceControl == true)
                            {
                                e.Item.Reject("No Device");
                                Logger.Log4Net.log4galtezo.Warn("Gelen çağrı reddedildi.No Device " + e.Item.ReasonOfState);
                            }
                            else
                            {
                                call = e.Item;
                                SubscribeToCallEvents(call,"line1");

                                // Window handling is marshalled to the WPF dispatcher because
                                // windows belong to the UI thread. Invoke blocks until it
                                // finishes, and an open MainWindow is activated instead of a
                                // second one being created.
                                if (Settings.Default.IsSelectedShowatincoming == true)
                                {
                                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                                    {
                                        var OpenWindow = Application.Current.Windows.OfType<MainWindow>().FirstOrDefault();
                                        if (OpenWindow != null)
                                        {
                                            OpenWindow.Activate();
                                        }
                                        else
                                        {
                                            MainWindow mainWindow = new MainWindow();
                                            mainWindow.Show();
                                        }
                                    }));
                                }
                            }
                        }
                        //normal akış event fırlat gelen çağrı
                        else
                        {
                            call = e.Item;
                            SubscribeToCallEvents(call,"line1");

                            if (Settings.Default.IsSelectedShowatincoming == true)
                            {
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                                {
                                    var OpenWindow = Application.Current.Windows.OfType<MainWindow>().FirstOrDefault();
                                    if (OpenWindow != null)
                                    {
                                        OpenWindow.Activate();
                                    }
                                    else
                                    {
                                        MainWindow mainWindow = new MainWindow();
                                        mainWindow.Show();
                                    }
                                }));
                            }
                            //Auto answer
                            if (Settings.Default.IsAutoAnswerOn == true )
                            {
                                //Clear it whenever auto answer is on is on
                                ToastNotificationManagerCompat.History.Clear();
                                UpdateCallInfo("Otomatik Cevaplama İle Çağrı Alınıyor...", "", "Hat-1", "line1", null, String.Empty, "false", "", "","");
                                //power mode of the program
                                if(Chipher.Decrypt(Settings.Default.PowerMode) == "ATB")
                                {
                                    // When the decrypted power-mode setting matches that value, a
                                    // deadline 10 seconds from now is stored in time and Delay
                                    // starts polling it. Otherwise a toast announces the
                                    // auto-answer instead.
                                    DateTime dateTimeNow = DateTime.Now;
                                    time = dateTimeNow.AddSeconds(10);
                                    Delay();
                                }
                                else
                                {
                                    NotificationServiceFactory.CreateNotificationService().ShowToast(Properties.Languages.Lang.Toastautoanswer, iconFilePath + "toastIcons\\blue.png");
                                    
                                }

                                //show hangup button until auto answer
                                TriggerExecuteMethod("showhangupbutton");

                                // MakeAutoAnswerOperations runs on a highest-priority thread, but
                                // Join blocks this handler until it finishes. Together with its
                                // 500 ms and 800 ms waits, the handler therefore returns no sooner
                                // than about 1.3 seconds after the call arrives.
                                if (call != null)
                                {
                                    Thread anz = new Thread(() => { MakeAutoAnswerOperations(); })
                                    {
                                        //En azın auto answerdaki prosesin ön planda yapılması gerekli.
                                        Priority = ThreadPriority.Highest
                                    };
                                    anz.Start();
                                    anz.Join();
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure, the offered call is rejected and line 1 is freed if it holds that
                // call, so the slot is never left holding a call that was only half set up.
                if (e != null && e.Item != null)
                {
                    e.Item.Reject();
                    if (call == e.Item) call = null;
                }
                Logger.Log4Net.log4galtezo.Error("Gelen Çağrı Olayı Alınması Esnasında hata ile karşılaşıldı " + ex.ToString());
            }
        }
        public void MakeAutoAnswerOperations()
        {
            try
            {
                
                //Güncelleme anında SIP Account Events nesnesi korunmalıdır
                DestroyEverything();
                //Media Mikrofon Kur
                MicrophoneSetup();
                //Media Spiker Kur
                InitAudio("Hat-1");
                //Connector kurulum
                ConnectorSetup("AutoAnswer");
                //Media Device Start
                StartMediaDevices("AutoAnswer");
                //Media ataması yap bağlantı kur
                AttachMediaToCall(call, "AutoAnswer");
                //Auto answerda bip sesi olayı
                InitAutoAnswerTone();
                // The auto-answer tone plays for 500 ms and is then stopped before the extra 800
                // ms wait.
                StartAutoAnswerTone();
                Task.Delay(500).Wait();
                StopAutoAnswerTone();
                //p2p diğer profilden çağrı gelirken gecikmede sıkıntı çıkıyor. 800 sn olarak düzelttim ancak kontrol edilebilir.
                Task.Delay(800).Wait();
                //Çağrı objesi var ise 
                if (call != null)
                {
                    Logger.Log4Net.log4galtezo.Info("Auto answer ile çağrı alındı."+call.DialInfo.CallerDisplay+"-"+call.DialInfo.CallerID);
                    // CallHour records the local answer time as "HH:mm:ss".
                    call.Answer();
                    CallHour = DateTime.Now.ToString("HH:mm:ss");
                    //Özel durum çağrı otomatik açıldığında arayan reddederse hatası
                    if (call.CallState == CallState.Cancelled)
                    {
                        call = null;
                        Logger.Log4Net.log4galtezo.Debug("Auto answeda çağrı iptal edildi.");
                    }
                }
            }
            catch (Exception ex)
            {
                //Call objesi boş durumdayken auto answer prosesi genelde timeout kalıyor.
                Logger.Log4Net.log4galtezo.Error("Gelen Çağrı otomatik Alınması olayında operasyonların tetiklenmesi esnasında hata ile karşılaşıldı " + ex.Message);
                // Any exception during media setup still leads to one more Answer attempt. An
                // exception from that attempt leaves the method, because this catch has no handler
                // of its own.
                if (call != null)
                {
                    //Bu kod ile Auto Answer da otomatik cevap verme özelliği devredışı kalsa bile çağrı alınmaya çalışılıyor.
                    call.Answer();
                }
            }
        }
        /// <summary>
        /// Creates a new System.Timers.Timer that ticks every 1000 ms on a thread-pool thread.
        /// isTimeUp is set to false after Start and becomes true only in CallControl.
        /// </summary>
        public void Delay()
        {
            _delayTimer = new System.Timers.Timer();
            _delayTimer.Interval = 1000;
            _delayTimer.Elapsed += DelayTimer_Elapsed;
            _delayTimer.Start();
            isTimeUp = false;
        }
        /// <summary>
        /// Each tick compares the current time with the deadline in time. With the 10-second
        /// deadline set on the auto-answer path, about the eleventh tick is the first where time
        /// &lt; now holds and CallControl runs.
        /// </summary>
        private void DelayTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

            DateTime now = DateTime.Now;
            if (time < now)
            {
                CallControl();
            }
        }
        /// <summary>
        /// Marks the delay as over, then stops and disposes _delayTimer so that no further ticks
        /// reach DelayTimer_Elapsed.
        /// </summary>
        public void CallControl()
        {
            isTimeUp = true;
            _delayTimer.Stop();
            _delayTimer.Dispose();
        }
        //Sesi set etmek için çalışan metot
        public void SetVolume()
        {
            // Math.Round(100d) / 100f always evaluates to 1.0, so both the call speaker and the
            // ring speaker are set to full volume. Each speaker is skipped if it is null.
            try
            {
                //speaker nesnesi null değil ise
                if(speaker!=null)
                {
                    //001'den 1'e geçerkn
                    float decimallength = (float)Math.Round(100d) / 100f;
                    speaker.Volume = decimallength;
                }
                if(speaker4ring !=null)
                {
                    float decimallength = (float)Math.Round(100d) / 100f;
                    speaker4ring.Volume = decimallength;
                }
            }
            catch(Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Volume set edilirken hata oldu."+ex.Message);
            }
        }
        /// <summary>
        /// Places an outgoing call for a tel: link, passing the number as both CreateCall
        /// arguments, only when all four lines are idle. Otherwise nothing happens beyond the debug
        /// log line.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void Createcallfromurlprotocol(string telnumber)
        {
            try
            {
                Logger.Log4Net.log4galtezo.Debug("tel: ile çağrı yapılıcak.");
                if (call == null && call2 == null && call3 == null && call4 == null)
                {
                    CreateCall(telnumber, telnumber);
                }
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("URL Protocol Handler ile arama işlemi yapıldığı esnada hata ile karşılaşıldı : " + ex.ToString());
            }
        }
        /// <summary>
        /// Countdown for forwarding an unanswered call: each tick of dt subtracts one from
        /// secondToRedirect, and the forward happens only on the tick where it equals exactly 0.
        /// Starting from 20, the twentieth tick forwards the call. A starting value of 0 or below
        /// goes negative and never matches.
        /// </summary>
        private void OnTimerElapsed(object sender, EventArgs e)
        {
            try
            {
                //Saniye her saniye 1 azalacak
                secondToRedirect -= 1;
                //Saniye 0 olduğunda
                if (secondToRedirect == 0)
                {
                    Logger.Log4Net.log4galtezo.Debug("Yönlendiriliyor");
                    dt.Stop();
                    //Yönlendirme işlemi için Forward  fonksiyonu çağrılıyor
                    try
                    {
                        // The log line comes before Forward and both sit in the inner try. If call
                        // is null or Forward fails, the exception is logged there, and dt has
                        // already been stopped.
                        Logger.Log4Net.log4galtezo.Info(("Dahili Cevap Vermediğinde Gelen çağrı yönlendirildi." + call.DialInfo.CallerDisplay + "-" + call.DialInfo.CallerID + "=>>>>" + Settings.Default.RedirectNumber));
                        call.Forward(Settings.Default.RedirectNumber);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log4Net.log4galtezo.Error("Yönlendirme yapılırken hata oldu=>>" + ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Yönlendirme için geri sayımda hata oldu=>>" + ex.ToString());
            }
        }

        public void ResetMediaElement()
        {
            try
            {
                //EARLY MEDIA PLAYS WHILE TRYING TO CONNECT(q850 and sip cause code tracking required)
                if (call != null || call2 != null || call3 != null || call4 != null)
                {
                    // Logged at error level even though it marks a normal reset step.
                    Logger.Log4Net.log4galtezo.Error("Media elemanları RESET ediliyor.");
                    StopAutoAnswerTone();
                    StopOutgoingRinging();
                    StopIncomingRinging();
                    StopHangupTone();
                    StopRingDevice("UPDATE");
                    //Demote edilen 2. ci çağrının yeniden mediasının başlatılması
                    StopMediaDevices("UPDATE");
                    DisposeAudio();
                    InitAudio("UPDATE");
                    //Media Channel Config kur
                    mediachannelconfig.UseJitterBuffer = true;
                    // The jitter buffer is turned on and the config is applied to the active line's
                    // audio channel before the media is attached again.
                    var activeCall = call ?? call2 ?? call3 ?? call4;
                    ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                    activeCall.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                    //Plumbing,final kod
                    if (Settings.Default.IsAutoRecordOn == true)
                    {
                        // The line label chosen here follows the same first-non-null order as
                        // activeCall, so a recording file is named after the call whose media is
                        // re-attached. InitRecorder creates a recorder only if none exists yet.
                        InitRecorder(call != null ? "Hat-1" : call2 != null ? "Hat-2" : call3 != null ? "Hat-3" : "Hat-4");
                        StartRecording("UPDATE");
                        RecorderConnectorSetup("UPDATE");
                    }
                    // Devices are started before connectors are built and media is attached to
                    // activeCall; the recorder connector above is set up before these three steps.
                    StartMediaDevices("UPDATE");
                    ConnectorSetup("UPDATE");
                    AttachMediaToCall(activeCall, "UPDATE");
                }
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Media elemanları set edilirken hata oldu." + ex.ToString());
            }
        }
        /// <summary>
        /// Holds each occupied line in order 1 to 4. One try wraps all four calls, so an exception
        /// on one line means the later lines are not held.
        /// </summary>
        public void HoldCalls()
        {
            try
            {
                if (call != null)
                {
                    call.Hold();
                }
                if (call2 != null)
                {
                    call2.Hold();
                }
                if (call3 != null)
                {
                    call3.Hold();
                }
                if (call4 != null)
                {
                    call4.Hold();
                }
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Çağrılar hold yapılırken hata oldu." + ex.Message);
            }
        }
        /// <summary>
        /// Mirror of HoldCalls with Unhold. Likewise, a failure on one line skips the lines after
        /// it.
        /// </summary>
        public void UnHoldCalls()
        {
            try
            {
                if (call != null)
                {
                    call.Unhold();
                }
                if (call2 != null)
                {
                    call2.Unhold();
                }
                if (call3 != null)
                {
                    call3.Unhold();
                }
                if (call4 != null)
                {
                    call4.Unhold();
                }
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Çağrılar unhold yapılırken hata oldu." + ex.Message);
            }
        }
        /// <summary>
        /// Toggles the conference. With an empty room, it clears the line UI, detaches per-line
        /// media, adds every live line, wires the speaker and microphone to the room, starts
        /// devices and unholds the calls. With a held conference, it re-adds the lines and resumes.
        /// Otherwise it tears the conference down. It returns true only when a conference is
        /// running afterwards, and false on any exception.
        /// </summary>
        public Boolean startConferancing()
        {
            try
            {
                if (conferenceRoom == null)
                {
                    conferenceRoom = new ConferenceRoom();

                }
                if (conferenceRoom.ParticipantCount == 0)
                {
                    UpdateCallInfo("", "", "", "", null, "", "", "", "","");
                    UpdateShowCallTimer(false, false, false, false);
                    DetachMediaToCall("Konferans");
                    ConnectorDestroyer("Konferans");
                    if (call != null)
                    {
                        conferenceRoom.AddToConference(call);
                        Logger.Log4Net.log4galtezo.Debug("call konferansa eklendi.");
                    }
                    if (call2 != null)
                    {
                        conferenceRoom.AddToConference(call2);
                        Logger.Log4Net.log4galtezo.Debug("call2 konferansa eklendi.");
                    }
                    if (call3 != null)
                    {
                        conferenceRoom.AddToConference(call3);
                        Logger.Log4Net.log4galtezo.Debug("call3 konferansa eklendi.");
                    }
                    if (call4 != null)
                    {
                        conferenceRoom.AddToConference(call4);
                        Logger.Log4Net.log4galtezo.Debug("call4 konferansa eklendi.");
                    }
                    conferenceRoom.ConnectReceiver(speaker);
                    conferenceRoom.ConnectSender(microphone);
                    StartMediaDevices("Konferans");
                    UnHoldCalls();
                    Logger.Log4Net.log4galtezo.Debug("Konferans bağlantısı yapıldı.");
                    // With only one live line the participant count is 1 and the method returns
                    // false. That call is still left in the room and unheld, and no timer starts.
                    if (conferenceRoom.ParticipantCount > 1)
                    {
                        IsAllLinesSelected = true;
                        IsConfOnHold = false;
                        TimerTextConf = "00:00:00";
                        UpdateConfInfo("ConfColorBrush", TimerTextConf, true);
                        // conftimercallback acts as the guard that keeps only one conference
                        // timer. The timer first fires after 1000 ms and then every 1000 ms.
                        if (conftimercallback == null)
                        {
                            conftimercallback = new TimerCallback(ConfTimerCallBack);
                            dispatcherTimerConfWithoutFreeze = new System.Threading.Timer(conftimercallback, null, 1000, 1000);
                        }
                        return true;
                    }
                    return false;
                }
                else if (IsConfOnHold == true)
                {
                    // Resume path for a held conference. TimerTextConf is not reset here, so the
                    // displayed conference time continues from its current value.
                    UpdateShowCallTimer(false, false, false, false);
                    DetachMediaToCall("Konferans");
                    ConnectorDestroyer("Konferans");
                    Logger.Log4Net.log4galtezo.Debug("Konferansa yeni hat/lar eklenecek.");
                    if (call != null)
                    {
                        conferenceRoom.AddToConference(call);
                        Logger.Log4Net.log4galtezo.Debug("call konferansa eklendi.");
                    }
                    if (call2 != null)
                    {
                        conferenceRoom.AddToConference(call2);
                        Logger.Log4Net.log4galtezo.Debug("call2 konferansa eklendi.");
                    }
                    if (call3 != null)
                    {
                        conferenceRoom.AddToConference(call3);
                        Logger.Log4Net.log4galtezo.Debug("call3 konferansa eklendi.");
                    }
                    if (call4 != null)
                    {
                        conferenceRoom.AddToConference(call4);
                        Logger.Log4Net.log4galtezo.Debug("call4 konferansa eklendi.");
                    }
                    conferenceRoom.ConnectReceiver(speaker);
                    conferenceRoom.ConnectSender(microphone);
                    StartMediaDevices("Konferans");
                    IsAllLinesSelected = true;
                    IsConfOnHold = false;
                    UpdateConfInfo("ConfColorBrush", TimerTextConf, true);
                    UnHoldCalls();
                    return true;
                }
                else if (conferenceRoom != null)
                {
                    // Teardown path, reached when the room has participants and is not on hold.
                    // Calls are removed from the room and put on hold rather than ended.
                    if (call != null)
                    {
                        conferenceRoom.RemoveFromConference(call);
                    }
                    if (call2 != null)
                    {
                        conferenceRoom.RemoveFromConference(call2);
                    }
                    if (call3 != null)
                    {
                        conferenceRoom.RemoveFromConference(call3);
                    }
                    if (call4 != null)
                    {
                        conferenceRoom.RemoveFromConference(call4);
                    }
                    HoldCalls();
                    TimerTextConf = "00:00:00";
                    UpdateConfInfo("ConfColorBrush", TimerTextConf, false);
                    if (dispatcherTimerConfWithoutFreeze != null)
                    {
                        // Change(-1, -1) disables further callbacks before Dispose. Clearing
                        // durationofconf and conftimercallback lets the next start create a fresh
                        // timer counting from zero.
                        dispatcherTimerConfWithoutFreeze.Change(-1, -1);
                        dispatcherTimerConfWithoutFreeze.Dispose();
                        dispatcherTimerConfWithoutFreeze = null;
                    }
                    durationofconf = 0;
                    conftimercallback = null;
                    // Drops the room, so the next startConferancing call builds a new, empty one.
                    DisposeConferencing();
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Konferans başlatılırken hata oldu. " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Does nothing when no room exists. Otherwise it detaches media, destroys the conference
        /// connectors, disconnects the speaker and microphone from the room and nulls
        /// conferenceRoom.
        /// </summary>
        public void DisposeConferencing()
        {
            try
            {
                if (conferenceRoom == null)
                {
                    return;
                }
                //Konferansa bağlı tüm aramaların disconnect edilmesi 
                DetachMediaToCall("Konferans");
                ConnectorDestroyer("Konferans");
                conferenceRoom.DisconnectReceiver(speaker);
                conferenceRoom.DisconnectSender(microphone);
                conferenceRoom = null;

            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Konferans durdurulurken hata oldu. " + ex.ToString());
            }
        }
        /// <summary>
        /// Up to 4 line operation.
        /// </summary>
        public int LineCount()
        {
            try
            {
                int lineCountLocal = 0;
                if (call != null)
                {
                    lineCountLocal += 1;
                }
                if (call2 != null)
                {
                    lineCountLocal += 1;
                }
                if (call3 != null)
                {
                    lineCountLocal += 1;
                }
                if (call4 != null)
                {
                    lineCountLocal += 1;
                }
                return lineCountLocal;
            }
            catch (Exception ex)
            {

                Logger.Log4Net.log4galtezo.Error("Line countu hesaplarken hata oldu. " + ex.ToString());
                return 0;
            }
        }
        /// <summary>
        /// Start Recording Ses kayıdı tetikle
        /// </summary>
        /// 
        /// <param name="calltrigger">Calltrigger adından anlaşılacağı üzere hangi metottan tetiklendiği için bir işaretleme</param>
        public void StartRecording(string calltrigger)
        {
            // Starts recording only when auto-record is enabled and the shared recorder is not
            // already streaming, so a second call does not restart it. The recorder must already
            // have been created by InitRecorder. calltrigger only labels the log line.
            if (Settings.Default.IsAutoRecordOn == true)
            {
                if (recorder.IsStreaming == false)
                {
                    recorder.Start();
                    Logger.Log4Net.log4galtezo.Debug(calltrigger+" " + "Ses kaydı alınmaya başladı."+recorder.IsStreaming.ToString());
                }
            }
        }
        /// <summary>
        /// Init Recorder,Hat1,Hat2,Hat3 e göre ayrı ayrı dosyalar oluşturmak
        /// </summary>
        /// <param name="calltrigger">Calltrigger adından anlaşılacağı üzere hangi metottan tetiklendiği için bir işaretleme</param>
        public void InitRecorder(string calltrigger)
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (calltrigger == "Hat-1")
                    {
                        if (recorder == null)
                        {
                            appdatafolderpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                            var CallidChar = "";
                            // At most the first 30 characters of CallID go into the file name.
                            CallidChar = call.CallID.Substring(0, Math.Min(30, call.CallID.Length));
                            Uniqueid = CallidChar;
                            // The name is RecordLocation followed directly by
                            // callid_caller_dialed_Y-M-D_H-M-S.wav, so RecordLocation needs its
                            // own trailing separator. Date and time parts are not zero-padded, so
                            // 9:05:03 becomes "9-5-3". CallID is cut to 30 characters, so a
                            // 45-character ID keeps its first 30.
                            filename = string.Format(Settings.Default.RecordLocation + "{0}_{1}_{2}_{3}_{4}.wav", ToFileNamePart(CallidChar), ToFileNamePart(call.DialInfo.CallerID), ToFileNamePart(call.DialInfo.Dialed), DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Day.ToString(), DateTime.Now.Hour.ToString() + "-" + DateTime.Now.Minute.ToString() + "-" + DateTime.Now.Second.ToString());
                            recorder = new WaveStreamRecorder(filename);
                        }
                    }
                    if (calltrigger == "Hat-2")
                    {
                        if (recorder == null)
                        {
                            appdatafolderpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                            var CallidChar = "";
                            //Calldid karakter sayısı 39 ile 47 arasında daha riskli

                            CallidChar = call2.CallID.Substring(0, Math.Min(30, call2.CallID.Length));
                            filenameline2 = string.Format(Settings.Default.RecordLocation + "{0}_{1}_{2}_{3}_{4}.wav", ToFileNamePart(CallidChar), ToFileNamePart(call2.DialInfo.CallerID), ToFileNamePart(call2.DialInfo.Dialed), DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Day.ToString(), DateTime.Now.Hour.ToString() + "-" + DateTime.Now.Minute.ToString() + "-" + DateTime.Now.Second.ToString());
                            recorder = new WaveStreamRecorder(filenameline2);
                        }
                    }
                    if (calltrigger == "Hat-3")
                    {
                        if (recorder == null)
                        {
                            appdatafolderpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                            var CallidChar = "";
                            CallidChar = call3.CallID.Substring(0, Math.Min(30, call3.CallID.Length));
                            filenameline3 = string.Format(Settings.Default.RecordLocation + "{0}_{1}_{2}_{3}_{4}.wav", ToFileNamePart(CallidChar), ToFileNamePart(call3.DialInfo.CallerID), ToFileNamePart(call3.DialInfo.Dialed), DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Day.ToString(), DateTime.Now.Hour.ToString() + "-" + DateTime.Now.Minute.ToString() + "-" + DateTime.Now.Second.ToString());
                            recorder = new WaveStreamRecorder(filenameline3);
                        }
                    }
                    if (calltrigger == "Hat-4")
                    {
                        if (recorder == null)
                        {
                            appdatafolderpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                            var CallidChar = "";
                            CallidChar = call4.CallID.Substring(0, Math.Min(30, call4.CallID.Length));
                            filenameline4 = string.Format(Settings.Default.RecordLocation + "{0}_{1}_{2}_{3}_{4}.wav", ToFileNamePart(CallidChar), ToFileNamePart(call4.DialInfo.CallerID), ToFileNamePart(call4.DialInfo.Dialed), DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Day.ToString(), DateTime.Now.Hour.ToString() + "-" + DateTime.Now.Minute.ToString() + "-" + DateTime.Now.Second.ToString());
                            recorder = new WaveStreamRecorder(filenameline4);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log4Net.log4galtezo.Error("Recorder elemanlarını sıfırdan yaratırken hata ile karşılaşıldı " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Makes a string usable in a file name by replacing each character from
        /// Path.GetInvalidFileNameChars with '_'. For example, "sip:100" becomes "sip_100" on
        /// Windows. Null is returned unchanged, and string.Format then renders it as an empty part.
        /// </summary>
        private static string ToFileNamePart(string value)
        {
            if (value == null)
            {
                return value;
            }
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            return new string(value.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
        }


        /// <summary>
        /// Raised through UpdateHistory after history rows are inserted, carrying the update flag
        /// in HistroyChangedArgs.
        /// </summary>
        public event EventHandler<HistroyChangedArgs> HistoryChanged;

        protected virtual void OnHistoryChanged(HistroyChangedArgs e)
        {
            // The null-conditional invoke makes raising the event a no-op when there are no
            // subscribers.
            HistoryChanged?.Invoke(this, e);
        }
        /// <summary>
        /// In this class UpdateHistory is always called with true, right after a history insert.
        /// </summary>
        public void UpdateHistory(bool update)
        {
            OnHistoryChanged(new HistroyChangedArgs(update));
        }

        public event EventHandler<UpdateBlinkerChangedEventArgs> UpdateBlinkerChanged;
    }
}
