using GalaSoft.MvvmLight.Messaging;
using log4net.Repository.Hierarchy;
using static Galtezo.Logger.Log4Net;
using Galtezo.Model.History;
using Galtezo.Model.NotificationService;
using Galtezo.Model.Recording;
using Galtezo.Properties;
using Galtezo.View;
using Galtezo.ViewModel;
using Newtonsoft.Json;
using Ozeki.Media;
using Ozeki.VoIP;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Galtezo.Model.SoftphoneEngine
{
    using Settings = Galtezo.Properties.Settings;

    public partial class MediaHandler 
    {
        private void Line2Completed()
        {
            // Line3Completed takes the same lockOfInternalLine, so the two completion handlers
            // never run at the same time.
            lock (lockOfInternalLine)
            {

                try
                {
                    // The semaphore is taken inside the try, and its matching Release sits in the
                    // finally, so an exception anywhere in the body still frees it.
                    semaphore4calls.Wait();
                    // Set only when the hangup tone actually plays. Further down it decides
                    // whether media devices are torn down once no other line has a call.
                    bool hanguptonebool = false;
                    if (call2 != null)
                    {

                        if (call2.IsIncoming)
                        {

                            // For an incoming call, the ringing popup is closed through the MVVM
                            // Light messenger however the call ended.
                            NotificationMessage m = new NotificationMessage("ClosePopup");
                            Messenger.Default.Send(m);

                            // A cancelled incoming call gets a toast built from the caller ID and
                            // the caller display name, joined by a hyphen.
                            if (call2.CallState == CallState.Cancelled)
                            {
                                NotificationServiceFactory.CreateNotificationService().ShowToast(Properties.Languages.Lang.Toastcancelledcall2 + call2.DialInfo.CallerID + "-" + call2.DialInfo.CallerDisplay, iconFilePath + "toastIcons\\redwhite.png");
                                UpdateBlinker(true, true, 1);


                            }

                        }


                        // Both ringing kinds are stopped whatever the call's direction.
                        StopIncomingRinging();

                        StopOutgoingRinging();

                        durationofcall2 = 0;
                        if (dispatcherTimerSecondWithoutFreeze != null)
                        {
                            dispatcherTimerSecondWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                            dispatcherTimerSecondWithoutFreeze.Dispose();
                            dispatcherTimerSecondWithoutFreeze = null;
                        }

                        durationofcall2 = 0;


                        TimerTextSecond = "00:00:00";

                        UpdateCallTimer("", TimerTextSecond, "", "");
                        UpdateShowCallTimer(null, false, null, null);


                        if (call != null && call.CallState == CallState.LocalHeld)
                        {
                            if (log4galtezo.IsDebugEnabled)
                            {
                                log4galtezo.Debug("Hat-2'de ekran parametreleri düzenlenmeyecek çünkü burada çağrı kapandığında Hat 1'de aktif çağrı bulunmaktadır");
                            }
                        }
                        else
                        {
                            if (call == null || (call != null && (call.IsIncoming || call.CallState != CallState.Busy)))
                            {
                                TriggerExecuteMethod("closemicrophoneicons");

                                UpdateCallInfo("empty", "empty", "Hat-2", "line2", null, "empty", "", null, "", "");

                                TriggerExecuteMethod("showcallbutton");
                            }

                        }


                        // The tone is only considered for a call that is neither ringing nor
                        // answered, as on line 4.
                        if (call2 != null && (call2.CallState != CallState.Ringing && call2.CallState != CallState.Answered))
                        {







                            if ((call != null && call.CallState == CallState.LocalHeld) || (call3 != null && call3.CallState == CallState.LocalHeld) || (call4 != null && call4.CallState == CallState.LocalHeld))
                            {
                                if (log4galtezo.IsDebugEnabled)
                                {
                                    log4galtezo.Debug("Hat-2'de hanguptone çalınacakken Hat 1 deki çağrı aktif,Bu sebepten Hanguptone Çalınmayacak");
                                }
                            }
                            else
                            {
                                // If the transfer flag key exists, the tone plays only when its
                                // value is not "yes", so a transferred call ends silently. If the
                                // key is absent, the tone plays only for a Cancelled call.
                                // Example: flag "no" plays the tone; no flag and state Completed
                                // plays nothing.
                                if (call2.CustomProperties.Get("iscalltransferred2") != null)
                                {
                                    if (!call2.CustomProperties.Get("iscalltransferred2").Equals("yes"))
                                    {
                                        hanguptonebool = true;
                                        InitHangupTone();
                                        StartHangupTone();
                                        // Task.Delay(1000).Wait() blocks this thread for one
                                        // second while the tone sounds. The tone is then stopped
                                        // and disposed, so each tone is created and released
                                        // inside this block.
                                        Task.Delay(1000).Wait();
                                        StopHangupTone();
                                        DisposeHangupTone();

                                        // Application.Current.Properties is the app-wide property
                                        // bag. "Line2CallEnded" is written here and again on later
                                        // paths, including the finally, so it is set however the
                                        // method exits.
                                        Application.Current.Properties["Line2CallStatus"]="Line2CallEnded";
                                    }

                                }
                                else if (call2 != null && call2.CallState == CallState.Cancelled)
                                {
                                    hanguptonebool = true;
                                    InitHangupTone();
                                    StartHangupTone();
                                    Task.Delay(1000).Wait();
                                    StopHangupTone();
                                    DisposeHangupTone();

                                    Application.Current.Properties["Line2CallStatus"]="Line2CallEnded";
                                }

                            }

                        }




                        // For an outgoing busy call, the busy text and the dialed string stay on
                        // screen for two seconds through Thread.Sleep, and then the screen returns
                        // to idle.
                        if (call2 != null && !call2.IsIncoming && call2.CallState == CallState.Busy)
                        {
                            UpdateCallInfo(Properties.Languages.Lang.Linebusy, call2.DialInfo.DialedString, "Hat-2", "", null, string.Empty, "", null, "", "");
                            Thread.Sleep(2000);

                            TriggerExecuteMethod("closemicrophoneicons");

                            UpdateCallInfo("empty", "empty", "Hat-2", "line2", null, "empty", "", null, "", "");

                            TriggerExecuteMethod("showcallbutton");

                        }



                        if ((call != null || call3 != null) || (call4 != null))
                        {

                            if (log4galtezo.IsDebugEnabled)
                            {
                                log4galtezo.Debug("Hat-2 tamamlanma durumuna girerken Hat 1 deki çağrı aktif,Bu yüzden medya durdurma işlemi yapmayacağız");
                            }

                        }
                        else if (hanguptonebool)
                        {
                            // Teardown order is: stop the ring device, detach media from the call,
                            // stop the devices, destroy the connectors, then dispose audio. It
                            // happens only when no other line has a call and the tone played.
                            StopRingDevice("Hat-2");
                            DetachMediaToCall("Hat-2");
                            StopMediaDevices("Hat-2");
                            ConnectorDestroyer("Hat-2");
                            DisposeAudio();
                            Application.Current.Properties["Line2CallStatus"]="Line2CallEnded";



                        }

                        hanguptonebool = false;

                        secondtimercallback = null;

                        // This reset runs whatever the hold state of other lines, unlike the
                        // guarded reset earlier.
                        UpdateCallInfo("empty", "empty", "Hat-2", "line2", null, "empty", "", null, "", "");

                        string state = "";

                        if (Settings.Default.IsAutoRecordOn && Uniqueid2 != null)
                        {
                            Task.Delay(3000).ContinueWith(t =>
                            {
                                recordFixer.ReadFiles("line2", Uniqueid2);
                            });

                        }


                        // CallHour2 holds the call's start time as "HH:mm:ss". When it is empty,
                        // the duration step is skipped and duration2 keeps whatever value it
                        // already had.
                        var result3 = CallHour2;
                        if (result3 != "")
                        {
                            // ParseExact puts that time on today's date. Example: a start of
                            // 10:05:20 with now at 10:07:45 gives 145 seconds, which formats as
                            // "2:25". Text in any other format makes ParseExact throw, which lands
                            // in the catch and skips the history and conference steps.
                            var parsedResult = DateTime.ParseExact(result3, "HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None);
                            var currentTime = DateTime.Now;
                            var elapsed = currentTime - parsedResult;


                            // Süreyi dakika ve saniye cinsinden ayıkla
                            var durationSeconds = TimeSpan.FromSeconds((int)elapsed.TotalSeconds);

                            // Dakika ve saniyeyi istenilen formatta göster
                            duration2 = $"{(int)durationSeconds.TotalMinutes}:{durationSeconds.Seconds:D2}";
                        }
                        // The history state label comes from Callstate2, tested in the order
                        // Completed, Busy, Cancelled, Transferring, and the first match wins. If
                        // nothing matches, state stays empty.
                        if (call2 != null)
                        {
                            if (call2.IsIncoming)
                            {

                                if (Callstate2.Contains("Completed"))
                                {
                                    state = Properties.Languages.Lang.IncomingSuccessful;
                                }
                                else if (Callstate2.Contains("Busy"))
                                {
                                    state = Properties.Languages.Lang.IncomingBusy;
                                }
                                else if (Callstate2.Contains("Cancelled") || call2.CallState.ToString().Contains("Error"))
                                {
                                    state = Properties.Languages.Lang.IncomingUnanswered;
                                }
                                else if (Callstate2.Contains("Transferring"))
                                {
                                    state = Properties.Languages.Lang.IncomingTransfered;
                                }


                                // IsRecordExist runs on this thread, and the update or insert then
                                // runs through Task.Run without being awaited. The lambda captures
                                // result3 and state as locals, while fields such as duration2 and
                                // CallID2 are read when the task runs.
                                if (historyToDatabase.IsRecordExist(CallID2))
                                {
                                    Task.Run(async () =>
                                    {
                                        // An update sends the caller as "id-display", the user's
                                        // display name as the other party, and today's date and
                                        // current time. An insert sends result3 as the start hour
                                        // instead.
                                        await historyToDatabase.UpdateHistoryAsync(Callerid2 + "-" + CallerDisplay2, Settings.Default.DisplayName, Properties.Languages.Lang.Incoming, Callstate2, Reasonofstate2, duration2, false, "", Properties.Languages.Lang.Line2Incoming, true, CallID2, DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("HH:mm:ss"), state);
                                        // The history refresh runs only after the database call
                                        // has finished.
                                        UpdateHistory(true);
                                    });




                                }
                                else
                                {
                                    Task.Run(async () =>
                                    {
                                        await historyToDatabase.InsertHistoryAsync(Callerid2 + "-" + CallerDisplay2, Settings.Default.DisplayName, Properties.Languages.Lang.Incoming, DateTime.Now.ToString("yyyy-MM-dd"), result3, Callstate2, Reasonofstate2, duration2, false, "", Properties.Languages.Lang.Line2Incoming, true, CallID2, "", "", state);
                                        UpdateHistory(true);
                                    });

                                }






                            }
                            // The outgoing branch mirrors the incoming one, with the user's
                            // display name as caller and DialedNumber2 as the callee.
                            if (!call2.IsIncoming)
                            {
                                if (Callstate2.Contains("Completed"))
                                {
                                    state = Properties.Languages.Lang.OutgoingSuccessful;
                                }
                                else if (Callstate2.Contains("Busy"))
                                {
                                    state = Properties.Languages.Lang.OutgoingBusy;
                                }
                                else if (Callstate2.Contains("Cancelled") || call2.CallState.ToString().Contains("Error"))
                                {
                                    state = Properties.Languages.Lang.OutgoingUnanswered;
                                }
                                else if (Callstate2.Contains("Transferring"))
                                {
                                    state = Properties.Languages.Lang.OutgoingTransfered;
                                }


                                if (historyToDatabase.IsRecordExist(CallID2))
                                {
                                    Task.Run(async () =>
                                    {
                                        await historyToDatabase.UpdateHistoryAsync(Settings.Default.DisplayName, DialedNumber2, Properties.Languages.Lang.Outgoing, Callstate2, Reasonofstate2, duration2, false, "", Properties.Languages.Lang.Line2Outgoing, true, CallID2, DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("HH:mm:ss"), state);
                                        UpdateHistory(true);
                                    });




                                }
                                else
                                {
                                    Task.Run(async () =>
                                    {
                                        await historyToDatabase.InsertHistoryAsync(Settings.Default.DisplayName, DialedNumber2, Properties.Languages.Lang.Outgoing, DateTime.Now.ToString("yyyy-MM-dd"), result3, Callstate2, Reasonofstate2, duration2, false, "", Properties.Languages.Lang.Line2Outgoing, true, CallID2, "", "", state);
                                        UpdateHistory(true);
                                    });

                                }


                            }
                        }



                        CallHour2 = "";




                        if (conferenceRoom != null)
                        {
                            conferenceRoom.RemoveFromConference(call2);

                            if (conferenceRoom.ParticipantCount < 2)
                            {

                                DisposeConferencing();

                                HoldCalls();

                                if (dispatcherTimerConfWithoutFreeze != null)
                                {
                                    dispatcherTimerConfWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                    dispatcherTimerConfWithoutFreeze.Dispose();
                                    dispatcherTimerConfWithoutFreeze = null;
                                }

                                durationofconf = 0;


                                TimerTextConf = "00:00:00";

                                conftimercallback = null;
                                UpdateConfInfo("DarkBlueBrush", TimerTextConf, false);


                                TriggerExecuteMethod("closemicrophoneicons");


                                UpdateCallInfo("empty", "empty", "Hat-2", "line2", null, "empty", "", null, "", "");


                                TriggerExecuteMethod("showcallbutton");



                            }
                            else
                            {
                                // While two or more participants remain, the screen shows the
                                // conference label after 250 ms on a continuation. All lines are
                                // marked selected and the conference info stays visible.
                                CallParty4Screen = Properties.Languages.Lang.Conference;

                                Task.Delay(250).ContinueWith(t =>
                                {
                                    UpdateCallInfo("",CallParty4Screen, null, null, null, "", "", "", "", "");
                                });

                                IsAllLinesSelected=true;
                                UpdateConfInfo("DarkBlueBrush", TimerTextConf, true);
                            }


                        }

                    }
                    // Also reached when call2 was null, so the status is written on the normal
                    // path in every case.
                    Application.Current.Properties["Line2CallStatus"]="Line2CallEnded";


                }
                catch (Exception es)
                {
                    // Only the exception message is logged, and the finally below still runs.
                    log4galtezo.Error("Line2Completed esnasında hata ile karşılaşıldı " + es.Message);
                }
                finally
                {
                    UnsubscribeFromCallEvents("line2");
                    UpdateCallInfo("empty", "empty", "Hat-2", "line2", null, "empty", "", null, "", "");

                    log4galtezo.Info("Hat2 deki çağrı tamamlandı.");

                    semaphore4calls.Release();
                    Application.Current.Properties["Line2CallStatus"]="Line2CallEnded";



                }

            }
        }

        private void Line3Completed()
        {
            // Shares the lock with Line2Completed, so the two handlers never run at the same time.
            lock (lockOfInternalLine)
            {

                try
                {
                    // Released in the finally, so an exception in the body still frees it.
                    semaphore4calls.Wait();
                    // Becomes true only when the hangup tone plays, and it gates the media
                    // teardown further down.
                    bool hanguptonebool = false;

                    if (call3 != null)
                    {

                        if (call3.IsIncoming)
                        {
                            NotificationMessage m = new NotificationMessage("ClosePopup");
                            Messenger.Default.Send(m);


                            if (call3.CallState == CallState.Cancelled)
                            {
                                NotificationServiceFactory.CreateNotificationService().ShowToast(Properties.Languages.Lang.Toastcancelledcall3 + call3.DialInfo.CallerID + "-" + call3.DialInfo.CallerDisplay, iconFilePath + "toastIcons\\redwhite.png");
                                UpdateBlinker(true, true, 1);


                            }

                        }


                        StopIncomingRinging();

                        StopOutgoingRinging();


                        durationofcall3 = 0;
                        if (dispatcherTimerThirdWithoutFreeze != null)
                        {
                            dispatcherTimerThirdWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                            dispatcherTimerThirdWithoutFreeze.Dispose();
                            dispatcherTimerThirdWithoutFreeze = null;
                        }

                        durationofcall3 = 0;




                        TimerTextThird = "00:00:00";

                        // Only the third timer slot is filled, and the others get empty or null.
                        UpdateCallTimer("", "", TimerTextThird, "");
                        UpdateShowCallTimer(null, null, false, null);

                        if ((call != null && call.CallState == CallState.LocalHeld) || (call2 != null && call2.CallState == CallState.LocalHeld) || (call4 != null && call4.CallState == CallState.LocalHeld))
                        {
                            if (log4galtezo.IsDebugEnabled)
                            {
                                log4galtezo.Debug("Hat-3'de ekran parametreleri düzenlenmeyecek çünkü burada çağrı kapandığında diğer hatlarda aktif çağrı bulunmaktadır");
                            }
                        }
                        else
                        {
                            if (call == null || (call != null && (call.IsIncoming || call.CallState != CallState.Busy)))
                            {
                                TriggerExecuteMethod("closemicrophoneicons");

                                UpdateCallInfo("empty", "empty", "Hat-3", "line3", null, "empty", "", "", null, "");

                                TriggerExecuteMethod("showcallbutton");
                            }

                        }





                        if (call3 != null && (call3.CallState != CallState.Ringing && call3.CallState != CallState.Answered))
                        {







                            if ((call != null && call.CallState == CallState.LocalHeld) || (call2 != null && call2.CallState == CallState.LocalHeld) || (call4 != null && call4.CallState == CallState.LocalHeld))
                            {
                                if (log4galtezo.IsDebugEnabled)
                                {
                                    log4galtezo.Debug("Hat-3'de hanguptone çalınacakken diğer hatlarda çağrı aktif,Bu sebepten Hanguptone Çalınmayacak");
                                }
                            }
                            else
                            {
                                // Uses the "iscalltransferred3" key: the tone plays when the key
                                // exists with a value other than "yes", or, with no key, only for
                                // a Cancelled call.
                                if (call3.CustomProperties.Get("iscalltransferred3") != null)
                                {
                                    if (!call3.CustomProperties.Get("iscalltransferred3").Equals("yes"))
                                    {
                                        hanguptonebool = true;
                                        InitHangupTone();
                                        StartHangupTone();
                                        // Blocks for one second while holding the lock and the
                                        // semaphore.
                                        Task.Delay(1000).Wait();
                                        StopHangupTone();
                                        DisposeHangupTone();

                                        Application.Current.Properties["Line3CallStatus"]="Line3CallEnded";
                                    }

                                }
                                else if (call3 != null && call3.CallState == CallState.Cancelled)
                                {
                                    hanguptonebool = true;
                                    InitHangupTone();
                                    StartHangupTone();
                                    Task.Delay(1000).Wait();
                                    StopHangupTone();
                                    DisposeHangupTone();

                                    Application.Current.Properties["Line3CallStatus"]="Line3CallEnded";
                                }

                            }

                        }


                        if (call3 != null && !call3.IsIncoming && call3.CallState == CallState.Busy)
                        {
                            UpdateCallInfo(Properties.Languages.Lang.Linebusy, call3.DialInfo.DialedString, "Hat-3", "", null, string.Empty, "", "", null, "");
                            Thread.Sleep(2000);

                            TriggerExecuteMethod("closemicrophoneicons");

                            UpdateCallInfo("empty", "empty", "Hat-3", "line3", null, "empty", "", "", null, "");

                            TriggerExecuteMethod("showcallbutton");

                        }



                        if ((call != null || call2 != null) || (call4 != null))
                        {

                            if (log4galtezo.IsDebugEnabled)
                            {
                                log4galtezo.Debug("Hat-3 tamamlanma durumuna girerken diğer hatlarda çağrı aktif,Bu yüzden medya durdurma işlemi yapmayacağız");
                            }

                        }
                        else if (hanguptonebool)
                        {
                            StopRingDevice("Hat-3");
                            DetachMediaToCall("Hat-3");
                            StopMediaDevices("Hat-3");
                            ConnectorDestroyer("Hat-3");
                            DisposeAudio();
                            Application.Current.Properties["Line3CallStatus"]="Line3CallEnded";


                        }

                        hanguptonebool = false;


                        thirdtimercallback = null;

                        UpdateCallInfo("empty", "empty", "Hat-3", "line3", null, "empty", "", "", null, "");

                        string state = "";

                        if (Settings.Default.IsAutoRecordOn && Uniqueid3 != null)
                        {
                            Task.Delay(3000).ContinueWith(t =>
                            {
                                recordFixer.ReadFiles("line3", Uniqueid3);
                            });
                        }

                        var result3 = CallHour3;
                        if (result3 != "")
                        {
                            // Example: a start of 23:59:50 read just after midnight becomes
                            // today's 23:59:50, so elapsed comes out negative before it is
                            // formatted.
                            var parsedResult = DateTime.ParseExact(result3, "HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None);
                            var currentTime = DateTime.Now;
                            var elapsed = currentTime - parsedResult;


                            // Süreyi dakika ve saniye cinsinden ayıkla
                            var durationSeconds = TimeSpan.FromSeconds((int)elapsed.TotalSeconds);

                            // Dakika ve saniyeyi istenilen formatta göster
                            duration3 = $"{(int)durationSeconds.TotalMinutes}:{durationSeconds.Seconds:D2}";
                        }
                        if (call3 != null)
                        {
                            if (call3.IsIncoming)
                            {

                                if (Callstate3.Contains("Completed"))
                                {
                                    state = Properties.Languages.Lang.IncomingSuccessful;
                                }
                                else if (Callstate3.Contains("Busy"))
                                {
                                    state = Properties.Languages.Lang.IncomingBusy;
                                }
                                else if (Callstate3.Contains("Cancelled") || Callstate3.Contains("Error"))
                                {
                                    state = Properties.Languages.Lang.IncomingUnanswered;
                                }
                                else if (Callstate3.Contains("Transferring"))
                                {
                                    state = Properties.Languages.Lang.IncomingTransfered;
                                }


                                // The record check is synchronous, and the database write plus
                                // history refresh run unawaited on the thread pool.
                                if (historyToDatabase.IsRecordExist(CallID3))
                                {
                                    Task.Run(async () =>
                                    {
                                        await historyToDatabase.UpdateHistoryAsync(Callerid3 + "-" + CallerDisplay3, Settings.Default.DisplayName, Properties.Languages.Lang.Incoming, Callstate3, Reasonofstate3, duration3, false, "", Properties.Languages.Lang.Line3Incoming, true, CallID3, DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("HH:mm:ss"), state);
                                        UpdateHistory(true);


                                    });




                                }
                                else
                                {
                                    Task.Run(async () =>
                                    {
                                        await historyToDatabase.InsertHistoryAsync(Callerid3 + "-" + CallerDisplay3, Settings.Default.DisplayName, Properties.Languages.Lang.Incoming, DateTime.Now.ToString("yyyy-MM-dd"), result3, Callstate3, Reasonofstate3, duration3, false, "", Properties.Languages.Lang.Line3Incoming, true, CallID3, "", "", state);
                                        UpdateHistory(true);

                                    });

                                }






                            }
                            // The outgoing history uses the user's display name as caller and
                            // DialedNumber3 as the callee.
                            if (!call3.IsIncoming)
                            {
                                if (Callstate3.Contains("Completed"))
                                {
                                    state = Properties.Languages.Lang.OutgoingSuccessful;
                                }
                                else if (Callstate3.Contains("Busy"))
                                {
                                    state = Properties.Languages.Lang.OutgoingBusy;
                                }
                                else if (Callstate3.Contains("Cancelled") || Callstate3.Contains("Error"))
                                {
                                    state = Properties.Languages.Lang.OutgoingUnanswered;
                                }
                                else if (Callstate3.Contains("Transferring"))
                                {
                                    state = Properties.Languages.Lang.OutgoingTransfered;
                                }


                                if (historyToDatabase.IsRecordExist(CallID3))
                                {
                                    Task.Run(async () =>
                                    {
                                        await historyToDatabase.UpdateHistoryAsync(Settings.Default.DisplayName, DialedNumber3, Properties.Languages.Lang.Outgoing, Callstate3, Reasonofstate3, duration3, false, "", Properties.Languages.Lang.Line3Outgoing, true, CallID3, DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("HH:mm:ss"), state);
                                        UpdateHistory(true);

                                    });




                                }
                                else
                                {
                                    Task.Run(async () =>
                                    {
                                        await historyToDatabase.InsertHistoryAsync(Settings.Default.DisplayName, DialedNumber3, Properties.Languages.Lang.Outgoing, DateTime.Now.ToString("yyyy-MM-dd"), result3, Callstate3, Reasonofstate3, duration3, false, "", Properties.Languages.Lang.Line3Outgoing, true, CallID3, "", "", state);
                                        UpdateHistory(true);

                                    });

                                }


                            }
                        }


                        CallHour3 = "";




                        if (conferenceRoom != null)
                        {
                            conferenceRoom.RemoveFromConference(call3);

                            // Fewer than two remaining participants dismantles the conference and
                            // holds the remaining calls; otherwise the conference view is kept.
                            if (conferenceRoom.ParticipantCount < 2)
                            {

                                DisposeConferencing();

                                HoldCalls();

                                if (dispatcherTimerConfWithoutFreeze != null)
                                {
                                    dispatcherTimerConfWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                    dispatcherTimerConfWithoutFreeze.Dispose();
                                    dispatcherTimerConfWithoutFreeze = null;
                                }

                                durationofconf = 0;


                                TimerTextConf = "00:00:00";

                                conftimercallback = null;
                                UpdateConfInfo("DarkBlueBrush", TimerTextConf, false);


                                TriggerExecuteMethod("closemicrophoneicons");


                                UpdateCallInfo("empty", "empty", "Hat-3", "line3", null, "empty", "", "", null, "");


                                TriggerExecuteMethod("showcallbutton");


                            }
                            else
                            {
                                // The conference label appears after a 250 ms continuation, and
                                // all lines are marked selected.
                                CallParty4Screen = Properties.Languages.Lang.Conference;

                                Task.Delay(250).ContinueWith(t =>
                                {
                                    UpdateCallInfo("",CallParty4Screen, null, null, null, "", "", "", "", "");
                                });


                                IsAllLinesSelected=true;


                                UpdateConfInfo("DarkBlueBrush", TimerTextConf, true);
                            }

                        }

                    }
                    // Written on the normal path even when call3 was null.
                    Application.Current.Properties["Line3CallStatus"]="Line3CallEnded";

                }
                catch (Exception e) 
                {
                    // Logs only the message text, and the finally still runs.
                    log4galtezo.Error("Line3Completed esnasında hata ile karşılaşıldı " + e.Message);
                }
                finally
                {
                    UnsubscribeFromCallEvents("line3");
                    UpdateCallInfo("empty", "empty", "Hat-3", "line3", null, "empty", "", "", null, "");

                    log4galtezo.Info("Hat3 deki çağrı tamamlandı.");

                    semaphore4calls.Release();
                    Application.Current.Properties["Line3CallStatus"]="Line3CallEnded";

                }
            }
           
        }
    }
}
