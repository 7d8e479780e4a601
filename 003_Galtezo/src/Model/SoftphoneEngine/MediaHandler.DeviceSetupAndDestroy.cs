/*
 * Builds and tears down the softphone's Ozeki audio graph. It picks the microphone, the call
 * speaker and the ring speaker from the user's selection or the system default. It wires a local
 * DTMF wave player and an MP3 stream player through the shared MediaConnector, and later
 * disconnects each chain it knows about. Most methods run under lockOfSoftphone, so device fields
 * and connector links change under one lock; nested calls such as ConnectorDestroyer re-enter it,
 * which C# Monitor locks allow. DTMF is sent either as an out-of-band signal on an active call or
 * played locally, which needs DTMFSetup to have created and connected dtmfPlayer first.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;
using System.Threading.Tasks;
using System.Timers;
using static Galtezo.Logger.Log4Net;
using System.Runtime.ExceptionServices;
using log4net;
using Ozeki.Media;
using Ozeki.VoIP;
using System.Security.Cryptography.X509Certificates;
using Galtezo.Properties;

namespace Galtezo.Model.SoftphoneEngine
{
    public partial class MediaHandler
    {
        // dtmfden gelen düşük seviyeli
        public void DTMFSenderOffCall(String dtmfstring,bool activecall)
        {
            try
            {
                int? dtmftone = null;
                // "*" and "#" map to event codes 10 and 11, and digits map to their own value,
                // following the telephone-event numbering of RFC 4733. For example "7" gives 7,
                // "#" gives 11, and "A" makes Convert.ToInt32 throw a FormatException.
                if (dtmfstring.Equals("*"))
                {
                    dtmftone = 10;
                }else if (dtmfstring.Equals("#"))
                {
                    dtmftone = 11;
                }
                else
                {
                    dtmftone = Convert.ToInt32(dtmfstring.ToString());
                }
                // If DTMFSetup has not yet created dtmfPlayer, this returns silently and nothing
                // is logged.
                if (dtmftone != null && dtmfPlayer != null)
                {
                    // The cast assumes DtmfNamedEvents uses the same numeric values as the mapping
                    // above. A number outside the enum, such as "42", still casts without error
                    // and is handed to the player.
                    DtmfNamedEvents dtmfNamedEvents = (DtmfNamedEvents)dtmftone;
                    // Ozeki kütüphanesindeki dtmfplayer un start edilmesi
                    if (dtmfPlayer != null)
                    { 
                        // Stop is issued straight after Start, with no wait in this method between
                        // the two.
                        Startdtmfwithoutline(dtmfPlayer, dtmfNamedEvents);
                        Stopdtmfwithoutline(dtmfPlayer);
                    }
                    
                }
            }
            catch (Exception d)
            {
                log4galtezo.Error("DTMFSender hata:" + d.ToString());
            }
            
        }
        /// <summary>
        /// Sends a DTMF key on an established call, on a thread-pool task. Being async void, the
        /// caller cannot await it or observe failures, which are only logged.
        /// HandleProcessCorruptedStateExceptions lets the catch block also see corrupted-state
        /// exceptions such as access violations on .NET Framework.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async void Startdtmf(IPhoneCall calldtmf, DtmfNamedEvents dtmfNamedEvents)
        {
            // Running on Task.Run keeps the library call off the caller's thread, which may be the
            // UI thread.
            await Task.Run(
                    () =>
                    {
                        try
                        {
                            log4galtezo.Debug("Çağrı sırasında DMTF gönderimi yapılacak. Tuş sinyali:" + dtmfNamedEvents.ToString());
                            // Ozeki kütüphanesindeki DTMF Sinyali başlatma yani sipp e gitmesi ve iletilmesi
                            calldtmf.StartDTMFSignal(dtmfNamedEvents, DtmfSignalingMode.Outband);
                            
                        }
                        catch (Exception Ex)
                        {
                            log4galtezo.Error("startdtmf DTMF Sinyal başlatılırken hata ile karşılaşıldı " + Ex.ToString());
                        }
                    });
        }
        /// <summary>
        /// Ends the DTMF signal started by Startdtmf for the same call and key, 50 ms after
        /// scheduling, on a background task.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async void Stopdtmf(IPhoneCall calldtmf, DtmfNamedEvents requiredsignal)
        {
            await Task.Run(
                    () =>
                    {
                        // The try block only covers scheduling the delayed continuation. An
                        // exception thrown later by StopDTMFSignal stays on the un-awaited
                        // continuation task and never reaches this catch.
                        try
                        {
                            // Ozeki kütüphanesindeki DTMF Sinyali durdurma sipp e gitmesi ve iletilmesi
                            #pragma warning disable
                            Task.Delay(50).ContinueWith(t => calldtmf.StopDTMFSignal(requiredsignal));
                            #pragma warning restore
                        }
                        catch (Exception Ex)
                        {
                            log4galtezo.Error("Normal DTMF Sinyal durdurulurken hata ile karşılaşıldı " + Ex.ToString());
                        }
                    });
        }
        /// <summary>
        /// Starts a tone on the given DtmfEventWavePlayer. The sound comes out of whatever device
        /// the connector has linked that player to, which DTMFSetup sets to the call speaker. A
        /// null player only logs a warning.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void Startdtmfwithoutline(DtmfEventWavePlayer dtmfplayerinside, DtmfNamedEvents dtmfNamedEvents)
        {
            try
            {
                // Ozeki kütüphanesindeki dtmfplayer un start edilmesi
                if (dtmfplayerinside != null)
                {
                    log4galtezo.Debug("Çağrı yokken DTMF gönderimi yapılacak. Tuş sinyali:" + dtmfNamedEvents.ToString());
                    dtmfplayerinside.Start(dtmfNamedEvents);
                }
                else
                {
                    log4galtezo.Warn("startdtmf DTMF Sinyali başlatılamadı. Dtmf player veya sinyalde sorun var.");
                }
            }
            catch (Exception Ex)
            {
                log4galtezo.Error("startdtmfwithoutline DTMF Sinyal başlatılırken hata ile karşılaşıldı " + Ex.ToString());
            }
        }
       

        /// <summary>
        /// Chooses the audio devices under lockOfSoftphone. A user-selected device takes priority
        /// over the system default. The microphone is only chosen while the microphone field is
        /// still null. The speaker and the ring speaker are chosen again on every call, using the
        /// audio API from Settings.Default.AudioAPI.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void DeviceSetup()
        {
            lock(lockOfSoftphone)
            {
                try
                {
                    #region Mic-Speaker Setup
                    // The microphone is kept once set, so calling this again does not switch
                    // microphones. The field has to be cleared elsewhere before a new selection
                    // can take effect.
                    if (Microphone.GetDevicesCount() > 0 && Microphone.GetDefaultDevice() != null && microphone == null)
                    {
                        if (SelectedMicrophone != null)
                        {
                            // Seçili olan cihaz varsa default la override et seçilmiş olanı al.
                            microphone = Microphone.GetDevice(SelectedMicrophone);
                            log4galtezo.Debug("Mikrofon ataması yapıldı(seçili olan)," + microphone.DeviceInfo?.ToString());
                        }
                        else if (Microphone.GetDefaultDevice() != null)
                        {
                            microphone = Microphone.GetDefaultDevice();
                            log4galtezo.Debug("Default Mikrofon atandı.(default),"+ microphone.DeviceInfo?.ToString());
                        }
                    }
                    // Nothing here is assigned unless the system reports at least one speaker and
                    // a default for the configured audio API. Any earlier speaker values then stay
                    // as they were.
                    if (Speaker.GetDevicesCount() > 0 && Speaker.GetDefaultDevice(Settings.Default.AudioAPI) != null)
                    {
                        if (SelectedSpeaker != null)
                        {
                            // Seçili olan cihaz varsa default la override et seçilmiş olanı al.
                            speaker = Speaker.GetDevice(SelectedSpeaker, Settings.Default.AudioAPI);
                            log4galtezo.Debug("Speaker ataması yapıldı(seçili olan)," + speaker.DeviceInfo?.ToString());
                        }
                        else if (Speaker.GetDefaultDevice(Settings.Default.AudioAPI) != null)
                        {
                            speaker = Speaker.GetDefaultDevice(Settings.Default.AudioAPI);
                            log4galtezo.Debug("Default Speaker atandı(default),"+ speaker.DeviceInfo?.ToString());
                        }

                        // The ring speaker is chosen on its own, so ringing can go to a different
                        // device from call audio. The device selected here is not logged; only the
                        // default case is.
                        if (SelectedSpeaker4Ring != null)
                        {
                            // Seçili olan cihaz varsa default la override et seçilmiş olanı al.
                            speaker4ring = Speaker.GetDevice(SelectedSpeaker4Ring, Settings.Default.AudioAPI);
                        }
                        else if (Speaker.GetDefaultDevice(Settings.Default.AudioAPI) != null)
                        {
                            speaker4ring = Speaker.GetDefaultDevice(Settings.Default.AudioAPI);
                            log4galtezo.Debug("Speaker4Ring ataması yapıldı(default)," + speaker4ring.DeviceInfo?.ToString());
                        }
                    }
                    #endregion
                }
                catch(Exception e)
                {
                    // Only the message is logged here, not the stack trace. Any device that was
                    // already assigned before the failure stays assigned.
                    log4galtezo.Error("Default mikrofon ve speaker alınırken hata oldu."+e.Message);
                }
            }
        }

        /// <summary>
        /// Repeats the microphone part of DeviceSetup without taking lockOfSoftphone. It keeps the
        /// same rule: an existing microphone is never replaced, and a selected device wins over the
        /// default.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void MicrophoneSetup()
        {
            try
            {
                #region Mic-Speaker Setup
                if (Microphone.GetDevicesCount() > 0 && Microphone.GetDefaultDevice() != null && microphone == null)
                {
                    if (SelectedMicrophone != null)
                    {
                        // Seçili olan cihaz varsa default la override et seçilmiş olanı al.
                        microphone = Microphone.GetDevice(SelectedMicrophone);
                        log4galtezo.Debug("Mikrofon ataması yapıldı(seçili olan)," + microphone.DeviceInfo?.ToString());
                    }
                    else if (Microphone.GetDefaultDevice() != null)
                    {
                        microphone = Microphone.GetDefaultDevice();
                        log4galtezo.Debug("Default Mikrofon atandı.(default)," + microphone.DeviceInfo?.ToString());
                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                log4galtezo.Error("Mikrofon set edilirken hata oldu." + e.ToString());
            }
        }

        /// <summary>
        /// Makes local DTMF playback possible. It ensures a call speaker exists, lazily creates the
        /// DTMF player and the shared connector, links the player to the speaker, and starts the
        /// speaker. It is meant to be called repeatedly, because every step first checks the
        /// current state.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void DTMFSetup()
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    #region Mic-Speaker Setup
                    // The speaker is only chosen when none exists. The one-device and
                    // several-device branches apply the same rule: the selected device first, then
                    // the default.
                    if (speaker == null)
                    {
                        if (Speaker.GetDevicesCount() == 1)
                        {
                            if (SelectedSpeaker != null)
                            {
                                // Seçili olan cihaz varsa default la override et seçilmiş olanı al.
                                speaker = Speaker.GetDevice(SelectedSpeaker, Settings.Default.AudioAPI);
                            }
                            else if (Speaker.GetDefaultDevice(Settings.Default.AudioAPI) != null)
                            {
                                speaker = Speaker.GetDefaultDevice(Settings.Default.AudioAPI);
                            }
                        }
                        else
                        {
                            if (SelectedSpeaker != null)
                            {
                                // Seçili olan cihaz varsa default la override et seçilmiş olanı al.
                                speaker = Speaker.GetDevice(SelectedSpeaker, Settings.Default.AudioAPI);
                            }
                            else if (Speaker.GetDefaultDevice(Settings.Default.AudioAPI) != null)
                            {
                                speaker = Speaker.GetDefaultDevice(Settings.Default.AudioAPI);
                            }
                        }
                        #endregion
                    }
                    
                    #region DTMF Setup
                    if (dtmfPlayer == null)
                    {
                        // The player and the connector are created once and reused. Every other
                        // link in this class goes through this same connector, so creating it here
                        // also makes it available to later setup code.
                        dtmfPlayer = new DtmfEventWavePlayer();
                    }
                    if (connector == null)
                    {
                        connector = new MediaConnector();
                    }
                    if (dtmfPlayer != null && connector != null)
                    {
                        // The IsConnected check stops repeated calls from adding a second link
                        // between the same player and speaker. If speaker is still null, Connect
                        // is called with null and any resulting exception goes to the catch below.
                        if (!connector.IsConnected(dtmfPlayer, speaker))
                        {
                            connector.Connect(dtmfPlayer, speaker);
                        }
                    }
                    // Start is skipped while the speaker is already Playing, so repeated setup
                    // does not restart playback.
                    if(speaker != null)
                    {
                        // eğer sesi durdurduktan sonra yeni çağrı gelmesi
                        if (speaker.State != PlaybackState.Playing)
                        {
                            speaker.Start();
                        }
                    }
                    #endregion
                }
                catch(Exception e)
                {
                    // When IsSelectedMediaDeviceControl is off, a setup failure is logged only as
                    // a warning and the softphone goes on without media devices. When it is on,
                    // the full exception is logged as an error.
                    if(!Settings.Default.IsSelectedMediaDeviceControl)
                    {
                        log4galtezo.Warn("DTMFSetup Medya cihazları başlatılmadan devam ediliyor.");
                    }
                    else
                    log4galtezo.Error("DTMFSetup yapılırken hata alındı."+e.ToString());
                }
            }
        }
        /// <summary>
        /// Creates the MP3 stream player once, from mp3FilePath. While mp3player is not null, later
        /// calls do nothing, so a changed mp3FilePath has no effect here.
        /// </summary>
        public void InitMP3Player()
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (mp3player == null)
                    {
                        mp3player = new MP3StreamPlayback(mp3FilePath, true, false);
                        log4galtezo.Debug("MP3Player initialize edildi.");

                    }
                }
                catch (Exception e)
                {
                    log4galtezo.Error("InitMP3Player hata oldu. " + e.Message);
                }
            }
        }
        /// <summary>
        /// Links mp3player to MP3Playermixermediahandler, and that mixer to mediaSender, so the
        /// file's audio goes out on the call's outgoing stream. The triggercall text is used only
        /// in log messages. This needs InitMP3Player to have run and connector to exist; otherwise
        /// it does nothing, or throws and logs.
        /// </summary>
        public void MP3PlayerSetup(string triggercall)
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (mp3player != null)
                    {
                        // Mixer başlatıldıktan sonra yeni mp3player başlarsa
                        if (!connector.IsConnected(mp3player, MP3Playermixermediahandler))
                        {
                            connector.Connect(mp3player, MP3Playermixermediahandler);
                            log4galtezo.Debug("Connector mp3player ve MP3Playermixermediahandler bağlantısı kuruluyor,bunu tetikleyen " + triggercall);
                        }
                        // The second link is checked separately, so a half-built chain left by an
                        // earlier failure is completed on the next call.
                        if (!connector.IsConnected(MP3Playermixermediahandler, mediaSender))
                        {
                            connector.Connect(MP3Playermixermediahandler, mediaSender);
                            log4galtezo.Debug("Connector MP3Playermixermediahandler ve mediaSender bağlantısı kuruluyor,bunu tetikleyen " + triggercall);
                        }
                    }
                }
                catch (Exception e)
                {
                    log4galtezo.Error("MP3PlayerSetup hata oldu. " + e.Message);
                }
            }
        }
        /// <summary>
        /// Starts playback only when the player exists and is not already streaming, so repeated
        /// calls do not restart the file. The expected order is InitMP3Player, then MP3PlayerSetup,
        /// then StartMP3Player.
        /// </summary>
        public void StartMP3Player()
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (mp3player != null && mp3player.IsStreaming == false)
                    {
                        mp3player.Start();
                        log4galtezo.Debug("mp3 player started.");
                    }
                }
                catch (Exception e)
                {
                    log4galtezo.Error("MP3PlayerSetup hata oldu. " + e.Message);
                }
            }
        }
        /// <summary>
        /// Full teardown of the media handler. It first stops the tone, ringing and MP3 sources. It
        /// then detaches media from the call, stops the devices and removes the connector links
        /// handled by ConnectorDestroyer. DisposeAudio runs last, after those links are gone. This
        /// method takes no lock and has no try block of its own.
        /// </summary>
        public void DestroyEverything()
        {
            #region Manage Resorces
            StopAutoAnswerTone();
            StopOutgoingRinging();
            StopIncomingRinging();
            StopHangupTone();
            StopRingDevice("DestroyEverything");
            StopMP3Player("DestroyEverything");
            DetachMediaToCall("DestroyEverything");
            StopMediaDevices("DestroyEverything");
            ConnectorDestroyer("DestroyEverything");
            DisposeAudio();
            #endregion
        }
        /// <summary>
        /// Removes the outgoing microphone chain: microphone to MicaudioProcessor to
        /// Micaudiomixermediahandler to mediaSender. Each link is removed only when both ends exist
        /// and the connector reports it connected. Calling this again after the links are gone
        /// changes nothing.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void MicConnectorDestroyer(string triggercall)
        {
            lock(lockOfSoftphone)
            {
                try
                {
        #region Mic
                    if (microphone != null && MicaudioProcessor != null)
                    {
                        if(connector.IsConnected(microphone,MicaudioProcessor))
                        { 
                            connector.Disconnect(microphone, MicaudioProcessor);
                        log4galtezo.Debug("Connector microphone ve MicaudioProcessor bağlantısı koparıldı,bunu tetikleyen " + triggercall);
                        }

                    }
                    // Each link is checked on its own, so a chain that was only partly built is
                    // still taken apart link by link.
                    if (MicaudioProcessor != null && Micaudiomixermediahandler != null)
                    {
                        if(connector.IsConnected(MicaudioProcessor, Micaudiomixermediahandler))
                        { 
                            connector.Disconnect(MicaudioProcessor, Micaudiomixermediahandler);
                        log4galtezo.Debug("Connector MicaudioProcessor ve Micaudiomixermediahandler bağlantısı koparıldı,bunu tetikleyen " + triggercall);
                        }
                    }
                    if (Micaudiomixermediahandler != null && mediaSender != null)
                    {
                        if(connector.IsConnected(Micaudiomixermediahandler, mediaSender))
                        { 
                            connector.Disconnect(Micaudiomixermediahandler, mediaSender);                        
                        log4galtezo.Debug("Connector Micaudiomixermediahandler ve mediaSender bağlantısı koparıldı,bunu tetikleyen " + triggercall);
                        }
                    }
            #endregion
                }
                catch (Exception e)
                {
                    log4galtezo.Error("Mic Connector yokedilmesi esnasında hata ile karşılaşıldı "+ e?.ToString());
                }
            }
        }
        /// <summary>
        /// Removes the incoming call audio chain: mediaReceiver to SpeakeraudioProcessor to
        /// Speakeraudiomixermediahandler to speaker. It uses the same both-ends-present and
        /// IsConnected checks as the microphone chain. The speaker device itself is left in place.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void SpeakerConnectorDestroyer(string triggercall)
        {
            lock(lockOfSoftphone)
            {
                try
                {
        #region Speaker
                    if (mediaReceiver != null && SpeakeraudioProcessor != null)
                    {
                        if(connector.IsConnected(mediaReceiver, SpeakeraudioProcessor))
                        { 
                            connector.Disconnect(mediaReceiver, SpeakeraudioProcessor);
                        log4galtezo.Debug("Connector microphone ve SpeakeraudioProcessor bağlantısı koparıldı,bunu tetikleyen " + triggercall);

                        }
                    }
                    if (SpeakeraudioProcessor != null && Speakeraudiomixermediahandler != null)
                    {
                        if(connector.IsConnected(SpeakeraudioProcessor, Speakeraudiomixermediahandler))
                        { 
                            connector.Disconnect(SpeakeraudioProcessor, Speakeraudiomixermediahandler);
                        log4galtezo.Debug("Connector SpeakeraudioProcessor ve Speakeraudiomixermediahandler bağlantısı koparıldı,bunu tetikleyen " + triggercall);
                        }
                    }
                    if (Speakeraudiomixermediahandler != null && speaker != null)
                    {
                        if(connector.IsConnected(Speakeraudiomixermediahandler, speaker))
                        { 
                            connector.Disconnect(Speakeraudiomixermediahandler, speaker);
                        log4galtezo.Debug("Connector Speakeraudiomixermediahandler ve speaker bağlantısı koparıldı,bunu tetikleyen " + triggercall);
                        }
                    }
            #endregion
                }
                catch (Exception e)
                {
                    log4galtezo.Error("Speaker Connector yokedilmesi esnasında hata ile karşılaşıldı " + e?.ToString());
                }
            }
        }
        /// <summary>
        /// Removes the ring-speaker chain: mediaReceiver to RingSpeakeraudiomixermediahandler to
        /// speaker4ring. This chain is kept separate from the call speaker chain, so the two can be
        /// taken down independently.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void Speaker4RingConnectorDestroyer(string triggercall)
        {
            lock(lockOfSoftphone)
            {
                try
                {
        #region Speaker4Ring
                    if (mediaReceiver != null && RingSpeakeraudiomixermediahandler != null)
                    {
                        if(connector.IsConnected(mediaReceiver,RingSpeakeraudiomixermediahandler))
                        { 
                            connector.Disconnect(mediaReceiver, RingSpeakeraudiomixermediahandler);                        
                        log4galtezo.Debug("Connector mediaReceiver ve RingSpeakeraudiomixermediahandler bağlantısı koparıldı,bunu tetikleyen " + triggercall);
                        }
                    }

                    if (RingSpeakeraudiomixermediahandler != null && speaker4ring != null)
                    {
                        if(connector.IsConnected(RingSpeakeraudiomixermediahandler, speaker4ring))
                        { 
                            connector.Disconnect(RingSpeakeraudiomixermediahandler, speaker4ring);                        
                        log4galtezo.Debug("Connector RingSpeakeraudiomixermediahandler ve speaker4ring bağlantısı koparıldı,bunu tetikleyen " + triggercall);
                        }
                    }
            #endregion
                }
                catch (Exception e)
                {
                    log4galtezo.Error("Speaker4Ring Connector yokedilmesi esnasında hata ile karşılaşıldı " + e?.ToString());
                }
            }
        }
        /// <summary>
        /// Removes the recording links, which feed the recorder from both sides. The microphone
        /// side goes through audioforwarder and RecaudioProcessor, and the remote side comes
        /// directly from mediaReceiver.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void RecorderConnectorDestroyer(string triggercall)
        {
            lock (lockOfSoftphone)
            {
                try
                {
        #region Recorder
                    // Recorder bağlantıları
                    if (microphone != null && audioforwarder != null)
                    {
                        // Unlike the other destroyers, these Disconnect calls are not preceded by
                        // an IsConnected check. A single try covers all four calls, so if one
                        // throws, the links after it stay connected.
                        connector.Disconnect(microphone, audioforwarder);
                        log4galtezo.Debug("RecorderDestroyer metodu içerisinde microphone ve audioforwarder bağlantısı yok edildi");
                    }                    
                    if (audioforwarder != null && RecaudioProcessor != null)
                    {
                        connector.Disconnect(audioforwarder, RecaudioProcessor);
                        log4galtezo.Debug("RecorderDestroyer metodu içerisinde audioforwarder ve RecaudioProcessor bağlantısı yok edildi");

                    }
                    if (RecaudioProcessor != null && recorder != null)
                    {
                        connector.Disconnect(RecaudioProcessor, recorder);
                        log4galtezo.Debug("RecorderDestroyer metodu içerisinde RecaudioProcessor ve recorder bağlantısı yok edildi");

                    }
                    if (mediaReceiver != null && recorder != null)
                    {
                        connector.Disconnect(mediaReceiver, recorder);
                        log4galtezo.Debug("RecorderDestroyer metodu içerisinde mediaReceiver ve recorder bağlantısı yok edildi");

                    }
        #endregion
                }
                catch(Exception e)
                {
                    log4galtezo.Error("recorder destroy ederken hata ile karşılaşıldı "+ e.ToString());
                }

            }
                
        }
        /// <summary>
        /// Removes the MP3 chain built by MP3PlayerSetup. The mixer-to-mediaSender link is only
        /// checked when both mp3player and the mixer exist.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void MP3PlayerConnectorDestroyer()
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (mp3player != null && MP3Playermixermediahandler != null)
                    {
                        if (connector.IsConnected(mp3player, MP3Playermixermediahandler))
                        {
                            connector.Disconnect(mp3player, MP3Playermixermediahandler);
                            log4galtezo.Debug("Connector mp3player ve MP3Playermixermediahandler bağlantısı yok edildi");
                        }
                        if (connector.IsConnected(MP3Playermixermediahandler, mediaSender))
                        {
                            connector.Disconnect(MP3Playermixermediahandler, mediaSender);
                            log4galtezo.Debug("Connector MP3Playermixermediahandler ve mediaSender bağlantısı yok edildi");
                        }
                    }

                }
                catch (Exception e)
                {
                    log4galtezo.Error("mp3player connection destroy ederken hata ile karşılaşıldı " + e.ToString());
                }
            }
        }
        /// <summary>
        /// Runs every chain destroyer in turn under one lock; each of them re-enters the same lock.
        /// Each destroyer catches its own errors, so a failure in one chain does not stop the next
        /// from being taken down.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void ConnectorDestroyer(string triggercall)
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    MicConnectorDestroyer(triggercall);
                    SpeakerConnectorDestroyer(triggercall);
                    Speaker4RingConnectorDestroyer(triggercall);
                    RecorderConnectorDestroyer(triggercall);
                    MP3PlayerConnectorDestroyer();
                }
                catch (Exception e)
                {
                    log4galtezo.Error("Connector yapılandırması esnasında hata ile karşılaşıldı "+ e?.ToString());
                }
            }
        }
        /// <summary>
        /// Unlinks the tone, DTMF and ringing players from their output devices. It takes no lock
        /// and has no try block, so the first exception stops the remaining disconnects and reaches
        /// the caller. DestroyEverything does not call this method.
        /// </summary>
        public void Destroy()
        {
            if (outgoingringingplayer != null && speaker != null)
            {
                log4galtezo.Debug("Dispose metodu içerisinde outgoingringingplayer ve speaker yok edildi");
                connector.Disconnect(outgoingringingplayer, speaker);
            }
            if (hanguptoneplayer != null && speaker != null)
            {
                log4galtezo.Debug("Dispose metodu içerisinde hanguptoneplayer ve speaker yok edildi");
                connector.Disconnect(hanguptoneplayer, speaker);
            }
            if (autoanswertoneplayer != null && speaker != null)
            {
                log4galtezo.Debug("Dispose metodu içerisinde autoanswertoneplayer ve speaker yok edildi");
                connector.Disconnect(autoanswertoneplayer, speaker);
            }
            // This removes the dtmfPlayer-to-speaker link made in DTMFSetup, which
            // ConnectorDestroyer does not handle.
            if (dtmfPlayer != null && speaker != null)
            {
                log4galtezo.Debug("Dispose metodu içerisinde dtmfplayer ve speaker yok edildi.");
                connector.Disconnect(dtmfPlayer, speaker);
            }
            if (incomingringingplayer != null && speaker != null)
            {
                log4galtezo.Debug("Dispose metodu içerisinde incomingringingplayer ve speaker yok edildi.");
                connector.Disconnect(incomingringingplayer, speaker4ring);
            }

        }

    }
}
