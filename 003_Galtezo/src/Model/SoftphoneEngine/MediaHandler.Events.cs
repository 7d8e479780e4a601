/*
 * Reacts to telephone lines one to four entering the in-call state, and line one entering the hold
 * state, inside the partial MediaHandler. Each LineNInCall records the line's status, shows the
 * hang-up button, picks the remote party text into the shared CallParty4Screen field and schedules
 * delayed UpdateCallInfo calls to show it. Each then either only relabels the screen for an active
 * conference or rebuilds that line's audio chain and attaches it to the call. Line1Hold replaces
 * line one's media devices with the MP3 player and can post a hold event to a configured URL. All
 * methods serialize on lockOfInternalLine and share mediachannelconfig and CallParty4Screen;
 * Line1InCall and Line1Hold also take a semaphore4calls permit.
 */
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Toolkit.Uwp.Notifications;
using Galtezo.Model.SIPAndSDP;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Properties;
using Ozeki.Media;
using Ozeki.VoIP;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Xceed.Wpf.Toolkit;

namespace Galtezo.Model.SoftphoneEngine
{
    public partial class MediaHandler
    {
        /// <summary>
        /// Runs when the call in the call field becomes connected on line one. It does the same UI
        /// and media work as the other LineNInCall methods, with two differences: it takes a
        /// semaphore4calls permit, and it requires a CallerDisplay longer than one character before
        /// showing it.
        /// </summary>
        private void Line1InCall()
        {
            // lockOfInternalLine is shared by every method here, so two lines cannot rebuild audio
            // or overwrite CallParty4Screen at the same time. The delayed UpdateCallInfo tasks run
            // after the lock is released.
            lock (lockOfInternalLine)
            {
                try
                {
                    // Waiting on the semaphore inside the lock means a thread blocked here still
                    // holds lockOfInternalLine, so no other line's handler can run until a permit
                    // is free.
                    semaphore4calls.Wait();
                    // The status string is stored under a per-line key in the WPF application-wide
                    // property bag, where other parts of the program can read line one's state.
                    Application.Current.Properties["Line1CallStatus"] = "Line1InCall";

                    // The hang-up button is shown before any media work, so it appears even if the
                    // audio setup below later throws and is only logged.
                    TriggerExecuteMethod("showhangupbutton");

                    // numaranın kimden geldiğini belirleyip önce ekrana yazdır
                    if (call != null && call.IsIncoming)
                    {
                        // Requires more than one character, so a one-character display such as "A"
                        // falls to the else branch and only CallerID is shown. Lines two to four
                        // only check for null.
                        if (call.DialInfo.CallerDisplay != null && call.DialInfo.CallerDisplay.Length > 1)
                        {
                            // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                            CallParty4Screen = call.DialInfo.CallerDisplay + " - " + call.DialInfo.CallerID;

                            // The continuation runs on a thread-pool thread about 250 ms later and
                            // reads the CallParty4Screen field at that moment, not a captured
                            // copy. Any later assignment in this method, such as the group-caller
                            // or conference text, is what the screen actually gets. The "true"
                            // argument sits in the seventh slot, which belongs to line one; lines
                            // two to four move it one slot to the right each.
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo(Properties.Languages.Lang.Lineconnected,
                                    CallParty4Screen, "Hat-1", "line1", null, "", "true", "", "", "");
                            });
                        }

                        else
                        {   // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                            // If CallerID is null, the screen text is just null. No exception is
                            // raised here, since nothing is concatenated.
                            CallParty4Screen = call.DialInfo.CallerID;
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo(Properties.Languages.Lang.Lineconnected,
                                    CallParty4Screen, "Hat-1", "line1", null, "", "true", "", "", "");
                            });
                        }
                    }

                    else if (call != null && !call.IsIncoming)
                    {
                        // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                        CallParty4Screen = call.DialInfo.DialedString;
                        Task.Delay(250).ContinueWith(t =>
                        {
                            UpdateCallInfo(Properties.Languages.Lang.Lineconnected, CallParty4Screen,
                                "Hat-1", "line1", null, "", "true", "", "", "");
                        });
                        // For an outgoing call whose dialed string is exactly "1", the remote
                        // party shown is the last group caller that sipMessageManipulator
                        // recorded. The group-caller assignment happens within the same 250 ms
                        // window as the DialedString one, so both scheduled updates normally show
                        // the group caller.
                        if (call.DialInfo.DialedString.Equals("1") == true)
                        {
                            // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                            CallParty4Screen = sipMessageManipulator.lastcallgroupcaller;
                            // Keeps the group caller on the call object under a line-specific key,
                            // where it stays available after the shared field is overwritten by
                            // another line.
                            call.CustomProperties.AddOrUpdate("line1remoteidgroup", sipMessageManipulator.lastcallgroupcaller);
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo(Properties.Languages.Lang.Lineconnected, CallParty4Screen,
                                    "Hat-1", "line1", null, "", "true", "", "", "");
                            });
                        }
                    }

                    // Logs the final CallParty4Screen value, after any group-caller override, so
                    // the text the delayed updates will read can be checked in the log.
                    Logger.Log4Net.log4galtezo.Warn("remote id den sonra değişti mi ? CallParty4Screen:" + CallParty4Screen);

                    // With no conference room object, the else branch below runs the full audio
                    // rebuild, including DisposeAudio and the optional auto-recording.
                    if (conferenceRoom != null)
                    {
                        // A conference that has participants and is not on hold keeps its audio as
                        // it is. Only the screen label changes, and line one's media devices are
                        // not touched or reattached.
                        if (conferenceRoom.ParticipantCount > 0 && IsConfOnHold == false)
                        {
                            Logger.Log4Net.log4galtezo.Debug("Konferans aktifken incall a geldi. Hat-1");

                            // Overwrites the remote party text. Any update scheduled above within
                            // the last 250 ms will therefore also show the conference label.
                            CallParty4Screen = Properties.Languages.Lang.Conference;
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo("", CallParty4Screen, null, null, null, "", "true", "", "", "");
                            });
                        }

                        else
                        {
                            // The conference is empty or on hold, so line one gets its own audio.
                            // Every tone and ringer is stopped first, so no ringing or tone keeps
                            // playing into the connected call.
                            StopAutoAnswerTone();
                            UpdateShowCallTimer(true, null, null, null);
                            StopOutgoingRinging();
                            StopIncomingRinging();
                            StopHangupTone();
                            StopRingDevice("Hat-1");
                            // Devices for "Hat-1" are stopped before InitAudio, which then creates
                            // them again for this call. The MP3 player is stopped here, so audio
                            // started for a previous hold does not keep playing into the call.
                            StopMediaDevices("Hat-1");
                            StopMP3Player("Hat-1");
                            // Unlike the non-conference path, this branch does not call
                            // DisposeAudio, so audio objects used by the conference are left in
                            // place while line one's are re-initialized.
                            InitAudio("Hat-1");
                            // Jitter buffering is turned on in the shared mediachannelconfig. The
                            // config is then applied to this call's audio channel before the
                            // devices are started and connected.
                            mediachannelconfig.UseJitterBuffer = true;
                            ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                            call.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                            // Devices are started, then wired by ConnectorSetup, and only then
                            // attached to the call, so media flows through a fully connected
                            // chain.
                            StartMediaDevices("Hat-1");
                            ConnectorSetup("Hat-1");
                            // The call object is passed explicitly. For each line, this pairs its
                            // own call field with its own "Hat-N" key.
                            AttachMediaToCall(call, "Hat-1");
                            TriggerExecuteMethod("showtotalyactivemicrophone");
                        }
                    }

                    else
                    {
                        // This is the path with no conference object. It repeats the stop sequence
                        // but also calls DisposeAudio before InitAudio, so all existing audio
                        // objects are released rather than only line one's devices.
                        StopAutoAnswerTone();
                        UpdateShowCallTimer(true, null, null, null);
                        StopOutgoingRinging();
                        StopIncomingRinging();
                        StopHangupTone();
                        StopRingDevice("Hat-1");
                        StopMediaDevices("Hat-1");
                        DisposeAudio();
                        InitAudio("Hat-1");
                        mediachannelconfig.UseJitterBuffer = true;
                        ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                        call.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);

                        // Auto-recording is decided per call from the user setting at the moment
                        // the call connects. Turning the setting on mid-call does not start
                        // recording for this call.
                        if (Settings.Default.IsAutoRecordOn == true)
                        {
                            // Line one starts the recorder before wiring its connectors. Lines two
                            // to four wire the connectors first and then start recording.
                            InitRecorder("Hat-1");
                            StartRecording("Hat-1");
                            RecorderConnectorSetup("Hat-1");
                        }
                        StartMediaDevices("Hat-1");
                        ConnectorSetup("Hat-1");
                        AttachMediaToCall(call, "Hat-1");
                        TriggerExecuteMethod("showtotalyactivemicrophone");
                    }
                }

                catch (NullReferenceException e)
                {
                    // Any exception inside the try, including a null call reaching call.Media, is
                    // only logged. The method returns normally, and the finally block still
                    // releases the permit.
                    Logger.Log4Net.log4galtezo.Error("Line1InCall esnasında hata ile karşılaşıldı " + e.Message);
                }

                catch (AccessViolationException ve)
                {
                    Logger.Log4Net.log4galtezo.Error("Line1InCall esnasında hata ile karşılaşıldı " + ve.Message);
                }

                catch (Exception e)
                {
                    // Catch-all for anything not caught above. The line stays marked as in-call in
                    // Application.Current.Properties even if the audio setup did not finish.
                    Logger.Log4Net.log4galtezo.Error("Hat-1'deki konuşma durumu esnasında hata ile karşılaştı " + e.Message);
                }
                finally
                {
                    // Line1InCall and Line1Hold release semaphore4calls in finally, so the permit
                    // taken at the start is returned on every exit path, including after a caught
                    // exception.
                    semaphore4calls.Release();
                    // Logged after the Release, so this entry shows the permit was returned on
                    // that exit.
                    Logger.Log4Net.log4galtezo.Warn("Line1InCall semaphore tamamlandı");
                }
            }


        }

        /// <summary>
        /// Line-two counterpart of Line1InCall, working on call2 and the "Hat-2" key. It does not
        /// take semaphore4calls and has no finally block. It also applies the jitter-buffer config
        /// once before the conference check, and again inside each branch.
        /// </summary>
        private void Line2InCall()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    // Stored under line two's own key, so the status of each line is tracked
                    // independently in the same property bag.
                    Application.Current.Properties["Line2CallStatus"] = "Line2InCall";

                    // Uniqueid2 keeps the first 30 characters of the call ID, or the whole ID
                    // when it is shorter.
                    Uniqueid2 = call2.CallID.Substring(0, Math.Min(30, call2.CallID.Length));

                    TriggerExecuteMethod("showhangupbutton");

                    if (call2 != null && call2.IsIncoming)
                    {
                        // Only null is rejected here, so an empty CallerDisplay still produces a
                        // text that begins with " - ".
                        if (call2.DialInfo.CallerDisplay != null)
                        {
                            // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                            CallParty4Screen = call2.DialInfo.CallerDisplay + " - " + call2.DialInfo.CallerID;
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo(Properties.Languages.Lang.Lineconnected, CallParty4Screen, "Hat-2", "line2", null, "", "", "true", "", "");
                            });
                        }

                        else
                        {
                            // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                            CallParty4Screen = call2.DialInfo.CallerID;
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo(Properties.Languages.Lang.Lineconnected, CallParty4Screen, "Hat-2", "line2", null, "", "", "true", "", "");
                            });
                        }
                    }

                    else if (call2 != null && !call2.IsIncoming)
                    {
                        // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                        CallParty4Screen = call2.DialInfo.DialedString;
                        Task.Delay(250).ContinueWith(t =>
                        {
                            UpdateCallInfo(Properties.Languages.Lang.Lineconnected, CallParty4Screen, "Hat-2", "line2", null, "", "", "true", "", "");
                        });

                        // Same dialed-string "1" rule as line one. The group caller is stored
                        // under "line2remoteidgroup", and the screen text is taken from
                        // sipMessageManipulator's last group caller.
                        if (call2.DialInfo.DialedString.Equals("1") == true)
                        {
                            // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                            CallParty4Screen = sipMessageManipulator.lastcallgroupcaller;
                            call2.CustomProperties.AddOrUpdate("line2remoteidgroup", sipMessageManipulator.lastcallgroupcaller);
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo(Properties.Languages.Lang.Lineconnected, CallParty4Screen, "Hat-2", "line2", null, "", "", "true", "", "");
                            });
                        }
                    }

                    // Applied before the conference check, so call2's channel gets jitter
                    // buffering even when the conference branch leaves the audio devices
                    // untouched.
                    mediachannelconfig.UseJitterBuffer = true;
                    ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                    call2.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                    StopAutoAnswerTone();

                    // Same three-way decision as line one: relabel only for an active, non-held
                    // conference; otherwise rebuild the audio, with DisposeAudio and auto-record
                    // only when no conference object exists.
                    if (conferenceRoom != null)
                    {
                        if (conferenceRoom.ParticipantCount > 0 && IsConfOnHold == false)
                        {
                            Logger.Log4Net.log4galtezo.Debug("Konferans aktifken incall a geldi. Hat-2");

                            CallParty4Screen = Properties.Languages.Lang.Conference;
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo("", CallParty4Screen, null, null, null, "", "", "true", "", "");
                            });
                        }

                        else
                        {
                            StopAutoAnswerTone();
                            // UpdateShowCallTimer takes one slot per line. Passing true in the
                            // second slot and null elsewhere appears to touch only line two's
                            // timer.
                            UpdateShowCallTimer(null, true, null, null);
                            StopOutgoingRinging();
                            StopIncomingRinging();
                            StopHangupTone();
                            StopRingDevice("Hat-2");
                            StopMediaDevices("Hat-2");
                            InitAudio("Hat-2");
                            mediachannelconfig.UseJitterBuffer = true;
                            ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                            call2.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                            StartMediaDevices("Hat-2");
                            ConnectorSetup("Hat-2");
                            AttachMediaToCall(call2, "Hat-2");
                            TriggerExecuteMethod("showtotalyactivemicrophone");
                        }
                    }

                    else
                    {
                        StopAutoAnswerTone();
                        UpdateShowCallTimer(null, true, null, null);
                        StopOutgoingRinging();
                        StopIncomingRinging();
                        StopHangupTone();
                        StopRingDevice("Hat-2");
                        StopMediaDevices("Hat-2");
                        DisposeAudio();
                        InitAudio("Hat-2");
                        mediachannelconfig.UseJitterBuffer = true;
                        ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                        call2.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);

                        // Recorder connectors are wired before recording starts, and both happen
                        // before StartMediaDevices, so recording is in place when audio begins to
                        // flow.
                        if (Settings.Default.IsAutoRecordOn == true)
                        {
                            InitRecorder("Hat-2");
                            RecorderConnectorSetup("Hat-2");
                            StartRecording("Hat-2");
                        }
                        StartMediaDevices("Hat-2");
                        ConnectorSetup("Hat-2");
                        AttachMediaToCall(call2, "Hat-2");
                        TriggerExecuteMethod("showtotalyactivemicrophone");
                    }
                }

                catch (NullReferenceException e)
                {
                    // Exceptions, including a null call2 reaching the CallID read, are logged and
                    // swallowed. The line-two status set above stays as "Line2InCall".
                    Logger.Log4Net.log4galtezo.Error("Line2InCall esnasında hata ile karşılaşıldı " + e.Message);

                }

                catch (AccessViolationException ve)
                {
                    Logger.Log4Net.log4galtezo.Error("Line2InCall esnasında hata ile karşılaşıldı " + ve.Message);
                }

                catch (Exception e)
                {
                    Logger.Log4Net.log4galtezo.Error("Hat-2'deki konuşma durumu esnasında hata ile karşılaştı " + e.Message);
                }

            }

        }

        /// <summary>
        /// Line-three counterpart of Line2InCall, working on call3, the "Hat-3" key and
        /// "line3remoteidgroup", with its "true" flag in the ninth UpdateCallInfo slot.
        /// </summary>
        private void Line3InCall()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    Application.Current.Properties["Line3CallStatus"] = "Line3InCall";

                    // Keeps at most the first 30 characters of call3's CallID, in the same way as
                    // Uniqueid2.
                    Uniqueid3 = call3.CallID.Substring(0, Math.Min(30, call3.CallID.Length));

                    TriggerExecuteMethod("showhangupbutton");

                    if (call3 != null && call3.IsIncoming)
                    {
                        if (call3.DialInfo.CallerDisplay != null)
                        {
                            // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                            CallParty4Screen = call3.DialInfo.CallerDisplay + " - " + call3.DialInfo.CallerID;
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo(Properties.Languages.Lang.Lineconnected, CallParty4Screen, "Hat-3", "line3", null, "", "", "", "true", "");
                            });
                        }

                        else
                        {
                            // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                            CallParty4Screen = call3.DialInfo.CallerID;
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo(Properties.Languages.Lang.Lineconnected, CallParty4Screen, "Hat-3", "line3", null, "", "", "", "true", "");
                            });
                        }
                    }

                    else if (call3 != null && !call3.IsIncoming)
                    {
                        // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                        CallParty4Screen = call3.DialInfo.DialedString;
                        Task.Delay(250).ContinueWith(t =>
                        {
                            UpdateCallInfo(Properties.Languages.Lang.Lineconnected, CallParty4Screen, "Hat-3", "line3", null, "", "", "", "true", "");
                        });

                        if (call3.DialInfo.DialedString.Equals("1") == true)
                        {
                            // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                            CallParty4Screen = sipMessageManipulator.lastcallgroupcaller;
                            call3.CustomProperties.AddOrUpdate("line3remoteidgroup", sipMessageManipulator.lastcallgroupcaller);
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo(Properties.Languages.Lang.Lineconnected, CallParty4Screen, "Hat-3", "line3", null, "", "", "", "true", "");
                            });
                        }

                    }

                    mediachannelconfig.UseJitterBuffer = true;
                    ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                    call3.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                    StopAutoAnswerTone();

                    // Same relabel-or-rebuild decision as the other lines, driven by the shared
                    // conferenceRoom and IsConfOnHold state.
                    if (conferenceRoom != null)
                    {
                        if (conferenceRoom.ParticipantCount > 0 && IsConfOnHold == false)
                        {
                            Logger.Log4Net.log4galtezo.Debug("Konferans aktifken incall a geldi. Hat-3");

                            CallParty4Screen = Properties.Languages.Lang.Conference;
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo("", CallParty4Screen, null, null, null, "", "", "", "true", "");
                            });
                        }
                        else
                        {
                            StopAutoAnswerTone();
                            // The third UpdateShowCallTimer slot is the one set for line three.
                            UpdateShowCallTimer(null, null, true, null);
                            StopOutgoingRinging();
                            StopIncomingRinging();
                            StopHangupTone();
                            StopRingDevice("Hat-3");
                            StopMediaDevices("Hat-3");
                            InitAudio("Hat-3");
                            mediachannelconfig.UseJitterBuffer = true;
                            ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                            call3.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                            StartMediaDevices("Hat-3");
                            ConnectorSetup("Hat-3");
                            AttachMediaToCall(call3, "Hat-3");
                            TriggerExecuteMethod("showtotalyactivemicrophone");
                        }
                    }

                    else
                    {
                        StopAutoAnswerTone();
                        UpdateShowCallTimer(null, null, true, null);
                        StopOutgoingRinging();
                        StopIncomingRinging();
                        StopHangupTone();
                        StopRingDevice("Hat-3");
                        StopMediaDevices("Hat-3");
                        DisposeAudio();
                        InitAudio("Hat-3");
                        mediachannelconfig.UseJitterBuffer = true;
                        ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                        call3.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);

                        // Recording for line three is set up in the same connector-then-start
                        // order as lines two and four.
                        if (Settings.Default.IsAutoRecordOn == true)
                        {
                            InitRecorder("Hat-3");
                            RecorderConnectorSetup("Hat-3");
                            StartRecording("Hat-3");
                        }
                        StartMediaDevices("Hat-3");
                        ConnectorSetup("Hat-3");
                        AttachMediaToCall(call3, "Hat-3");
                        TriggerExecuteMethod("showtotalyactivemicrophone");
                    }


                }

                catch (NullReferenceException e)
                {
                    // Logged and swallowed like the other lines. No permit or lock needs releasing
                    // beyond the lock statement's own exit.
                    Logger.Log4Net.log4galtezo.Error("Line3InCall esnasında hata ile karşılaşıldı " + e.Message);
                }

                catch (AccessViolationException ve)
                {
                    Logger.Log4Net.log4galtezo.Error("Line3InCall esnasında hata ile karşılaşıldı " + ve.Message);
                }

                catch (Exception e)
                {
                    Logger.Log4Net.log4galtezo.Error("Hat-3'deki konuşma durumu esnasında hata ile karşılaştı " + e.Message);
                }

            }

        }

        /// <summary>
        /// Line-four counterpart, working on call4, the "Hat-4" key and "line4remoteidgroup", with
        /// its "true" flag in the last UpdateCallInfo slot.
        /// </summary>
        private void Line4InCall()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    Application.Current.Properties["Line4CallStatus"] = "Line4InCall";

                    // Keeps at most 30 characters of call4's CallID. A null call4 throws here and
                    // is logged by the NullReferenceException handler.
                    Uniqueid4 = call4.CallID.Substring(0, Math.Min(30, call4.CallID.Length));

                    TriggerExecuteMethod("showhangupbutton");

                    if (call4 != null && call4.IsIncoming)
                    {
                        if (call4.DialInfo.CallerDisplay != null)
                        {
                            // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                            CallParty4Screen = call4.DialInfo.CallerDisplay + " - " + call4.DialInfo.CallerID;
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo(Properties.Languages.Lang.Lineconnected, CallParty4Screen, "Hat-4", "line4", null, "", "", "", "", "true");
                            });
                        }

                        else
                        {
                            // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                            CallParty4Screen = call4.DialInfo.CallerID;
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo(Properties.Languages.Lang.Lineconnected, CallParty4Screen, "Hat-4", "line4", null, "", "", "", "", "true");
                            });
                        }
                    }

                    else if (call4 != null && !call4.IsIncoming)
                    {
                        // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                        CallParty4Screen = call4.DialInfo.DialedString;
                        Task.Delay(250).ContinueWith(t =>
                        {
                            UpdateCallInfo(Properties.Languages.Lang.Lineconnected, CallParty4Screen, "Hat-4", "line4", null, "", "", "", "", "true");
                        });

                        if (call4.DialInfo.DialedString.Equals("1") == true)
                        {
                            // note: we need this first (an_innocent_looking) assignment as the next task triggers running at client side before Execute
                            CallParty4Screen = sipMessageManipulator.lastcallgroupcaller;
                            call4.CustomProperties.AddOrUpdate("line4remoteidgroup", sipMessageManipulator.lastcallgroupcaller);
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo(Properties.Languages.Lang.Lineconnected, CallParty4Screen, "Hat-4", "line4", null, "", "", "", "", "true");
                            });
                        }

                    }

                    // The jitter-buffer config is applied to call4 before the conference decision,
                    // as on lines two and three.
                    mediachannelconfig.UseJitterBuffer = true;
                    ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                    call4.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                    StopAutoAnswerTone();

                    if (conferenceRoom != null)
                    {
                        if (conferenceRoom.ParticipantCount > 0 && IsConfOnHold == false)
                        {
                            Logger.Log4Net.log4galtezo.Debug("Konferans aktifken incall a geldi. Hat-4");

                            CallParty4Screen = Properties.Languages.Lang.Conference;
                            Task.Delay(250).ContinueWith(t =>
                            {
                                UpdateCallInfo("", CallParty4Screen, null, null, null, "", "", "", "", "true");
                            });
                        }

                        else
                        {
                            StopAutoAnswerTone();
                            // Sets the fourth timer slot, leaving the other lines' timers as null
                            // arguments.
                            UpdateShowCallTimer(null, null, null, true);
                            StopOutgoingRinging();
                            StopIncomingRinging();
                            StopHangupTone();
                            StopRingDevice("Hat-4");
                            StopMediaDevices("Hat-4");
                            InitAudio("Hat-4");
                            mediachannelconfig.UseJitterBuffer = true;
                            ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                            call4.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);
                            StartMediaDevices("Hat-4");
                            ConnectorSetup("Hat-4");
                            AttachMediaToCall(call4, "Hat-4");
                            TriggerExecuteMethod("showtotalyactivemicrophone");
                        }
                    }

                    else
                    {
                        StopAutoAnswerTone();
                        UpdateShowCallTimer(null, null, null, true);
                        StopOutgoingRinging();
                        StopIncomingRinging();
                        StopHangupTone();
                        StopRingDevice("Hat-4");
                        StopMediaDevices("Hat-4");
                        DisposeAudio();
                        InitAudio("Hat-4");
                        mediachannelconfig.UseJitterBuffer = true;
                        ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                        call4.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);

                        // The auto-record setting is read when line four connects, with the same
                        // recorder order as lines two and three.
                        if (Settings.Default.IsAutoRecordOn == true)
                        {
                            InitRecorder("Hat-4");
                            RecorderConnectorSetup("Hat-4");
                            StartRecording("Hat-4");
                        }

                        StartMediaDevices("Hat-4");
                        ConnectorSetup("Hat-4");
                        AttachMediaToCall(call4, "Hat-4");
                        TriggerExecuteMethod("showtotalyactivemicrophone");
                    }
                }

                catch (NullReferenceException e)
                {
                    // Line four's exceptions are logged and not rethrown, so the caller sees a
                    // normal return.
                    Logger.Log4Net.log4galtezo.Error("Line4InCall esnasında hata ile karşılaşıldı " + e.Message);
                }

                catch (AccessViolationException ve)
                {
                    Logger.Log4Net.log4galtezo.Error("Line4InCall esnasında hata ile karşılaşıldı " + ve.Message);
                }

                catch (Exception e)
                {
                    Logger.Log4Net.log4galtezo.Error("Hat-4'deki konuşma durumu esnasında hata ile karşılaştı " + e.Message);
                }

            }

        }

        /// <summary>
        /// Puts line one on hold. It clears the remote-party text, stops the call timer and
        /// microphone icons, replaces the "Hat-1" media devices with the MP3 player, and can post a
        /// hold event over HTTP. It serializes with Line1InCall through both lockOfInternalLine and
        /// semaphore4calls.
        /// </summary>
        private void Line1Hold()
        {
            lock (lockOfInternalLine)
            {
                try
                {
                    // Takes the same permit as Line1InCall. The finally block returns it on every
                    // exit path, including a caught exception.
                    semaphore4calls.Wait();
                    // The call's audio channel config is updated before the media devices are
                    // stopped. If call is null, SetChannelConfig throws and the rest of the hold
                    // work is skipped.
                    mediachannelconfig.UseJitterBuffer = true;
                    ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                    call.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);

                    // The first update clears the remote-party text and passes "false" in line
                    // one's flag slot.
                    UpdateCallInfo("", "", "", "", (int?)null, "", "false", "", "", ""); //remove talkingto at database
                    // When any of the four lines has a call object, a second update immediately
                    // replaces the cleared text with the fixed hold message.
                    if (call != null || call2 != null || call3 != null || call4 != null)
                    {
                        UpdateCallInfo("", "Tüm hatlar beklemede.", "", "", (int?)null, "", "false", "", "", ""); //remove talkingto at database
                    }
                    UpdateShowCallTimer(false, null, null, null);
                    // Hides the microphone icons, since line one's microphone is about to be
                    // disconnected by StopMediaDevices.
                    TriggerExecuteMethod("closemicrophoneicons");

                    StopAutoAnswerTone();
                    StopOutgoingRinging();
                    StopIncomingRinging();
                    StopHangupTone();
                    // Stops ringing and the Hat-1 devices before the MP3 player is set up, so the
                    // player does not run alongside the live microphone and speaker chain.
                    StopRingDevice("Hat-1");
                    StopMediaDevices("Hat-1");
                    // The player is created, bound to the "Hat-1" line, and then started.
                    // Line1InCall's conference branch calls StopMP3Player("Hat-1") when the line
                    // is taken off hold.
                    InitMP3Player();
                    MP3PlayerSetup("Hat-1");
                    StartMP3Player();

                    // A hold event is posted only when a post URL is configured and the user has
                    // chosen the hold event among the events to send.
                    if (call != null)
                    {
                        // The direction tag sent is "gelencagri" for an incoming call and
                        // "gidencagri" for an outgoing one. The two conditions differ only in
                        // IsIncoming, so at most one post is sent.
                        if (call.IsIncoming && string.IsNullOrEmpty(Settings.Default.PostURL) == false && integrationvmd.Selectedeventsforsend.Contains(Properties.Languages.Lang.Eventforsendhold))
                        {
                            // Task.Run starts the post without awaiting it. Failures inside
                            // SendcalleventaspostAsync are not seen by this method's catch, and
                            // the lock and permit are released without waiting for the HTTP
                            // request to finish.
                            Task.Run(async () =>
                            await this.calleventsposter.SendcalleventaspostAsync(Settings.Default.PostURL, CallID, Callerid, DialedNumber, "gelencagri", "hold", null, "first", null));
                        }

                        // Outgoing-call version of the post above. It sends the same CallID,
                        // Callerid and DialedNumber fields with the outgoing direction tag.
                        if (call.IsIncoming == false && string.IsNullOrEmpty(Settings.Default.PostURL) == false && integrationvmd.Selectedeventsforsend.Contains(Properties.Languages.Lang.Eventforsendhold))
                        {
                            Task.Run(async () =>
                            await this.calleventsposter.SendcalleventaspostAsync(Settings.Default.PostURL, CallID, Callerid, DialedNumber, "gidencagri", "hold", null, "first", null));
                        }
                    }
                }

                catch (Exception e)
                {
                    // Any failure in the hold sequence is only logged. Some steps may already have
                    // run, for example the devices stopped but the MP3 player not started.
                    Logger.Log4Net.log4galtezo.Error("Hat-1'deki bekleme durumu esnasında hata ile karşılaştı " + e.Message);
                }

                finally
                {
                    // Releasing in finally keeps semaphore4calls balanced. Without it, a caught
                    // exception would leave the permit taken, and the next Line1InCall or
                    // Line1Hold would block in Wait while holding lockOfInternalLine.
                    semaphore4calls.Release();
                    Logger.Log4Net.log4galtezo.Warn("Line1Hold semaphore tamamlandı");
                }
            }


        }

    }
}
