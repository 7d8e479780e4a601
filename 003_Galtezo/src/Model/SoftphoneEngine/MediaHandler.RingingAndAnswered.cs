using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Windows; 
using Ozeki.Media;
using System.Net.Http;
using GalaSoft.MvvmLight.Messaging;
using Ozeki.VoIP;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Threading;
using System.Net.NetworkInformation;
using System.Windows.Controls.Primitives;
using Galtezo.ViewModel;
using Galtezo.Model.CallEventBrowserOpen;
using Galtezo.Properties.Languages;
using Galtezo.Logger;
using static Galtezo.Logger.Log4Net;
using Galtezo.Model.CallEventPoster;
using System.Security.Permissions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Galtezo.Model.SoftphoneEngine
{
    public partial class MediaHandler
    {

        #region CommonMethods
        private void Line3Ringing()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    call3.CustomProperties.AddOrUpdate("iscalltransferred3", "no");
                    log4galtezo.Debug("Çağrı Ringing durumunda.");
                    // The status is a plain string stored per line in the WPF application-wide
                    // property bag. Anything reading it must compare against these exact strings.
                    System.Windows.Application.Current.Properties["Line3CallStatus"] = "Line3InRinging";
                    // IsIncoming is tested in two separate ifs, one for == false and one for ==
                    // true, so at most one branch runs for a given call.
                    if (call3.IsIncoming == false)
                    {
                        // Outgoing: audio is initialised, connected and started for Hat-3, then
                        // the outgoing tone is prepared, the ring device started and the tone
                        // played. The media is not attached to call3 in this branch.
                        InitAudio("Hat-3");
                        ConnectorSetup("Hat-3");
                        StartMediaDevices("Hat-3");
                        InitOutgoingRinging();
                        StartRingDevice("Hat-3");
                        StartOutgoingRinging();
                    }
                    if (call3.IsIncoming == true)
                    {
                        
                        // This first update clears the party text before the caller is known. The
                        // "false" goes in the ninth argument, which is the slot every Hat-3 call
                        // in this file uses.
                        UpdateCallInfo(Lang.Calling, "", "Hat-3", "", 2, "", "", "", "false", "");

                        // String concatenation turns a null CallerDisplay into empty text, so this
                        // log line does not throw when the display name is missing.
                        log4galtezo.Warn("Ringing Gelen numara:" + call3.DialInfo.CallerDisplay + " - " + call3.DialInfo.CallerID);

                        // A display name is used only when it is longer than one character.
                        // Example: display "Ali" with caller ID "1001" gives "Ali - 1001", while a
                        // display of "A" or null falls back to "1001" alone.
                        if (call3.DialInfo.CallerDisplay != null && call3.DialInfo.CallerDisplay.Length > 1)
                        {
                            CallParty4Screen = call3.DialInfo.CallerDisplay + " - " + call3.DialInfo.CallerID;
                            UpdateCallInfo(Lang.Calling, CallParty4Screen, "Hat-3", "", 2, "", "", "", "false", "");
                        }
                        else
                        {
                            CallParty4Screen = call3.DialInfo.CallerID;
                            UpdateCallInfo(Lang.Calling, CallParty4Screen, "Hat-3", "", 2, "", "", "", "false", "");
                        }
                        
                        // The popup is requested through the MVVM Light default messenger. Every
                        // recipient registered for NotificationMessage receives the "OpenPopup"
                        // text.
                        TriggerExecuteMethod("showmultiplebutton");
                        var mesenger = new NotificationMessage("OpenPopup");
                        Messenger.Default.Send(mesenger);


                        
                        // Unlike the outgoing branch, the incoming branch attaches the line's
                        // media to call3 right away, before the incoming ring tone starts.
                        InitAudio("Hat-3");
                        ConnectorSetup("Hat-3");
                        StartMediaDevices("Hat-3");
                        AttachMediaToCall(call3, "Hat-3");
                        InitIncomingRinging();
                        StartRingDevice("Hat-3");
                        StartIncomingRinging();
                        
                    }
                }
                catch (Exception ex)
                {
                    // Only ex.Message is logged, so the stack trace is lost. Steps that finished
                    // before the failure, such as the status string, stay in place.
                    log4galtezo.Error("Hat-3'deki çalma durumu esnasında hata ile karşılaştı " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Same flow as Line3Ringing, using call4 and Hat-4, with the "false" flag in the tenth
        /// UpdateCallInfo argument. For outgoing calls only audio set-up and the device start run
        /// here; no outgoing ring tone is prepared or played.
        /// </summary>
        private void Line4Ringing()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    call4.CustomProperties.AddOrUpdate("iscalltransferred4", "no");
                    log4galtezo.Debug("Çağrı Ringing durumunda.");
                    System.Windows.Application.Current.Properties["Line4CallStatus"] = "Line4InRinging";
                    if (call4.IsIncoming == false)
                    {
                        InitAudio("Hat-4");
                        ConnectorSetup("Hat-4");
                        StartMediaDevices("Hat-4");
                    }
                    if (call4.IsIncoming == true)
                    {
                        
                        UpdateCallInfo(Lang.Calling, "", "Hat-4", "", 2, "", "", "", "", "false");

                        log4galtezo.Warn("Ringing Gelen numara:" + call4.DialInfo.CallerDisplay + " - " + call4.DialInfo.CallerID);

                        if (call4.DialInfo.CallerDisplay != null && call4.DialInfo.CallerDisplay.Length > 1)
                        {
                            CallParty4Screen = call4.DialInfo.CallerDisplay + " - " + call4.DialInfo.CallerID;
                            UpdateCallInfo(Lang.Calling, CallParty4Screen, "Hat-4", "", 2, "", "", "", "", "false");
                        }
                        else
                        {
                            CallParty4Screen = call4.DialInfo.CallerID;
                            UpdateCallInfo(Lang.Calling, CallParty4Screen, "Hat-4", "", 2, "", "", "", "", "false");
                        }
                        
                        TriggerExecuteMethod("showmultiplebutton");
                        var mesenger = new NotificationMessage("OpenPopup");
                        Messenger.Default.Send(mesenger);

                        
                        // Incoming media is attached to call4 before the incoming ring tone
                        // starts.
                        InitAudio("Hat-4");
                        ConnectorSetup("Hat-4");
                        StartMediaDevices("Hat-4");
                        AttachMediaToCall(call4, "Hat-4");
                        InitIncomingRinging();
                        StartRingDevice("Hat-4");
                        StartIncomingRinging();
                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Hat-4'deki çalma durumu esnasında hata ile karşılaştı " + ex.Message);
                }
            }
        }
        private void Line1RingingWithEarlyMedia()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    // This Wait is paired with the Release in the finally block below.
                    semaphore4calls.Wait();
                    log4galtezo.Debug("Çağrı RingingWithEarlyMedia durumunda.");
                    System.Windows.Application.Current.Properties["Line1CallStatus"] = "Line1InRingingWithEarlyMedia";


                    // Only outgoing calls are handled. For an incoming call or a null call, only
                    // the status string and the log entry are written.
                    if (call != null && call.IsIncoming == false)
                    {
                        // CallHour holds the clock time in HH:mm:ss form, for example 14:05:09,
                        // taken when early media begins.
                        CallHour = DateTime.Now.ToString("HH:mm:ss");

                        EventController.PhonebookSendEvent("Hat-1",false);


                        // mediachannelconfig is a shared field, so turning the jitter buffer on
                        // here changes the object every line applies. It is then set as this
                        // call's audio channel config.
                        mediachannelconfig.UseJitterBuffer = true;

                        Ozeki.Media.ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);

                        call.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);

                        // The stop calls and DestroyEverything run before audio is rebuilt for
                        // Hat-1. Here the devices are started before ConnectorSetup, which is the
                        // reverse of the order in the ringing handlers.
                        StopIncomingRinging();
                        StopOutgoingRinging();
                        StopRingDevice("Hat-1");
                        DestroyEverything();

                        InitAudio("Hat-1");
                        StartMediaDevices("Hat-1");
                        ConnectorSetup("Hat-1");
                        AttachMediaToCall(call, "Hat-1");


                        // A phonebook name stored on the call under phonebooknameandsurname
                        // replaces the shown party. If the name is absent or empty, the screen
                        // keeps its earlier text.
                        if(call.CustomProperties.Get("phonebooknameandsurname") != null && !string.IsNullOrEmpty(call.CustomProperties.Get("phonebooknameandsurname").ToString()))
                        {
                            CallParty4Screen = call.CustomProperties.Get("phonebooknameandsurname").ToString();
                            UpdateCallInfo(Lang.Calling, CallParty4Screen, "Hat-1", "", 2, "", "false", "", "", "");
                        }

                      


                        // The POST is queued only if the user selected the ring event and PostURL
                        // is set. The task is never awaited, so the lock and semaphore are
                        // released without waiting for it. Exceptions inside it never reach the
                        // catch below. It reads CallID, Callerid and DialedNumber when it runs,
                        // not when it is queued, and this method does not assign them.
                        if (integrationvmd.Selectedeventsforsend.Count > 0 && integrationvmd.Selectedeventsforsend.Contains(Lang.Eventforsendring) && !string.IsNullOrEmpty(Properties.Settings.Default.PostURL))
                        {
                            Task.Run(async () =>
                            {
                                await calleventsposter.SendcalleventaspostAsync(Properties.Settings.Default.PostURL, CallID, Callerid, DialedNumber, "gidencagri", "ringingwithearlymedia",  null, "first", null);

                            });
                        }

                        // Opening the browser follows the same fire-and-forget pattern. It is
                        // gated on the outgoing-ring browser event being selected and on
                        // OpenBrowserURL being non-empty.
                        if (integrationvmd.Selectedeventforopenbrowser.Count > 0 && integrationvmd.Selectedeventforopenbrowser.Contains(Lang.Eventforbrowseroutring) && !string.IsNullOrEmpty(Properties.Settings.Default.OpenBrowserURL))
                        {
                            Task.Run(async () =>
                            {
                                await calleventsbrowseropener.OpenCallEventsInBrowser(Properties.Settings.Default.OpenBrowserURL, CallID, Callerid,CallerDisplay, DialedNumber, "gidencagri", "ringingoutgoing");

                            });
                        }

                    }
                }
                catch (Exception ex)
                {
                    // The (earlymedia) suffix tells this failure apart from the ringing and
                    // answered failures logged for the same line.
                    log4galtezo.Error("Hat-1'deki çalma durumu esnasında hata ile karşılaştı(earlymedia) " + ex.Message);
                }
                finally
                {
                    semaphore4calls.Release();
                    log4galtezo.Warn("Line1RingingWithEarlyMedia semaphore tamamlandı");
                }
            }
        }
        private void Line2RingingWithEarlyMedia()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    log4galtezo.Debug("Çağrı RingingWithEarlyMedia durumunda.");
                    System.Windows.Application.Current.Properties["Line2CallStatus"] = "Line2InRingingWithEarlyMedia";

                  
                    // Incoming calls and a null call2 fall through after only the status update.
                    if (call2 != null && call2.IsIncoming == false)
                    {

                        mediachannelconfig.UseJitterBuffer = true;

                        Ozeki.Media.ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);

                        call2.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);

                        StopOutgoingRinging();
                        StopIncomingRinging();
                        StopHangupTone();
                        StopRingDevice("Hat-2");
                        StopMediaDevices("Hat-2");

                        InitAudio("Hat-2");
                        StartMediaDevices("Hat-2");
                        ConnectorSetup("Hat-2");
                        AttachMediaToCall(call2, "Hat-2");

                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Hat-2'deki çalma durumu esnasında hata ile karşılaştı(earlymedia) " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Same steps as Line2RingingWithEarlyMedia, using call3 and Hat-3.
        /// </summary>
        private void Line3RingingWithEarlyMedia()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    log4galtezo.Debug("Çağrı RingingWithEarlyMedia durumunda.");
                    System.Windows.Application.Current.Properties["Line3CallStatus"] = "Line3InRingingWithEarlyMedia";

                    if (call3 != null && call3.IsIncoming == false)
                    {
                        mediachannelconfig.UseJitterBuffer = true;

                        Ozeki.Media.ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);

                        call3.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);

                        StopOutgoingRinging();
                        StopIncomingRinging();
                        StopHangupTone();
                        StopRingDevice("Hat-3");
                        StopMediaDevices("Hat-3");

                        InitAudio("Hat-3");
                        StartMediaDevices("Hat-3");
                        ConnectorSetup("Hat-3");
                        AttachMediaToCall(call3, "Hat-3");


                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Hat-3'deki çalma durumu esnasında hata ile karşılaştı(earlymedia) " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Same steps as Line2RingingWithEarlyMedia, using call4 and Hat-4.
        /// </summary>
        private void Line4RingingWithEarlyMedia()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    log4galtezo.Debug("Çağrı RingingWithEarlyMedia durumunda.");
                    System.Windows.Application.Current.Properties["Line4CallStatus"] = "Line4InRingingWithEarlyMedia";

                    if (call4 != null && call4.IsIncoming == false)
                    {
                        mediachannelconfig.UseJitterBuffer = true;

                        Ozeki.Media.ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);

                        call4.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);

                        StopOutgoingRinging();
                        StopIncomingRinging();
                        StopHangupTone();
                        StopRingDevice("Hat-4");
                        StopMediaDevices("Hat-4");

                        InitAudio("Hat-4");
                        StartMediaDevices("Hat-4");
                        ConnectorSetup("Hat-4");
                        AttachMediaToCall(call4, "Hat-4");




                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Hat-4'deki çalma durumu esnasında hata ile karşılaştı(earlymedia) " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Handles an answered call on line 1. It waits on semaphore4calls and the finally block
        /// releases it, so every exit path returns the one count it took.
        /// </summary>
        private void Line1Answered()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    semaphore4calls.Wait();
                    // An answered call is no longer forwarded when nobody answers.
                    dt.Stop();
                    // Jitter buffering is switched on in the shared config and applied to the call
                    // before its media is rebuilt.
                    mediachannelconfig.UseJitterBuffer = true;

                    Ozeki.Media.ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);

                    call.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);


                    System.Windows.Application.Current.Properties["Line1CallStatus"] = "Line1Answer";


                    // CallHour is overwritten with the answer time, replacing any value set during
                    // early media.
                    CallHour = DateTime.Now.ToString("HH:mm:ss");
                    
                    // Tones, the ring device and the existing media are cleared first, then audio
                    // for Hat-1 is initialised, started, connected and attached to call.
                    StopIncomingRinging();
                    StopOutgoingRinging();
                    StopRingDevice("Hat-1");
                    DestroyEverything();


                    InitAudio("Hat-1");
                    StartMediaDevices("Hat-1");
                    ConnectorSetup("Hat-1");
                    AttachMediaToCall(call, "Hat-1");


                    if (firsttimercallback == null)
                    {
                        firsttimercallback = new System.Threading.TimerCallback(this.FirstTimerCallBack);
                        dispatcherTimerFirstWithoutFreeze = new System.Threading.Timer(firsttimercallback, null, 1000, 1000);
                    }


                    UpdateShowCallTimer(true,null,null,null);
                    

                    UpdateCallInfo("", "", "Hat-1", "", null, string.Empty, "false", "", "", "");


                    // The remote id prefers line1remoteid, then line1remoteidgroup, then empty.
                    // Example: with line1remoteid empty and the group set to "300", the result is
                    // "300". With both missing, RemoteIdOfCall becomes string.Empty rather than
                    // keeping the value from the previous call.
                    if(call.CustomProperties.Get("line1remoteid") != null && !string.IsNullOrEmpty(call.CustomProperties.Get("line1remoteid").ToString()))
                    {
                        RemoteIdOfCall = call.CustomProperties.Get("line1remoteid").ToString();
                    }
                    else if(call.CustomProperties.Get("line1remoteidgroup") != null && !string.IsNullOrEmpty(call.CustomProperties.Get("line1remoteidgroup").ToString()))
                    {
                        RemoteIdOfCall = call.CustomProperties.Get("line1remoteidgroup").ToString();
                    }
                    else
                    {
                        RemoteIdOfCall = string.Empty;
                    }


                    if (call != null)
                    {
                        // For incoming calls, the dial details are copied into shared fields here,
                        // before the integration tasks are queued. Outgoing calls use whatever
                        // those fields already hold.
                        if (call.IsIncoming == true)
                        {
                            DialedNumber = call.DialInfo.DialedString;
                            Reasonofstate = call.ReasonOfState;
                            Callerid = call.DialInfo.CallerID;
                            CallerDisplay = call.DialInfo.CallerDisplay;

                            CallID = call.CallID;

                            // The popup opened while an incoming call rings is closed once that
                            // call is answered.
                            var mesenger11 = new NotificationMessage("ClosePopup");
                            Messenger.Default.Send(mesenger11);

                            // Uses the same fire-and-forget POST as the ring event, gated on the
                            // answer event and PostURL, with the direction tag gelencagri.
                            if (integrationvmd.Selectedeventsforsend.Count > 0 && integrationvmd.Selectedeventsforsend.Contains(Lang.Eventforsendanswer) && !string.IsNullOrEmpty(Properties.Settings.Default.PostURL))
                            {
                                Task.Run(async () =>
                                {
                                    await calleventsposter.SendcalleventaspostAsync(Properties.Settings.Default.PostURL, CallID, Callerid, DialedNumber, "gelencagri", "answered", null, "first", null);

                                });
                            }

                            // The browser opens only if the incoming-start event is selected and
                            // OpenBrowserURL is configured.
                            if (integrationvmd.Selectedeventforopenbrowser.Count > 0 && integrationvmd.Selectedeventforopenbrowser.Contains(Lang.Eventforbrowserincstart) && !string.IsNullOrEmpty(Properties.Settings.Default.OpenBrowserURL))
                            {
                                Task.Run(async () =>
                                {
                                    await calleventsbrowseropener.OpenCallEventsInBrowser(Properties.Settings.Default.OpenBrowserURL, CallID, Callerid,CallerDisplay, DialedNumber, "gelencagri", "answeredincoming");

                                });
                            }
                        }
                        // Outgoing answers send the same answer event tagged gidencagri, and open
                        // the browser when the outgoing-start event is selected.
                        if (call.IsIncoming == false)
                        {
                            if (integrationvmd.Selectedeventsforsend.Count > 0 && integrationvmd.Selectedeventsforsend.Contains(Lang.Eventforsendanswer) && !string.IsNullOrEmpty(Properties.Settings.Default.PostURL))
                            {
                                Task.Run(async () =>
                                {
                                    await calleventsposter.SendcalleventaspostAsync(Properties.Settings.Default.PostURL, CallID, Callerid, DialedNumber, "gidencagri", "answered", null,"first",null);

                                });
                            }

                            if (integrationvmd.Selectedeventforopenbrowser.Count > 0 && integrationvmd.Selectedeventforopenbrowser.Contains(Lang.Eventforbrowseroutstart) && !string.IsNullOrEmpty(Properties.Settings.Default.OpenBrowserURL))
                            {
                                Task.Run(async () =>
                                {
                                    await calleventsbrowseropener.OpenCallEventsInBrowser(Properties.Settings.Default.OpenBrowserURL, CallID, Callerid, CallerDisplay, DialedNumber, "gidencagri", "answeredoutgoing");

                                });
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Hat-1'deki açılma durumu esnasında hata ile karşılaştı " + ex.Message);
                }
                finally
                {
                    semaphore4calls.Release();
                    log4galtezo.Warn("Line1Answered semaphore tamamlandı");
                }
            }
        }
        private void Line2Answered()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    mediachannelconfig.UseJitterBuffer = true;

                    Ozeki.Media.ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);

                    call2.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                    System.Windows.Application.Current.Properties["Line2CallStatus"] = "Line2Answer";


                    CallHour2 = DateTime.Now.ToString("HH:mm:ss");
                    StopIncomingRinging();
                    StopOutgoingRinging();
                    StopRingDevice("Hat-2");
                    DestroyEverything();

                    InitAudio("Hat-2");
                    StartMediaDevices("Hat-2");
                    ConnectorSetup("Hat-2");
                    AttachMediaToCall(call2, "Hat-2");
                   
                    if (secondtimercallback == null)
                    {
                        secondtimercallback = new System.Threading.TimerCallback(this.SecondTimerCallBack);
                        dispatcherTimerSecondWithoutFreeze = new System.Threading.Timer(secondtimercallback, null, 1000, 1000);
                    }

                    UpdateShowCallTimer(null, true, null, null);


                    UpdateCallInfo("", "", "Hat-2", "", null, string.Empty, "", "false", "", "");
                    if (call2 != null && call2.IsIncoming == true)
                    {
                        var mesenger11 = new NotificationMessage("ClosePopup");
                        Messenger.Default.Send(mesenger11);
                    }
 
                }

                catch (Exception ex)
                {
                    log4galtezo.Error("Hat-2'deki açılma durumu esnasında hata ile karşılaştı " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Same steps as Line2Answered, using call3, Hat-3, CallHour3 and ThirdTimerCallBack, with
        /// "false" in the ninth UpdateCallInfo argument.
        /// </summary>
        private void Line3Answered()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    mediachannelconfig.UseJitterBuffer = true;

                    Ozeki.Media.ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);

                    call3.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                    System.Windows.Application.Current.Properties["Line3CallStatus"] = "Line3Answer";


                    CallHour3 = DateTime.Now.ToString("HH:mm:ss");


                    StopIncomingRinging();
                    StopOutgoingRinging();
                    StopRingDevice("Hat-3");
                    DestroyEverything();


                    InitAudio("Hat-3");
                    StartMediaDevices("Hat-3");
                    ConnectorSetup("Hat-3");
                    AttachMediaToCall(call3, "Hat-3");

                    if (thirdtimercallback == null)
                    {
                        thirdtimercallback = new System.Threading.TimerCallback(this.ThirdTimerCallBack);
                        dispatcherTimerThirdWithoutFreeze = new System.Threading.Timer(thirdtimercallback, null, 1000, 1000);
                    }

                    UpdateShowCallTimer(null, null, true, null);


                    UpdateCallInfo("", "", "Hat-3", "", null, string.Empty, "", "", "false", "");
                    if (call3 != null)
                    {
                        if (call3.IsIncoming == true)
                        {
                            var mesenger11 = new NotificationMessage("ClosePopup");
                            Messenger.Default.Send(mesenger11);
                        }

                    }

                }

                catch (Exception ex)
                {
                    log4galtezo.Error("Hat-3'deki açılma durumu esnasında hata ile karşılaştı " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Same steps as Line2Answered, using call4, Hat-4, CallHour4 and FourthTimerCallBack, with
        /// "false" in the tenth UpdateCallInfo argument.
        /// </summary>
        private void Line4Answered()
        {
            lock (lockOfInternalLine)
            {
                try
                {

                    mediachannelconfig.UseJitterBuffer = true;

                    Ozeki.Media.ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);

                    call4.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                    System.Windows.Application.Current.Properties["Line4CallStatus"] = "Line4Answer";


                    CallHour4 = DateTime.Now.ToString("HH:mm:ss");
                    StopIncomingRinging();
                    StopOutgoingRinging();
                    StopRingDevice("Hat-4");
                    DestroyEverything();

                    InitAudio("Hat-4");
                    StartMediaDevices("Hat-4");
                    ConnectorSetup("Hat-4");
                    AttachMediaToCall(call4, "Hat-4");

                    if (fourthtimercallback == null)
                    {
                        fourthtimercallback = new System.Threading.TimerCallback(this.FourthTimerCallBack);
                        dispatcherTimerFourthWithoutFreeze = new System.Threading.Timer(fourthtimercallback, null, 1000, 1000);
                    }

                    UpdateShowCallTimer(null,null,null,true);


                    UpdateCallInfo("", "", "Hat-4", "", null, string.Empty, "", "", "", "false");
                    if (call4 != null)
                    {
                        if (call4.IsIncoming == true)
                        {
                            var mesenger11 = new NotificationMessage("ClosePopup");
                            Messenger.Default.Send(mesenger11);
                        }
                    }
                }

                catch (Exception ex)
                {
                    log4galtezo.Error("Hat-4'deki açılma durumu esnasında hata ile karşılaştı " + ex.Message);
                }
            }
        }
        #endregion
    }
}
