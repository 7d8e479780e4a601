using GalaSoft.MvvmLight.Messaging;
using log4net;
using Galtezo.Properties;
using Galtezo.View;
using Ozeki.Common;
using Ozeki.Media;
using Ozeki.VoIP;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using static Galtezo.Logger.Log4Net;
using Application = System.Windows.Application;
using Message = GalaSoft.MvvmLight.Messaging.Messenger;
using NotificationMessage = GalaSoft.MvvmLight.Messaging.NotificationMessage;
using System.Threading;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Data.OleDb;
using static Galtezo.Model.SoftphoneEngine.EventController;
using System.Data.SqlClient;
using System.Net.Http;
using System.Net.Http.Headers;

using System.Windows.Ink;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Windows.Media.Media3D;
using Galtezo.ViewModel;
using Newtonsoft.Json;
using Galtezo.Model.CallEventBrowserOpen;
using System.Windows.Media.Effects;
using System.Xml.Serialization;

using System.Collections.Concurrent;
using Galtezo.Model.CallEventPoster;

namespace Galtezo.Model.SoftphoneEngine
{
    public partial class MediaHandler
    {
        #region Lıne4 Call Handling

        /// <summary>
        /// Handles the call state changes for line 4.
        /// </summary>
        /// <param name="e">Call State arguments</param>
        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        public void call4_callstatechanged(object sender, CallStateChangedArgs e)
        {
            // The outer catches receive exceptions thrown on this thread outside the per-case try
            // blocks, such as from the debug log call or from IsCallEnded. Each is logged by type
            // and none is rethrown to the SDK.
            try
            {

                // The IsDebugEnabled guard skips building the message string when debug logging is
                // off.
                if (log4galtezo.IsDebugEnabled) log4galtezo.Debug("Hat-4'deki çağrının durumu " + e.State.ToString());

                // Setup, both ringing states, Answered and InCall reset the transfer flag and then
                // run their handler. The three hold states run Line4Hold, and Transferring only
                // sets the flag. Any other state runs no case and goes straight to the ended-call
                // check below.
                switch (e.State)
                {
                    case CallState.Setup:
                        try
                        {
                            // Every state except Transferring and the hold states writes "no" here,
                            // so the "yes" written on transfer lasts only until the next such
                            // state arrives.
                            call4.CustomProperties.AddOrUpdate("iscalltransferred4", "no");
                            // Within this handler Callstate4 is refreshed only on Setup and when
                            // the call ends. It is read from call4 itself rather than from
                            // e.State.
                            Callstate4 = call4.CallState.ToString();


                            // Each state gets a fresh thread wrapped by GlobalHandler. Join makes
                            // the event-raising thread wait, so the next event raised on that same
                            // thread cannot start before this handler has finished.
                            Thread t = new Thread(new ThreadStart(() => GlobalHandler(new ThreadStart(Line4Setup))))
                            {
                                Priority = ThreadPriority.Highest
                            };
                            // SetApartmentState has to be called before Start; calling it on a
                            // thread that is already running throws.
                            t.SetApartmentState(ApartmentState.STA);
                            t.Name = "Line4SetupThread";
                            t.Start();
                            // Join does not rethrow exceptions raised inside the worker thread, so
                            // the catch below sees only failures in creating, configuring or
                            // starting the thread.
                            t.Join();

                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 4'deki çağrının kurulma durumu esnasında hata ile karşılaştı " + ex.Message);
                        }
                        break;
                    case CallState.RingingWithEarlyMedia:
                        try
                        {
                            call4.CustomProperties.AddOrUpdate("iscalltransferred4", "no");

                            // RingingWithEarlyMedia uses the early-media handler, while Ringing
                            // (below) uses the plain ringing handler.
                            Thread t = new Thread(new ThreadStart(() => GlobalHandler(new ThreadStart(Line4RingingWithEarlyMedia))))
                            {
                                Priority = ThreadPriority.Highest
                            };
                            t.SetApartmentState(ApartmentState.STA);
                            t.Name = "Line4RingingWithEarlyMediaThread";
                            t.Start();
                            t.Join();

                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 4'deki çağrının çalma durumu esnasında hata ile karşılaştı(early media) " + ex.Message);
                        }
                        break;
                    case CallState.Ringing:
                        try
                        {
                            call4.CustomProperties.AddOrUpdate("iscalltransferred4", "no");

                            // This follows the same thread-and-join pattern as Setup, but it does
                            // not refresh Callstate4.
                            Thread t = new Thread(new ThreadStart(() => GlobalHandler(new ThreadStart(Line4Ringing)))) { Priority = ThreadPriority.Highest };
                            t.SetApartmentState(ApartmentState.STA); t.Name = "Line4RingingThread";
                            t.Start();
                            t.Join();


                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 4'deki çağrının çalma durumu esnasında hata ile karşılaştı " + ex.Message);
                        }
                        break;
                    case CallState.Answered:
                        try
                        {
                            call4.CustomProperties.AddOrUpdate("iscalltransferred4", "no");

                            // Answered runs Line4Answered the same way, after resetting the
                            // transfer flag.
                            Thread t = new Thread(new ThreadStart(() => GlobalHandler(new ThreadStart(Line4Answered)))) { Priority = ThreadPriority.Highest };
                            t.SetApartmentState(ApartmentState.STA); t.Name = "Line4AnsweredThread";
                            t.Start();
                            t.Join();


                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 4'deki çağrının cevaplanma durumu esnasında hata ile karşılaştı " + ex.Message);
                        }
                        break;
                    case CallState.InCall:
                        try
                        {
                            call4.CustomProperties.AddOrUpdate("iscalltransferred4", "no");

                            // InCall runs Line4InCall the same way; the state text is not
                            // refreshed here.
                            Thread t = new Thread(new ThreadStart(() => GlobalHandler(new ThreadStart(Line4InCall)))) { Priority = ThreadPriority.Highest };
                            t.SetApartmentState(ApartmentState.STA); t.Name = "Line4InCallThread";
                            t.Start();
                            t.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 4'deki çağrının konuşma durumu esnasında hata ile karşılaştı " + ex.Message);
                        }
                        break;
                    // All three hold variants share one handler thread. The transfer flag is left
                    // untouched, so a "yes" written during Transferring survives a hold.
                    case CallState.LocalHeld:
                    case CallState.RemoteHeld:
                    case CallState.InactiveHeld:
                        try
                        {
                            Thread t = new Thread(new ThreadStart(() => GlobalHandler(new ThreadStart(Line4Hold)))) { Priority = ThreadPriority.Highest };
                            t.SetApartmentState(ApartmentState.STA); t.Name = "Line4HoldThread";
                            t.Start();
                            t.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 4'deki çağrının bekleme durumu esnasında hata ile karşılaştı " + ex.Message);
                        }
                        break;
                    // Transferring starts no handler thread. It only stores "yes" under
                    // iscalltransferred4 in the call's own custom properties.
                    case CallState.Transferring:
                        try
                        {
                            call4.CustomProperties.AddOrUpdate("iscalltransferred4", "yes");
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 4'deki çağrının bekleme durumu esnasında hata ile karşılaştı " + ex.Message);
                        }
                        break;
                }

                // This check runs after the switch for every event, whichever case ran. So any
                // state the SDK classifies as ended also triggers Line4Completed, including a
                // state that matched a case above.
                if (CallStateEx.IsCallEnded(e.State))
                {
                    try
                    {
                        // The final state text is captured before the completion handler thread
                        // starts.
                        Callstate4 = call4.CallState.ToString();

                        Thread t = new Thread(new ThreadStart(() => GlobalHandler(new ThreadStart(Line4Completed)))) { Priority = ThreadPriority.Highest };
                        t.SetApartmentState(ApartmentState.STA); t.Name = "Line4CompletedThread";
                        t.Start();
                        t.Join();

                    }
                    catch (Exception ex)
                    {
                        log4galtezo.Error("Hat 4'deki çağrının tamamlanma durumu esnasında hata ile karşılaştı" + ex.Message);
                    }
                }

            }
            catch (NullReferenceException err)
            {
                log4galtezo.Error("Hat 4'de çağrı durumundayken hata meydana geldi " + err.Message);
            }
            catch (Win32Exception w32Err)
            {
                log4galtezo.Error("Hat 4'de Win32 hatası meydana geldi " + w32Err.Message);
            }
            catch (MediaException mediaex)
            {
                log4galtezo.Error("Hat 4'de çağrı durumundayken medya elemanlarında hata meydana geldi " + mediaex.Message);
            }
            catch (SDKException sdkerr)
            {
                log4galtezo.Error("Hat 4'de çağrı durumundayken SDK kaynaklı bir hata meydana geldi" + sdkerr.Message);
            }
            catch (Exception ex)
            {
                // This last catch logs the full ToString, including the stack trace, while the
                // typed catches above log only the message.
                log4galtezo.Error("Hat 4'de çağrı durumundayken hata meydana geldi " + ex.ToString());
            }

        }


        private void Line1Setup()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    // The semaphore is always taken after the monitor lock; every handler here
                    // that uses both takes them in this order.
                    semaphore4calls.Wait();

                    log4galtezo.Debug("Çağrı Setup durumunda.");
                    //Ozeki clientı setup yakalanınca media manager kurulmalı bu sebepten  bu methodların sırası değişmemeli
                    call.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                    ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                    // Application.Current.Properties is the application-wide WPF dictionary. The
                    // line's status key is overwritten by each handler, for example with
                    // "Line1InRinging" once the call rings.
                    Application.Current.Properties["Line1CallStatus"] = "Line1InSetup";

                    InitAudio("HAT-1");
                    ConnectorSetup("Hat-1");
                    StartMediaDevices("Hat-1");
                    AttachMediaToCall(call, "Hat-1");

                    // Dial info is copied into the line-1 fields only after media is attached.
                    // CallHour is local wall-clock time with no date, for example 14:05:09.
                    DialedNumber = call.DialInfo.DialedString;
                    Reasonofstate = call.ReasonOfState;
                    Callerid = call.DialInfo.CallerID;
                    CallerDisplay = call.DialInfo.CallerDisplay;
                    CallID = call.CallID;
                    CallHour = DateTime.Now.ToString("HH:mm:ss");

                    UpdateCallInfo("empty", "empty", "Hat-1", "empty", 2, "empty", "false","","","");

                    // The per-call line1remoteid property wins when it is present and non-empty;
                    // otherwise line1remoteidgroup is used, and otherwise the string is empty.
                    // RemoteIdOfCall is therefore always reassigned, and no value from an earlier
                    // call is kept.
                    if (call.CustomProperties.Get("line1remoteid") != null && !string.IsNullOrEmpty(call.CustomProperties.Get("line1remoteid").ToString()))
                    {

                        RemoteIdOfCall = call.CustomProperties.Get("line1remoteid").ToString();

                    }

                    else if (call.CustomProperties.Get("line1remoteidgroup") != null && !string.IsNullOrEmpty(call.CustomProperties.Get("line1remoteidgroup").ToString()))
                    {

                        RemoteIdOfCall = call.CustomProperties.Get("line1remoteidgroup").ToString();
                    }
                    else
                    {
                        RemoteIdOfCall = string.Empty;
                    }
                    if (call != null)
                    {
                        // Only outgoing calls get the Calling label with the dialed number and the
                        // hang-up button at setup. Incoming calls are labelled by the ringing
                        // handler.
                        if (!call.IsIncoming)
                        {
                            
                                UpdateCallInfo(Properties.Languages.Lang.Calling, DialedNumber, "Hat-1", "line1", 2, "","false","","","");
                                TriggerExecuteMethod("showhangupbutton");
                            

                        }

                    }
                }
                catch (Exception e)
                {
                    log4galtezo.Error("Hat-1'deki çağrı kurulma durumu esnasında hata ile karşılaştı " + e.Message);
                }
                finally
                {
                    // When the task is ready, release the semaphore. It is vital to ALWAYS release the semaphore when we are ready, or else we will end up with a Semaphore that is forever locked.
                    // This is why it is important to do the Release within a try...finally clause; program execution may crash or take a different path, this way you are guaranteed execution
                    semaphore4calls.Release();
                    log4galtezo.Warn("Line1Setup semaphore tamamlandı");
                }
            }
        }

        private void Line2Setup()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    semaphore4calls.Wait();
                    log4galtezo.Debug("Çağrı Setup durumunda.");

                    //Ozeki clientı setup yakalanınca media manager kurulmalı bu sebepten  bu methodların sırası değişmemeli
                    call2.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                    ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                    Application.Current.Properties["Line2CallStatus"] = "Line2InSetup";

                    InitAudio("Hat-2");
                    StartMediaDevices("Hat-2");
                    AttachMediaToCall(call2, "Hat-2");
                    ConnectorSetup("Hat-2");

                    DialedNumber2 = call2.DialInfo.DialedString;
                    Reasonofstate2 = call2.ReasonOfState;
                    Callerid2 = call2.DialInfo.CallerID;
                    CallerDisplay2 = call2.DialInfo.CallerDisplay;
                    CallID2 = call2.CallID;
                    CallHour2 = DateTime.Now.ToString("HH:mm:ss");
                    UpdateCallInfo("empty", "empty", "Hat-2", "empty", 2, "empty", "", "false", "", "");
                    if (call2 != null)
                    {
                        if (!call2.IsIncoming)
                        {
                            
                                // The outgoing label reads DialedString straight from call2
                                // instead of the DialedNumber2 field set just above; both hold the
                                // same value at this point.
                                UpdateCallInfo(Properties.Languages.Lang.Calling, call2.DialInfo.DialedString, "Hat-2", "", 2, "","","false","","");
                                TriggerExecuteMethod("showhangupbutton");
                            
                        }
                    }
                }
                catch (Exception e)
                {
                    log4galtezo.Error("Hat-2'deki çağrı kurulma durumu esnasında hata ile karşılaştı " + e.Message);
                }
                finally
                {
                    // When the task is ready, release the semaphore. It is vital to ALWAYS release the semaphore when we are ready, or else we will end up with a Semaphore that is forever locked.
                    // This is why it is important to do the Release within a try...finally clause; program execution may crash or take a different path, this way you are guaranteed execution
                    semaphore4calls.Release();
                    log4galtezo.Warn("Line2Setup semaphore tamamlandı");
                }
            }
        }
        private void Line3Setup()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    semaphore4calls.Wait();
                    log4galtezo.Debug("Çağrı Setup durumunda.");

                    //Ozeki clientı setup yakalanınca media manager kurulmalı bu sebepten  bu methodların sırası değişmemeli
                    call3.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                    ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                    Application.Current.Properties["Line3CallStatus"] = "Line3InSetup";

                    InitAudio("Hat-3");
                    StartMediaDevices("Hat-3");
                    AttachMediaToCall(call3, "Hat-3");
                    ConnectorSetup("Hat-3");

                    DialedNumber3 = call3.DialInfo.DialedString;
                    Reasonofstate3 = call3.ReasonOfState;
                    Callerid3 = call3.DialInfo.CallerID;
                    CallerDisplay3 = call3.DialInfo.CallerDisplay;
                    CallID3 = call3.CallID;
                    CallHour3 = DateTime.Now.ToString("HH:mm:ss");
                    UpdateCallInfo("empty", "empty", "Hat-3", "empty", 2, "empty", "", "", "false", "");
                    if (call3 != null)
                    {
                        if (!call3.IsIncoming)
                        {
                            
                                UpdateCallInfo(Properties.Languages.Lang.Calling, call3.DialInfo.DialedString, "Hat-3", "", 2, "","","","false","");
                                TriggerExecuteMethod("showhangupbutton");
                            
                        }
                    }
                }
                catch (Exception e)
                {
                    log4galtezo.Error("Hat-3'deki çağrı kurulma durumu esnasında hata ile karşılaştı " + e.Message);
                }
                finally
                {
                    // When the task is ready, release the semaphore. It is vital to ALWAYS release the semaphore when we are ready, or else we will end up with a Semaphore that is forever locked.
                    // This is why it is important to do the Release within a try...finally clause; program execution may crash or take a different path, this way you are guaranteed execution
                    semaphore4calls.Release();
                    log4galtezo.Warn("Line3Setup semaphore tamamlandı");
                }
            }
        }

        private void Line4Setup()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    semaphore4calls.Wait();

                    log4galtezo.Debug("Çağrı Setup durumunda.");
                    //Ozeki clientı setup yakalanınca media manager kurulmalı bu sebepten  bu methodların sırası değişmemeli
                    call4.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                    ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                    Application.Current.Properties["Line4CallStatus"] = "Line4InSetup";

                    InitAudio("Hat-4");
                    StartMediaDevices("Hat-4");
                    AttachMediaToCall(call4, "Hat-4");
                    ConnectorSetup("Hat-4");

                    DialedNumber4 = call4.DialInfo.DialedString;
                    Reasonofstate4 = call4.ReasonOfState;
                    Callerid4 = call4.DialInfo.CallerID;
                    CallerDisplay4 = call4.DialInfo.CallerDisplay;
                    CallID4 = call4.CallID;
                    CallHour4 = DateTime.Now.ToString("HH:mm:ss");
                    UpdateCallInfo("empty", "empty", "Hat-4", "empty", 2, "empty", "", "", "", "false");
                    if (call4 != null)
                    {
                        if (!call4.IsIncoming)
                        {
                            
                                UpdateCallInfo(Properties.Languages.Lang.Calling, call4.DialInfo.DialedString, "Hat-4", "", 2, "","","","","false");
                                TriggerExecuteMethod("showhangupbutton");
                            
                        }
                    }
                }
                catch (Exception e)
                {
                    log4galtezo.Error("Hat-4'deki çağrı kurulma durumu esnasında hata ile karşılaştı " + e.Message);
                }
                finally
                {
                    // When the task is ready, release the semaphore. It is vital to ALWAYS release the semaphore when we are ready, or else we will end up with a Semaphore that is forever locked.
                    // This is why it is important to do the Release within a try...finally clause; program execution may crash or take a different path, this way you are guaranteed execution
                    semaphore4calls.Release();
                    log4galtezo.Warn("Line4Setup semaphore tamamlandı");
                }
            }
        }

        private void Line1Ringing()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    semaphore4calls.Wait();

                    log4galtezo.Debug("Çağrı Ringing durumunda.");
                    Application.Current.Properties["Line1CallStatus"] = "Line1InRinging";


                    // In this branch media is started but not attached, so attaching the call's
                    // media is left to Line1Setup.
                    if (!call.IsIncoming)
                    {
                        InitAudio("Hat-1");
                        ConnectorSetup("Hat-1");
                        StartMediaDevices("Hat-1");
                        // The second argument marks direction: false here for outgoing, true in
                        // the incoming branch.
                        EventController.PhonebookSendEvent("Hat-1",false);
                        InitOutgoingRinging();
                        StartRingDevice("Hat-1");
                        StartOutgoingRinging();

                        // The POST is sent only when the ring event is among the selected events
                        // and a PostURL is configured. Task.Run starts it without awaiting, so the
                        // semaphore is released while the request may still be pending.
                        if (integrationvmd.Selectedeventsforsend.Count > 0 && integrationvmd.Selectedeventsforsend.Contains(Properties.Languages.Lang.Eventforsendring) && !string.IsNullOrEmpty(Properties.Settings.Default.PostURL))
                       {
                            // The lambda reads CallID, Callerid and DialedNumber through this when
                            // it runs, not when it is queued. For outgoing calls these are the
                            // values Line1Setup stored.
                            Task.Run(async () => await calleventsposter.SendcalleventaspostAsync(Properties.Settings.Default.PostURL, CallID, Callerid, DialedNumber, "gidencagri",
                                                                                                 "ringing", null, "first", null));
                        }
                        // Outgoing and incoming calls use different browser event names
                        // (Eventforbrowseroutring here, Eventforbrowserincring below), so each
                        // direction can be enabled separately.
                        if (integrationvmd.Selectedeventforopenbrowser.Count > 0 && integrationvmd.Selectedeventforopenbrowser.Contains(Properties.Languages.Lang.Eventforbrowseroutring) && !string.IsNullOrEmpty(Properties.Settings.Default.OpenBrowserURL))
                        {
                            Task.Run(async () => await calleventsbrowseropener.OpenCallEventsInBrowser(Properties.Settings.Default.OpenBrowserURL, CallID, Callerid, CallerDisplay, DialedNumber, "gidencagri", "ringingoutgoing"));
                        }
                    }
                    if (call.IsIncoming)
                    {

                        EventController.PhonebookSendEvent("Hat-1",true);
                        
                         // The label first appears with an empty party and is then replaced below
                         // by the caller display or the caller ID.
                         UpdateCallInfo(Properties.Languages.Lang.Calling, "", "Hat-1","",2,"","false","","","");
                        log4galtezo.Warn("Ringing Gelen numara:" + call.DialInfo.CallerDisplay + " - " + call.DialInfo.CallerID);

                        // When the display name is longer than one character, both parts are
                        // shown: display "Desk" with ID "100" gives "Desk - 100". A one-character
                        // or null display shows only "100".
                        if (call.DialInfo.CallerDisplay != null && call.DialInfo.CallerDisplay.Length > 1)
                        {
                            CallParty4Screen = call.DialInfo.CallerDisplay + " - " + call.DialInfo.CallerID;
                            UpdateCallInfo(Properties.Languages.Lang.Calling, CallParty4Screen, "Hat-1", "", 2, "", "false", "", "", "");

                        }


                        else
                        {
                            CallParty4Screen = call.DialInfo.CallerID;
                            UpdateCallInfo(Properties.Languages.Lang.Calling, CallParty4Screen, "Hat-1", "", 2, "", "false", "", "", "");

                        }


                       
                        
                            // The multi-call buttons are shown, and the OpenPopup notification
                            // goes through the default MVVM Light messenger to whichever recipient
                            // is registered for NotificationMessage.
                            TriggerExecuteMethod("showmultiplebutton");
                            var message = new NotificationMessage("OpenPopup");
                            Message.Default.Send(message);
                      
                        // Incoming calls refresh the line-1 fields here. This also sets Callstate,
                        // which Line1Setup does not set.
                        DialedNumber = call.DialInfo.DialedString;
                        Callstate = call.CallState.ToString();
                        Reasonofstate = call.ReasonOfState;
                        Callerid = call.DialInfo.CallerID;
                        CallerDisplay = call.DialInfo.CallerDisplay;
                        CallID = call.CallID;
                        CallHour = DateTime.Now.ToString("HH:mm:ss");

                        
                            // Unlike the outgoing branch, the incoming path also attaches the
                            // call's media before starting the incoming ring.
                            InitAudio("Hat-1");
                            ConnectorSetup("Hat-1");
                            StartMediaDevices("Hat-1");
                            AttachMediaToCall(call, "Hat-1");
                            InitIncomingRinging();
                            StartRingDevice("Hat-1");
                            StartIncomingRinging();

                        
                           
                            // The forward timer is armed only while the call is still Ringing,
                            // that is, not yet answered.
                            if (call.CallState == CallState.Ringing)
                            {

                            // Redirection is armed only when Redirect is enabled and RedirectType
                            // equals that exact stored string. secondToRedirect is reset to
                            // SecondsRedirect on each ringing event, and the timer ticks every
                            // 1000 ms.
                            if (Properties.Settings.Default.RedirectType == "Dahili Cevap Vermediğinde" && Properties.Settings.Default.Redirect)
                            {

                                secondToRedirect = Properties.Settings.Default.SecondsRedirect;
                                dt.Interval = new TimeSpan(0, 0, 0, 0, 1000);
                                // The handler is removed before it is added, which keeps exactly
                                // one subscription, so repeated ringing events do not make
                                // OnTimerElapsed run several times per tick.
                                dt.Tick -= OnTimerElapsed;
                                dt.Tick += OnTimerElapsed;
                                dt.Start();

                            }

                        }
                        // A phonebook name stored on the call overrides the display chosen above,
                        // but only when it is present and non-empty.
                        if (call.CustomProperties.Get("phonebooknameandsurname") != null && !string.IsNullOrEmpty(call.CustomProperties.Get("phonebooknameandsurname").ToString()))
                        {

                            CallParty4Screen = call.CustomProperties.Get("phonebooknameandsurname").ToString();
                            UpdateCallInfo(Properties.Languages.Lang.Calling, CallParty4Screen, "Hat-1", "", 2, "", "false", "", "", "");

                        }
                        log4galtezo.Debug("phonebookname den sonra değişti mi ? CallParty4Screen:" + CallParty4Screen);

                        // The incoming ringing POST uses the fields assigned a few lines above and
                        // the incoming direction tag. Like the outgoing one, it is not awaited.
                        if (integrationvmd.Selectedeventsforsend.Count > 0 && integrationvmd.Selectedeventsforsend.Contains(Properties.Languages.Lang.Eventforsendring) && !string.IsNullOrEmpty(Properties.Settings.Default.PostURL))
                       
                        {
                            Task.Run(async () => await calleventsposter.SendcalleventaspostAsync(Properties.Settings.Default.PostURL, CallID, Callerid, DialedNumber, "gelencagri",
                                                                                                  "ringing", null, "first", null));
                        }
                        // The browser is opened only if the incoming ring event is selected and
                        // OpenBrowserURL is set.
                        if (integrationvmd.Selectedeventforopenbrowser.Count > 0 && integrationvmd.Selectedeventforopenbrowser.Contains(Properties.Languages.Lang.Eventforbrowserincring) && !string.IsNullOrEmpty(Properties.Settings.Default.OpenBrowserURL))
                        {
                            Task.Run(async () => await calleventsbrowseropener.OpenCallEventsInBrowser(Properties.Settings.Default.OpenBrowserURL, CallID, Callerid, CallerDisplay, DialedNumber, "gelencagri", "ringingincoming"));
                        }
                    }
                    
                }
                catch (Exception e)
                {
                    log4galtezo.Error("Hat-1'deki çalma durumu esnasında hata ile karşılaştı " + e.Message);
                }
                finally
                {
                    // When the task is ready, release the semaphore. It is vital to ALWAYS release the semaphore when we are ready, or else we will end up with a Semaphore that is forever locked.
                    // This is why it is important to do the Release within a try...finally clause; program execution may crash or take a different path, this way you are guaranteed execution
                    semaphore4calls.Release();
                    log4galtezo.Warn("Line1Ringing semaphore tamamlandı");
                }
            }
        }

        private void Line2Ringing()
        {
            lock (lockOfInternalLine)
            {
                try
                {

                    call2.CustomProperties.AddOrUpdate("iscalltransferred2", "no");
                    log4galtezo.Debug("Çağrı Ringing durumunda.");
                    Application.Current.Properties["Line2CallStatus"] = "Line2InRinging";

                    if (!call2.IsIncoming)
                    {
                        InitAudio("Hat-2");
                        ConnectorSetup("Hat-2");
                        StartMediaDevices("Hat-2");
                        InitOutgoingRinging();
                        StartRingDevice("Hat-2");
                        StartOutgoingRinging();

                    }
                    if (call2.IsIncoming)
                    {
                        UpdateCallInfo(Properties.Languages.Lang.Calling, "", "Hat-2", "", 2, "","","false","","");
                        log4galtezo.Warn("Ringing Gelen numara:" + call2.DialInfo.CallerDisplay + " - " + call2.DialInfo.CallerID);
                        if (call2.DialInfo.CallerDisplay != null && call2.DialInfo.CallerDisplay.Length > 1)
                        {
                            CallParty4Screen = call2.DialInfo.CallerDisplay + " - " + call2.DialInfo.CallerID;
                            UpdateCallInfo(Properties.Languages.Lang.Calling, CallParty4Screen, "Hat-2", "", 2, "","","false","","");

                        }


                        else
                        {
                            CallParty4Screen = call2.DialInfo.CallerID;
                            UpdateCallInfo(Properties.Languages.Lang.Calling, CallParty4Screen, "Hat-2", "", 2, "","","false","","");

                        }
                        
                        
                            TriggerExecuteMethod("showmultiplebutton");
                            var message = new NotificationMessage("OpenPopup");
                            Message.Default.Send(message);
                        

                        InitAudio("Hat-2");
                        ConnectorSetup("Hat-2");
                        StartMediaDevices("Hat-2");
                        AttachMediaToCall(call2, "Hat-2");
                        InitIncomingRinging();
                        StartRingDevice("Hat-2");
                        StartIncomingRinging();

                    }
                }

                catch (Exception e)
                {
                    log4galtezo.Error("Hat-2'deki çalma durumu esnasında hata ile karşılaştı " + e.Message);
                }
            }
        }
        #endregion

    }
}
