/*
 * Cleans up after the call on line four ends, and leaves calls on the other three lines running
 * where they exist. The work runs under lockOfInternalLine and one semaphore4calls slot, in this
 * order: close any incoming popup, stop ringing and the line-four timer, reset the screen when no
 * other line is in call, play a short hangup tone, release media when no other call objects exist,
 * write the call to history, and drop the call from a running conference. The finally block
 * unsubscribes the line's call events, resets the line-four display and frees the slot, and
 * Line4CallStatus is set to Line4CallEnded on every path.
 */
using static Galtezo.Logger.Log4Net;
using Galtezo.Model.History;
using Galtezo.Model.NotificationService;
using Galtezo.Model.Recording;
using Galtezo.Model.Renravel;
using Galtezo.Properties;
using Galtezo.Properties.Languages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;

namespace Galtezo.Model.SoftphoneEngine
{
    public partial class MediaHandler
    {
        //hat 4 handler
        private void Line4Completed()
        {
            // All completion steps run inside this lock, so other code locking lockOfInternalLine
            // waits for the whole teardown, including the one- and two-second blocking waits
            // below.
            lock (lockOfInternalLine)
            {
                try
                {
                    // Wait blocks until a semaphore4calls slot is free; the matching Release is in
                    // the finally block.
                    semaphore4calls.Wait();
                    // Set only when the hangup tone plays; it then also gates the media teardown
                    // further down.
                    bool hertarafteydiler4 = false;

                    if (call4 != null)
                    {

                        // For incoming calls, the popup is closed through the MvvmLight messenger
                        // before any other step.
                        if (call4.IsIncoming)
                        {
                            var mypopup = new NotificationMessage("ClosePopup");
                            Messenger.Default.Send(mypopup);

                            // A cancelled incoming call gets a toast with its caller id and
                            // display name, and the unanswered-call blinker is updated.
                            if (call4.CallState == Ozeki.VoIP.CallState.Cancelled)
                            {
                                NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastcancelledcall4 + call4.DialInfo.CallerID + "-" + call4.DialInfo.CallerDisplay, iconFilePath + "toastIcons\\redwhite.png");
                                UpdateBlinker(true, true, 1);
                            }
                        }
                        StopIncomingRinging();
                        StopOutgoingRinging();
                        durationofcall4 = 0;

                        // The timer is stopped with Change(Infinite, Infinite) before Dispose and
                        // then set to null, so a later completion skips this block.
                        if (dispatcherTimerFourthWithoutFreeze != null)
                        {
                            dispatcherTimerFourthWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                            dispatcherTimerFourthWithoutFreeze.Dispose();
                            dispatcherTimerFourthWithoutFreeze = null;
                        }
                        durationofcall4 = 0;
                        // Only the fourth slot gets new timer text and a hide flag; the other
                        // slots receive empty strings and null.
                        TimerTextFourth = "00:00:00";
                        UpdateCallTimer("", "", "", TimerTextFourth);
                        UpdateShowCallTimer(null, null, null, false);

                        //üçüncü konferansta
                        if ((call != null && call.CallState == Ozeki.VoIP.CallState.InCall) || (call2 != null && call2.CallState == Ozeki.VoIP.CallState.InCall) || (call3 != null && call3.CallState == Ozeki.VoIP.CallState.InCall))
                        {
                            if (log4galtezo.IsDebugEnabled)
                            {
                                log4galtezo.Debug("Hat-4'de ekran parametreleri düzenlenmeyecek çünkü burada çağrı kapandığında diğer hatlarda aktif çağrı bulunmaktadır");
                            }

                        }
                        else
                        {
                            // The reset is skipped only when line one holds an outgoing call in
                            // Busy state.
                            if (call == null || call.IsIncoming || call.CallState != Ozeki.VoIP.CallState.Busy)
                            {
                                TriggerExecuteMethod("closemicrophoneicons"); //hangubtonundan sonra bir çağrı olmadığı için mikrofon simgeler kapatılır
                                //Her hat tamamlanmasında ekran parametreleri default hale getirilir
                                UpdateCallInfo("empty", "empty", "Hat-4", "line4", null, "empty", "", "", "", null);

                                TriggerExecuteMethod("showcallbutton");
                            }


                        }

                        // The hangup tone is considered only when call4 is no longer Ringing or
                        // Answered and no other line is InCall.
                        if (call4 == null || (call4.CallState != Ozeki.VoIP.CallState.Ringing && call4.CallState != Ozeki.VoIP.CallState.Answered))
                        {
                            if ((call != null && call.CallState == Ozeki.VoIP.CallState.InCall) || (call2 != null && call2.CallState == Ozeki.VoIP.CallState.InCall) || (call3 != null && call3.CallState == Ozeki.VoIP.CallState.InCall))
                            {
                                //konferansta hatlardan biri çağrı halindeyse hanguptone çalınmaz
                                if (log4galtezo.IsDebugEnabled)
                                {
                                    log4galtezo.Debug("Hat-4'de hanguptone çalınacakken diğer hatlarda çağrı aktif,Bu sebepten Hanguptone Çalınmayacak");
                                }
                            }
                            else
                            {
                                // When the iscalltransferred4 property exists, the tone plays
                                // unless its value equals yes; without the property, the tone
                                // plays only for a Cancelled call.
                                if (call4.CustomProperties.Get("iscalltransferred4") != null)
                                {
                                    if (!call4.CustomProperties.Get("iscalltransferred4").Equals("yes"))
                                    {
                                        hertarafteydiler4 = true;

                                        InitHangupTone();
                                        StartHangupTone();
                                        // Task.Delay(1000).Wait() blocks this thread for one
                                        // second while the lock is held, so the tone lasts about a
                                        // second before it is stopped and disposed.
                                        Task.Delay(1000).Wait();
                                        StopHangupTone();
                                        DisposeHangupTone();
                                        Application.Current.Properties["Line4CallStatus"] = "Line4CallEnded";
                                    }

                                }
                                else
                                {
                                    if (call4.CallState == Ozeki.VoIP.CallState.Cancelled)
                                    {
                                        hertarafteydiler4 = true;
                                        InitHangupTone();
                                        StartHangupTone();
                                        Task.Delay(1000).Wait();
                                        StopHangupTone();
                                        DisposeHangupTone();
                                        Application.Current.Properties["Line4CallStatus"] = "Line4CallEnded";
                                    }

                                }
                            }
                        }

                        // For an outgoing Busy call, the busy text and dialed number stay on
                        // screen for two seconds, with the thread and lock held, before the line
                        // display is reset.
                        if (call4 != null && call4.IsIncoming == false && call4.CallState == Ozeki.VoIP.CallState.Busy)
                        {
                            UpdateCallInfo(Lang.Linebusy, call4.DialInfo.DialedString, "Hat-4", "", null, string.Empty, "", "", "", null);
                            System.Threading.Thread.Sleep(2000);
                            
                            TriggerExecuteMethod("closemicrophoneicons"); //hangubtonundan sonra bir çağrı olmadığı için mikrofon simgeler kapatılır
                            
                            UpdateCallInfo("empty", "empty", "Hat-4", "line4", null, "empty", "", "", "", null);
                            TriggerExecuteMethod("showcallbutton");

                        }

                        // This test checks null references only, not call states, so a finished
                        // but non-null call object on another line also skips the media teardown.
                        if (call != null || call2 != null || call3 != null)
                        {
                            if (log4galtezo.IsDebugEnabled)
                            {
                                log4galtezo.Debug("Hat-4 tamamlanma durumuna girerken diğer hatlarda çağrı aktif,Bu yüzden medya durdurma işlemi yapmayacağız");
                            }
                        }
                        else
                        {
                            // Media is torn down only when the hangup tone played above, going in
                            // order from stopping the ring device to disposing audio.
                            if(hertarafteydiler4)
                            {
                                StopRingDevice("Hat-4"); //cihaz çalınmayı durdurdu
                                DetachMediaToCall("Hat-4"); //cihaz eşleşmesi kaldırıldı
                                StopMediaDevices("Hat-4");
                                ConnectorDestroyer("Hat-4"); // yeni eklendi midvoip exception
                                DisposeAudio();//200 exception

                                Application.Current.Properties["Line4CallStatus"] = "Line4CallEnded";
                            }
                       
                        }

                        hertarafteydiler4 = false;

                        // Cleared together with the disposed line-four timer.
                        fourthtimercallback = null;

                        UpdateCallInfo("empty", "empty", "Hat-4", "line4", null, "empty", "", "", "", null);
                        string state = "";
                        // With auto-record on and a Uniqueid4 present, recordFixer.ReadFiles runs
                        // on a continuation three seconds later, without blocking this method.
                        if (Settings.Default.IsAutoRecordOn && Uniqueid4 != null)
                        {
                            Task.Delay(3000).ContinueWith(t =>
                            {
                                recordFixer.ReadFiles("line4", Uniqueid4);
                            });
                        }

                        // Copied before CallHour4 is cleared below; an empty value skips the
                        // duration step and leaves duration4 as it was.
                        string callHour = CallHour4;

                        // Call hour string'ini parse et
                        if (callHour != "")
                        {
                            // ParseExact places the HH:mm:ss start time on today's date, the
                            // difference is cut to whole seconds, and minutes are not capped at
                            // 60. For example, a start of 14:05:10 that ends at 14:07:45 gives
                            // 2:35, and 3725 seconds gives 62:05.
                            DateTime callStartTime = DateTime.ParseExact(callHour, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

                            // Şu anki saat ile call hour arasındaki farkı hesapla
                            TimeSpan duration4timespan = DateTime.Now - callStartTime;

                            // Farkı dakika ve saniyelere dönüştür
                            TimeSpan durationTimeSpan = TimeSpan.FromSeconds((int)duration4timespan.TotalSeconds);

                            // Dakika ve saniye olarak formatlayın ve değişkene ata
                            duration4 = $"{(int)durationTimeSpan.TotalMinutes}:{durationTimeSpan.Seconds:D2}";
                        }

                        //call nesnesi null değilse
                        if (call4 != null)
                        {
                            //gelen ise çağrı bilgilerini tablo için hazırlar
                            if (call4.IsIncoming)
                            {
                                // The first matching substring of Callstate4 decides the localized
                                // history state; if none matches, state stays empty.
                                if (Callstate4.Contains("Completed"))
                                {
                                    state = Lang.IncomingSuccessful;
                                }
                                else if (Callstate4.Contains("Busy"))
                                {
                                    state = Lang.IncomingBusy;
                                }
                                else if (Callstate4.Contains("Cancelled") || Callstate4.Contains("Error"))
                                {
                                    state = Lang.IncomingUnanswered;
                                }
                                else if (Callstate4.Contains("Transferring"))
                                {
                                    state = Lang.IncomingTransfered;
                                }
                                // IsRecordExist runs synchronously here; the update or insert runs
                                // in a background task, and UpdateHistory(true) is called only
                                // after that write finishes.
                                if (historyToDatabase.IsRecordExist(CallID4))
                                {
                                    // sessionid ile verinin varlığına bakılır
                                    Task.Run(async () =>
                                    {
                                        // eğer varsa verinin güncellenmesi yapılır
                                        await historyToDatabase.UpdateHistoryAsync(Callerid4 + "-" + CallerDisplay4, Settings.Default.DisplayName, Lang.Incoming, Callstate4,
                                                                                    Reasonofstate4, duration4, false, "",
                                                                                    Lang.Line4Incoming, true, CallID4, DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("HH:mm:ss"), state);
                                        UpdateHistory(true);
                                    });
                                }
                                else
                                {
                                    // The insert stores callHour as the start time, while the
                                    // update path passes the current date and time instead.
                                    Task.Run(async () =>
                                    {
                                        await historyToDatabase.InsertHistoryAsync(Callerid4 + "-" + CallerDisplay4, Settings.Default.DisplayName, Lang.Incoming, DateTime.Now.ToString("yyyy-MM-dd"), callHour, Callstate4,
                                                                                    Reasonofstate4, duration4, false, "",
                                                                                    Lang.Line4Incoming, true, CallID4, "", "", state);
                                        UpdateHistory(true);
                                    }); // verinin bulunmaması durumunda veri ekleme yapıyoruz

                                }
                            }

                            // Outgoing records swap the parties: the display name comes first and
                            // DialedNumber4 second, whereas incoming records put the caller id and
                            // display before the display name.
                            if (call4.IsIncoming == false) //giden ise çağrı bilgilerini tablo için hazırlar
                            {
                                if (Callstate4.Contains("Completed"))
                                {
                                    state = Lang.OutgoingSuccessful;
                                }
                                else if (Callstate4.Contains("Busy"))
                                {
                                    state = Lang.OutgoingBusy;
                                }
                                else if (Callstate4.Contains("Cancelled") || Callstate4.Contains("Error"))
                                {
                                    state = Lang.OutgoingUnanswered;
                                }
                                else if (Callstate4.Contains("Transferring"))
                                {
                                    state = Lang.OutgoingTransfered;
                                }

                                // Same check-then-update-or-insert flow as the incoming branch,
                                // keyed by CallID4.
                                if (historyToDatabase.IsRecordExist(CallID4))
                                {
                                    // sessionid ile verinin varlığına bakılır
                                    Task.Run(async () =>
                                    {
                                        // eğer varsa verinin güncellenmesi yapılır
                                        await historyToDatabase.UpdateHistoryAsync(Settings.Default.DisplayName, DialedNumber4, Lang.Outgoing, Callstate4,
                                                                                    Reasonofstate4, duration4, false, "",
                                                                                    Lang.Line4Outgoing, true, CallID4, DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("HH:mm:ss"), state);
                                        UpdateHistory(true);
                                    });
                                }
                                else
                                {
                                    Task.Run(async () =>
                                    {
                                        await historyToDatabase.InsertHistoryAsync(Settings.Default.DisplayName, DialedNumber4, Lang.Outgoing, DateTime.Now.ToString("yyyy-MM-dd"), callHour, Callstate4,
                                                                                    Reasonofstate4, duration4, false, "",
                                                                                    Lang.Line4Outgoing, true, CallID4, "", "", state);
                                        UpdateHistory(true);
                                    }); // verinin bulunmaması durumunda veri ekleme yapıyoruz
                                }

                            }

                        }
                        // An empty value also makes the duration step skip when no new start time
                        // has been set.
                        CallHour4 = ""; // hat 4 call history saat verisi temizleme işlemi yapılır.

                        // hat-4 4 lu konferanstan sonra konferans sonlanma ekranı için RemoveFromConference aktif edilir.
                        if (conferenceRoom != null)
                        {
                            conferenceRoom.RemoveFromConference(call4);
                            // call4 is removed first and the participant count checked afterwards;
                            // with fewer than two left, the conference is disposed, the other
                            // calls are held, and the conference timer and display are reset.
                            if (conferenceRoom.ParticipantCount < 2)
                            {
                                DisposeConferencing();
                                // telefon durduruluyor
                                HoldCalls();
                                // Same stop, dispose and null pattern as the line-four timer, so
                                // later checks see no conference timer.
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
                                UpdateCallInfo("", "", "Hat-4", "line4", null, "empty", "", "", "", null);
                                TriggerExecuteMethod("showcallbutton");
                            }
                            else
                            {
                                //Konferansta Ekranı Güncellenir
                                CallParty4Screen = Lang.Conference;
                                // With two or more participants left, the conference label is
                                // pushed after 250 ms on a continuation, all lines stay selected,
                                // and the conference timer stays visible.
                                Task.Delay(250).ContinueWith(t =>
                                {
                                    UpdateCallInfo("", CallParty4Screen, null, null, null, "", "", "", "", "");
                                });
                                IsAllLinesSelected = true;
                                UpdateConfInfo("DarkBlueBrush", TimerTextConf, true);
                            }
                        }
                    }

                    // Konferans çağrı işlemleri devam ederken arama sonlandırılırsa Hold call çalışmaması için true ayarlanır.(MidVoip exception)
                    Application.Current.Properties["Line4CallStatus"] = "Line4CallEnded";
                }

                catch (Exception ex)
                {
                    // Only the exception message is logged, not the stack trace; the finally block
                    // still runs afterwards.
                    log4galtezo.Error("Line4Completed esnasında hata ile karşılaşıldı " + ex.Message);
                }
                finally
                {
                    // The finally block always unsubscribes and releases the semaphore4calls slot
                    // it took, even on error, so the line can take another call.
                    UnsubscribeFromCallEvents("line4");

                    // These finally steps run on success and failure alike and reset the line-four
                    // display once more.
                    log4galtezo.Info("Hat4 deki çağrı tamamlandı.");
                    UpdateCallInfo("empty", "empty", "Hat-4", "line4", null, "empty", "", "", "", null);
                    // midvoip access violation
                    semaphore4calls.Release();

                    // Konferans çağrı işlemleri devam ederken arama sonlandırılırsa Hold call çalışmaması için true ayarlanır.(MidVoip exception)
                    Application.Current.Properties["Line4CallStatus"] = "Line4CallEnded";

                }


            }
        }
    }

}
