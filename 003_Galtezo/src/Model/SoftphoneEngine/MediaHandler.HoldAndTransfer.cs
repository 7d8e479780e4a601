using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Galtezo.Logger;
using Galtezo.Model.CallEventBrowserOpen;
using Galtezo.Model.CallEventPoster;
using Galtezo.Model.History;
using Galtezo.Model.NotificationService;
using Galtezo.Model.Recording;
using Galtezo.Model.SIPAndSDP;
using Galtezo.Properties.Languages;
using Galtezo.ViewModel;
using Ozeki.Media;
using Ozeki.VoIP;

namespace Galtezo.Model.SoftphoneEngine
{
    public partial class MediaHandler
    {
        #region Hat2
        /// <summary>
        /// Puts the line-2 call on hold. It turns on the jitter buffer for call2's audio channel,
        /// clears line-2 UI state and silences every tone and line-2 device. Only then does it
        /// start the MP3 player set up for "Hat-2", so that nothing else is still playing on the
        /// line. Errors are logged and swallowed, so the caller never sees them.
        /// </summary>
        private void Line2Hold()//çağrı hold veya resume edildiğinde 
        {
            // Taking lockOfInternalLine keeps this hold sequence from interleaving with the other
            // hold and completion handlers that lock the same object.
            lock (lockOfInternalLine)
            {
                try
                {
                    // mediachannelconfig is one shared instance, so setting UseJitterBuffer here
                    // also changes what any later SetChannelConfig call using it will apply.
                    mediachannelconfig.UseJitterBuffer = true;
                    ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                    call2.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                    UpdateCallInfo("", "", "", "", null, "", "", "false", "", "");
                    // This runs only after call2.Media was used above, and it overwrites the blank
                    // status with the all-lines-on-hold text.
                    if (call != null || call2 != null || call3 != null || call4 != null)
                    {
                        UpdateCallInfo("", "Tüm hatlar beklemede.", "", "", null, "", "", "false", "", "");
                    }
                    UpdateShowCallTimer(null, false, null, null);
                    TriggerExecuteMethod("closemicrophoneicons");
                    StopAutoAnswerTone();
                    StopOutgoingRinging();
                    StopIncomingRinging();
                    StopHangupTone();
                    StopRingDevice("Hat-2");
                    StopMediaDevices("Hat-2");

                    // The MP3 player is initialized, configured for this line and then started, in
                    // that order.
                    InitMP3Player();
                    MP3PlayerSetup("Hat-2");
                    StartMP3Player();
                }
                catch (Exception hold2ex)
                {
                    // Only the exception message is logged. The stack trace is dropped and the
                    // exception does not reach the caller.
                    Logger.Log4Net.log4galtezo.Error("Hat-2'deki bekleme durumu esnasında hata ile karşılaştı " + hold2ex.Message);
                }
            }
        }
        private void Line2Transfer()
        {

        }
        #endregion

        #region Hat3
        /// <summary>
        /// Same sequence as Line2Hold, applied to call3, the ninth UpdateCallInfo slot, the third
        /// timer slot and the "Hat-3" devices and MP3 setup.
        /// </summary>
        private void Line3Hold()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    mediachannelconfig.UseJitterBuffer = true;
                    ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                    call3.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                    UpdateCallInfo("", "", "", "", null, "", "", "", "false", "");
                    if (call != null || call2 != null || call3 != null || call4 != null)
                    {
                        UpdateCallInfo("", "Tüm hatlar beklemede.", "", "", null, "", "", "", "false", "");
                    }
                    UpdateShowCallTimer(null, null, false, null);
                    TriggerExecuteMethod("closemicrophoneicons");
                    StopAutoAnswerTone();
                    StopOutgoingRinging();
                    StopIncomingRinging();
                    StopHangupTone();
                    StopRingDevice("Hat-3");
                    StopMediaDevices("Hat-3");

                    InitMP3Player();
                    MP3PlayerSetup("Hat-3");
                    StartMP3Player();

                }
                catch (Exception hold3ex)
                {
                    Logger.Log4Net.log4galtezo.Error("Hat-3'deki bekleme durumu esnasında hata ile karşılaştı " + hold3ex.Message);
                }
            }
        }
        private void Line3Transfer()
        {

        }
        #endregion
        #region Hat4
        /// <summary>
        /// Same sequence as Line2Hold, applied to call4, the tenth UpdateCallInfo slot, the fourth
        /// timer slot and the "Hat-4" devices and MP3 setup.
        /// </summary>
        private void Line4Hold()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    mediachannelconfig.UseJitterBuffer = true;
                    ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                    call4.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                    UpdateCallInfo("", "", "", "", null, "", "", "", "", "false");
                    if (call != null || call2 != null || call3 != null || call4 != null)
                    {
                        UpdateCallInfo("", "Tüm hatlar beklemede.", "", "", null, "", "", "", "", "false");
                    }
                    UpdateShowCallTimer(null, null, null, false);
                    TriggerExecuteMethod("closemicrophoneicons");
                    StopAutoAnswerTone();
                    StopOutgoingRinging();
                    StopIncomingRinging();
                    StopHangupTone();
                    StopRingDevice("Hat-4");
                    StopMediaDevices("Hat-4");

                    InitMP3Player();
                    MP3PlayerSetup("Hat-4");
                    StartMP3Player();
                }
                catch (Exception hold4ex)
                {
                    Logger.Log4Net.log4galtezo.Error("Hat-4'deki bekleme durumu esnasında hata ile karşılaştı " + hold4ex.Message);
                }
            }

        }
        private void Line4Transfer()
        {

        } 
        #endregion
        #region Hat1
        /// <summary>
        /// Reports a line-1 transfer as an "attendedtransfer" event, but only when the transfer
        /// event is among the selected events to send. Unlike the hold and completion handlers, it
        /// does not take lockOfInternalLine.
        /// </summary>
        private void Line1Transfer()
        {
            try
            {
                Logger.Log4Net.log4galtezo.Debug("Call1 transfer edildi.");
                // With no line-1 call, only the debug line is logged and nothing is posted.
                if (call is not null)
                {
                    // For an incoming call the other party is Callerid, and for an outgoing call
                    // it is DialedNumber. DialedNumber2 is sent as the second number in both
                    // cases.
                    if (call.IsIncoming && integrationvmd.Selectedeventsforsend.Contains(Lang.Eventforsendtransfer))
                    {
                        // The post runs as a fire-and-forget task. The surrounding catch only
                        // covers starting the task, so a failure inside the post stays inside that
                        // task.
                        Task.Run(async () =>
                        {
                            await calleventsposter.SendTransfereventsaspostAsync(Properties.Settings.Default.PostURL, CallID, "", Callerid, DialedNumber2, Properties.Settings.Default.UserName, "attendedtransfer");
                        });
                    }
                    else if (!call.IsIncoming && integrationvmd.Selectedeventsforsend.Contains(Lang.Eventforsendtransfer))
                    {
                        Task.Run(async () =>
                        {
                            await calleventsposter.SendTransfereventsaspostAsync(Properties.Settings.Default.PostURL, CallID, "", DialedNumber, DialedNumber2, Properties.Settings.Default.UserName, "attendedtransfer");
                        });
                    }
                }
            }
            catch (Exception transferex)
            {
                Logger.Log4Net.log4galtezo.Error("Hat-1'deki transfer durumu esnasında hata ile karşılaştı " + transferex.Message);
            }
        }
        /// <summary>
        /// Final cleanup when the line-1 call ends. It runs under lockOfInternalLine, and the
        /// finally block always releases the slot of semaphore4calls it took and unsubscribes the
        /// line-1 events, even if the cleanup throws.
        /// </summary>
        private void Line1Completed()//Çağrı tamamlandı
        {
            lock (lockOfInternalLine)
            {

                try
                {
                    // The semaphore slot is taken while lockOfInternalLine is already held. Any
                    // other thread needing that lock waits until this slot is free as well.
                    semaphore4calls.Wait();
                    // An ended call is no longer forwarded when nobody answers.
                    dt.Stop();
                    bool isCompletedAfterTimeout = false;

                    if (call is not null)
                    {
                        if (call.IsIncoming)
                        {
                            // Every incoming call that ends sends ClosePopup. A cancelled incoming
                            // call also shows a toast with the caller ID and display name, and
                            // triggers the blinker.
                            var message = new NotificationMessage("ClosePopup");//gelen çağrı için pop-up-windowu kapat bu sayede diğer bilgisayardan da cevaplanınca pop windowu açık kalmıyor sadece cevaplandı mı bilgisi veriliyor 
                            Messenger.Default.Send(message);

                            if (call.CallState == CallState.Cancelled)
                            {
                                NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastcancelledcall + call.DialInfo.CallerID + "-" + call.DialInfo.CallerDisplay, iconFilePath + "toastIcons\\redwhite.png");
                                UpdateBlinker(true, true, 1);
                            }

                        }
                        StopIncomingRinging();
                        StopOutgoingRinging();
                        durationofcall = 0;
                        if (dispatcherTimerFirstWithoutFreeze != null)
                        {
                            // Change(-1, -1) sets both due time and period to infinite, which
                            // stops further callbacks. The timer is then disposed and nulled so
                            // the next call can create a new one.
                            dispatcherTimerFirstWithoutFreeze.Change(-1, -1);
                            dispatcherTimerFirstWithoutFreeze.Dispose();
                            dispatcherTimerFirstWithoutFreeze = null;
                        }
                        durationofcall = 0;
                        TimerTextFirst = "00:00:00";
                        UpdateCallTimer(TimerTextFirst, "", "", "");
                        UpdateShowCallTimer(false, null, null, null);


                        if ((call4 is not null && call4.CallState == CallState.Answered) || (call2 is not null && call2.CallState == CallState.Answered) || (call3 is not null && call3.CallState == CallState.Answered))
                        {
                            if (Logger.Log4Net.log4galtezo.IsDebugEnabled)
                            {
                                Logger.Log4Net.log4galtezo.Debug("Hat-1'de ekran parametreleri düzenlenmeyecek çünkü burada çağrı kapandığında Hat 2'de aktif çağrı bulunmaktadır");
                            }
                        }
                        else if (!(call is not null) || call.IsIncoming || call.CallState != CallState.Busy)
                        {
                            TriggerExecuteMethod("closemicrophoneicons");
                            UpdateCallInfo("empty", "empty", "Hat-1", "line1", null, "empty", null, "", "", "");
                            TriggerExecuteMethod("showcallbutton");
                        }


                        // No hangup tone is played while the call is still Setup or
                        // LocalHeld. If call is null, the later call.CustomProperties access
                        // would throw, and the catch would handle it.
                        if (call is null || (call.CallState != CallState.Setup && call.CallState != CallState.LocalHeld))
                        {
                            // Any answered call on another line suppresses the hangup tone.
                            if ((call2 != null && call2.CallState == CallState.Answered) || (call3 != null && call3.CallState == CallState.Answered) || (call4 != null && call4.CallState == CallState.Answered))
                            {
                                if (Logger.Log4Net.log4galtezo.IsDebugEnabled)
                                {
                                    Logger.Log4Net.log4galtezo.Debug("Hat-1'de hanguptone çalınacakken Hat 2 deki çağrı aktif,Bu sebepten Hanguptone Çalınmayacak");
                                }
                            }
                            else if (call.CustomProperties.Get("iscalltransferred") is not null)
                            {
                                if (!(call.CustomProperties.Get("iscalltransferred")).Equals("yes"))
                                {
                                    isCompletedAfterTimeout = true;
                                    InitHangupTone();
                                    StartHangupTone();
                                    // The one-second tone blocks this thread while it still holds
                                    // both the lock and the semaphore slot.
                                    Task.Delay(1000).Wait();
                                    StopHangupTone();
                                    DisposeHangupTone();
                                    Application.Current.Properties["Line1CallStatus"] = "Line1CallEnded";
                                }
                            }
                            else if (call.CallState == CallState.Cancelled)
                            {
                                isCompletedAfterTimeout = true;
                                InitHangupTone();
                                StartHangupTone();
                                Task.Delay(1000).Wait();
                                StopHangupTone();
                                DisposeHangupTone();
                                Application.Current.Properties["Line1CallStatus"] = "Line1CallEnded";
                            }
                        }
                        if (call is not null && !call.IsIncoming && call.CallState == CallState.Busy)
                        {
                            UpdateCallInfo(Lang.Linebusy, call.DialInfo.DialedString, "Hat-1", "", null, string.Empty, null, "", "", "");
                            Thread.Sleep(2000);
                            TriggerExecuteMethod("closemicrophoneicons");
                            UpdateCallInfo("empty", "empty", "Hat-1", "line1", null, "empty", null, "", "", "");
                            TriggerExecuteMethod("showcallbutton");
                        }

                        // Here any non-null call object on another line blocks the teardown, not
                        // only an answered one, because that line may still use the shared audio
                        // devices.
                        if (call2 is not null || call3 is not null || call4 is not null)
                        {
                            if (Logger.Log4Net.log4galtezo.IsDebugEnabled)
                            {
                                Logger.Log4Net.log4galtezo.Debug("Hat-1 tamamlanma durumuna girerken Hat 2 deki çağrı aktif,Bu yüzden medya durdurma işlemi yapmayacağız");
                            }
                        }
                        else if (isCompletedAfterTimeout)
                        {
                            StopRingDevice("Hat-1");
                            DetachMediaToCall("Hat-1");
                            StopMediaDevices("Hat-1");
                            ConnectorDestroyer("Hat-1");
                            DisposeAudio();
                            DestroyEverything();
                            Application.Current.Properties["Line1CallStatus"] = "Line1CallEnded";
                        }

                        isCompletedAfterTimeout = false;
                        firsttimercallback = null;


                        UpdateCallInfo("empty", "empty", "Hat-1", "line1", null, "empty", null, "", "", "");
                        string state = "";

                        // After a three-second delay, a thread-pool continuation calls
                        // recordFixer.ReadFiles. Uniqueid is read when the continuation runs, so
                        // it is the value held three seconds from now.
                        if (Properties.Settings.Default.IsAutoRecordOn && Uniqueid is not null)
                        {
                            _ = Task.Delay(3000).ContinueWith(t =>
                            {
                                recordFixer.ReadFiles("line1", Uniqueid);
                            });
                        }
                        var callhour = CallHour;

                        if (callhour != "")
                        {
                            // ParseExact with only a time gives that time on today's date, and
                            // elapsed seconds are truncated before formatting as minutes and
                            // two-digit seconds. For example, CallHour "14:00:05" ending at
                            // 14:02:17.8 gives 132.8 seconds, which becomes 132 and is formatted
                            // as "2:12".
                            DateTime veri2 = DateTime.ParseExact(callhour, "HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None);
                            TimeSpan elapsedTimeSpan = DateTime.Now - veri2;
                            TimeSpan elapsedTimeSpanSeconds = TimeSpan.FromSeconds((int)elapsedTimeSpan.TotalSeconds);
                            duration = $"{(int)elapsedTimeSpanSeconds.TotalMinutes}:{elapsedTimeSpanSeconds.Seconds:D2}";
                        }
                        try
                        {
                            // The remote ID is the text from
                            // sipMessageManipulator.lastcallgroupcaller. It is cleared when the
                            // part before the first '-' equals DialedNumber: "5551-x" with
                            // DialedNumber "5551" gives "". A null value throws on Split and is
                            // caught below, which also sets it to "".
                            RemoteIdOfCall = sipMessageManipulator.lastcallgroupcaller;
                            if (RemoteIdOfCall.Split('-')[0] == DialedNumber)
                            {
                                RemoteIdOfCall = "";
                            }
                        }
                        catch (Exception)
                        {
                            Logger.Log4Net.log4galtezo.Error("RemoteIdOfCall hesaplamasında hata oldu. RemoteIdOfCall default ataması yapıldı.");
                            RemoteIdOfCall = "";
                        }
                        if (call is not null)
                        {
                            if (call.IsIncoming)
                            {
                                // The checks run in order and the first match wins. Callstate is a
                                // string, while the Error test reads the name of call.CallState.
                                // If nothing matches, state stays "".
                                if (Callstate.Contains("Completed"))
                                {
                                    state = Lang.IncomingSuccessful;
                                }
                                else if (Callstate.Contains("Busy"))
                                {
                                    state = Lang.IncomingBusy;
                                }
                                else if (Callstate.Contains("Cancelled") || call.CallState.ToString().Contains("Error"))
                                {
                                    state = Lang.IncomingUnanswered;
                                }
                                else if (Callstate.Contains("Transferring"))
                                {
                                    state = Lang.IncomingTransfered;
                                }
                                //Gelen Çağrı
                                if (historyToDatabase.IsRecordExist(CallID))
                                {
                                    // RemoteIdOfCall is copied to a local because it is cleared
                                    // near the end of this method, possibly before the task runs.
                                    // The other values the task reads are not copied.
                                    var remoteIdOfCall = RemoteIdOfCall;
                                    _ = Task.Run(async () =>
                                    {
                                        // For incoming calls the caller ID and display name come
                                        // first and this user's DisplayName second. The outgoing
                                        // branch below reverses that, using DialedNumber.
                                        await historyToDatabase.UpdateHistoryAsync(Callerid + "-" + CallerDisplay, Properties.Settings.Default.DisplayName, Lang.Incoming, Callstate, Reasonofstate, duration, false, remoteIdOfCall, Lang.Line1Incoming, true, CallID, DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("HH:mm:ss"), state);
                                        UpdateHistory(true);
                                    });
                                }
                                else
                                {
                                    historyToDatabase.InsertToHistory(Callerid + "-" + CallerDisplay, Properties.Settings.Default.DisplayName, Lang.Incoming, DateTime.Now.ToString("yyyy-MM-dd"), CallHour, Callstate, Reasonofstate, duration, false, RemoteIdOfCall, Lang.Line1Incoming, true, CallID, "", "", state);
                                    UpdateHistory(true);
                                }


                                // The hangup event is posted only when it is selected and PostURL
                                // is non-empty. "gelencagri" here and "gidencagri" in the outgoing
                                // branch are passed as they stand.
                                if (integrationvmd.Selectedeventsforsend.Count > 0 && integrationvmd.Selectedeventsforsend.Contains(Lang.Eventforsendhangup) && !String.IsNullOrEmpty(Properties.Settings.Default.PostURL))
                                {
                                    Task.Run(async () =>
                                    {
                                        await calleventsposter.SendcalleventaspostAsync(Properties.Settings.Default.PostURL, CallID, Callerid, DialedNumber, "gelencagri", "hangup", null, "first", duration.ToString());
                                    });
                                }

                                // The browser is opened only when the incoming hangup browser
                                // event is selected and OpenBrowserURL is non-empty.
                                if (integrationvmd.Selectedeventforopenbrowser.Count > 0 && integrationvmd.Selectedeventforopenbrowser.Contains(Lang.Eventforbrowserinchangup) && !String.IsNullOrEmpty(Properties.Settings.Default.OpenBrowserURL))
                                {
                                    Task.Run(async () =>
                                    {
                                        await calleventsbrowseropener.OpenCallEventsInBrowser(Properties.Settings.Default.OpenBrowserURL, CallID, Callerid, CallerDisplay, DialedNumber, "gelencagri", "hangupincoming");
                                    });
                                }
                            }
                            // This is a separate if rather than an else, but IsIncoming picks
                            // exactly one of the two branches.
                            if (!call.IsIncoming)
                            {
                                if (Callstate.Contains("Completed"))
                                {
                                    state = Lang.OutgoingSuccessful;
                                }
                                else if (Callstate.Contains("Busy"))
                                {
                                    state = Lang.OutgoingBusy;
                                }
                                else if (Callstate.Contains("Cancelled") || call.CallState.ToString().Contains("Error"))
                                {
                                    state = Lang.OutgoingUnanswered;
                                }
                                else if (Callstate.Contains("Transferring"))
                                {
                                    state = Lang.OutgoingTransfered;
                                }
                                //Giden Çağrı
                                if (historyToDatabase.IsRecordExist(CallID))
                                {
                                    var remoteIdOfCall = RemoteIdOfCall;
                                    _ = Task.Run(async () =>
                                    {
                                        await historyToDatabase.UpdateHistoryAsync(Properties.Settings.Default.DisplayName, DialedNumber, Lang.Outgoing, Callstate, Reasonofstate, duration, false, remoteIdOfCall, Lang.Line1Outgoing, true, CallID, DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("HH:mm:ss"), state);
                                        UpdateHistory(true);
                                    });
                                }
                                else
                                {
                                    historyToDatabase.InsertToHistory(Properties.Settings.Default.DisplayName, DialedNumber, Lang.Outgoing, DateTime.Now.ToString("yyyy-MM-dd"), CallHour, Callstate, Reasonofstate, duration, false, RemoteIdOfCall, Lang.Line1Outgoing, true, CallID, "", "", state);
                                    UpdateHistory(true);
                                }


                                if (integrationvmd.Selectedeventsforsend.Count > 0 && integrationvmd.Selectedeventsforsend.Contains(Lang.Eventforsendhangup) && !String.IsNullOrEmpty(Properties.Settings.Default.PostURL))
                                {
                                    Task.Run(async () =>
                                    {
                                        await calleventsposter.SendcalleventaspostAsync(Properties.Settings.Default.PostURL, CallID, Callerid, DialedNumber, "gidencagri", "hangup", null, "first", duration.ToString());
                                    });
                                }
                                // The outgoing branch checks Eventforbrowserouthangup but passes
                                // the same "hangupincoming" literal as the incoming branch.
                                if (integrationvmd.Selectedeventforopenbrowser.Count > 0 && integrationvmd.Selectedeventforopenbrowser.Contains(Lang.Eventforbrowserouthangup) && !String.IsNullOrEmpty(Properties.Settings.Default.OpenBrowserURL))
                                {
                                    Task.Run(async () =>
                                    {
                                        await calleventsbrowseropener.OpenCallEventsInBrowser(Properties.Settings.Default.OpenBrowserURL, CallID, Callerid, CallerDisplay, DialedNumber, "gidencagri", "hangupincoming");
                                    });
                                }
                            }

                        }


                        // CallHour is cleared so the next completion skips the duration
                        // calculation unless a new call sets it again.
                        RemoteIdOfCall = "";
                        CallHour = "";
                        if (conferenceRoom != null)
                        {
                            conferenceRoom.RemoveFromConference(call);
                            if (conferenceRoom.ParticipantCount < 2)
                            {
                                DisposeConferencing();
                                HoldCalls();
                                if (dispatcherTimerConfWithoutFreeze != null)
                                {
                                    dispatcherTimerConfWithoutFreeze.Change(-1, -1);
                                    dispatcherTimerConfWithoutFreeze.Dispose();
                                    dispatcherTimerConfWithoutFreeze = null;
                                }
                                durationofconf = 0;
                                TimerTextConf = "00:00:00";
                                conftimercallback = null;
                                UpdateConfInfo("DarkBlueBrush", TimerTextConf, false);
                                TriggerExecuteMethod("closemicrophoneicons");
                                UpdateCallInfo("empty", "empty", "Hat-1", "line1", null, "empty", null, "", "", "");
                                TriggerExecuteMethod("showcallbutton");
                            }
                            else
                            {
                                CallParty4Screen = Lang.Conference;
                                // The Conference label is applied 250 ms later on a thread-pool
                                // continuation. By then the finally block's reset of the line-1
                                // display has normally already run.
                                _ = Task.Delay(250).ContinueWith(t =>
                                {
                                    UpdateCallInfo("", CallParty4Screen, null, null, null, "", "", "", "", "");
                                });
                                IsAllLinesSelected = true;
                                UpdateConfInfo("DarkBlueBrush", TimerTextConf, true);
                            }
                        }

                    }
                    // Line1CallStatus is set here on success and set again in finally, so it
                    // always ends up as "Line1CallEnded".
                    Application.Current.Properties["Line1CallStatus"] = "Line1CallEnded";
                }
                catch (Exception Completedex)
                {
                    Logger.Log4Net.log4galtezo.Error("Line1Completed esnasında hata ile karşılaşıldı " + Completedex.Message);
                }
                finally
                {
                    UnsubscribeFromCallEvents("line1");
                    // The line-1 display is reset even when the cleanup above threw partway
                    // through.
                    UpdateCallInfo("empty", "empty", "Hat-1", "line1", null, "empty", null, "", "", "");
                    semaphore4calls.Release();
                    Application.Current.Properties["Line1CallStatus"] = "Line1CallEnded";
                    Logger.Log4Net.log4galtezo.Info("Hat1 deki çağrı tamamlandı.");
                }
            }
        }
        #endregion     
    }
}
