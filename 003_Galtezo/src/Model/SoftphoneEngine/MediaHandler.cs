/*
 * Holds the softphone's shared audio and per-line call state in one lazily created object: four
 * call slots (call to call4), each with its own jitter-buffered channel config, timers, recording
 * names and call details. The constructor builds those configs and helper objects, then fills
 * resource file paths under the roaming application data folder. SetDefaultDevice opens the system
 * default microphone and speaker and stores their names in Settings.
 * SubmitContinueAfterRefreshExecute compares the open devices with those names and, when they
 * differ, stopped or are gone, tears down media for the first slot that is InCall. It rebuilds
 * that slot through InitAudio, ConnectorSetup, StartMediaDevices and AttachMediaToCall. InitAudio,
 * under lockOfSoftphone, reopens speakers, keeps or replaces the microphone, and creates the
 * sender, receiver, connector, enhancers, mixers and forwarder once each.
 */
using static Galtezo.Logger.Log4Net;
using Galtezo.Model.CallEventBrowserOpen;
using Galtezo.Model.CallEventPoster;
using Galtezo.Model.CallQualityManagement;
using Galtezo.Model.History;
using Galtezo.Model.Recording;
using Galtezo.Model.SIPAndSDP;
using Galtezo.Properties;
using Galtezo.ViewModel;
using Newtonsoft.Json;
using Ozeki.Common;
using Ozeki.Media;
using Ozeki.VoIP;
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace Galtezo.Model.SoftphoneEngine
{
    public partial class MediaHandler
    {
       
        /// <summary>
        /// The single handler, created by the Instance getter on its first read and returned on
        /// every later read.
        /// </summary>
        private static MediaHandler instance=null;
        private DispatcherTimer dt = new DispatcherTimer(); 

        /// <summary>
        /// Private, so Instance is the only way to get a handler.
        /// </summary>
        private MediaHandler() {
            // lockOfInternalLine and lockOfSoftphone are static, but they are set here in the
            // instance constructor. They stay null until Instance is first read, and InitAudio's
            // lock on lockOfSoftphone depends on this having run.
            lockOfInternalLine = new object();
            lockOfSoftphone = new object();
            // An initial count of 1 lets one holder in at a time.
            semaphore4calls=new SemaphoreSlim(1);
            // One config per call slot (mediachannelconfig for call, 2 for call2, and so on), each
            // with the jitter buffer on. Update is passed the same object as both arguments.
            mediachannelconfig = new MediaChannelConfig();
            mediachannelconfig.UseJitterBuffer = true;
            ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
            mediachannelconfig2 = new MediaChannelConfig();
            mediachannelconfig2.UseJitterBuffer = true;
            ChannelConfigEx.Update(mediachannelconfig2, mediachannelconfig2);
            mediachannelconfig3 = new MediaChannelConfig();
            mediachannelconfig3.UseJitterBuffer = true;
            ChannelConfigEx.Update(mediachannelconfig3, mediachannelconfig3);
            mediachannelconfig4 = new MediaChannelConfig();
            mediachannelconfig4.UseJitterBuffer = true;
            ChannelConfigEx.Update(mediachannelconfig4, mediachannelconfig4);
            // Nothing sets these properties before this point in a new instance, so each of these
            // null checks passes and every collaborator is created exactly once here. The SIP
            // manipulator is taken from its own Instance rather than newly built.
            if (sipMessageManipulator == null)
            {
                sipMessageManipulator = SIP_CustomMessageManipulator.Instance;
            }
            if (sdpMessageManipulator == null)
            {
                sdpMessageManipulator = new SDP_CustomMessageManipulator();
            }
            if(historyToDatabase == null) { historyToDatabase = new CallHistoryToDatabase(); }
            if (recordFixer == null)
            { 
                recordFixer = new RecordFixer();
            }
            if (calleventsposter == null)
            { 
            calleventsposter = new CallEventsPoster();
            }
            if (calleventsbrowseropener == null)
            { 
                calleventsbrowseropener = new CallEventsBrowserOpener();
            }
            if (callQualityManager == null) { callQualityManager=new CallQualityManager(); }
            // Takes the default microphone up front, so microphone can be non-null before
            // InitAudio ever runs.
            microphone = Microphone.GetDefaultDevice();
            IsAllLinesSelected = false;
            IsConfOnHold = false;
            // SpecialFolder.ApplicationData is the user's roaming folder, for example
            // C:\Users\<user>\AppData\Roaming on Windows. Each tone path below is that folder
            // combined with a fixed resources subfolder and a file name.
            appdatafolderpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Wrapping the combined absolute path in a Uri and reading LocalPath turns it back
            // into a plain file-system path string. incomingringingpath is not set in this
            // constructor.
            outgoingringingpath = new Uri(Path.Combine(appdatafolderpath, @"Evbenex\Galtezo\netgsmresources\ringback.wav")).LocalPath;
            autoanswertonepath = new Uri(Path.Combine(appdatafolderpath, @"Evbenex\Galtezo\netgsmresources\auto_answer_beep.wav")).LocalPath;
            hanguptonepath = new Uri(Path.Combine(appdatafolderpath, @"Evbenex\Galtezo\netgsmresources\hanguptone_02.wav")).LocalPath;
            // iconFilePath is the resources folder itself, ending in a backslash, so a file name
            // can be appended directly. mp3FilePath points at one mp3 file in the same folder.
            iconFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\netgsmresources\");
            mp3FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\netgsmresources\bekleme.mp3");
            // isTimeUp starts true, and its setter is private to this class.
            isTimeUp = true;
        }
        public static MediaHandler Instance {
            get {
                if (instance == null) {
                        instance = new MediaHandler();

                }
                return instance;
            }
        }
        /// <summary>
        /// Each read builds a new ViewModelLocator and returns its IntegrationViewModel. Whether
        /// two reads give the same view model depends on that locator.
        /// </summary>
        public IntegrationViewModel integrationvmd
        {
            get
            {
                return new ViewModelLocator().IntegrationViewModel;
            }
        }

        /// <summary>
        /// Four independent call slots. SubmitContinueAfterRefreshExecute checks them in the order
        /// call, call2, call3, call4.
        /// </summary>
        public Ozeki.VoIP.IPhoneCall call {  get; set; }
        public Ozeki.VoIP.IPhoneCall call2 { get; set;}
        public Ozeki.VoIP.IPhoneCall call3 { get; set; }
        public Ozeki.VoIP.IPhoneCall call4 { get; set; }
        public static Object lockOfInternalLine { get; set; }
        public static Object lockOfSoftphone { get; set; }
        public SemaphoreSlim semaphore4calls {  get; set; }
        public Ozeki.Media.MediaConnector connector {  get; set; }
        public Ozeki.VoIP.PhoneCallAudioSender mediaSender {  get; set; }
        public Ozeki.VoIP.PhoneCallAudioReceiver mediaReceiver { get; set; }
        /// <summary>
        /// Separate mixers for microphone, call speaker, ring speaker and mp3 playback. InitAudio
        /// creates each one only when it is null.
        /// </summary>
        public Ozeki.Media.AudioMixerMediaHandler Micaudiomixermediahandler { get; set; }
        public Ozeki.Media.AudioMixerMediaHandler Speakeraudiomixermediahandler { get; set; }
        public Ozeki.Media.AudioMixerMediaHandler RingSpeakeraudiomixermediahandler { get; set; }
        public Ozeki.Media.AudioMixerMediaHandler MP3Playermixermediahandler { get; set; }
        public Ozeki.Media.AudioForwarder audioforwarder { get; set; }
        public Ozeki.Media.MediaChannelConfig mediachannelconfig { get; set; }
        public Ozeki.Media.MediaChannelConfig mediachannelconfig2 { get; set; }
        public Ozeki.Media.MediaChannelConfig mediachannelconfig3 { get; set; }
        public Ozeki.Media.MediaChannelConfig mediachannelconfig4 { get; set; }
        public Ozeki.Media.Microphone microphone { get; set; }
      

        /// <summary>
        /// speaker carries call audio and speaker4ring carries ringing. InitAudio disposes and
        /// reopens both on every run.
        /// </summary>
        public Ozeki.Media.Speaker speaker { get; set; }
        public Ozeki.Media.Speaker speaker4ring { get; set; }
        /// <summary>
        /// Enhancers for the microphone, speaker and recording paths. The first two take their
        /// format from the device that is open when they are created, and RecaudioProcessor always
        /// uses a default AudioFormat.
        /// </summary>
        public Ozeki.Media.AudioQualityEnhancer MicaudioProcessor { get; set; }
        public Ozeki.Media.AudioQualityEnhancer SpeakeraudioProcessor { get; set; }
        public Ozeki.Media.AudioQualityEnhancer RecaudioProcessor { get; set; }

        public Ozeki.VoIP.DtmfEventWavePlayer dtmfPlayer { get; set; }
        public Ozeki.Media.AudioDeviceInfo SelectedMicrophone { get; set; }
        public Ozeki.Media.AudioDeviceInfo SelectedSpeaker { get; set; }
        public Ozeki.Media.AudioDeviceInfo SelectedSpeaker4Ring { get; set; }
        public Ozeki.Media.WaveStreamPlayback incomingringingplayer { get; set; }
        public Ozeki.Media.WaveStreamPlayback autoanswertoneplayer { get; set; }
        public Ozeki.Media.WaveStreamPlayback outgoingringingplayer { get; set; }
        public Ozeki.Media.WaveStreamPlayback hanguptoneplayer { get; set; }
        public Ozeki.Media.MP3StreamPlayback mp3player { get; set; }

        public CallQualityManager callQualityManager {  get; set; }  
        public string appdatafolderpath { get; set; }
        public string incomingringingpath { get; set; }
        public string autoanswertonepath { get; set; }
        public string outgoingringingpath { get; set; }
        public string hanguptonepath { get; set; }
        /// <summary>
        /// Per-slot call durations, plus one for the conference, held as plain integers.
        /// </summary>
        public int durationofcall { get; set; }
        public int durationofcall2 { get; set; }
      
       
        public int durationofcall3 { get; set; }
        public int durationofcall4 { get; set; }
        public int durationofconf {  get; set; }
        public string RemoteIdOfCall {  get; set; }
        public string CallParty4Screen {  get; set; }

       
        /// <summary>
        /// Callbacks paired with the System.Threading.Timer properties below. Those timers run
        /// their callbacks on thread-pool threads, not on the WPF dispatcher thread.
        /// </summary>
        public TimerCallback firsttimercallback {  get; set; }
        public TimerCallback secondtimercallback { get; set; }
        public TimerCallback thirdtimercallback { get; set; }
        public TimerCallback fourthtimercallback { get; set; }
        public TimerCallback conftimercallback { get; set; }

        public System.Threading.Timer dispatcherTimerFirstWithoutFreeze { get; set; }
        public System.Threading.Timer dispatcherTimerSecondWithoutFreeze { get; set; }
        public System.Threading.Timer dispatcherTimerThirdWithoutFreeze { get; set; }
        public System.Threading.Timer dispatcherTimerFourthWithoutFreeze { get; set; }
        public System.Threading.Timer dispatcherTimerConfWithoutFreeze { get; set; }
        public SIP_CustomMessageManipulator sipMessageManipulator {  get; set; }
        public SDP_CustomMessageManipulator sdpMessageManipulator { get; set; }
        public ConferenceRoom conferenceRoom { get; set; }
        public RecordFixer recordFixer { get; set; }

        private string iconFilePath { get; set; }

        private string mp3FilePath { get; set; }

        /// <summary>
        /// Display texts for each slot's timer and the conference timer. Only this class can set
        /// them.
        /// </summary>
        public string TimerTextFirst { get; private set; }
        public string TimerTextSecond { get; private set; }
        public string TimerTextThird { get; private set; }
        public string TimerTextFourth { get; private set; }
        public string TimerTextConf { get; private set; }

        public TimerCallback apptimercallback { get; set; }

        public System.Threading.Timer dispatcherTimerappWithoutFreeze {  get; set; }

        public bool IsAllLinesSelected { get; set; }  
        public bool IsConfOnHold { get; set; }
        public CallHistoryToDatabase historyToDatabase { get; set; }
        private int secondToRedirect { get; set; }
        public string filename { get; private set; }
        public string filenameline2 { get; private set; }
        public string filenameline3 { get; private set; }
        public string filenameline4 { get; private set; }
        public Ozeki.Media.WaveStreamRecorder recorder { get; set; }
        public string Uniqueid { get; private set; }
        public string Uniqueid2 { get; private set; }
        public string Uniqueid3 { get; private set; }
        public string Uniqueid4 { get; private set; }
        /// <summary>
        /// Written as System.Timers.Timer because both System.Timers and System.Threading are
        /// imported, and both declare a Timer type.
        /// </summary>
        public System.Timers.Timer _delayTimer { get; private set; }
        public DateTime time { get; private set; }
        public bool isTimeUp { get; private set; }
        public CallEventsPoster calleventsposter { get; set; }
        public CallEventsBrowserOpener calleventsbrowseropener { get; set; }
        /// <summary>
        /// Per-slot call details, all with private setters. The unsuffixed set belongs to call, and
        /// the suffixes 2 to 4 match call2 to call4.
        /// </summary>
        public string  DialedNumber {  get; private set; }
        public string Callstate { get; private set; }
        public string Reasonofstate { get; private set; }
        public string Callerid { get; private set; }
        public string CallerDisplay { get; private set; }
        public string CallID { get; private set; }
        public string CallHour { get; private set; }
        public string DialedNumber2 { get; private set; }
        public string Callstate2 { get; private set; }
        public string Reasonofstate2 { get; private set; }
        public string Callerid2 { get; private set; }
        public string CallerDisplay2 { get; private set; }
        public string CallID2 { get; private set; }
        public string CallHour2 { get; private set; }
        public string DialedNumber3 { get; private set; }
        public string Callstate3 { get; private set; }
        public string Reasonofstate3 { get; private set; }
        public string Callerid3 { get; private set; }
        public string CallerDisplay3 { get; private set; }
        public string CallID3 { get; private set; }
        public string CallHour3 { get; private set; }
        public string DialedNumber4 { get; private set; }
        public string Callstate4 { get; private set; }
        public string Reasonofstate4 { get; private set; }
        public string Callerid4 { get; private set; }
        public string CallerDisplay4 { get; private set; }
        public string CallID4 { get; private set; }
        public string CallHour4 { get; private set; }
        public string duration { get; private set; }
        public string duration2 { get; private set; }
        public string duration3 { get; private set; }
        public string duration4 { get; private set; }

        /// <summary>
        /// On .NET Framework, these two attributes let the catch block below also receive
        /// corrupted-state exceptions, such as access violations from native audio code, that would
        /// otherwise skip it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void SetDefaultDevice()
        {
            try
            {
                // If either default device is null, the DeviceInfo access below throws, is caught
                // and logged. For example, with a microphone present but no speaker,
                // MicrophoneName is updated and the two speaker names keep their old values.
                microphone = Microphone.GetDefaultDevice();
                speaker = Speaker.GetDefaultDevice();
                Settings.Default.MicrophoneName = microphone.DeviceInfo.ProductName;
                Settings.Default.SpeakerName = speaker.DeviceInfo.ProductName;
                // Both speaker settings get the same default speaker's name, so ringing and call
                // audio are recorded as the same device. No Settings.Default.Save call is made
                // here.
                Settings.Default.SpeakerName4Ring = speaker.DeviceInfo.ProductName;
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged, without the stack trace.
                log4galtezo.Error("Default cihazlar seçilirken hata oldu." + ex.Message);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void SubmitContinueAfterRefreshExecute(object sender)
        {
            try
            {
                // True when the microphone is null, stopped or named differently from
                // Settings.Default.MicrophoneName, or the same holds for the speaker against
                // SpeakerName. State is compared as a lower-case string, so the enum value Stopped
                // matches "stopped". Example: the saved name is X and the open microphone reports
                // Y, so media is rebuilt. If every check is false, the method does nothing.
                if (microphone == null || (microphone != null && microphone.State.ToString().ToLower().Equals("stopped") || (microphone != null && !microphone.DeviceInfo.ProductName.Equals(Settings.Default.MicrophoneName)) || (speaker == null || (speaker != null && speaker.State.ToString().ToLower().Equals("stopped") || (speaker != null && !speaker.DeviceInfo.ProductName.Equals(Settings.Default.SpeakerName))))))
                {


                    // Only the first slot found InCall is rebuilt. Slots that are ringing or on
                    // hold are not considered, and any later InCall slot is left as it is.
                    if (call != null && call.CallState == CallState.InCall) //hat 1
                    {
                        // Teardown order: stop this line's ring device and media devices, stop
                        // every tone player and the DTMF player, then call DestroyEverything
                        // before any new object is created.
                        StopRingDevice("Hat-1");
                        StopMediaDevices("Hat-1");
                        StopHangupTone();
                        StopAutoAnswerTone();
                        StopIncomingRinging();
                        StopOutgoingRinging();
                        if (dtmfPlayer != null)
                        {
                            dtmfPlayer.Stop();
                        }
                        DestroyEverything();

                        // The microphone is disposed and cleared so that InitAudio takes its
                        // microphone == null branch and opens a fresh device rather than checking
                        // the old one.
                        if (microphone != null)
                        {
                            microphone.Dispose();
                            microphone = null;
                        }

                        // Blocks the calling thread for 500 ms between teardown and rebuild. If
                        // this runs on the UI thread, the window does not respond for that time.
                        Task.Delay(500).Wait();

                        // Jitter buffering is set again and the config is pushed to the call's
                        // audio channel before the new devices are attached.
                        mediachannelconfig.UseJitterBuffer = true;
                        ChannelConfigEx.Update(mediachannelconfig, mediachannelconfig);
                        call.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig);

                        // InitAudio runs first so that microphone, speaker, mediaSender,
                        // mediaReceiver, connector and the mixers are filled before the next three
                        // calls are made with the same trigger string.
                        InitAudio("Hat-1");
                        ConnectorSetup("Hat-1");
                        StartMediaDevices("Hat-1");
                        AttachMediaToCall(call, "Hat-1");

                    }
                    else if (call2 != null && call2.CallState == CallState.InCall) //hat 2
                    {
                        StopRingDevice("Hat-2");
                        StopMediaDevices("Hat-2");
                        StopHangupTone();
                        StopAutoAnswerTone();
                        StopIncomingRinging();
                        StopOutgoingRinging();
                        if (dtmfPlayer != null)
                        {
                            dtmfPlayer.Stop();
                        }
                        DestroyEverything();


                        if (microphone != null)
                        {
                            microphone.Dispose();

                            microphone = null;
                        }



                        Task.Delay(500).Wait();


                        mediachannelconfig2.UseJitterBuffer = true;
                        ChannelConfigEx.Update(mediachannelconfig2, mediachannelconfig2);

                        call2.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig2);

                        InitAudio("Hat-2");
                        ConnectorSetup("Hat-2");
                        StartMediaDevices("Hat-2");

                        AttachMediaToCall(call2, "Hat-2");


                    }
                    else if (call3 != null && call3.CallState == CallState.InCall) //hat 3
                    {
                        StopRingDevice("Hat-3");
                        StopMediaDevices("Hat-3");
                        StopHangupTone();
                        StopAutoAnswerTone();
                        StopIncomingRinging();
                        StopOutgoingRinging();
                        if (dtmfPlayer != null)
                        {
                            dtmfPlayer.Stop();
                        }
                        DestroyEverything();


                        if (microphone != null)
                        {
                            microphone.Dispose();

                            microphone = null;
                        }

                        Task.Delay(500).Wait();


                        mediachannelconfig3.UseJitterBuffer = true;
                        ChannelConfigEx.Update(mediachannelconfig3, mediachannelconfig3);
                        call3.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig3);

                        InitAudio("Hat-3");
                        ConnectorSetup("Hat-3");
                        StartMediaDevices("Hat-3");

                        AttachMediaToCall(call3, "Hat-3");


                    }
                    else if (call4 != null && call4.CallState == CallState.InCall) //hat 4
                    {
                        StopRingDevice("Hat-4");
                        StopMediaDevices("Hat-4");
                        StopHangupTone();
                        StopAutoAnswerTone();
                        StopIncomingRinging();
                        StopOutgoingRinging();
                        if (dtmfPlayer != null)
                        {
                            dtmfPlayer.Stop();
                        }
                        DestroyEverything();

                        if (microphone != null)
                        {
                            microphone.Dispose();

                            microphone = null;
                        }

                        Task.Delay(500).Wait();

                        mediachannelconfig4.UseJitterBuffer = true;
                        ChannelConfigEx.Update(mediachannelconfig4, mediachannelconfig4);
                        call4.Media.SetChannelConfig(CodecMediaType.Audio, mediachannelconfig4);

                        InitAudio("Hat-4");
                        ConnectorSetup("Hat-4");
                        StartMediaDevices("Hat-4");

                        AttachMediaToCall(call4, "Hat-4");


                    }
                    else
                    {
                        // Reached when the devices changed but no slot is InCall. Nothing is
                        // stopped or rebuilt in that case.
                        log4galtezo.Warn("Medya ögelerini tekrar çağrıya verme esnasında aktif çağrı bulunamadı.");
                    }

                }
            }
            catch (Exception execution)
            {
                // An exception after DestroyEverything skips the rebuild steps, leaving that line
                // torn down. The full exception text, including the stack trace, is logged.
                log4galtezo.Error("Medya ögelerini(Hoparlör,Mikrofon,Çalma Cihazı) yeniden çağrıya döndürme esnasında hata ile karşılaşıldı " + execution.ToString());
            }


        }



        /// <summary>
        /// Returns true only when mic is non-null and its DeviceInfo equals ainf. InitAudio treats
        /// false as "replace the open microphone".
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public bool SubmitPreviousMicrophoneDevice(Microphone mic, AudioDeviceInfo ainf)
        {
            try
            {
                if (mic == null)
                {
                    return false;
                }
                else
                {
                    // When ainf is null, Equals returns false, so a null target never counts as a
                    // match.
                    if (mic.DeviceInfo.Equals(ainf))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

            }
            catch (NullReferenceException nex)
            {
                log4galtezo.Error("Önceki Mikrofon Aletini Onaylarken hata ile karşılaşıldı " + nex.ToString());


                // Any failure during the comparison is logged and reported as no match, so a
                // caller using this result replaces the device rather than keeping it.
                return false;
            }
            catch (Exception ex)
            {

                log4galtezo.Error("Önceki Mikrofon Aletini Onaylarken hata ile karşılaşıldı " + ex.ToString());


                return false;
            }

        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public bool SubmitPreviousSpeakerDevice(Speaker spk, AudioDeviceInfo ainf)
        {
            try
            {
                if (spk == null)
                {
                    return false;
                }
                else
                {
                    if (spk.DeviceInfo.Equals(ainf))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

            }
            catch (NullReferenceException nex)
            {
                log4galtezo.Error("Önceki Speaker Aletini Onaylarken hata ile karşılaşıldı " + nex.ToString());


                return false;
            }
            catch (Exception ex)
            {

                log4galtezo.Error("Önceki Speaker Aletini Onaylarken hata ile karşılaşıldı " + ex.ToString());

                return false;
            }

        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void InitAudio(string calltrigger)
        {
            lock (lockOfSoftphone)
            {

                try
                {

                    // Both speakers are stopped before either is disposed. Speaker.DisposeDevices
                    // then releases the library's speaker devices, so both speakers are always
                    // reopened below, while the microphone may be kept.
                    if (speaker != null)
                    {
                        speaker.Stop();

                    }

                    if (speaker4ring != null)
                    {
                        speaker4ring.Stop();

                    }

                    if (speaker != null)
                    {
                        speaker.Dispose();
                        speaker = null;
                    }

                    if (speaker4ring != null)
                    {
                        speaker4ring.Dispose();
                        speaker4ring = null;
                    }

                    Speaker.DisposeDevices();



                    // Both branches of this device-count test run the same selection, so the count
                    // does not change which microphone ends up open.
                    if (Microphone.GetDevicesCount() == 1)
                    {
                        // An explicit selection wins. The open microphone is kept if it already
                        // matches SelectedMicrophone; otherwise it is disposed and the selected
                        // one is opened. Example: SelectedMicrophone is device A and the open one
                        // is default device B, so B is disposed and A is opened.
                        if (SelectedMicrophone != null)
                        {

                            if (microphone != null)
                            {
                                if (!SubmitPreviousMicrophoneDevice(microphone, SelectedMicrophone))
                                {
                                    if (microphone != null)
                                    {
                                        microphone.Dispose();
                                        microphone = null;
                                    }

                                    microphone = Microphone.GetDevice(SelectedMicrophone);
                                }
                            }
                            else
                            {
                                microphone = Microphone.GetDevice(SelectedMicrophone);
                            }

                        }
                        else
                        {
                            // With no selection, the system default is used, kept if already open.
                            // If there is no default device, microphone is left as it was, which
                            // may be null.
                            if (Microphone.GetDefaultDevice() != null)
                            {

                                if (microphone != null)
                                {
                                    if (!SubmitPreviousMicrophoneDevice(microphone, Microphone.GetDefaultDevice().DeviceInfo))
                                    {
                                        if (microphone != null)
                                        {
                                            microphone.Dispose();
                                            microphone = null;
                                        }

                                        microphone = Microphone.GetDefaultDevice();
                                    }
                                }
                                else
                                {
                                    microphone = Microphone.GetDefaultDevice();
                                }

                            }
                        }
                    }
                    else
                    {
                        if (SelectedMicrophone != null)
                        {

                            if (microphone != null)
                            {
                                if (!SubmitPreviousMicrophoneDevice(microphone, SelectedMicrophone))
                                {
                                    if (microphone != null)
                                    {
                                        microphone.Dispose();
                                        microphone = null;
                                    }

                                    microphone = Microphone.GetDevice(SelectedMicrophone);
                                }
                            }
                            else
                            {
                                microphone = Microphone.GetDevice(SelectedMicrophone);
                            }

                        }
                        else
                        {
                            if (Microphone.GetDefaultDevice() != null)
                            {

                                if (microphone != null)
                                {
                                    if (!SubmitPreviousMicrophoneDevice(microphone, Microphone.GetDefaultDevice().DeviceInfo))
                                    {
                                        if (microphone != null)
                                        {
                                            microphone.Dispose();
                                            microphone = null;
                                        }

                                        microphone = Microphone.GetDefaultDevice();
                                    }
                                }
                                else
                                {
                                    microphone = Microphone.GetDefaultDevice();
                                }

                            }
                        }

                    }

                    // speaker was disposed above, so it is always opened again here: the selection
                    // first, otherwise the default for Settings.Default.AudioAPI. With neither
                    // available, it stays null.
                    if (Speaker.GetDevicesCount() == 1)
                    {
                        if (SelectedSpeaker != null)
                        {

                           
                                speaker = Speaker.GetDevice(SelectedSpeaker, Settings.Default.AudioAPI);

                           
                        }
                        else
                        {
                            if (Speaker.GetDefaultDevice(Settings.Default.AudioAPI) != null)
                            {

                              
                                   speaker = Speaker.GetDefaultDevice(Settings.Default.AudioAPI);

                               
                            }
                        }
                    }
                    else
                    {
                        if (SelectedSpeaker != null)
                        {

                          
                                speaker = Speaker.GetDevice(SelectedSpeaker, Settings.Default.AudioAPI);

                            

                        }
                        else
                        {
                            if (Speaker.GetDefaultDevice(Settings.Default.AudioAPI) != null)
                            {

                                  
                                    speaker = Speaker.GetDefaultDevice(Settings.Default.AudioAPI);

                                

                            }
                        }

                    }


                    // The ring speaker is opened only while line 1 is in the Ringing state. In
                    // every other case speaker4ring stays null after the dispose above.
                    if (call != null && call.CallState == CallState.Ringing) //hat 1
                    {
                        if (Speaker.GetDevicesCount() == 1)
                        {
                            
                                // SelectedSpeaker4Ring takes priority over the default device, in
                                // the same way the call speaker is chosen.
                                if (SelectedSpeaker4Ring != null)
                                {

                                  
                                            speaker4ring = Speaker.GetDevice(SelectedSpeaker4Ring, Settings.Default.AudioAPI);
                                        
                                    

                                }
                                else
                                {
                                    if (Speaker.GetDefaultDevice(Settings.Default.AudioAPI) != null)
                                    {

                                       
                                                speaker4ring = Speaker.GetDefaultDevice(Settings.Default.AudioAPI);
                                          
                                       

                                    }
                                }
                            }
                            else
                            {
                                if (SelectedSpeaker4Ring != null)
                                {

                                   
                                            speaker4ring = Speaker.GetDevice(SelectedSpeaker4Ring, Settings.Default.AudioAPI);
                                       
                                   

                                }
                                else
                                {
                                    if (Speaker.GetDefaultDevice(Settings.Default.AudioAPI) != null)
                                    {

                                        
                                                speaker4ring = Speaker.GetDefaultDevice(Settings.Default.AudioAPI);
                                           
                                        

                                    }
                                }
                            }

                        
                    }


                    // These objects are created only when null. Later InitAudio runs reuse the
                    // existing sender, receiver and connector rather than building new ones.
                    if (mediaSender == null)
                    {
                        mediaSender = new PhoneCallAudioSender();


                    }

                    if (mediaReceiver == null)
                    {
                        mediaReceiver = new PhoneCallAudioReceiver();


                    }

                    if (connector == null)
                    {
                        connector = new MediaConnector();


                    }

                    // The enhancer takes the microphone's format only at creation. Because it is
                    // built once, a microphone opened later with another format keeps the first
                    // format, and a default AudioFormat is used when no microphone was open.
                    if (MicaudioProcessor == null)
                    {
                        if (microphone != null)
                        {
                            MicaudioProcessor = new AudioQualityEnhancer(microphone.MediaFormat);
                        }
                        else
                        {
                            MicaudioProcessor = new AudioQualityEnhancer(new AudioFormat());
                        }


                    }

                    // Same rule for the speaker enhancer: the format of the speaker open at first
                    // creation, or a default AudioFormat when none was open.
                    if (SpeakeraudioProcessor == null)
                    {
                        if (speaker != null)
                        {
                            SpeakeraudioProcessor = new AudioQualityEnhancer(speaker.MediaFormat);
                        }
                        else
                        {
                            SpeakeraudioProcessor = new AudioQualityEnhancer(new AudioFormat());
                        }


                    }

                    if(RecaudioProcessor == null)
                    {
                        RecaudioProcessor = new AudioQualityEnhancer(new AudioFormat());
                    }

                    if (Micaudiomixermediahandler == null)
                    {
                        Micaudiomixermediahandler = new AudioMixerMediaHandler();


                    }
                    if (Speakeraudiomixermediahandler == null)
                    {
                        Speakeraudiomixermediahandler = new AudioMixerMediaHandler();


                    }

                    if (RingSpeakeraudiomixermediahandler == null)
                    {
                        RingSpeakeraudiomixermediahandler = new AudioMixerMediaHandler();


                    }

                    if (MP3Playermixermediahandler == null)
                    {
                        MP3Playermixermediahandler = new AudioMixerMediaHandler();
                    }

                    // The forwarder is created once, like the mixers above.
                    if (audioforwarder == null)
                    {
                        audioforwarder = new AudioForwarder();


                    }


                    // DTMF setup runs last, inside the lock, after all media objects exist.
                    DTMFSetup();
                }
                catch (Exception ex)
                {
                    // Only ex.Message is logged. Objects already created or opened before the
                    // failure stay assigned.
                    log4galtezo.Error("Audio elemanları atanırken hata oldu." + ex.Message);
                }

            }
        }

    }
}
