/*
 * Wires and starts the softphone's audio graph and plays its call tones, all through one shared
 * media connector. The setup methods build chains from the microphone to the outgoing sender and
 * recorder, and from the incoming receiver to the speaker and the ring speaker. Each link is made
 * only after an IsConnected check, so repeated setup calls add no duplicate links. Tone players
 * are created once by an Init method and later started by the matching Start method. Almost every
 * method takes lockOfSoftphone, so graph changes made from different threads are serialised.
 * Per-line timer callbacks count seconds and publish hh:mm:ss text.
 */
using Ozeki.Common;
using Ozeki.Media;
using Ozeki.VoIP;
using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Windows;

namespace Galtezo.Model.SoftphoneEngine
{
    public partial class MediaHandler
    {
        /// <summary>
        /// Builds the recording path: the microphone feeds audioforwarder, then RecaudioProcessor,
        /// then recorder, and mediaReceiver also feeds recorder, so both the local and the remote
        /// side reach the recorder. The recording processor gets fixed gain and noise settings
        /// rather than user settings. HandleProcessCorruptedStateExceptions lets the catch block
        /// also receive corrupted-state exceptions on .NET Framework, so failures are logged and
        /// not rethrown.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void RecorderConnectorSetup(string triggercall)
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (RecaudioProcessor != null)
                    {
                        // Fixed values: automatic gain up to MaxGain 30 with GainSpeed 12 and
                        // medium noise reduction. The processor is started before it is linked
                        // into the chain.
                        RecaudioProcessor.AutoGainControl = true;
                        RecaudioProcessor.MaxGain = 30;
                        RecaudioProcessor.GainSpeed = 12;
                        RecaudioProcessor.NoiseReductionLevel = NoiseReductionLevel.Medium;
                        RecaudioProcessor.Start();
                    }

                    // The three links are made in source-to-sink order. Each is guarded by
                    // IsConnected, so calling this method again for a new call does not stack
                    // duplicate connections.
                    if (connector != null && recorder != null)
                    {
                        if (!(connector.IsConnected(microphone, audioforwarder)))
                        {
                            connector.Connect(microphone, audioforwarder);
                            Logger.Log4Net.log4galtezo.Debug("Connector microphone ve audioforwarder bağlantısı kuruluyor,bunu tetikleyen " + triggercall);

                        }
                        if (!(connector.IsConnected(audioforwarder, RecaudioProcessor)))
                        {
                            connector.Connect(audioforwarder, RecaudioProcessor);
                            Logger.Log4Net.log4galtezo.Debug("Connector audioforwarder ve RecaudioProcessor bağlantısı kuruluyor,bunu tetikleyen " + triggercall);
                        }
                        if (!(connector.IsConnected(RecaudioProcessor, recorder)))
                        {
                            connector.Connect(RecaudioProcessor, recorder);
                            Logger.Log4Net.log4galtezo.Debug("Connector RecaudioProcessor ve recorder bağlantısı kuruluyor,bunu tetikleyen " + triggercall);
                        }
                    }

                    // A separate guard, because the remote side needs mediaReceiver but not the
                    // microphone chain.
                    if (connector != null && mediaReceiver != null && recorder != null)
                    {
                        if (!(connector.IsConnected(mediaReceiver, recorder)))
                        {
                            connector.Connect(mediaReceiver, recorder);
                            Logger.Log4Net.log4galtezo.Debug("Connector mediaReceiver ve recorder bağlandı.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log4Net.log4galtezo.Error("Connector yapılandırması esnasında hata ile karşılaşıldı " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Applies the user's microphone settings to MicaudioProcessor, then links microphone to
        /// MicaudioProcessor, then to Micaudiomixermediahandler, then to mediaSender. There is no
        /// try/catch here and connector is not null-checked, so exceptions reach the caller.
        /// ConnectorSetup catches and logs them.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void MicConnectorSetup(string triggercall)
        {
            lock (lockOfSoftphone)
            {
                if (MicaudioProcessor != null)
                {
                    // Echo cancellation needs a reference for what is being played. The speaker is
                    // passed as that echo source so its output can be removed from the captured
                    // audio.
                    MicaudioProcessor.SetEchoSource(speaker);

                    if (Galtezo.Properties.Settings.Default.IsEchoCancellationOn)
                    {
                        MicaudioProcessor.AcousticEchoCancellation = true;
                        // The delay comes from settings, so the echo alignment can be tuned per
                        // machine without code changes.
                        MicaudioProcessor.EchoDelay = Galtezo.Properties.Settings.Default.EchoDelay;
                        Logger.Log4Net.log4galtezo.Info("Mikrofon için Echo cancellation açıldı. Echo Delay değeri: " + Properties.Settings.Default.EchoDelay.ToString());
                    }

                    else
                    {
                        MicaudioProcessor.AcousticEchoCancellation = false;
                        Logger.Log4Net.log4galtezo.Info("Mikrofon için Echo cancellation kapatıldı.");


                    }
                    if (Galtezo.Properties.Settings.Default.IsNoiseReductionOn)
                    {
                        // Maps the stored text to the library enum by exact, case-sensitive match.
                        // For example, "low" or an empty string matches none of the three branches
                        // and falls through to Medium.
                        if (Galtezo.Properties.Settings.Default.NoiseReductionLevel == "Low")
                        {
                            MicaudioProcessor.NoiseReductionLevel = NoiseReductionLevel.Low;
                        }
                        else if (Galtezo.Properties.Settings.Default.NoiseReductionLevel == "Medium")
                        {
                            MicaudioProcessor.NoiseReductionLevel = NoiseReductionLevel.Medium;
                        }
                        else if (Galtezo.Properties.Settings.Default.NoiseReductionLevel == "High")
                        {
                            MicaudioProcessor.NoiseReductionLevel = NoiseReductionLevel.High;
                        }
                        else
                        {
                            MicaudioProcessor.NoiseReductionLevel = NoiseReductionLevel.Medium;
                        }
                        Logger.Log4Net.log4galtezo.Info("Mikrofon için Noise Reduction açıldı.");
                    }
                    else
                    {
                        MicaudioProcessor.NoiseReductionLevel = NoiseReductionLevel.Off;
                        Logger.Log4Net.log4galtezo.Info("Mikrofon için Noise Reduction kapatıldı.");


                    }
                    // When auto gain is off, MaxGain and GainSpeed are left at their previous
                    // values. They only take effect again if AutoGainControl is set back to true.
                    if (Galtezo.Properties.Settings.Default.IsAutoGainOn)
                    {
                        MicaudioProcessor.AutoGainControl = true;
                        MicaudioProcessor.MaxGain = Galtezo.Properties.Settings.Default.MaxGain;
                        MicaudioProcessor.GainSpeed = Galtezo.Properties.Settings.Default.GainSpeed;
                        Logger.Log4Net.log4galtezo.Info("Mikrofon için AutoGain açıldı.");
                    }
                    else
                    {
                        MicaudioProcessor.AutoGainControl = false;
                        Logger.Log4Net.log4galtezo.Info("Mikrofon için AutoGain kapatıldı.");


                    }
                    // Started after configuration, so the processor runs with the settings chosen
                    // above from the moment it starts.
                    MicaudioProcessor.Start();
                }
                // The microphone can feed both this chain and the recording chain's
                // audioforwarder. One capture source fans out to the outgoing stream and to the
                // recorder.
                if (!(connector.IsConnected(microphone, MicaudioProcessor)))
                {
                    connector.Connect(microphone, MicaudioProcessor);
                    Logger.Log4Net.log4galtezo.Debug("Connector microphone ve MicaudioProcessor bağlantısı kuruluyor,bunu tetikleyen " + triggercall);
                }
                if (!(connector.IsConnected(MicaudioProcessor, Micaudiomixermediahandler)))
                {
                    connector.Connect(MicaudioProcessor, Micaudiomixermediahandler);
                    Logger.Log4Net.log4galtezo.Debug("Connector MicaudioProcessor ve Micaudiomixermediahandler bağlantısı kuruluyor,bunu tetikleyen " + triggercall);
                }
                if (!(connector.IsConnected(Micaudiomixermediahandler, mediaSender)))
                {
                    connector.Connect(Micaudiomixermediahandler, mediaSender);
                    Logger.Log4Net.log4galtezo.Debug("Connector Micaudiomixermediahandler ve mediaSender bağlantısı kuruluyor,bunu tetikleyen " + triggercall);
                }
            }
        }

        /// <summary>
        /// Configures SpeakeraudioProcessor with fixed values (echo cancellation on, medium noise
        /// reduction, echo delay 25) and starts and refreshes it. It then links mediaReceiver to
        /// Speakeraudiomixermediahandler and that mixer to the speaker. Like MicConnectorSetup it
        /// has no own catch, so errors go to the caller.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]

        public void SpeakerConnectorSetup(string triggercall)
        {
            lock (lockOfSoftphone)
            {
                if (SpeakeraudioProcessor != null)
                {
                    SpeakeraudioProcessor.SetEchoSource(speaker);
                    SpeakeraudioProcessor.AcousticEchoCancellation = true;
                    SpeakeraudioProcessor.NoiseReductionLevel = NoiseReductionLevel.Medium;
                    SpeakeraudioProcessor.EchoDelay = 25;
                    SpeakeraudioProcessor.Start();
                    SpeakeraudioProcessor.Refresh();
                }

                // The mixer sits between receiver and speaker so that the outgoing ringback and
                // hangup tone players, which also connect to this mixer, play on the same device
                // as call audio.
                if (!(connector.IsConnected(mediaReceiver, Speakeraudiomixermediahandler)))
                {
                    connector.Connect(mediaReceiver, Speakeraudiomixermediahandler);
                    Logger.Log4Net.log4galtezo.Debug("Connector mediaReceiver ve SpeakeraudioProcessor bağlantısı kuruluyor,bunu tetikleyen " + triggercall);
                }

                if (!(connector.IsConnected(Speakeraudiomixermediahandler, speaker)))
                {
                    connector.Connect(Speakeraudiomixermediahandler, speaker);
                    Logger.Log4Net.log4galtezo.Debug("Connector Speakeraudiomixermediahandler ve speaker bağlantısı kuruluyor,bunu tetikleyen " + triggercall);
                }


            }
        }


        /// <summary>
        /// Gives the ringing device its own path: mediaReceiver also feeds
        /// RingSpeakeraudiomixermediahandler, which drives speaker4ring. The incoming ringtone
        /// player connects to the same mixer, so ringing can sound on a device other than the main
        /// speaker.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void Speaker4RingConnectorSetup(string triggercall)
        {
            lock (lockOfSoftphone)
            {
                if (!(connector.IsConnected(mediaReceiver, RingSpeakeraudiomixermediahandler)))
                {
                    connector.Connect(mediaReceiver, RingSpeakeraudiomixermediahandler);
                    Logger.Log4Net.log4galtezo.Debug("Connector mediaReceiver ve RingSpeakeraudiomixermediahandler bağlantısı kuruluyor,bunu tetikleyen " + triggercall);
                }
                if (!(connector.IsConnected(RingSpeakeraudiomixermediahandler, speaker4ring)))
                {
                    connector.Connect(RingSpeakeraudiomixermediahandler, speaker4ring);
                    Logger.Log4Net.log4galtezo.Debug("Connector RingSpeakeraudiomixermediahandler ve speaker4ring bağlantısı kuruluyor,bunu tetikleyen " + triggercall);
                }
            }
        }

        /// <summary>
        /// Runs the three output and input setups in a fixed order: microphone, speaker, ring
        /// speaker. They share one try block, so an exception in an earlier step skips the later
        /// ones and is logged here. The nested methods take lockOfSoftphone again, which C# lock
        /// allows on the same thread.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void ConnectorSetup(string triggercall)
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    MicConnectorSetup(triggercall);
                    SpeakerConnectorSetup(triggercall);
                    Speaker4RingConnectorSetup(triggercall);

                }
                catch (Exception ex)
                {
                    Logger.Log4Net.log4galtezo.Error("Connector yapılandırması esnasında hata ile karşılaşıldı " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Starts the speaker and the microphone, but only while at least one of the four call
        /// slots is set. Each device is started only if it is not already playing or capturing, so
        /// repeated calls have no effect on a running device.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void StartMediaDevices(string triggercall)
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (call != null || call2 != null || call3 != null || call4 != null)
                    {
                        if (speaker != null && speaker.State != Ozeki.Media.PlaybackState.Playing)
                        {
                            // Math.Round(100d) / 100 evaluates to 1.0, so the speaker volume is
                            // set to its full scale before starting.
                            float currentvolume = (float)Math.Round(100d) / 100;
                            speaker.Volume = currentvolume;
                            Logger.Log4Net.log4galtezo.Debug("Speaker başlatılıcak. Şuanki durumu: " + speaker.State.ToString().ToLower());
                            speaker.Start();
                            Logger.Log4Net.log4galtezo.Debug("Speaker başlatıldı. Şuanki durumu: " + speaker.State.ToString().ToLower());
                        }
                        if (microphone != null && microphone.State != Ozeki.Media.CaptureState.Started)
                        {
                            Logger.Log4Net.log4galtezo.Debug("Mikrofon başlatılıcak. Şuanki durumu: " + microphone.State.ToString().ToLower());
                            microphone.Start();
                            Logger.Log4Net.log4galtezo.Debug("Mikrofon başlatıldı. Şuanki durumu: " + microphone.State.ToString().ToLower());
                        }
                    }
                }

                catch (MediaException me)
                {
                    // A library MediaException is only a warning when the setting
                    // IsSelectedMediaDeviceControl is false. The call then goes on without working
                    // devices. When that setting is true, the same failure is logged as an error.
                    if (Properties.Settings.Default.IsSelectedMediaDeviceControl == false)
                    {
                        Logger.Log4Net.log4galtezo.Warn("Medya cihazları başlatılmadan devam ediliyor.");
                    }
                    else
                    {
                        Logger.Log4Net.log4galtezo.Error("Medya cihazları başlatılırken hata ile karşıladıldı,Kütüphane Kaynaklı " + me.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log4Net.log4galtezo.Error("Medya cihazları başlatılırken hata ile karşıladıldı " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Attaches the shared receiver and sender to a call, but only once the call's state counts
        /// as remote media communication under CallStateEx.IsRemoteMediaCommunication. Calls in any
        /// earlier state are skipped without a log entry. triggerline only labels the log message.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void AttachMediaToCall(Ozeki.VoIP.IPhoneCall callInternal, string triggerline)
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (callInternal != null && CallStateEx.IsRemoteMediaCommunication(((IOzBaseCall)callInternal).CallState))
                    {
                        if (mediaSender != null && mediaReceiver != null && callInternal != null)
                        {

                            // Receiver first, then sender. Any exception from either attach is
                            // caught and logged, so the caller is not told of a failure.
                            mediaReceiver.AttachToCall(callInternal);
                            mediaSender.AttachToCall(callInternal);

                            Logger.Log4Net.log4galtezo.Debug("Medya akışı çağrıya eklendi,Tetikleyen " + triggerline);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log4Net.log4galtezo.Error("Medya çağrıya eklenirken hata ile karşılaşıldı" + ex.ToString());
                }
            }
        }



        /// <summary>
        /// Recreates the auto-answer tone player on every call. Any existing player is disconnected
        /// and disposed first, then a new one is built from autoanswertonepath and connected to the
        /// speaker. No new player is made when connector or speaker is null, and the field then
        /// stays null.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void InitAutoAnswerTone()
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (autoanswertoneplayer != null)
                    {
                        if (connector != null && speaker != null)
                        {
                            connector.Disconnect(autoanswertoneplayer, Speakeraudiomixermediahandler);
                        }
                        // Disposal and clearing the field happen even when the disconnect was
                        // skipped, so the old player is never reused.
                        autoanswertoneplayer.Dispose();
                        autoanswertoneplayer = null;
                        Logger.Log4Net.log4galtezo.Debug("Eski auto answer tone yok edildi");
                    }

                    // The null check on autoanswertoneplayer always holds at this point, because
                    // the block above clears it.
                    if (connector != null && speaker != null && autoanswertoneplayer == null)
                    {
                        autoanswertoneplayer = new WaveStreamPlayback(autoanswertonepath, true, true);
                        connector.Connect(autoanswertoneplayer, speaker);
                        Logger.Log4Net.log4galtezo.Debug("Auto Answer Tone ataması yapıldı");
                    }
                }
                catch (Exception ex)
                {

                    Logger.Log4Net.log4galtezo.Error("Auto Answer Tone yaratılırken hata ile karşılaşıldı " + ex.ToString());

                }
            }
        }

        /// <summary>
        /// Starts the auto-answer tone if a player exists and is not already streaming. A second
        /// call while it plays does not restart it. InitAutoAnswerTone must run first, otherwise
        /// nothing happens.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void StartAutoAnswerTone()
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (autoanswertoneplayer != null)
                    {
                        if (!(autoanswertoneplayer.IsStreaming))
                        {
                            autoanswertoneplayer.Start();
                            Logger.Log4Net.log4galtezo.Debug("Auto Answer Tone başlatıldı");
                        }
                    }

                }
                catch (Exception ex)
                {
                    Logger.Log4Net.log4galtezo.Error("Auto Answer Tone çalmaya başlarken hata ile karşılaşıldı " + ex.ToString());

                }
            }
        }

        /// <summary>
        /// Creates the incoming ringtone player once and connects it to the ring mixer. A player
        /// that already exists is kept, and an empty or null incomingringingpath leaves it unset.
        /// Connector and speaker must both be present, even though the link goes to the ring mixer.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void InitIncomingRinging()
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (connector != null && speaker != null)
                    {

                        if (incomingringingplayer == null && !(string.IsNullOrEmpty(incomingringingpath)))
                        {
                            incomingringingplayer = new WaveStreamPlayback(incomingringingpath, true, true);
                            connector.Connect(incomingringingplayer, RingSpeakeraudiomixermediahandler);
                            Logger.Log4Net.log4galtezo.Debug("incomingringingplayer ataması yapıldı");
                        }

                    }
                }
                catch (Exception ex)
                {

                    Logger.Log4Net.log4galtezo.Error("incomingringingplayer yaratılırken hata ile karşılaşıldı " + ex.ToString());

                }
            }
        }

        /// <summary>
        /// Starts the incoming ringtone only if the player exists and is not already streaming.
        /// Ringing reaches speaker4ring through the ring mixer, so StartRingDevice must also run
        /// for it to be heard.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void StartIncomingRinging()
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (incomingringingplayer != null)
                    {
                        if (!(incomingringingplayer.IsStreaming))
                        {
                            incomingringingplayer.Start();
                            Logger.Log4Net.log4galtezo.Debug("Ringtone başlatıldı");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log4Net.log4galtezo.Error("incomingringingplayer çalmaya başlarken hata ile karşılaşıldı " + ex.ToString());

                }
            }
        }


        /// <summary>
        /// Creates the ringback (outgoing ringing) player once from outgoingringingpath and
        /// connects it to the speaker mixer, which shares the main speaker with call audio. An
        /// existing player or an empty path means no change.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void InitOutgoingRinging()
        {
            lock (lockOfSoftphone)
            {

                try
                {
                    if (connector != null && speaker != null)
                    {

                        if (outgoingringingplayer == null && !(string.IsNullOrEmpty(outgoingringingpath)))
                        {
                            outgoingringingplayer = new WaveStreamPlayback(outgoingringingpath, true, true);
                            connector.Connect(outgoingringingplayer, Speakeraudiomixermediahandler);
                            Logger.Log4Net.log4galtezo.Debug("outgoingringingpath ataması yapıldı");

                        }

                    }
                }
                catch (Exception ex)
                {

                    Logger.Log4Net.log4galtezo.Error("Rigback tone yaratılırken hata ile karşılaşıldı " + ex.ToString());

                }
            }
        }

        /// <summary>
        /// Starts the ringback player when it exists and is not streaming. The debug line is
        /// written before the streaming check, so it also appears when the tone was already
        /// playing.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void StartOutgoingRinging()
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (outgoingringingplayer != null)
                    {
                        Logger.Log4Net.log4galtezo.Debug("outgoingringingpath başlatıldı");

                        if (!(outgoingringingplayer.IsStreaming))
                        {
                            outgoingringingplayer.Start();
                        }
                    }


                }
                catch (Exception ex)
                {
                    Logger.Log4Net.log4galtezo.Error("Rigback tone çalmaya başlarken hata ile karşılaşıldı " + ex.ToString());

                }

            }
        }


        /// <summary>
        /// Starts the ring speaker for the first two call slots only; call3 and call4 do not
        /// trigger it. The device is started only when it is not already playing, and in that case
        /// it returns at once.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void StartRingDevice(string triggercall)
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (call != null || call2 != null)
                    {
                        if (speaker4ring != null)
                        {
                            if (speaker4ring.State != Ozeki.Media.PlaybackState.Playing)
                            {
                                // The ring device copies the main speaker's current volume. If
                                // speaker is null this throws, and the general catch below logs
                                // it.
                                speaker4ring.Volume = speaker.Volume;
                                Logger.Log4Net.log4galtezo.Debug("speaker4ring durumu: " + speaker4ring.State.ToString().ToLower());
                                speaker4ring.Start();
                                Logger.Log4Net.log4galtezo.Debug("speaker4ring başlatma durumuna girdi");
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            Logger.Log4Net.log4galtezo.Error("speaker4ring başlatma durumunda boş geldi");
                        }
                    }
                }
                catch (MediaException me)
                {
                    // Same policy as in StartMediaDevices: a MediaException is a warning when
                    // device control is off and an error when it is on.
                    if (Properties.Settings.Default.IsSelectedMediaDeviceControl == false)
                    {
                        Logger.Log4Net.log4galtezo.Warn("speaker4ring Medya cihazları başlatılmadan devam ediliyor.");
                    }
                    else
                    {
                        Logger.Log4Net.log4galtezo.Error("speaker4ring Medya cihazları başlatılırken hata ile karşıladıldı,Kütüphane Kaynaklı " + me.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log4Net.log4galtezo.Error("speaker4ring Medya cihazları başlatılırken hata ile karşıladıldı " + ex.ToString());
                }
            }
        }


        /// <summary>
        /// Timer tick for line one: adds one second to durationofcall, formats it and pushes it to
        /// UpdateCallTimer in the first slot, with the other three slots as empty strings. Only the
        /// exception message is logged, not the stack trace.
        /// </summary>
        public void FirstTimerCallBack(object State)
        {
            try
            {
                // The assignment-inside-assignment still adds exactly one per tick. For example,
                // 59 becomes 60.
                durationofcall = durationofcall += 1;
                // hh:mm:ss takes hours from the TimeSpan's hour component, so whole days are
                // dropped. For example, 3725 seconds shows as 01:02:05, and 90000 seconds (25
                // hours) shows as 01:00:00. Duration() makes the span non-negative before
                // formatting.
                TimerTextFirst = string.Format("{0:hh\\:mm\\:ss}", TimeSpan.FromSeconds(durationofcall).Duration());
                UpdateCallTimer(TimerTextFirst, "", "","");


            }
            catch (Exception exc)
            {
                Logger.Log4Net.log4galtezo.Error("FirstTimer atama esnasında hata ile karşılaşıldı " + exc.Message);
            }
        }

        /// <summary>
        /// Same counter and format as the first line, for line two. Its text goes to the second
        /// slot of UpdateCallTimer.
        /// </summary>
        public void SecondTimerCallBack(object State)
        {
            try
            {
                durationofcall2 = durationofcall2 += 1;
                TimerTextSecond = string.Format("{0:hh\\:mm\\:ss}", TimeSpan.FromSeconds(durationofcall2).Duration());
                UpdateCallTimer("", TimerTextSecond, "","");


            }
            catch (Exception exc)
            {
                Logger.Log4Net.log4galtezo.Error("SecondTimer atama esnasında hata ile karşılaşıldı " + exc.Message);
            }
        }

        /// <summary>
        /// Line three's counter, published in the third slot with the others left empty.
        /// </summary>
        public void ThirdTimerCallBack(object State)
        {
            try
            {
                durationofcall3 = durationofcall3 += 1;
                TimerTextThird = string.Format("{0:hh\\:mm\\:ss}", TimeSpan.FromSeconds(durationofcall3).Duration());
                UpdateCallTimer("", "", TimerTextThird,"");


            }
            catch (Exception exc)
            {
                Logger.Log4Net.log4galtezo.Error("ThirdTimer atama esnasında hata ile karşılaşıldı " + exc.Message);
            }
        }

        /// <summary>
        /// Line four's counter, published in the fourth slot.
        /// </summary>
        public void FourthTimerCallBack(object State)
        {
            try
            {
                durationofcall4 = durationofcall4 += 1;
                TimerTextFourth = string.Format("{0:hh\\:mm\\:ss}", TimeSpan.FromSeconds(durationofcall4).Duration());
                UpdateCallTimer("","","",TimerTextFourth);


            }
            catch (Exception exc)
            {
                Logger.Log4Net.log4galtezo.Error("FourthTimer atama esnasında hata ile karşılaşıldı " + exc.Message);
            }
        }

        /// <summary>
        /// Conference timer: counts durationofconf up by one and sends the formatted text as the
        /// second argument of UpdateConfInfo. The first argument is empty and the third is null.
        /// </summary>
        public void ConfTimerCallBack(object State)
        {
            try
            {
                durationofconf = durationofconf += 1;
                TimerTextConf = string.Format("{0:hh\\:mm\\:ss}", TimeSpan.FromSeconds(durationofconf).Duration());
                UpdateConfInfo("", TimerTextConf, null);


            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("FourthTimer atama esnasında hata ile karşılaşıldı " + ex.Message);
            }
        }

        /// <summary>
        /// Holds the given call if it is not null. There is no lock and no try/catch here, so
        /// exceptions from Hold propagate to the caller.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void HoldTheCall(Ozeki.VoIP.IPhoneCall callhold)
        {
            if (callhold != null)
            {
                callhold.Hold();
                Logger.Log4Net.log4galtezo.Info("Hat beklemeye alındı.");

            }
        }

        /// <summary>
        /// Releases hold on the given call if it is not null. As with HoldTheCall, exceptions are
        /// not caught here.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void UnholdTheCall(Ozeki.VoIP.IPhoneCall callunhold)
        {
            if (callunhold != null)
            {
                callunhold.Unhold();
                Logger.Log4Net.log4galtezo.Info("Hat beklemeden alındı.");
            }

        }

        /// <summary>
        /// Detaches the state-change handler from one call slot and clears that slot. The slot is
        /// chosen by the exact keys "line1" to "line4". Any other value, including null or empty,
        /// changes nothing. The debug line is logged for a matching key even when the slot was
        /// already null. This method does not take lockOfSoftphone.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void UnsubscribeFromCallEvents(string line)
        {
            try
            {

                if (!string.IsNullOrEmpty(line) && line.Equals("line1"))
                {
                    if (call != null)
                    {
                        // The handler is removed before the field is cleared, because after
                        // clearing there would be no reference left to unsubscribe from.
                        call.CallStateChanged -= call_callstatechanged;
                        call = null;
                    }
                    Logger.Log4Net.log4galtezo.Debug("Çağrı-1 olaylarına üyelik iptal edildi");
                }

                if (!string.IsNullOrEmpty(line) && line.Equals("line2"))
                {
                    if (call2 != null)
                    {
                        call2.CallStateChanged -= call2_callstatechanged;
                        call2 = null;
                    }
                    Logger.Log4Net.log4galtezo.Debug("Çağrı-2 olaylarına üyelik iptal edildi");
                }


                if (!string.IsNullOrEmpty(line) && line.Equals("line3"))
                {
                    if (call3 != null)
                    {
                        call3.CallStateChanged -= call3_callstatechanged;
                        call3 = null;
                    }
                    Logger.Log4Net.log4galtezo.Debug("Çağrı-3 olaylarına üyelik iptal edildi");
                }

                if (!string.IsNullOrEmpty(line) && line.Equals("line4"))
                {
                    if (call4 != null)
                    {
                        call4.CallStateChanged -= call4_callstatechanged;
                        call4 = null;
                    }
                    Logger.Log4Net.log4galtezo.Debug("Çağrı-4 olaylarına üyelik iptal edildi");
                }
            }
            catch (Exception ex)
            {

                Logger.Log4Net.log4galtezo.Error("Çağrı olaylarına üyelik iptal edilirken hata ile karşılaşıldı " + ex.ToString());
            }
        }


        /// <summary>
        /// Creates the hangup tone player once from hanguptonepath and connects it to the speaker
        /// mixer. It requires connector and speaker, an unset player and a non-empty path;
        /// otherwise nothing changes.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void InitHangupTone()
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (connector != null && hanguptoneplayer == null && speaker != null && !(string.IsNullOrEmpty(hanguptonepath)))
                    {
                        hanguptoneplayer = new WaveStreamPlayback(hanguptonepath, true, true);
                        connector.Connect(hanguptoneplayer, Speakeraudiomixermediahandler);
                        Logger.Log4Net.log4galtezo.Debug("Hangup tone ataması yapıldı");


                    }


                }
                catch (Exception ex)
                {

                    Logger.Log4Net.log4galtezo.Error("Hangup tone yaratılırken hata ile karşılaşıldı " + ex.ToString());

                }
            }

        }

        /// <summary>
        /// Starts the hangup tone when the player exists and is not already streaming. Without a
        /// prior InitHangupTone it does nothing.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void StartHangupTone()
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (hanguptoneplayer != null)
                    {
                        if (!(hanguptoneplayer.IsStreaming))
                        {
                            Logger.Log4Net.log4galtezo.Debug("Hangup tone başlatıldı");
                            hanguptoneplayer.Start();

                        }
                    }

                }
                catch (Exception ex)
                {

                    Logger.Log4Net.log4galtezo.Error("Hangup tone başlatılırken hata ile karşılaşıldı " + ex.ToString());

                }
            }

        }

        /// <summary>
        /// Turns one keypad character into a DTMF named event and sends it on the active call. "*"
        /// maps to 10, "#" to 11, and any other text is parsed as an integer, so "5" becomes 5.
        /// Text such as "A" throws FormatException, and a null string throws as well; both are
        /// caught and logged, and nothing is sent.
        /// </summary>
        public void DTMFSender(string dtmfstring, bool activecall)
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    int? dtmf = null;
                    if (dtmfstring.Equals("*"))
                    {
                        dtmf = 10;
                    }
                    else if (dtmfstring.Equals("#"))
                    {
                        dtmf = 11;
                    }
                    else
                    {
                        dtmf = Convert.ToInt32(dtmfstring.ToString());
                    }

                    // Any parsed integer is cast to DtmfNamedEvents without a range check. For
                    // example, "12" becomes event value 12. dtmfPlayer must be non-null for
                    // anything to be sent, although the signal goes to the call.
                    if (dtmf.HasValue && dtmfPlayer != null)
                    {
                        var signal = (DtmfNamedEvents)dtmf.Value;

                        // With activecall false nothing is sent. Otherwise line one is used if it
                        // is InCall, else line two if it is InCall; call3 and call4 are never
                        // used.
                        if (activecall)
                        {
                            if (call != null && call.CallState == CallState.InCall)
                            {
                                // Start and stop are issued back to back for each key press.
                                Startdtmf(call, signal);
                                Stopdtmf(call, signal);
                            }
                            else
                            {
                                if (call2 != null && call2.CallState == CallState.InCall)
                                {
                                    Startdtmf(call2, signal);
                                    Stopdtmf(call2, signal);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log4Net.log4galtezo.Error("DTMFSender hata:" + ex.ToString());

                }

            }
        }
    }
}
