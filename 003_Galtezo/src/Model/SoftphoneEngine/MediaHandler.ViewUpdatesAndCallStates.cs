/*
 * Raises view-update events for the softphone UI and reacts to call state changes on lines one to
 * three. The Update*, UpdateBlinker and TriggerExecuteMethod methods each pack their arguments
 * into one event-args object and pass it to the matching protected On* method, which invokes the
 * event only when it has subscribers. The three call*_callstatechanged handlers take the state the
 * Ozeki SDK reports for call, call2 or call3. They set that call's transfer flag and run the
 * matching LineN handler on a new STA thread, always waiting for it to finish. When the state
 * counts as ended, each handler then runs that line's Completed handler the same way, after the
 * switch.
 */
using static Galtezo.Logger.Log4Net;
using Galtezo.Model;
using Galtezo.Model.SoftphoneEngine;
using Ozeki.Media;
using Ozeki.VoIP;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;

namespace Galtezo.Model.SoftphoneEngine
{
    public partial class MediaHandler
    {
        #region blinker

        /// <summary>
        /// Uses the null-conditional invoke, so with no subscribers nothing happens and no
        /// NullReferenceException is thrown. Being protected virtual, a subclass can override it to
        /// change or suppress how the blinker update reaches listeners.
        /// </summary>
        protected virtual void OnUpdateBlinkerChanged(UpdateBlinkerChangedEventArgs e)
        {
            UpdateBlinkerChanged?.Invoke(this, e);
        }
        /// <summary>
        /// Packs the blinker flag, the unanswered-call text box visibility and the unanswered call
        /// count into one args object, so listeners get all three values together in a single
        /// event.
        /// </summary>
        private void UpdateBlinker(bool UnansweredBlinker, bool UnansweredCallTextBoxVisibility, int UnansweredcallCounter)
        {
            OnUpdateBlinkerChanged(new UpdateBlinkerChangedEventArgs(UnansweredBlinker, UnansweredCallTextBoxVisibility, UnansweredcallCounter));
        }
        #endregion

        /// <summary>
        /// Listeners get the visibility settings for four call timer slots in one event rather than
        /// one event per slot.
        /// </summary>
        public event EventHandler<CallShowTimerChangedEventArgs> CallShowTimerChanged;

        /// <summary>
        /// Raises CallShowTimerChanged only when someone has subscribed; with no subscribers the
        /// call does nothing.
        /// </summary>
        protected virtual void OnCallShowTimerChanged(CallShowTimerChangedEventArgs e)
        {
            CallShowTimerChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Each nullable flag belongs to one timer slot, first to fourth, and is passed to the
        /// event args in that order without any change or null check here.
        /// </summary>
        public void UpdateShowCallTimer(bool? showFirstTimer, bool? showSecondTimer, bool? showThirdTimer, bool? showFourthTimer)
        {
            OnCallShowTimerChanged(new CallShowTimerChangedEventArgs(showFirstTimer,showSecondTimer,showThirdTimer,showFourthTimer));
        }
        /// <summary>
        /// Carries the text of four call timers in one event, one string per line slot.
        /// </summary>
        public event EventHandler<CallTimerChangedEventArgs> CallTimerChanged;

        /// <summary>
        /// Raises CallTimerChanged only when it has subscribers, using the same null-conditional
        /// pattern as the other On* methods.
        /// </summary>
        protected virtual void OnCallTimerChanged(CallTimerChangedEventArgs e)
        {
            CallTimerChanged?.Invoke(this, e);
        }

        /// <summary>
        /// The four texts go into the args in slot order, first to fourth; no formatting or
        /// validation happens here, so callers must pass ready-made text.
        /// </summary>
        public void UpdateCallTimer(string timerTextFirst, string timerTextSecond, string timerTextThird, string timerTextFourth)
        {
            OnCallTimerChanged(new CallTimerChangedEventArgs(timerTextFirst, timerTextSecond, timerTextThird, timerTextFourth));
        }

        /// <summary>
        /// Carries the full call display state in one event: state, party, selected and pressed
        /// line, selected index, number to call and four line colour strings.
        /// </summary>
        public event EventHandler<CallInfoChangedEventArgs> CallInfoChanged;

        /// <summary>
        /// Raises CallInfoChanged only when at least one listener is attached.
        /// </summary>
        protected virtual void OnCallInfoChanged(CallInfoChangedEventArgs e)
        {
            CallInfoChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Passes all ten values straight through in the same order as the CallInfoChangedEventArgs
        /// constructor, so adding or reordering a parameter must be matched there.
        /// </summary>
        public void UpdateCallInfo(string newCallState, string newCallParty, string SelectedLine, string PressedLine, int? SelectedIndex, string NumtoCall,string IsLineActiveColor,string IsLine2ActiveColor, string IsLine3ActiveColor, string IsLine4ActiveColor)
        {
            OnCallInfoChanged(new CallInfoChangedEventArgs(newCallState, newCallParty, SelectedLine,PressedLine,SelectedIndex, NumtoCall,IsLineActiveColor, IsLine2ActiveColor, IsLine3ActiveColor, IsLine4ActiveColor));
        }

        /// <summary>
        /// Lets this model ask a subscriber to run an action named by a state string, without
        /// holding a reference to that subscriber.
        /// </summary>
        public event EventHandler<CallButtonEventArgs> ExecuteMethodRequested;

        /// <summary>
        /// Raises ExecuteMethodRequested only when a handler is attached; otherwise the request is
        /// silently dropped.
        /// </summary>
        protected virtual void OnExecuteMethodRequested(CallButtonEventArgs e)
        {
            ExecuteMethodRequested?.Invoke(this, e);
        }

        /// <summary>
        /// Wraps the single state string in CallButtonEventArgs; which action runs for which string
        /// is decided by the subscriber.
        /// </summary>
        public void TriggerExecuteMethod(string state)
        {
            OnExecuteMethodRequested(new CallButtonEventArgs(state));
        }

        /// <summary>
        /// Carries the conference colour, conference timer text and conference timer visibility in
        /// one event.
        /// </summary>
        public event EventHandler<ConfInfoChangedEventArgs> ConfInfoChanged;

        /// <summary>
        /// Raises ConfInfoChanged only when it has subscribers.
        /// </summary>
        protected virtual void OnConfInfoChanged(ConfInfoChangedEventArgs e)
        {
            ConfInfoChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Passes the colour, timer text and nullable visibility flag through unchanged, in that
        /// order, to the event args.
        /// </summary>
        public void UpdateConfInfo(string confColorBrush, string timerTextConf,bool? ShowConfTimer)
        {
            OnConfInfoChanged(new ConfInfoChangedEventArgs(confColorBrush,timerTextConf, ShowConfTimer));
        }

        /// <summary>
        /// Used as the body of every worker thread in the state handlers below. An unhandled
        /// exception on a worker thread would end the whole process in .NET, so catching here keeps
        /// a failing LineN handler from taking down the application.
        /// </summary>
        public static void GlobalHandler(ThreadStart threadStartTarget)
        {
            try
            {
                // Runs the given delegate on the calling thread, here the newly created worker
                // thread.
                threadStartTarget.Invoke();
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged, so the stack trace of a failing line handler is not
                // recorded. Because the exception is swallowed here, the Join in the state
                // handlers returns normally even when the handler failed.
                log4galtezo.Error("Thread tetiklenirken hata ile karşılaşıldı " + ex.Message);
            }

        }

        /// <summary>
        /// Hat-1 ile ilgilenen lineın durumlarını kontrol eden ana event'tir.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void call_callstatechanged(object sender, CallStateChangedArgs e)
        {
            // Everything below runs on the SDK thread that raised CallStateChanged for call. Each
            // thread is joined, so this callback returns only after the line handler has finished.
            // Because of the HandleProcessCorruptedStateExceptions attribute, the catch blocks of
            // this method can also catch corrupted-state exceptions on .NET Framework.
            try
            {

        
                // The message string is built on every state change even when debug logging is
                // off; the line two and three handlers check IsDebugEnabled first.
                log4galtezo.Debug("Hat-1'deki çağrının durumu "+e.State.ToString());
                // Picks a handler by the state carried in the event args; states with no case
                // here, including ended states, fall to default and are handled only by the ended
                // check after the switch.
                switch (e.State)
                {
                    case CallState.Setup:
                        try
                        {
                            // Resets the transfer flag on each non-hold, non-transfer state, so a
                            // call that moves on after Transferring reads "no" again.
                            call.CustomProperties.AddOrUpdate("iscalltransferred", "no");
                            // Reads call.CallState at this moment rather than e.State, so
                            // Callstate holds the call's current state even if it has already
                            // moved past the state in the event.
                            Callstate = call.CallState.ToString();
                            // Line1Setup is wrapped in GlobalHandler so its exceptions are logged
                            // on the worker thread instead of ending the process.
                            var line1SetupThread = new Thread(() => GlobalHandler(Line1Setup)) { Priority = ThreadPriority.Highest };
                            // The apartment state must be set before Start; calling
                            // SetApartmentState on a started thread throws, which the catch below
                            // would log.
                            line1SetupThread.SetApartmentState(ApartmentState.STA);
                            line1SetupThread.Name = "Line1SetupThread";
                            line1SetupThread.Start();
                            // Join blocks the SDK callback thread until Line1Setup completes, so
                            // state changes for this call are processed strictly one after
                            // another.
                            line1SetupThread.Join();
                          
                        }
                        catch (Exception ex)
                        {
                            // This catch only sees failures in creating, configuring, starting or
                            // joining the thread, because exceptions inside Line1Setup are already
                            // caught by GlobalHandler.
                            log4galtezo.Error("Hat 1'deki çağrı kurulma durumu esnasında hata ile karşılaştı " + ex.Message);
                        }

                        break;
                    case CallState.RingingWithEarlyMedia:
                        try
                        {
                            // Callstate is not updated for early media, unlike the Setup and
                            // Ringing cases.
                            call.CustomProperties.AddOrUpdate("iscalltransferred", "no");
                            var line1RingingWithEarlyMediaThread = new Thread(() => GlobalHandler(Line1RingingWithEarlyMedia)) { Priority = ThreadPriority.Highest };
                            line1RingingWithEarlyMediaThread.SetApartmentState(ApartmentState.STA);
                            line1RingingWithEarlyMediaThread.Name = "Line1RingingWithEarlyMediaThread";
                            line1RingingWithEarlyMediaThread.Start();
                            line1RingingWithEarlyMediaThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 1'deki çalma durumu esnasında hata ile karşılaştı(earlymedia) " + ex.Message);

                        }
                        break;
                    case CallState.Ringing:
                        try
                        {
                            call.CustomProperties.AddOrUpdate("iscalltransferred", "no");
                            // Unlike lines two and three, line one also refreshes Callstate on
                            // Ringing.
                            Callstate = call.CallState.ToString();
                            // The thread name is set inside the object initializer here, while the
                            // other cases assign Name separately; the result is the same as long
                            // as it is set before Start.
                            var line1RingingThread = new Thread(() => GlobalHandler(Line1Ringing)) { Priority = ThreadPriority.Highest,Name="Line1RingingThread" };
                            line1RingingThread.SetApartmentState(ApartmentState.STA);
                            line1RingingThread.Start();
                            line1RingingThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 1'deki çalma durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    case CallState.Answered:
                        try
                        {
                            call.CustomProperties.AddOrUpdate("iscalltransferred", "no");
                            var line1AnsweredThread = new Thread(() => GlobalHandler(Line1Answered)) { Priority = ThreadPriority.Highest };
                            line1AnsweredThread.SetApartmentState(ApartmentState.STA);
                            line1AnsweredThread.Name = "Line1AnsweredThread";
                            line1AnsweredThread.Start();
                            line1AnsweredThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 1'deki açılma durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    case CallState.InCall:
                        try
                        {
                            call.CustomProperties.AddOrUpdate("iscalltransferred", "no");
                            var line1InCallThread = new Thread(() => GlobalHandler(Line1InCall)) { Priority = ThreadPriority.Highest };
                            line1InCallThread.SetApartmentState(ApartmentState.STA);
                            line1InCallThread.Name = "Line1InCallThread";
                            line1InCallThread.Start();
                            line1InCallThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 1'deki konuşma durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    // All three hold states run the same Line1Hold handler, and the transfer flag
                    // is left as it was.
                    case CallState.LocalHeld:
                    case CallState.InactiveHeld:
                    case CallState.RemoteHeld:
                    
                        try
                        {
                            var line1HoldThread = new Thread(() => GlobalHandler(Line1Hold)) { Priority = ThreadPriority.Highest };
                            line1HoldThread.SetApartmentState(ApartmentState.STA);
                            line1HoldThread.Name = "Line1HoldThread";
                            line1HoldThread.Start();
                            line1HoldThread.Join();

                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 1'deki bekleme durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    case CallState.Transferring:
                        try
                        {
                            // Marks the call as transferred; the value stays "yes" until a later
                            // Setup, Ringing, Answered, InCall or early-media state resets it.
                            call.CustomProperties.AddOrUpdate("iscalltransferred", "yes");

                            // Only line one runs a separate transfer handler; lines two and three
                            // set the flag alone.
                            var line1TransferThread = new Thread(() => GlobalHandler(Line1Transfer)) { Priority = ThreadPriority.Highest };
                            line1TransferThread.SetApartmentState(ApartmentState.STA);
                            line1TransferThread.Name = "Line1TransferThread";
                            line1TransferThread.Start();
                            line1TransferThread.Join();

                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 4'deki çağrının bekleme durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    default:
                        break;
                }
                // Checked after the switch and independent of it, so Line1Completed runs whenever
                // the SDK classifies the state as ended.
                if (CallStateEx.IsCallEnded(e.State))
                {
                    try
                    {
                        // Captures the final state of call before Line1Completed runs, so that
                        // handler and any later reader see the ending state.
                        Callstate = call.CallState.ToString();
                        var line1CompletedThread = new Thread(() => GlobalHandler(Line1Completed)) { Priority = ThreadPriority.Highest };
                        line1CompletedThread.SetApartmentState(ApartmentState.STA);
                        line1CompletedThread.Name = "Line1CompletedThread";
                        line1CompletedThread.Start();
                        // Waiting here means this callback does not return until Line1Completed
                        // has finished.
                        line1CompletedThread.Join();

                    }
                    catch (Exception ex)
                    {
                        log4galtezo.Error("Hat 1'deki çağrının bitme durumu esnasında hata ile karşılaştı " + ex.Message);

                    }

                }
            }
            catch (NullReferenceException ex)
            {
                // The catch clauses go from specific to general; Exception must stay last, or the
                // compiler rejects the more specific clauses after it.
                log4galtezo.Error("Hat 1'de çağrı durumundayken hata meydana geldi " + ex.Message);
            }
            catch (System.ComponentModel.Win32Exception win32)
            {
                log4galtezo.Error("İlk çağrıda Win32 hatası meydana geldi " + win32.Message);

            }
            catch (Ozeki.Common.MediaException mediaException)
            {
                log4galtezo.Error("Hat 1'de çağrı durumundayken medya elemanlarında hata meydana geldi " + mediaException.Message);

            }
            catch (Ozeki.Common.SDKException SDKException)
            {
                // Only the message is logged here; the stack trace is lost.
                log4galtezo.Error("Hat 1'de çağrı durumundayken SDK kaynaklı bir hata meydana geldi" + SDKException.Message);
            }
            catch (Exception ex)
            {

                // Catches anything the nested try blocks did not, such as a failure in the debug
                // log call or in IsCallEnded.
                log4galtezo.Error("Hat 1'de çağrı durumundayken hata meydana geldi " + ex.Message);

            }

        }
        /// <summary>
        /// 2.Hat ile ilgilenen lineın durumlarını kontrol eden ana event'tir.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void call2_callstatechanged(object sender, CallStateChangedArgs e)
        {
            // Mirrors the line one handler for call2, using the key "iscalltransferred2" and the
            // field Callstate2.
            try
            {
                // Checking IsDebugEnabled first avoids building the message string when debug
                // logging is off.
                if (log4galtezo.IsDebugEnabled)
                {
                    log4galtezo.Debug("Hat-2'deki çağrının durumu " + e.State.ToString());
                }

                switch (e.State)
                {
                    case CallState.Setup:
                        try
                        {
                            // Uses a line-specific key, so the flags of the three calls are kept
                            // apart even if CustomProperties were shared.
                            call2.CustomProperties.AddOrUpdate("iscalltransferred2", "no");


                            // Callstate2 is refreshed only here and when the call ends; Ringing
                            // does not update it on this line.
                            Callstate2 = call2.CallState.ToString();
                            var line2SetupThread = new Thread(() => GlobalHandler(Line2Setup)) { Priority = ThreadPriority.Highest };
                            line2SetupThread.SetApartmentState(ApartmentState.STA);
                            line2SetupThread.Name = "Line2SetupThread";
                            line2SetupThread.Start();
                            // Blocks the SDK callback until Line2Setup finishes, so state changes
                            // for call2 stay in order.
                            line2SetupThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 2'deki çağrının kurulma durumu esnasında hata ile karşılaştı " + ex.Message);

                        }

                        break;
                    case CallState.RingingWithEarlyMedia:
                        try
                        {
                            call2.CustomProperties.AddOrUpdate("iscalltransferred2", "no");
                            var line2RingingWithEarlyMediaThread = new Thread(() => GlobalHandler(Line2RingingWithEarlyMedia)) { Priority = ThreadPriority.Highest };
                            line2RingingWithEarlyMediaThread.SetApartmentState(ApartmentState.STA);
                            line2RingingWithEarlyMediaThread.Name = "Line2RingingWithEarlyMediaThread";
                            line2RingingWithEarlyMediaThread.Start();
                            line2RingingWithEarlyMediaThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 2'deki çağrının çalma durumu esnasında hata ile karşılaştı(early media) " + ex.Message);

                        }
                        break;
                    case CallState.Ringing:
                        try
                        {
                            // Callstate2 is not touched on Ringing here, unlike Callstate on line
                            // one.
                            call2.CustomProperties.AddOrUpdate("iscalltransferred2", "no");
                            var line2RingingThread = new Thread(() => GlobalHandler(Line2Ringing)) { Priority = ThreadPriority.Highest };
                            line2RingingThread.SetApartmentState(ApartmentState.STA);
                            line2RingingThread.Name = "Line2RingingThread";
                            line2RingingThread.Start();
                            line2RingingThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 2'deki çağrının çalma durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    case CallState.Answered:
                        try
                        {
                            call2.CustomProperties.AddOrUpdate("iscalltransferred2", "no");
                            var line2AnsweredThread = new Thread(() => GlobalHandler(Line2Answered)) { Priority = ThreadPriority.Highest };
                            line2AnsweredThread.SetApartmentState(ApartmentState.STA);
                            line2AnsweredThread.Name = "Line2AnsweredThread";
                            line2AnsweredThread.Start();
                            line2AnsweredThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 2'deki çağrının cevaplanma durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    case CallState.InCall:
                        try
                        {
                            call2.CustomProperties.AddOrUpdate("iscalltransferred2", "no");
                            var line2InCallThread = new Thread(() => GlobalHandler(Line2InCall)) { Priority = ThreadPriority.Highest };
                            line2InCallThread.SetApartmentState(ApartmentState.STA);
                            line2InCallThread.Name = "Line2InCallThread";
                            line2InCallThread.Start();
                            line2InCallThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 2'deki çağrının konuşma durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    // The three hold states share Line2Hold and leave the transfer flag unchanged.
                    case CallState.LocalHeld:
                    case CallState.InactiveHeld:
                    case CallState.RemoteHeld:
                        try
                        {
                            var line2HoldThread = new Thread(() => GlobalHandler(Line2Hold)) { Priority = ThreadPriority.Highest };
                            line2HoldThread.SetApartmentState(ApartmentState.STA);
                            line2HoldThread.Name = "Line2HoldThread";
                            line2HoldThread.Start();
                            line2HoldThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 2'deki çağrının bekleme durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    case CallState.Transferring:
                        try
                        {

                        // No handler thread is started for a transfer on line two; only the flag
                        // changes, and the UI is not notified from here.
                        call2.CustomProperties.AddOrUpdate("iscalltransferred2", "yes");
                    }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 4'deki çağrının bekleme durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    default:
                        break;
                }
                // Runs after the switch whatever it matched, so an ended state reaches
                // Line2Completed even though the switch ignored it.
                if (CallStateEx.IsCallEnded(e.State))
                {
                    try
                    {
                        // Reads call2.CallState, not e.State, so the value is the call's state at
                        // this moment.
                        Callstate2 = call2.CallState.ToString();
                        var line2CompletedThread = new Thread(() => GlobalHandler(Line2Completed)) { Priority = ThreadPriority.Highest };
                        line2CompletedThread.SetApartmentState(ApartmentState.STA);
                        line2CompletedThread.Name = "Line2CompletedThread";
                        line2CompletedThread.Start();
                        // Joined like the others, so the SDK callback waits until line two's
                        // completion work has finished.
                        line2CompletedThread.Join();
                    }
                    catch (Exception ex)
                    {
                        log4galtezo.Error("Hat 2'deki çağrının tamamlanma durumu esnasında hata ile karşılaştı" + ex.Message);

                    }

                }
            }
            catch (NullReferenceException ex)
            {
                log4galtezo.Error("Hat 2'de çağrı durumundayken hata meydana geldi " + ex.Message);
            }
            catch (System.ComponentModel.Win32Exception win32)
            {
                log4galtezo.Error("İkinci çağrıda Win32 hatası meydana geldi " + win32.Message);

            }
            catch (Ozeki.Common.MediaException mediaException)
            {
                log4galtezo.Error("Hat 2'de çağrı durumundayken medya elemanlarında hata meydana geldi " + mediaException.Message);

            }
            catch (Ozeki.Common.SDKException SDKException)
            {
                log4galtezo.Error("Hat 2'de çağrı durumundayken SDK kaynaklı bir hata meydana geldi" + SDKException.Message);
            }
            catch (Exception ex)
            {
                // Logs ex.ToString(), which includes the stack trace, unlike the line one fallback
                // that logs only the message.
                log4galtezo.Error("Hat 2'de çağrı durumundayken hata meydana geldi " + ex.ToString());
            }

        }
        /// <summary>
        /// 3.Hat ile ilgilenen lineın durumlarını kontrol eden ana event'tir.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void call3_callstatechanged(object sender, CallStateChangedArgs e)
        {
            // Same pattern as lines one and two, applied to call3 with the key
            // "iscalltransferred3" and the field Callstate3.
            try
            {
                // The debug message is built only when debug logging is on.
                if (log4galtezo.IsDebugEnabled)
                {
                    log4galtezo.Debug("Hat-3'deki çağrının durumu " + e.State.ToString());
                }


                switch (e.State)
                {
                    case CallState.Setup:
                        try
                        {
                        // Resets the line three transfer flag when a new call setup begins.
                        call3.CustomProperties.AddOrUpdate("iscalltransferred3", "no");

                        // Callstate3 is set on Setup and on end only, as on line two.
                        Callstate3 = call3.CallState.ToString();
                            var line3SetupThread = new Thread(() => GlobalHandler(Line3Setup)) { Priority = ThreadPriority.Highest };
                            line3SetupThread.SetApartmentState(ApartmentState.STA);
                            line3SetupThread.Name = "Line3SetupThread";
                            line3SetupThread.Start();
                            // Joined, so the SDK thread waits for Line3Setup before handling the
                            // next state change of call3.
                            line3SetupThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 3'deki çağrının kurulma durumu esnasında hata ile karşılaştı " + ex.Message);

                        }

                        break;
                    case CallState.RingingWithEarlyMedia:
                        try
                        {
                            call3.CustomProperties.AddOrUpdate("iscalltransferred3", "no");

                            var line3RingingWithEarlyMediaThread = new Thread(() => GlobalHandler(Line3RingingWithEarlyMedia)) { Priority = ThreadPriority.Highest };
                            line3RingingWithEarlyMediaThread.SetApartmentState(ApartmentState.STA);
                            line3RingingWithEarlyMediaThread.Name = "Line3RingingWithEarlyMediaThread";
                            line3RingingWithEarlyMediaThread.Start();
                            line3RingingWithEarlyMediaThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 3'deki çağrının çalma durumu esnasında hata ile karşılaştı(early media) " + ex.Message);

                        }
                        break;
                    case CallState.Ringing:
                        try
                        {
                            // Ringing only resets the flag and starts Line3Ringing; Callstate3
                            // stays unchanged.
                            call3.CustomProperties.AddOrUpdate("iscalltransferred3", "no");

                            var line3RingingThread = new Thread(() => GlobalHandler(Line3Ringing)) { Priority = ThreadPriority.Highest };
                            line3RingingThread.SetApartmentState(ApartmentState.STA);
                            line3RingingThread.Name = "Line3RingingThread";
                            line3RingingThread.Start();
                            line3RingingThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 3'deki çağrının çalma durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    case CallState.Answered:
                        try
                        {
                            call3.CustomProperties.AddOrUpdate("iscalltransferred3", "no");

                            var line3AnsweredThread = new Thread(() => GlobalHandler(Line3Answered)) { Priority = ThreadPriority.Highest };
                            line3AnsweredThread.SetApartmentState(ApartmentState.STA);
                            line3AnsweredThread.Name = "Line3AnsweredThread";
                            line3AnsweredThread.Start();
                            line3AnsweredThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 3'deki çağrının cevaplanma durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    case CallState.InCall:
                        try
                        {
                            call3.CustomProperties.AddOrUpdate("iscalltransferred3", "no");
                            var line3InCallThread = new Thread(() => GlobalHandler(Line3InCall)) { Priority = ThreadPriority.Highest };
                            line3InCallThread.SetApartmentState(ApartmentState.STA);
                            line3InCallThread.Name = "Line3InCallThread";
                            line3InCallThread.Start();
                            line3InCallThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 3'deki çağrının konuşma durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    // All hold variants run the same Line3Hold handler; the flag is not touched.
                    case CallState.LocalHeld:
                    case CallState.InactiveHeld:
                    case CallState.RemoteHeld:
                        try
                        {
                            var line3HoldThread = new Thread(() => GlobalHandler(Line3Hold)) { Priority = ThreadPriority.Highest };
                            line3HoldThread.SetApartmentState(ApartmentState.STA);
                            line3HoldThread.Name = "Line3HoldThread";
                            line3HoldThread.Start();
                            line3HoldThread.Join();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 3'deki çağrının bekleme durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    case CallState.Transferring:
                        try
                        {
                            // As on line two, a transfer only sets the flag to "yes" and starts no
                            // handler thread.
                            call3.CustomProperties.AddOrUpdate("iscalltransferred3", "yes");

                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Hat 4'deki çağrının bekleme durumu esnasında hata ile karşılaştı " + ex.Message);

                        }
                        break;
                    default:
                        break;
                }
                // Evaluated for every state change, separately from the switch, so the completion
                // path runs for any state the SDK counts as ended.
                if (CallStateEx.IsCallEnded(e.State))
                {
                    try
                    {
                        // Stores the current state of call3 before Line3Completed runs.
                        Callstate3 = call3.CallState.ToString();
                        var line3CompletedThread = new Thread(() => GlobalHandler(Line3Completed)) { Priority = ThreadPriority.Highest };
                        line3CompletedThread.SetApartmentState(ApartmentState.STA);
                        line3CompletedThread.Name = "Line3CompletedThread";
                        line3CompletedThread.Start();
                        // Waits for Line3Completed, so the callback returns only after the line
                        // three end-of-call work is done.
                        line3CompletedThread.Join();
                    }
                    catch (Exception ex)
                    {
                        log4galtezo.Error("Hat 3'deki çağrının tamamlanma durumu esnasında hata ile karşılaştı" + ex.Message);

                    }

                }
            }
            catch (NullReferenceException ex)
            {
                log4galtezo.Error("Hat 3'de çağrı durumundayken hata meydana geldi " + ex.Message);
            }
            catch (System.ComponentModel.Win32Exception win32)
            {
                log4galtezo.Error("Hat 3'de  Win32 hatası meydana geldi " + win32.Message);

            }
            catch (Ozeki.Common.MediaException mediaException)
            {
                log4galtezo.Error("Hat 3'de çağrı durumundayken medya elemanlarında hata meydana geldi " + mediaException.Message);

            }
            catch (Ozeki.Common.SDKException SDKException)
            {
                log4galtezo.Error("Hat 3'de çağrı durumundayken SDK kaynaklı bir hata meydana geldi" + SDKException.Message);
            }

            catch (Exception ex)
            {
                // The fallback logs the full exception text with stack trace, as on line two.
                log4galtezo.Error("Hat 3'de çağrı durumundayken hata meydana geldi " + ex.ToString());
            }

        }
    }

}
