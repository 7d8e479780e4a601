/*
 * Tears down and stops the softphone's audio objects, and starts outgoing calls on up to four call
 * slots. DisposeAudio, the Stop and Detach methods, DisposeHangupTone and Stopdtmfwithoutline all
 * take lockOfSoftphone, so stopping, detaching and disposing never run over the same fields at
 * once. Each of these methods catches and logs its own exceptions instead of passing them to the
 * caller. CreateCall cleans up the dialled number, fills the first empty field among call, call2,
 * call3 and call4, hooks that slot's event handlers and then starts the call. For the first slot
 * only, incoming media is handed packet by packet to callQualityManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Lifetime;
using System.Security;
using System.Threading.Tasks;
using static Galtezo.Logger.Log4Net;
using Galtezo.Model.CallQualityManagement;
using Ozeki.Common;
using Ozeki.Media;
using Ozeki.VoIP;

namespace Galtezo.Model.SoftphoneEngine
{
    public partial class MediaHandler
    {
        /// <summary>
        /// On .NET Framework, these two attributes let the catch blocks below receive
        /// corrupted-state exceptions such as access violations raised from native audio code, so
        /// they are logged instead of ending the process; the same pair recurs on most methods
        /// here.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        //Burada hoparlör ve mikrofon dahil olmak üzere tüm medya cihazları yok ediliyor.
        public void DisposeAudio()
        {
            // Taking the shared lock keeps a Stop or Detach method on another thread from touching
            // a field while this method is disposing it and setting it to null.
            lock (lockOfSoftphone)//önemli
            {
                try
                {
                    // Medya aracılarının imhası 
                    // Dispose the media devices
                    if (connector != null) //önemli
                    {
                        log4galtezo.Debug("Dispose metodu içerisinde connector yok edildi");
                        connector.Dispose();
                        // Each field is set to null right after Dispose so that the null checks
                        // here and in the other methods skip it instead of calling into a disposed
                        // object; a repeat call then has nothing left to release.
                        connector = null; //önemli
                                          // Medya doldurma ve alma aygıtlarının imhası
                                          // Dispose the media sender and receiver objects
                        if (mediaSender != null)//önemli
                        {
                            // The sender and receiver are released right after the connector,
                            // before the mixers and processors they may feed.
                            log4galtezo.Debug("Dispose metodu içerisinde mediaSender yok edildi");
                            mediaSender.Dispose();

                            mediaSender = null; //önemli
                        }

                        if (mediaReceiver != null)//önemli
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde mediaReceiver yok edildi");
                            mediaReceiver.Dispose();

                            mediaReceiver = null; //önemli
                        }

                        // Dispose the Mixer objects
                        if (Speakeraudiomixermediahandler != null)//önemli
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde Speakeraudiomixermediahandler yok edildi");
                            Speakeraudiomixermediahandler.Dispose();
                            Speakeraudiomixermediahandler = null; //önemli
                        }


                        if (RingSpeakeraudiomixermediahandler != null)//önemli
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde RingSpeakeraudiomixermediahandler yok edildi");
                            RingSpeakeraudiomixermediahandler.Dispose();
                            RingSpeakeraudiomixermediahandler = null; //önemli
                        }

                        if (Micaudiomixermediahandler != null)//önemli
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde Micaudiomixermediahandler yok edildi");
                            Micaudiomixermediahandler.Dispose();

                            Micaudiomixermediahandler = null; //önemli
                        }

                        if (MP3Playermixermediahandler != null)//önemli
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde MP3Playermixermediahandler yok edildi");
                            MP3Playermixermediahandler.Dispose();

                            MP3Playermixermediahandler = null; //önemli
                        }

                        if (audioforwarder != null)//önemli
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde audioforwarder yok edildi");
                            audioforwarder.Dispose();

                            audioforwarder = null; //önemli
                        }

                        // Medya işlemcilerinin imhası
                        //Mikrofon ve Hoparlör için yapılan ses efektlerini dispose ederiz.
                        // Dispose the media processors
                        if (SpeakeraudioProcessor != null)//önemli
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde SpeakeraudioProcessor yok edildi");
                            SpeakeraudioProcessor.Stop();

                            SpeakeraudioProcessor.Dispose();
                            SpeakeraudioProcessor = null; //önemli
                        }

                        if (MicaudioProcessor != null)//önemli
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde MicaudioProcessor yok edildi");
                            MicaudioProcessor.Stop();

                            MicaudioProcessor.Dispose();
                            MicaudioProcessor = null; //önemli
                        }

                        if (RecaudioProcessor != null)//önemli
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde RecaudioProcessor yok edildi");
                            RecaudioProcessor.Stop();
                            RecaudioProcessor.Dispose();

                            RecaudioProcessor = null; //önemli
                        }

                        //Sesin girdi alanını durdururuz. - Mikrofon
                        if (microphone != null)
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde microphone durduruldu");
                            microphone.Stop();
                        }

                        // Medya cihazlarının imhası
                        // Windows platformuna özel hoparlörde kullanılan nesneleri imha ederiz
                        // Dispose the Windows specific speaker objects
                        if (speaker != null)//önemli
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde speaker yok edildi");
                            speaker.Stop();

                            speaker.Dispose();
                            speaker = null;
                        }

                        // The recorder and each tone player follow the same Stop, Dispose, null
                        // order as the speaker.
                        if (recorder != null)
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde recorder yok edildi");
                            recorder.Stop();
                            recorder.Dispose();
                            recorder = null;
                        }

                        // speaker4ring is the separate output used by StopRingDevice; it is
                        // released here like the main speaker.
                        if (speaker4ring != null)//önemli
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde speaker4ring yok edildi");
                            speaker4ring.Stop();

                            speaker4ring.Dispose();
                            speaker4ring = null;
                        }

                        if (outgoingringingplayer != null)
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde outgoingringingplayer yok edildi");
                            outgoingringingplayer.Stop();
                            outgoingringingplayer.Dispose();
                            outgoingringingplayer = null;
                        }

                        if (incomingringingplayer != null)
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde incomingringingplayer yok edildi");
                            incomingringingplayer.Stop();
                            incomingringingplayer.Dispose();
                            incomingringingplayer = null;
                        }
                        if (hanguptoneplayer != null)
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde hanguptoneplayer yok edildi");
                            hanguptoneplayer.Stop();
                            hanguptoneplayer.Dispose();
                            hanguptoneplayer = null;
                        }
                        if (autoanswertoneplayer != null)
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde autoanswertoneplayer yok edildi");
                            autoanswertoneplayer.Stop();
                            autoanswertoneplayer.Dispose();
                            autoanswertoneplayer = null;
                        }

                        // Disposing dtmfPlayer here does not affect a player passed to
                        // Stopdtmfwithoutline, which holds its own reference inside the delayed
                        // task.
                        if (dtmfPlayer != null)
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde dtmfplayer yok edildi.");
                            dtmfPlayer.Stop();
                            dtmfPlayer.Dispose();
                            dtmfPlayer = null;
                        }



                        if (mp3player != null)
                        {
                            log4galtezo.Debug("Dispose metodu içerisinde mp3player yok edildi.");
                            mp3player.Stop();
                            mp3player.Dispose();
                            mp3player = null;
                        }

                        // Speaker.DisposeDevices is a static call on the Ozeki Speaker class that
                        // releases its speaker devices; its own try block means a failure here is
                        // logged with a separate message instead of reaching the outer catch.
                        try
                        {
                            //Ozeki Play for Windows SDK'da kullandığınız Speaker'ı disposeetmemize yarar
                            Speaker.DisposeDevices();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Tüm Speakerları dispose ederken hata ile karşılaşıldı " + ex.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception stops the sequence at the failing object; objects after it stay
                    // non-null and undisposed, and because connector was already nulled, a repeat
                    // call skips them all unless connector.Dispose itself threw.
                    log4galtezo.Error("Medya elemanlarını Dispose etme işlemi yapılırken hata ile karşılaşıldı " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Stops the call speaker and the microphone without disposing or nulling them, so both
        /// objects stay in place; triggercall is only written to the log.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void StopMediaDevices(string triggercall)
        {

            lock (lockOfSoftphone)//önemli
            {
                try
                {
                    log4galtezo.Debug("Medya aletlerini durdururken bunu tetikleyen çağrı " + triggercall);
                    ////Speaker'ı null olarak atamamız bizi hataya düşürüyordu bu sebep ile onu bırakıyorum
                    if (speaker != null)
                    {
                        // The device state is logged before Stop so the log shows what state the
                        // speaker was in when it was stopped.
                        log4galtezo.Debug("Hoparlör durumu: " + this.speaker.State.ToString().ToLower());

                        speaker.Stop();
                        log4galtezo.Debug("Hoparlör durduruluyor.");
                    }


                    // Sesin girdi alanını durdururuz - Mikrofon
                    if (microphone != null)
                    {
                        log4galtezo.Debug("Mikrofon durumu: " + this.microphone.State.ToString().ToLower());
                        microphone.Stop();
                        log4galtezo.Debug("Mikrofon durduruluyor.");
                    }
                }
                catch (MediaException med)
                {
                    // MediaException is caught first so that errors coming from the media library
                    // get their own log message, separate from all other exceptions.
                    log4galtezo.Error("Medya cihazları durdurulurken hata ile karşıladıldı,Kütüphane kaynaklı " + med.ToString());
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Medya cihazları durdurulurken hata ile karşıladıldı " + ex.ToString());
                }
            }

        }

        /// <summary>
        /// Stops the recorder without disposing it; IsStreaming is logged before and after Stop so
        /// the log shows whether stopping took effect, and only the exception message, not the
        /// stack trace, is logged on failure.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void StopRecording(string triggercall)
        {

            lock (lockOfSoftphone)//önemli
            {
                //Ses Kaydediciyi durdururuz
                try
                {
                    if (recorder != null)
                    {

                        log4galtezo.Debug("Recorder durumu: " + recorder.IsStreaming.ToString());
                        recorder.Stop();
                        log4galtezo.Debug("Recorder durumu: " + recorder.IsStreaming.ToString());

                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Stop recording hata:" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Stops the MP3 player only while it is streaming, so a player that is already idle gets
        /// no Stop call; the object is kept for later use and for disposal in DisposeAudio.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void StopMP3Player(string triggercall)
        {

            lock (lockOfSoftphone)//önemli
            {
                //MP3 çaları durdururuz
                try
                {
                    // Both conditions are checked in one expression; the && short-circuits, so
                    // IsStreaming is never read on a null player.
                    if (mp3player != null && mp3player.IsStreaming)
                    {

                        log4galtezo.Debug("mp3player durumu: " + mp3player.IsStreaming.ToString());
                        mp3player.Stop();
                        log4galtezo.Debug("mp3player durumu: " + mp3player.IsStreaming.ToString());

                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Stop mp3player hata:" + ex.Message);
                }
            }

        }




        /// <summary>
        /// Detaches the call's media by detaching the receiver and then the sender; triggerline is
        /// only logged, and the objects are neither disposed nor nulled.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void DetachMediaToCall(string triggerline)
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    // The log line is written before the check below, so it appears even when
                    // nothing is detached.
                    log4galtezo.Debug("Medya akışı çağrıdan çıkarıldı,Tetikleyen " + triggerline);

                    //Hataya düşmemek için müsaitlik durumu kontrol ediliyor
                    if (mediaSender != null && mediaReceiver != null)
                    {
                        //Burada atılan Detach işlemleri ile medyayı çağrıdan bırakıyoruz
                        mediaReceiver.Detach();
                        // Both objects must exist for either to be detached; if only one of them
                        // is set, neither is detached.
                        mediaSender.Detach();
                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Medya elemanları detach edilirken hata oldu." + ex.Message);
                }
            }
        }

        /// <summary>
        /// Silences the auto-answer tone by first disconnecting the player from the speaker through
        /// the connector and then stopping it; the player is kept, unlike the ringing players
        /// below, so DisposeAudio can still release it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void StopAutoAnswerTone()
        {
            lock (lockOfSoftphone)//önemli
            {
                try
                {
                    //Item ses durdurma zincirini tetikliyoruz
                    if (autoanswertoneplayer != null)
                    {
                        //Connector: Electricial connector - Elektrik Konnektörü ie ifade edildiği için bu şekilde kullandım
                        //Bağlayıcının boş olmaması
                        if (connector != null && speaker != null)
                        {
                            // Disconnect is done only when both connector and speaker exist; after
                            // DisposeAudio has nulled them, the player is just stopped.
                            connector.Disconnect(autoanswertoneplayer, speaker);
                        }
                        autoanswertoneplayer.Stop();
                        log4galtezo.Debug("Auto Answer Tone durduruldu");
                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Auto Answer Tone durdurulurken hata ile karşılaşıldı " + ex.ToString());
                }
            }

        }

        /// <summary>
        /// Disconnects and stops the outgoing ringing player, then sets the field to null without
        /// calling Dispose; DisposeAudio will then skip it, and the next outgoing ringing needs a
        /// new player object.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void StopOutgoingRinging()
        {
            lock (lockOfSoftphone)//önemli
            {
                try
                {
                    if (outgoingringingplayer != null)
                    {
                        if (connector != null && speaker != null)
                        {
                            connector.Disconnect(outgoingringingplayer, speaker);
                        }
                        outgoingringingplayer.Stop();
                        // Clearing the field makes repeated calls harmless: the null check above
                        // skips them.
                        outgoingringingplayer = null;
                        log4galtezo.Debug("outgoingringingplayer durduruldu");
                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("outgoingringingplayer tone durdurulurken hata ile karşılaşıldı " + ex.ToString());
                }
            }

        }
        /// <summary>
        /// Same steps as StopOutgoingRinging, for the incoming ringing player: disconnect from the
        /// speaker if possible, stop, and null the field without Dispose.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void StopIncomingRinging()
        {
            lock (lockOfSoftphone)//önemli
            {
                try
                {
                    if (incomingringingplayer != null)
                    {
                        if (connector != null && speaker != null)
                        {
                            connector.Disconnect(incomingringingplayer, speaker);
                        }
                        incomingringingplayer.Stop();
                        incomingringingplayer = null;
                        log4galtezo.Debug("incomingringingplayer durduruldu");
                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("incomingringingplayer durdurulurken hata ile karşılaşıldı " + ex.ToString());
                }
            }

        }

        /// <summary>
        /// Stops the separate ring speaker (speaker4ring) without disposing or nulling it, so the
        /// same device stays ready; triggercall is only logged, and only when it is not empty.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void StopRingDevice(string triggercall)
        {

            lock (lockOfSoftphone)//önemli
            {
                try
                {
                    ////Speaker'ı null olarak atamamız bizi hataya düşürüyordu bu sebep ile onu bırakıyorum
                    if (speaker4ring != null)
                    {
                        if (!string.IsNullOrEmpty(triggercall))
                        {
                            log4galtezo.Debug("Çalma cihazını durdururken bunu tetikleyen çağrı " + triggercall);
                        }

                        // The state is logged before Stop, like in StopMediaDevices, to show the
                        // state in which the ring speaker was stopped.
                        log4galtezo.Debug("Hoparlör4Ring durumu: " + this.speaker4ring.State.ToString().ToLower());

                        speaker4ring.Stop();
                        log4galtezo.Debug("Hoparlör4Ring durduruluyor.");
                    }
                }
                catch (MediaException med)
                {
                    log4galtezo.Error("Hoparlör4Ring durdurulurken hata ile karşıladıldı,Kütüphane kaynaklı " + med.ToString());
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Medya cihazları durdurulurken hata ile karşıladıldı " + ex.ToString());
                }
            }

        }

        /// <summary>
        /// Disconnects the hang-up tone player from the speaker when both connector and speaker
        /// exist, then stops it; the player is kept so that DisposeHangupTone or DisposeAudio can
        /// release it later.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void StopHangupTone()
        {
            lock (lockOfSoftphone)//önemli
            {
                try
                {
                    //Item ses durdurma zincirini tetikliyoruz
                    if (hanguptoneplayer != null)
                    {
                        //Connector: Electricial connector - Elektrik Konnektörü ie ifade edildiği için bu şekilde kullandım
                        //Bağlayıcının boş olmaması
                        if (connector != null && speaker != null)
                        {
                            connector.Disconnect(hanguptoneplayer, speaker);
                        }
                        hanguptoneplayer.Stop();
                        log4galtezo.Debug("Hangup tone durduruldu");
                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Hangup tone durdurulurken hata ile karşılaşıldı " + ex.ToString());
                }
            }

        }

        /// <summary>
        /// Stops, disposes and nulls only the hang-up tone player, under the same lock; unlike the
        /// methods above, it carries no corrupted-state attributes, and only the exception message
        /// is logged.
        /// </summary>
        public void DisposeHangupTone()
        {
            lock (lockOfSoftphone)
            {
                try
                {
                    if (hanguptoneplayer != null)
                    {
                        log4galtezo.Debug("DisposeHangupTone metodu içerisinde hanguptoneplayer yok edildi");
                        hanguptoneplayer.Stop();
                        hanguptoneplayer.Dispose();
                        hanguptoneplayer = null;
                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("DisposeHangupTone:" + ex.Message);
                }
            }

        }

        //Verilen dtmf player'ın null kontrolünü yapar ve 
        //150ms sonra dtmf player'ı durdurur
        [HandleProcessCorruptedStateExceptions]
        public void Stopdtmfwithoutline(DtmfEventWavePlayer dtmfplayerinside)
        {
            // The lock covers only the scheduling of the delayed task; the Stop call itself runs
            // later, outside the lock.
            lock (lockOfSoftphone)
            {

                //Hataya düşmemek için dtmf player'ın boş olmadığından emin oluyoruz
                try
                {
                    // A null player is ignored without any log entry.
                    if (dtmfplayerinside != null)
                    {
                        //UI donmaması için durdurma işlemini başka thread'te yapıyoruz 
                        Task.Delay(150).ContinueWith(_ =>
                        {
                            dtmfplayerinside.Stop();
                        });
                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("stopdtmf DTMF Sinyal durdurulurken hata ile karşılaşıldı " + ex.ToString());
                }
            }

        }

        /// <summary>
        /// AÇIKLAMA: Çağrıyı yapıyoruz
        /// Telefonu arıyoruz ve IPhoneCall (Softphone ve Device'ı arasındaki iletişimi ilk başlatan nesne) nesnesi üretiyoruz.
        /// The IPhoneCall interface represents a phone call, which in its turn is capable of transferring media streams
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void CreateCall(string phonenumber2dial, string lastnum4enterdial)
        {
            // Only one slot is filled per call: the first null one in the order call, call2,
            // call3, call4. If all four are in use, or phoneLine or softphone is null, or the
            // number is empty, the method returns without a call and without a log entry.
            try
            {
                if (!string.IsNullOrEmpty(phonenumber2dial))
                {
                    if (SoftphoneHandler.phoneLine!=null)
                    {
                        if (SoftphoneHandler.softphone!=null)
                        {
                            string temp2 = phonenumber2dial;

                            // Numbers with * or # anywhere, or starting with an uppercase A to D,
                            // are dialled exactly as typed; the test is case-sensitive, so "a12"
                            // goes to the digit filter below and becomes "12".
                            if (phonenumber2dial.Contains("*") || phonenumber2dial.Contains("#")
                        || phonenumber2dial.StartsWith("A") || phonenumber2dial.StartsWith("B")
                        || phonenumber2dial.StartsWith("C") || phonenumber2dial.StartsWith("D"))
                            {
                                temp2 = phonenumber2dial;
                            }
                            else
                            {
                                // All characters that are not digits are removed, spaces and a
                                // leading + included: "(12) 34-5" becomes "12345", while "*21#" is
                                // kept unchanged by the branch above. char.IsDigit also accepts
                                // Unicode decimal digits from other scripts.
                                temp2 = new string(phonenumber2dial.Where(char.IsDigit).ToArray());
                            }

                            if (call == null)
                            {
                                if (SoftphoneHandler.phoneLine != null)
                                {
                                    if (SoftphoneHandler.softphone != null)
                                    {
                                        // A number made only of non-digits, such as "abc", is
                                        // filtered to an empty string here, and no call is made.
                                        if (!string.IsNullOrEmpty(temp2))
                                        {
                                            //Son arama numarasını tablette basılan tüm numarası son arama numarası ekranında gösterilsin
                                            if (!string.IsNullOrEmpty(phonenumber2dial))
                                            {
                                                lastnum4enterdial = phonenumber2dial;
                                            }
                                            else if (!string.IsNullOrEmpty(temp2))
                                            {
                                                lastnum4enterdial = temp2;
                                            }

                                            call = null;
                                            // The call object is created on the shared phone line
                                            // with the cleaned number, not the raw input.
                                            call = SoftphoneHandler.softphone.CreateCallObject(SoftphoneHandler.phoneLine, temp2);
                                            // The handlers are attached before Start so that state
                                            // changes raised while the call is starting are not
                                            // missed; only the "line1" tag also hooks the media
                                            // handler.
                                            this.SubscribeToCallEvents(call, "line1");
                                            log4galtezo.Info("Hat-1'de çağrı başlatılacak-Aranacak numara " + temp2);
                                            // Start begins the outgoing call on the object stored
                                            // in call, which also marks this slot as in use for
                                            // the next CreateCall.
                                            call.Start();

                                        }
                                    }

                                }

                            }
                            else if (call2 == null)
                            {
                                if (SoftphoneHandler.phoneLine != null)
                                {
                                    if (SoftphoneHandler.softphone != null)
                                    {
                                        if (!string.IsNullOrEmpty(temp2))
                                        {
                                            //Son arama numarasını tablette basılan tüm numarası son arama numarası ekranında gösterilsin
                                            if (!string.IsNullOrEmpty(phonenumber2dial))
                                            {
                                                lastnum4enterdial = phonenumber2dial;
                                            }
                                            else if (!string.IsNullOrEmpty(temp2))
                                            {
                                                lastnum4enterdial = temp2;
                                            }

                                            call2 = null;
                                            // The second slot is filled only when call is already
                                            // in use; it gets the call2 state handler through the
                                            // "line2" tag.
                                            call2 = SoftphoneHandler.softphone.CreateCallObject(SoftphoneHandler.phoneLine, temp2);
                                            this.SubscribeToCallEvents(call2, "line2");
                                            log4galtezo.Info("Hat-2'de çağrı başlatılacak-Aranacak numara " + temp2);
                                            call2.Start();

                                        }
                                    }

                                }


                            }
                            else if (call3 == null)
                            {
                                if (SoftphoneHandler.phoneLine != null)
                                {
                                    if (SoftphoneHandler.softphone != null)
                                    {
                                        if (!string.IsNullOrEmpty(temp2))
                                        {
                                            //Son arama numarasını tablette basılan tüm numarası son arama numarası ekranında gösterilsin
                                            if (!string.IsNullOrEmpty(phonenumber2dial))
                                            {
                                                lastnum4enterdial = phonenumber2dial;
                                            }
                                            else if (!string.IsNullOrEmpty(temp2))
                                            {
                                                lastnum4enterdial = temp2;
                                            }

                                            call3 = null;
                                            // The third slot follows the same create, subscribe,
                                            // start order with the "line3" tag.
                                            call3 = SoftphoneHandler.softphone.CreateCallObject(SoftphoneHandler.phoneLine, temp2);
                                            this.SubscribeToCallEvents(call3, "line3");
                                            log4galtezo.Info("Hat-3'de çağrı başlatılacak-Aranacak numara " + temp2);
                                            call3.Start();

                                        }
                                    }

                                }

                            }
                            else if (call4 == null)
                            {
                                if (SoftphoneHandler.phoneLine != null)
                                {
                                    if (SoftphoneHandler.softphone != null)
                                    {
                                        if (!string.IsNullOrEmpty(temp2))
                                        {
                                            //Son arama numarasını tablette basılan tüm numarası son arama numarası ekranında gösterilsin
                                            if (!string.IsNullOrEmpty(phonenumber2dial))
                                            {
                                                lastnum4enterdial = phonenumber2dial;
                                            }
                                            else if (!string.IsNullOrEmpty(temp2))
                                            {
                                                lastnum4enterdial = temp2;
                                            }

                                            call4 = null;
                                            // The fourth and last slot; once call4 is also set,
                                            // later CreateCall requests make no call.
                                            call4 = SoftphoneHandler.softphone.CreateCallObject(SoftphoneHandler.phoneLine, temp2);
                                            this.SubscribeToCallEvents(call4, "line4");
                                            log4galtezo.Info("Hat-4'de çağrı başlatılacak-Aranacak numara " + temp2);
                                            call4.Start();

                                        }
                                    }

                                }


                            }
                        }

                    }


                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Çağrı başlatırken hata oldu." + ex.ToString());
            }
        }
        /// <summary>
        /// Attaches the handlers that match the line tag; the tag must be exactly "line1" to
        /// "line4", and any other string, a null call or a null phoneLine attaches nothing. A null
        /// tag throws on Equals and is logged by the catch. Each call adds handlers again, so
        /// subscribing the same call twice makes them fire twice.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void SubscribeToCallEvents(IPhoneCall callsubscribe, string line)
        {
            try
            {
                    if (callsubscribe != null && SoftphoneHandler.phoneLine != null)
                    {
                        if (line.Equals("line1"))
                        {
                            callsubscribe.CallStateChanged += call_callstatechanged;
                            // Only the first slot gets MediaDataReceived, so RTP quality tracking
                            // covers only calls placed in call.
                            callsubscribe.Media.MediaDataReceived += call_media_received;
                        }
                        else if (line.Equals("line2"))
                        {
                            callsubscribe.CallStateChanged += call2_callstatechanged;
                        }
                        else if (line.Equals("line3"))
                        {
                            callsubscribe.CallStateChanged += call3_callstatechanged;
                        }
                        else if (line.Equals("line4"))
                        {
                            callsubscribe.CallStateChanged += call4_callstatechanged;
                        }
                    }
                
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Gelen çağrı alınma olayında hata ile karşılaşıldı " + ex.ToString());
            }

        }

        /// <summary>
        /// Receives a batch of media data for the first slot and passes each RTP packet, in the
        /// order GetRtpPackets returns them, to callQualityManager.OnRtpPacket; an exception ends
        /// the loop, so the rest of that batch is not passed on.
        /// </summary>
        private void call_media_received(object sender, MediaData ex)
        {
            //Galtezo: RTP Paketlemeyi burada kontrol ediyoruz
            //call_mediareceived bize gelen bütün veriyi sunuyor
            //aşağıda ise gelen RTP paketleri tek tek vermektedir
            //bu veri üzerinde çalışilir.
            try
            {
                foreach (var packet in ex.GetRtpPackets())
                {
                    callQualityManager.OnRtpPacket(packet);
                }
            }
            catch (MediaException mexc)
            {
                log4galtezo.Error("Media MediaException hata görüldü " + mexc.ToString());
            }
            catch (Exception ex2)
            {
                log4galtezo.Error("Media Received'de hata görüldü " + ex2.ToString());
            }
        }
        /// <summary>
        /// Maps a counter i to a time value sec for LastMediaReceived; it has no initializer here,
        /// and while it is null the Add below throws and the empty catch swallows it.
        /// </summary>
        public Dictionary<int, int> mediaArray { get; set; }
        /// <summary>
        /// Stores the time for counter i and compares it with the entry for i-1. Add throws on a
        /// duplicate i, and any exception, including a null mediaReceiver in the log line, is
        /// silently dropped.
        /// </summary>
        public void LastMediaReceived(int i, int sec)
        {
            try
            {
                mediaArray.Add(i, sec);
                // TryGetValue leaves the value at 0 when the key is missing, so a missing i-1
                // entry is treated as time 0.
                mediaArray.TryGetValue(i, out var value);
                mediaArray.TryGetValue(i - 1, out var value2);

                // Logs when the gap to the previous entry is under 10, negative gaps included;
                // value == value2 is already covered, since a gap of 0 is under 10. For example,
                // with 4→95 in the map, adding 5→100 gives a gap of 5 and logs, while 4→80 gives
                // 20 and does not. If i-1 is missing, sec=7 logs once the map holds two or more
                // entries.
                if (mediaArray.Count >= 2 && (value == value2 || (value - value2) < 10))
                {
                    log4galtezo.Error("Medya Verisini Gonderen MediaReceiver(HAT1) : " + this.mediaReceiver.ID + " Medya paketlemede zaman aralığı birbiriyle aynı geldi - HAT1 " + DateTime.Now.ToString());
                }
            }
            catch (Exception)
            {
            }

        }
    }
}
