/*
 * Backs the settings and registration screen of a SIP softphone built on Ozeki VoIP. It exposes
 * account fields, audio device lists, ringtone and transport choices as bindable properties, and
 * saves most choices to application settings. The constructor wires everything up in one pass: it
 * creates or fetches the shared softphone, media handler and helper objects, subscribes to static
 * EventController events, fills the lists, loads stored credentials, and starts registration,
 * helper processes, USB and Bluetooth watcher threads, the update check and the scheduler. USB
 * events, the Bluetooth polling loop and user commands all lead to SubmitRefreshMediaExecute,
 * which rebuilds the device lists and broadcasts an MvvmLight notification so that listeners pick
 * devices. The shared MediaHandler instance, the static SoftphoneHandler.softphone and phoneLine,
 * and Properties.Settings.Default are state that this class reads and writes together with other
 * code.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using InTheHand.Net.Sockets;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Ozeki.Common;
using Ozeki.Media;
using Ozeki.VoIP;
using Galtezo.Commands;
using Galtezo.CryptoGraphy;
using Galtezo.Integration;
using Galtezo.Model.IPC.Pipes.AutoAnswerPipe;
using Galtezo.Model.Licensing;
using Galtezo.Model.Altavel;
using Galtezo.Model.SIPAndSDP;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Model.Renravel;
using Galtezo.Model.Scheduler;
using Galtezo.Model.WinCommands;
using Galtezo.Properties.Languages;
using Galtezo.View;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.ViewModel
{
    /// <summary>
    /// Most setters raise PropertyChanged through OnPropertyChanged with an explicit name. The four
    /// credential properties and TotalInfo raise nothing, so a bound view sees their new values
    /// only when it reads them again.
    /// </summary>
    public class SettingsViewModel : INotifyPropertyChanged //NotifyPropertyChanged nedenle viewmodel objesi oluştururken de onu kullanacaz.
    {
        /// <summary>
        /// Created once in the constructor. Its Altavel pipe is started only when the decrypted
        /// PowerMode setting equals "Altavel".
        /// </summary>
        private IPCServer _IPCServer;
        /// <summary>
        /// Helper objects that the constructor fills when they are still null. They are public
        /// fields, so the audio setters below check mediaHandler for null before they touch it.
        /// </summary>
        public CalveTecConfig calveTec;
        public SoftphoneHandler softphoneHandler;
        public MediaHandler mediaHandler;
        public TorriTecConfig torriTec;
        public ComputerStatusHandler computerStatusHandler;
        public CommandHandler commandHandler;
        public USBDeviceMonitor usbDeviceMonitor;
        /// <summary>
        /// Holds the shared SIP_CustomMessageManipulator.Instance. The constructor installs it,
        /// together with the SDP manipulator below, into the static softphone.
        /// </summary>
        public SIP_CustomMessageManipulator sipMessageManipulator { get; set; } 
        public SDP_CustomMessageManipulator sdpMessageManipulator { get; set; } 
        public DispatcherTimer BluetoothdispatcherTimerOtherProtocolsWithoutFreeze { get; set; }


        /// <summary>
        /// Created in the constructor, whose last step calls Schedule() on it.
        /// </summary>
        SchedulerFactory schedulerFactory;

        /// <summary>
        /// Roaming application data folder. The ringtone setter and the constructor both reassign
        /// it before they build the ringtone path from it.
        /// </summary>
        public string appdatafolderpath { get; set; }

        /// <summary>
        /// The private backing members are auto-properties. Each public setter here returns early
        /// on an equal value, so bindings are notified only on a real change.
        /// </summary>
        private string versionOfApp { get; set; }
        public string VersionOfApp
        {
            get
            {
                return versionOfApp;
            }
            set
            {
                if (versionOfApp == value)
                    return;
                versionOfApp = value;
                OnPropertyChanged("VersionOfApp");
            }
        }

        /// <summary>
        /// Set from the versionname field of the update server's reply inside CheckForUpdates.
        /// </summary>
        private string versionOfUpdate { get; set; }
        public string VersionOfUpdate
        {
            get
            {
                return versionOfUpdate;
            }
            set
            {
                if (versionOfUpdate == value)
                    return;
                versionOfUpdate = value;
                OnPropertyChanged("VersionOfUpdate");
            }
        }

        /// <summary>
        /// Filled by CheckForUpdates with one entry per changelog sentence. CheckForUpdates clears
        /// and refills the existing collection rather than replacing it.
        /// </summary>
        private ObservableCollection<string> _changelogItems;
        public ObservableCollection<string> ChangelogItems
        {
            get { return _changelogItems; }
            set
            {
                _changelogItems = value;
                OnPropertyChanged("ChangelogItems");
            }
        }




        /// <summary>
        /// Holds "update", "showlater" or "delay". SubmitUpdateAppsExecute sets it, and
        /// CheckForUpdates reads it after the changelog dialog closes to decide whether to install,
        /// postpone or do nothing.
        /// </summary>
        private string updateWillBeDone { get; set; }
        public string UpdateWillBeDone
        {
            get
            {
                return updateWillBeDone;
            }
            set
            {
                if (updateWillBeDone == value)
                    return;
                updateWillBeDone = value;
                OnPropertyChanged("UpdateWillBeDone");
            }
        }

        /// <summary>
        /// The getters of these credential properties turn null into an empty string, so
        /// RegisterTask and the registration handler can call ToString and pass the values on
        /// without null checks.
        /// </summary>
        private string displayname;
        public string DName
        {
            get { return displayname == null ? "" : displayname; }
            set
            {
                displayname = value;
            }
        }

        private string username;
        public string UName
        {
            get { return username == null ? "" : username; }
            set { username = value; }
        }

        private string password;
        public string Password
        {
            get { return password == null ? "" : password; }
            set { password = value; }
        }

        private string domain;
        public string Domain
        {
            get { return domain == null ? "" : domain; }
            set { domain = value; }
        }

        /// <summary>
        /// The getter ignores the stored totalInfo and always joins the four credential getters
        /// with commas. For example, DName "A", UName "u1", Password "p" and Domain "d" give
        /// "A,u1,p,d", and all-empty fields give ",,,".
        /// </summary>
        private string totalInfo;
        public string TotalInfo
        {
            get { return DName + "," + UName + "," + Password + "," + Domain; }
            set
            {
                if (totalInfo != value)
                {
                    totalInfo = value;
                }
            }
        }

        /// <summary>
        /// The registration handler assigns this together with BoolRegStatus and
        /// IsSelectedRegistration from the same state value. The constructor starts all three at
        /// false.
        /// </summary>
        private bool _RegStatusColor { get; set; }
        public bool RegStatusColor
        {
            set
            {
                if (_RegStatusColor == value)
                    return;
                _RegStatusColor = value;
                OnPropertyChanged("RegStatusColor");
            }
            get
            {
                return _RegStatusColor;
            }
        }

        /// <summary>
        /// Nullable, so it can carry a third value. The constructor sets it to false before any
        /// registration result arrives.
        /// </summary>
        private bool? _BoolRegStatus { get; set; }
        public bool? BoolRegStatus
        {
            get { return _BoolRegStatus; }
            set
            {
                if (_BoolRegStatus == value)
                    return;
                _BoolRegStatus = value;
                OnPropertyChanged("BoolRegStatus");
            }
        }

        /// <summary>
        /// RegisterTask passes this value to softphoneHandler.Registration. Each registration state
        /// change then overwrites it with the new state.
        /// </summary>
        private bool _IsSelectedRegistration = false;
        public bool IsSelectedRegistration
        {
            get { return _IsSelectedRegistration; }
            set
            {
                if (_IsSelectedRegistration == value)
                    return;
                _IsSelectedRegistration = value;
                OnPropertyChanged("IsSelectedRegistration");
            }
        }

        /// <summary>
        /// Each real change is written to TransportType and saved at once. For example, choosing
        /// "Tcp" stores and saves "Tcp", while choosing the current value again skips both the save
        /// and the notification.
        /// </summary>
        private string transport { get; set; }
        public string Transport
        {
            get { return transport; }
            set
            {
                if (transport == value)
                {
                    return;
                }
                transport = value;
                Properties.Settings.Default.TransportType = transport;
                Properties.Settings.Default.Save();
                OnPropertyChanged("Transport");
            }
        }

        /// <summary>
        /// The constructor fills this with "Udp" and "Tcp" when it is null.
        /// </summary>
        private List<string> transportlist { get; set; }
        public List<string> Transportlist
        {
            get
            {
                return transportlist;
            }
            set { transportlist = value; OnPropertyChanged("Transportlist"); }
        }

        /// <summary>
        /// The constructor creates these device collections. The refresh methods then Clear and
        /// refill the same instances, so views bound to them follow the changes.
        /// </summary>
        private ObservableCollection<AudioDeviceInfo> speakersList { get; set; }
        public ObservableCollection<AudioDeviceInfo> SpeakersList
        {
            get { return speakersList; }
            set { speakersList = value; OnPropertyChanged("SpeakersList"); }
        }

        private ObservableCollection<AudioDeviceInfo> microphonesList { get; set; }
        public ObservableCollection<AudioDeviceInfo> MicrophonesList
        {
            get { return microphonesList; }
            set { microphonesList = value; OnPropertyChanged("MicrophonesList"); }
        }


        private AudioDeviceInfo _SelectedSpeaker4Ring { get; set; }
        /// <summary>
        /// Ring-output device. A null or equal value is ignored, and while mediaHandler is null the
        /// value is stored without notification, hand-off or device rebuild.
        /// </summary>
        public AudioDeviceInfo SelectedSpeaker4Ring //Pencereye gösterilecek nesneyi tutan property (Hoparlör-ring çalma)
        {
            get { return _SelectedSpeaker4Ring; } //Property üzerine gelince "return _SelectedSpeaker4Ring" çalışır.
            set //Bir değer atandığında çalışır.
            {
                if (value is null)
                    return;

                if (_SelectedSpeaker4Ring != value)
                {
                    _SelectedSpeaker4Ring = value;
                    if (mediaHandler != null)
                    {
                        OnPropertyChanged("SelectedSpeaker4Ring");
                        if (mediaHandler != null)
                        {
                            mediaHandler.SelectedSpeaker4Ring = SelectedSpeaker4Ring;
                        }
                        // The device name is written to settings but not saved here. It reaches
                        // disk with the next Settings.Default.Save call made elsewhere.
                        if (Properties.Settings.Default != null && SelectedSpeaker4Ring != null)
                        {
                            Properties.Settings.Default.SpeakerName4Ring = SelectedSpeaker4Ring.ToString();
                        }

                        // The ring device is rebuilt only when all four call slots are empty and a
                        // ring device already exists. A device in use by a call is therefore never
                        // torn down by this setter.
                        if (mediaHandler.call == null && mediaHandler.call2 == null && mediaHandler.call3 == null && mediaHandler.call4 == null && mediaHandler.speaker4ring != null && SelectedSpeaker4Ring != null)
                        {
                            // The old device is stopped and disposed before the new one is fetched
                            // for the chosen device through AudioApi.Default.
                            mediaHandler.speaker4ring.Stop();
                            mediaHandler.speaker4ring.Dispose();
                            mediaHandler.speaker4ring = null;
                            mediaHandler.speaker4ring = Speaker.GetDevice(SelectedSpeaker4Ring, AudioApi.Default);
                        }
                    }
                }
            }
        }

        private AudioDeviceInfo _SelectedSpeaker { get; set; }
        /// <summary>
        /// Follows the same rules as SelectedSpeaker4Ring, but for the call speaker: null and equal
        /// values are ignored, and work is done only while mediaHandler exists.
        /// </summary>
        public AudioDeviceInfo SelectedSpeaker //Pencereye gösterilecek nesneyi tutan property (Hoparlör)
        {
            get { return _SelectedSpeaker; } //Property üzerine gelince "return _SelectedSpeaker" çalışır.
            set //Bir değer atandığında çalışır.
            {
                if (value is null)
                    return;

                if (_SelectedSpeaker != value)
                {
                    _SelectedSpeaker = value;
                    if (mediaHandler != null)
                    {
                        OnPropertyChanged("SelectedSpeaker");
                        if (mediaHandler != null)
                        {
                            mediaHandler.SelectedSpeaker = SelectedSpeaker;
                        }
                        if (Properties.Settings.Default != null && SelectedSpeaker != null)
                        {
                            Properties.Settings.Default.SpeakerName = SelectedSpeaker.ToString();
                        }

                        // The call speaker is swapped only when no line has a call and a speaker
                        // object already exists. Otherwise only the selection and the stored name
                        // change.
                        if (mediaHandler.call == null && mediaHandler.call2 == null && mediaHandler.call3 == null && mediaHandler.call4 == null && mediaHandler.speaker != null && SelectedSpeaker != null)
                        {
                            mediaHandler.speaker.Stop();
                            mediaHandler.speaker.Dispose();
                            mediaHandler.speaker = null;
                            mediaHandler.speaker = Speaker.GetDevice(SelectedSpeaker, AudioApi.Default);
                        }
                    }
                }
            }
        }

        private AudioDeviceInfo _SelectedMicrophone { get; set; }
        /// <summary>
        /// Same pattern as the speaker setters, applied to the microphone.
        /// </summary>
        public AudioDeviceInfo SelectedMicrophone //Pencereye gösterilecek nesneyi tutan property (Mikrofon)
        {
            get { return _SelectedMicrophone; } //Property üzerine gelince "return _SelectedMicrophone" çalışır.
            set //Bir değer atandığında çalışır.
            {
                if (value is null)
                    return;

                if (_SelectedMicrophone != value)
                {
                    _SelectedMicrophone = value;
                    if (mediaHandler != null)
                    {
                        OnPropertyChanged("SelectedMicrophone");
                        if (mediaHandler != null)
                        {
                            mediaHandler.SelectedMicrophone = SelectedMicrophone;
                        }
                        if (Properties.Settings.Default != null && SelectedMicrophone != null)
                        {
                            Properties.Settings.Default.MicrophoneName = SelectedMicrophone.ToString();
                        }


                        // Adds one more condition: the current microphone's DeviceInfo must differ
                        // from the selection. Choosing the device that is already open leaves the
                        // running microphone untouched even when every line is idle.
                        if (mediaHandler.call == null && mediaHandler.call2 == null && mediaHandler.call3 == null && mediaHandler.call4 == null && mediaHandler.microphone != null && SelectedMicrophone != null && mediaHandler.microphone.DeviceInfo != SelectedMicrophone)
                        {
                            // The old microphone is stopped and the field cleared. Because the
                            // field was just set to null, the following null check always passes
                            // and the new device is fetched.
                            mediaHandler.microphone.Stop();
                            mediaHandler.microphone = null;
                            if (mediaHandler.microphone == null)
                            {
                                mediaHandler.microphone = Microphone.GetDevice(SelectedMicrophone);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Three fixed names that the ringtone setter and the constructor map to wave files.
        /// </summary>
        public List<string> ringtonelist { get; set; }
        public List<string> Ringtonelist
        {
            get
            {
                return ringtonelist;
            }
            set { ringtonelist = value; OnPropertyChanged("Ringtonelist"); }
        }

        public string _SelectedRingTone { get; set; }
        /// <summary>
        /// A change is saved to settings and mapped to a file path only while mediaHandler exists.
        /// Without it, the name is stored in the property alone.
        /// </summary>
        public string SelectedRingTone
        {
            get
            {
                return _SelectedRingTone;
            }
            set
            {
                if (_SelectedRingTone != value)
                {
                    _SelectedRingTone = value;
                    if (mediaHandler != null)
                    {
                        OnPropertyChanged("SelectedRingTone");
                        Properties.Settings.Default.SelectedRingTone = SelectedRingTone;
                        Properties.Settings.Default.Save();
                        appdatafolderpath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                        // Maps the name to a file in the resources folder under roaming app data.
                        // For example, "Ringtone2" gives basic_ring2.wav, "Ringtone3" gives
                        // basic_ring3.wav, and "Ringtone" or any other name, null included, falls
                        // back to basic_ring_yuksek.wav. Path.Combine gets one already
                        // concatenated string, and Uri.LocalPath turns it back into a local path.
                        if (Properties.Settings.Default.SelectedRingTone == "Ringtone")
                        {
                            mediaHandler.incomingringingpath = new Uri(Path.Combine(appdatafolderpath + @"\Netgsm\Galtezo\netgsmresources\basic_ring_yuksek.wav")).LocalPath; ;
                        }
                        else if (Properties.Settings.Default.SelectedRingTone == "Ringtone2")
                        {
                            mediaHandler.incomingringingpath = new Uri(Path.Combine(appdatafolderpath + @"\Netgsm\Galtezo\netgsmresources\basic_ring2.wav")).LocalPath; ;

                        }
                        else if (Properties.Settings.Default.SelectedRingTone == "Ringtone3")
                        {
                            mediaHandler.incomingringingpath = new Uri(Path.Combine(appdatafolderpath + @"\Netgsm\Galtezo\netgsmresources\basic_ring3.wav")).LocalPath; ;

                        }
                        else
                        {
                            mediaHandler.incomingringingpath = new Uri(Path.Combine(appdatafolderpath + @"\Netgsm\Galtezo\netgsmresources\basic_ring_yuksek.wav")).LocalPath; ;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a USB audio arrival. It stops playback and devices when either the microphone or
        /// the speaker is missing or stopped, rebuilds the lists, repeats the check and, if a
        /// device is still missing or stopped, destroys all media objects before resuming. The
        /// three 500 ms waits block the calling thread for about 1.5 seconds.
        /// HandleProcessCorruptedStateExceptions lets the catch below also receive corrupted-state
        /// exceptions on the .NET Framework.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        public void makeusbarrivedops()
        {
            try
            {
                log4galtezo.Debug("USB Medya eklemesi algılandı");
                // The state is compared as lowercase text, so a device counts as idle when its
                // State prints as "Stopped". A missing microphone or a missing speaker alone is
                // enough to enter this branch.
                if (mediaHandler.microphone == null || (mediaHandler.microphone != null && mediaHandler.microphone.State.ToString().ToLower().Equals("stopped")) || (mediaHandler.speaker == null || (mediaHandler.speaker != null && mediaHandler.speaker.State.ToString().ToLower().Equals("stopped"))))
                {
                    mediaHandler.StopRingDevice("UsbArrive");
                    mediaHandler.StopMediaDevices("UsbArrive");
                    mediaHandler.StopIncomingRinging();
                    mediaHandler.StopOutgoingRinging();
                    mediaHandler.StopAutoAnswerTone();
                    mediaHandler.StopHangupTone();
                }

                Task.Delay(500).Wait();

                // Passing "UsbArrived" takes the branch of SubmitRefreshMediaExecute that calls
                // SetDefaultDevice and then asks listeners to select the default devices.
                SubmitRefreshMediaExecute("UsbArrived");

                Task.Delay(500).Wait();

                // Checked again after the refresh. If the devices are still missing or stopped,
                // everything is torn down so that SubmitContinueAfterRefreshExecute can start
                // again from scratch.
                if (mediaHandler.microphone == null || (mediaHandler.microphone != null && mediaHandler.microphone.State.ToString().ToLower().Equals("stopped")) || (mediaHandler.speaker == null || (mediaHandler.speaker != null && mediaHandler.speaker.State.ToString().ToLower().Equals("stopped"))))
                {
                    mediaHandler.StopRingDevice("UsbArrive");
                    mediaHandler.StopMediaDevices("UsbArrive");
                    mediaHandler.StopIncomingRinging();
                    mediaHandler.StopOutgoingRinging();
                    mediaHandler.StopAutoAnswerTone();
                    mediaHandler.StopHangupTone();
                    if (mediaHandler.dtmfPlayer != null)
                    {
                        mediaHandler.dtmfPlayer.Stop();
                    }

                    // After DestroyEverything the microphone is disposed and cleared separately,
                    // so the next setup fetches a fresh device.
                    mediaHandler.DestroyEverything();

                    if (mediaHandler.microphone != null)
                    {
                        mediaHandler.microphone.Dispose();
                        mediaHandler.microphone = null;
                    }
                }

                Task.Delay(500).Wait();

                // Resumes media handling with the same "UsbArrived" tag after the final wait.
                mediaHandler.SubmitContinueAfterRefreshExecute("UsbArrived");
            }
            catch (Exception e)
            {
                log4galtezo.Error("USB Medya eklemesi algılandığı esnada hata ile karşılaşıldı " + e.ToString());
            }
        }


        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        public void makeusbremoveops()
        {
            try
            {
                mediaHandler.StopRingDevice("UsbRemove");
                mediaHandler.StopMediaDevices("UsbRemove");
                mediaHandler.StopIncomingRinging();
                mediaHandler.StopOutgoingRinging();
                mediaHandler.StopAutoAnswerTone();
                mediaHandler.StopHangupTone();

                Task.Delay(500).Wait();
                // "UsbRemoved" makes the refresh send the substitute-device message instead of
                // choosing default devices.
                SubmitRefreshMediaExecute("UsbRemoved");

                Task.Delay(500).Wait();

                mediaHandler.StopRingDevice("UsbRemove");
                mediaHandler.StopMediaDevices("UsbRemove");
                mediaHandler.StopIncomingRinging();
                mediaHandler.StopOutgoingRinging();
                mediaHandler.StopAutoAnswerTone();
                mediaHandler.StopHangupTone();
                if(mediaHandler.dtmfPlayer !=null)
                {
                    mediaHandler.dtmfPlayer.Stop();
                }

                mediaHandler.DestroyEverything();

                if (mediaHandler.microphone != null)
                {
                    mediaHandler.microphone.Dispose();
                    mediaHandler.microphone = null;
                }

                Task.Delay(500).Wait();
            }
            catch (Exception e)
            {
                // Failures here are logged only when debug logging is enabled, so at other levels
                // they are dropped silently.
                if (log4galtezo.IsDebugEnabled)
                {
                    log4galtezo.Debug("USB Medya çıkarılması algılandığı esnada hata ile karşılaşıldı " + e.ToString());
                }
            }

        }

        private ICommand _SubmitUpdateAppCommand;
        public ICommand SubmitUpdateAppCommand
        {
            get
            {
                // Created on first read and reused after that. The view binds the same
                // RelayCommandGeneral each time.
                if (_SubmitUpdateAppCommand == null)
                {
                    _SubmitUpdateAppCommand = new RelayCommandGeneral(SubmitUpdateAppsExecute, CanSubmitUpdateAppExecute);
                }
                return _SubmitUpdateAppCommand;
            }
        }

        /// <summary>
        /// Maps the command parameter to UpdateWillBeDone. Any value other than "update",
        /// "showlater" or "delay" becomes "showlater". A null parameter throws on Equals, and the
        /// catch only logs it.
        /// </summary>
        private void SubmitUpdateAppsExecute(object obj)
        {
            try
            {
                if (obj.Equals("update"))
                {
                    UpdateWillBeDone = "update";
                }
                else if (obj.Equals("showlater"))
                {
                    UpdateWillBeDone = "showlater";
                }
                else if (obj.Equals("delay"))
                {
                    UpdateWillBeDone = "delay";
                }
                else
                {
                    UpdateWillBeDone = "showlater";
                }
            }
            catch (Exception)
            {
                log4galtezo.Error("Update edilme işlemi başalıtılamadı.");
            }
        }

        private bool CanSubmitUpdateAppExecute(object obj)
        {
            // The update choice is always executable.
            return true; //İşlemi yapabilirsin true döndürdüğümüz için.

        }

        private ICommand _SubmitRegistrationCommand;
        public ICommand SubmitRegistrationCommand //Login'de ki regi butonuna attım bunu.
        {
            get
            {
                if (_SubmitRegistrationCommand == null)
                {
                    // Lazily creates the registration command, which runs
                    // SubmitRegistrationExecute and is always enabled.
                    _SubmitRegistrationCommand = new RelayCommandGeneral(SubmitRegistrationExecute, CanSubmitRegistrationExecute); //EventHandler işlemi yapmış oluyoruz.
                }
                return _SubmitRegistrationCommand;
            }
        }

        /// <summary>
        /// Bulunduğumuz Registration Tabı'ndan Registrasyon yapmamızı sağlar.
        /// </summary>
        /// <param name="sender"></param> 
        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        public void SubmitRegistrationExecute(object sender)
        {
            try
            {
                new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        Thread.CurrentThread.IsBackground = true;
                        RegisterTask();
                        Galtezo.Logger.Log4Net.log4galtezo.Debug("UnRegistrasyon İşlemi yapılıyor");
                    }

                    catch (Exception ex)
                    {
                        Galtezo.Logger.Log4Net.log4galtezo.Error("SubmitRegistrationExecute threadinde Hata oluştu: " + ex.Message);
                    }
                })).Start();
            }
            catch (Exception e)
            {
                log4galtezo.Error("Register yapılırken hata oldu." + e.Message);
            }
        }

        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        private void RegisterTask()
        {
            softphoneHandler.Registration(DName, UName, Password, Domain, IsSelectedRegistration, Properties.Settings.Default.Codecs);
            softphoneHandler.SaveAccountToTheProperties(UName.ToString(), DName.ToString(), Password.ToString(), Domain.ToString());
            torriTec.Send();
            calveTec.Send();
        }
        private bool CanSubmitRegistrationExecute(object obj)
        {
            return true; //İşlemi yapabilirsin true döndürdüğümüz için.

        }

        private ICommand _SubmitRefreshMediaElements;
        public ICommand SubmitRefreshMediaElements
        {
            get
            {
                if (_SubmitRefreshMediaElements == null)
                {
                    // Lazily creates the refresh command, bound to SubmitRefreshMediaExecute and
                    // always enabled.
                    _SubmitRefreshMediaElements = new RelayCommandGeneral(SubmitRefreshMediaExecute, CanSubmitRefreshMediaExecute);
                }
                return _SubmitRefreshMediaElements;
            }
        }

        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        public void SubmitRefreshMediaExecute(object sender)
        {
            try
            {
                // The lists are emptied first, so a device that has disappeared is dropped. When
                // the count is zero the list stays empty, and the Clear in the else branch changes
                // nothing further.
                MicrophonesList.Clear();
                SpeakersList.Clear();

                if (Speaker.GetDevicesCount() > 0)
                {
                    Speaker.GetDevices().ForEach(x => { SpeakersList.Add(x); });
                }
                else
                {
                    SpeakersList.Clear();
                }

                if (Microphone.GetDevicesCount() > 0)
                {
                    Microphone.GetDevices().ForEach(x => { MicrophonesList.Add(x); });
                }
                else
                {
                    MicrophonesList.Clear();
                }

                if (sender != null)
                {
                    // A removal asks listeners for substitute devices rather than defaults,
                    // because the previous selection may no longer exist.
                    if (sender.Equals("UsbRemoved"))
                    {
                        Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage("AssignSubsMicrophoneNSpeaker"));
                    }
                    else
                    {
                        // For any other sender the default devices are set first. When all four
                        // lines are idle, the default-selection message is sent once inside the
                        // check and once more after it; during a call it is sent once.
                        mediaHandler.SetDefaultDevice();

                        if (mediaHandler.call == null && mediaHandler.call2 == null && mediaHandler.call3 == null && mediaHandler.call4 == null)
                        {
                            log4galtezo.Debug("Hatlarda çağrı yok, default ses cihazları alınacak.");
                            onSelectDefaultMediaElementsCommand();
                        }

                        onSelectDefaultMediaElementsCommand();
                    }
                }
                else
                {
                    // A null parameter, for example from a button bound without one, selects
                    // defaults only when no call is active, so a running call keeps its devices.
                    if (mediaHandler.call == null && mediaHandler.call2 == null && mediaHandler.call3 == null && mediaHandler.call4 == null)
                    {
                        log4galtezo.Debug("Hatlarda çağrı yok, default ses cihazları alınacak.");
                        onSelectDefaultMediaElementsCommand();
                    }
                }
            }
            catch (Exception e)
            {
                log4galtezo.Error("Medya ögelerini(Hoparlör,Mikrofon,Çalma Cihazı) yenileme olayı esnasında hata ile karşılaşıldı " + e.ToString());
            }


        }
        public bool CanSubmitRefreshMediaExecute(object parameter)
        {
            return true; //İşlemi yapabilirsin true döndürdüğümüz için.

        }

        public ICommand SelectDefaultMediaElementsCommand
        {
            get
            {
                // Each read returns a new RelayCommandSwitch that ignores its parameter.
                return new RelayCommandSwitch((param) => onSelectDefaultMediaElementsCommand());//EventHandler işlemi yapmış olduk.
            }
        }

        public void onSelectDefaultMediaElementsCommand()
        {
            // Broadcasts "AssignDefaultMicrophoneNSpeaker" through the MvvmLight messenger.
            // Whichever listener is registered for that text does the actual selection.
            Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage("AssignDefaultMicrophoneNSpeaker"));
        }

        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        public static TOutput[] ConvertAll<TInput, TOutput>(TInput[] array, Converter<TInput, TOutput> converter)
        {
            TOutput[] arrayOut = new TOutput[array.Length];

            for (int i = 0; i < array.Length; ++i)
            {
                arrayOut[i] = converter(array[i]);
            }

            return arrayOut;
        }

        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        public void EnableInitialCodecs()
        {
            try
            {
                if (SoftphoneHandler.softphone != null)
                {
                    Galtezo.Logger.Log4Net.log4galtezo.Debug("Seçili başlangıç kodekleri aktive etme durumuna geldik ");
                    foreach (var codec in SoftphoneHandler.softphone.Codecs)
                    {
                        SoftphoneHandler.softphone.DisableCodec(codec.PayloadType);
                    }

                    foreach (var codec in SoftphoneHandler.softphone.Codecs)
                    {

                        if (codec.MediaType == CodecMediaType.Audio)
                        {
                            // The names are compared with case-sensitive Equals. For example,
                            // "PCMA" is enabled while "pcma" or "G726" stays disabled, and "opus"
                            // must match in lowercase.
                            if (codec.CodecName.Equals("PCMA") || codec.CodecName.Equals("PCMU") || codec.CodecName.Equals("G722") || codec.CodecName.Equals("G729") || codec.CodecName.Equals("opus"))
                            {
                                Galtezo.Logger.Log4Net.log4galtezo.Debug("Aktive edilen kodek " + codec.CodecName);
                                SoftphoneHandler.softphone.EnableCodec(codec.PayloadType);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("Başlangıç kodeklerinin aktive edilmesi esnasında hata ile karşılaşıldı " + e.ToString());
            }
        }

        


        /// <summary>
        /// Registers from the saved settings, not from the bound properties. The stored password is
        /// decrypted first, and a toast is shown after the call returns. Any failure, decryption
        /// included, is only logged.
        /// </summary>
        private void InitialRegistration()
        {
            try
            {
                string DecryptedPassword = Chipher.Decrypt(Properties.Settings.Default.Password);
                softphoneHandler.makeInitialRegistration(Properties.Settings.Default.UserName, Properties.Settings.Default.DisplayName, DecryptedPassword, Properties.Settings.Default.Domain);
                Model.NotificationService.NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastinitialreg, iconFilePath + "toastIcons\\blue.png");
            }
            catch (Exception e)
            {
                log4galtezo.Error("Initial registrasyon yapılırken hata oldu." + e.ToString());
            }
        }

        /// <summary>
        /// Thin wrapper that logs any exception from MediaHandler.ResetMediaElement instead of
        /// letting it escape.
        /// </summary>
        public void changeMediaElements()
        {
            try
            {
                mediaHandler.ResetMediaElement();
            }

            catch (Exception e)
            {
                log4galtezo.Error("changeMediaElements hata oldu." + e.ToString());
            }
        }

        [HandleProcessCorruptedStateExceptions]
        public async void CheckForUpdates()
        {
            try
            {
                
                string mandatory = string.Empty;
                string versionname = string.Empty;
                string downloadlink = string.Empty;
                string changelog = string.Empty;

                var updateInfo = await GetInfoOfUpdate("https://softphoneupdate.example/versioncontrol.php");

                // Fields are read dynamically. A reply without data leaves mandatory, versionname,
                // downloadlink and changelog as empty strings.
                dynamic d = JObject.Parse(updateInfo.ToString());
                string updateRequired = d.update;
                if (d.data != null)
                {
                    if (d.data.mandatory != null)
                    {
                        mandatory = d.data.mandatory;   //1 ise Zorunlu.   0 ise Zorunlu Değil.
                    }
                    if (d.data.versionname != null)
                    {
                        versionname = d.data.versionname;
                        VersionOfUpdate = versionname;
                    }
                    if (d.data.downloadlink != null)
                    {
                        downloadlink = d.data.downloadlink;
                    }
                    if (d.data.changelog != null)
                    {
                        changelog = d.data.changelog;
                        // The changelog is split on every period and empty pieces are skipped. For
                        // example, "Fix A. Fix B." becomes "Fix A" and " Fix B", with the leading
                        // space kept. Periods inside a sentence, such as in a version number,
                        // split it as well.
                        string[] values = changelog.ToString().Split('.');
                        ChangelogItems.Clear();
                        foreach (var value in values)
                        {
                            if (!string.IsNullOrEmpty(value))
                            {
                                ChangelogItems.Add(value);
                            }
                        }
                    }
                }
                var ScopeValueOfApp = GetInstallScope();
                Galtezo.Logger.Log4Net.log4galtezo.Info("Galtezo uygulaması installScope: " + ScopeValueOfApp);

                // A postponement only covers the version it was made for. For example, if
                // DelayedUpdate holds "2.1" and the server now offers "2.2", the flag is reset and
                // saved, so the dialog appears again.
                if (Properties.Settings.Default.DelayedUpdate != versionname)
                {
                    Properties.Settings.Default.IsUpdateDelayed = false;
                    Properties.Settings.Default.DelayedUpdate = "";
                    Properties.Settings.Default.Save();
                }
                // Compared as lowercase text, so "True" and "true" both count as an available
                // update.
                if (updateRequired.ToLower().Equals("true"))
                {
                    if (Galtezo.Logger.Log4Net.log4galtezo.IsDebugEnabled)
                    {
                        Galtezo.Logger.Log4Net.log4galtezo.Debug("Update Informations : " + "updateRequired " + updateRequired + " mandatory " + mandatory + " versionname " + versionname + " downloadlink " + downloadlink);
                    }
                    //updateRequired = true olduğu an bunun içerisine girmesi gerekir.
                    if (mandatory.ToString().ToLower().Equals("1"))
                    {
                        // Mandatory update: only Yes continues to the install. No and Cancel lead
                        // to the shutdown branch below.
                        MessageBoxResult messageBoxResult = Xceed.Wpf.Toolkit.MessageBox.Show("Galtezo Uygulamasına zorunlu yeni güncelleme gelmiştir,Güncelleme yapılırken lütfen bekleyiniz...",
                                        "EVBENEX Bilgilendirme", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

                        if (messageBoxResult.ToString().ToLower().Equals("yes"))
                        {
                            try
                            {
                                // A second dialog with the changelog. Only OK starts the install.
                                if (Xceed.Wpf.Toolkit.MessageBox.Show("Galtezo Güncelleştirmeniz yapılacaktır,Devam etmek için 'Tamam'ı' tuşlayınız,Güncelleştirme yapılacak alanlar şunlardır : " + changelog, "EVBENEX Bilgilendirme", MessageBoxButton.OK, MessageBoxImage.Asterisk).ToString().ToLower().Equals("ok"))
                                {
                                    try
                                    {
                                        // The line is unregistered and the state-change handler
                                        // detached before msiexec runs, so the softphone is not
                                        // registered while the installer replaces the application.
                                        if (SoftphoneHandler.softphone != null && SoftphoneHandler.phoneLine != null && SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered)
                                        {
                                            SoftphoneHandler.softphone.UnregisterPhoneLine(SoftphoneHandler.phoneLine);
                                            SoftphoneHandler.phoneLine.RegistrationStateChanged -= EventController.sipAccount_RegStateChanged;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Galtezo.Logger.Log4Net.log4galtezo.Error("Registrasyonun iptal edilmesi işlemi sırasında hatalar meydana geldi " + e);
                                    }

                                    // Quotes are stripped from the link before it is wrapped in
                                    // quotes in the msiexec arguments: /i installs, /qb shows
                                    // basic progress UI, and /norestart prevents a reboot.
                                    var downloadlinkff = downloadlink.ToString().Replace("\"", string.Empty);
                                    Process process = new Process();
                                    process.StartInfo.FileName = "msiexec.exe";
                                    // When the registry reports install scope "1", ALLUSERS=1 is
                                    // added so that the per-machine installation is updated.
                                    if (ScopeValueOfApp == "1")
                                    {
                                        process.StartInfo.Arguments = $@" /qb /i ""{downloadlinkff}"" /norestart ALLUSERS=1";
                                    }
                                    else
                                    {
                                        process.StartInfo.Arguments = $@" /qb /i ""{downloadlinkff}"" /norestart";
                                    }
                                    process.Start();
                                    // WaitForExit blocks the calling thread until the installer
                                    // ends. The executable is then started again from the
                                    // application's base folder, and this process is not shut down
                                    // here.
                                    process.WaitForExit();
                                    Process.Start(AppDomain.CurrentDomain.BaseDirectory + @"Galtezo.exe");
                                }
                            }
                            catch (Exception e)
                            {
                                Galtezo.Logger.Log4Net.log4galtezo.Fatal("Uygulama Güncellemesini yaparken hata ile karşılaşıldı " + e.ToString());
                            }
                        }

                        // Refusing a mandatory update ends the application after a warning.
                        if (messageBoxResult.ToString().ToLower().Equals("cancel") || messageBoxResult.ToString().ToLower().Equals("no"))
                        {
                            Xceed.Wpf.Toolkit.MessageBox.Show("Galtezo Uygulamasına zorunlu güncelleştirme uygulanmadan kullanım yapılamaz", "EVBENEX Uyarı", MessageBoxButton.OK, MessageBoxImage.Hand);
                            System.Windows.Application.Current.Shutdown(); //App Close.
                            return;
                        }

                    }
                    else if (mandatory.ToLower().Equals("0"))
                    {
                        // Optional update: if this exact version was postponed, nothing is shown.
                        if (Properties.Settings.Default.IsUpdateDelayed)
                        {
                            Galtezo.Logger.Log4Net.log4galtezo.Info("Update ertelenmiş geçildi.");
                            return;
                        }
                        // ShowDialog blocks until the changelog window closes. The choice it
                        // leaves in UpdateWillBeDone through SubmitUpdateAppCommand decides what
                        // follows.
                        Changelog changelog1 = new Changelog();
                        changelog1.ShowDialog();

                        // Reads the backing field directly. If no choice was ever made it is still
                        // null, ToString throws, and the outer catch logs it.
                        if (updateWillBeDone.ToString().ToLower().Equals("update"))
                        {
                            try
                            {
                                if (SoftphoneHandler.softphone != null && SoftphoneHandler.phoneLine != null && SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered)
                                {
                                    SoftphoneHandler.softphone.UnregisterPhoneLine(SoftphoneHandler.phoneLine);
                                    SoftphoneHandler.phoneLine.RegistrationStateChanged -= EventController.sipAccount_RegStateChanged;
                                }
                            }
                            catch (Exception e)
                            {
                                Galtezo.Logger.Log4Net.log4galtezo.Error("Registrasyonun iptal edilmesi işlemi sırasında hatalar meydana geldi " + e);
                            }

                            var downloadlinkff = downloadlink.ToString().Replace("\"", string.Empty);
                            Process process = new Process();
                            process.StartInfo.FileName = "msiexec.exe";
                            if (ScopeValueOfApp == "1")
                            {
                                process.StartInfo.Arguments = $@" /qb /i ""{downloadlinkff}"" /norestart ALLUSERS=1";
                            }
                            else
                            {
                                process.StartInfo.Arguments = $@" /qb /i ""{downloadlinkff}"" /norestart";
                            }
                            process.Start();
                            process.WaitForExit();
                            Process.Start(AppDomain.CurrentDomain.BaseDirectory + @"Galtezo.exe");
                        }
                        // Postponing saves the offered version name, so later checks skip this
                        // version until the server offers a different one.
                        if (UpdateWillBeDone.ToString().ToLower().Equals("delay"))
                        {
                            Galtezo.Logger.Log4Net.log4galtezo.Info("Bir sonraki güncellemeye kadar ertelendi.");
                            Properties.Settings.Default.IsUpdateDelayed = true;
                            Properties.Settings.Default.DelayedUpdate = versionname;
                            Properties.Settings.Default.Save();
                            return;
                        }
                    }
                }
                else
                {
                    // Reached whenever the update field is anything other than "true".
                    Galtezo.Logger.Log4Net.log4galtezo.Info("Galtezo Uygulamasında Yeni Güncelleme Bulunmamaktadır");
                }
            }
            catch (Exception e)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("Versiyon kontrolü yaparken hata meydana geldi " + e);
            }
        }

        private string GetInstallScope()
        {
            // Reads InstallScope from the product key under HKLM, first in the WOW6432Node branch
            // and then in the plain SOFTWARE branch. A value found in the second key overrides the
            // first. For example, "1" in the first key and no value in the second gives "1". No
            // key at all, or a registry error, gives "0".
            string key64Path = "SOFTWARE\\WOW6432Node\\Evbenex\\Galtezo";
            string key32Path = "SOFTWARE\\Evbenex\\Galtezo";
            string valueName = "InstallScope";
            string value = "0";
            try
            {
                // Check in the 64-bit registry
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(key64Path))
                {
                    if (key != null)
                    {
                        object scopeValue = key.GetValue(valueName);
                        if (scopeValue != null)
                        {
                            value = scopeValue.ToString();
                        }
                    }
                }

                // Check in the 32-bit registry
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(key32Path))
                {
                    if (key != null)
                    {
                        object scopeValue = key.GetValue(valueName);
                        if (scopeValue != null)
                        {
                            value = scopeValue.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A read failure keeps whatever value was found so far, which is "0" when neither
                // key has been read.
                Galtezo.Logger.Log4Net.log4galtezo.Error("Registry okunamadı: " + ex.Message);
            }

            return value;
        }

        public async Task<string> GetInfoOfUpdate(string uri)
        {
            try
            {
                dynamic account = new JObject();
                account.accountName = Galtezo.Properties.Settings.Default.DisplayName;
                account.accountIP = Galtezo.Properties.Settings.Default.Domain;
                // A fixed port number is sent with the account, not the port actually in use.
                account.accountPort = 5060;

                dynamic os = new JObject();
                os.osName = System.Environment.OSVersion.ToString().Trim();
                os.osVersionName = "";
                // ReleaseId is read from the Windows NT CurrentVersion key, and an empty string is
                // the default when that value is missing.
                os.osVersionNo = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ReleaseId", "")
              .ToString().Trim();

                dynamic deviceInfo = new JObject();
                // The deviceManufacturer field actually carries the runtime version from
                // Environment.Version, and deviceModel carries only the OS bitness.
                deviceInfo.deviceManufacturer = System.Environment.Version.ToString().Trim();
                deviceInfo.deviceModel = System.Environment.Is64BitOperatingSystem ? "x64" : "x32";
                deviceInfo.deviceSerial = "";

                dynamic applicationInfo = new JObject();
                // The assembly version and IntegrationInfo.versionTagOfApp identify the running
                // build to the server.
                applicationInfo.versionName = Assembly.GetExecutingAssembly().GetName().Version.ToString().Trim();
                applicationInfo.versionTag = IntegrationInfo.versionTagOfApp;

                dynamic registrationDataApp = new JObject();
                registrationDataApp.Add("account", account);
                registrationDataApp.Add("os", os);
                registrationDataApp.Add("device", deviceInfo);
                registrationDataApp.Add("application", applicationInfo);

                var content = new StringContent(registrationDataApp.ToString(), System.Text.Encoding.UTF8, "application/json");

                using (var client = new HttpClient())
                {
                    // PostAsync does not throw on an HTTP error status, so the body is read and
                    // returned whatever the status code.
                    var result = await (await client.PostAsync(uri, new StringContent(registrationDataApp.ToString(), System.Text.Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                    if (Galtezo.Logger.Log4Net.log4galtezo.IsDebugEnabled)
                    {
                        Galtezo.Logger.Log4Net.log4galtezo.Debug("Güncelleme post data'ya verilen cevap : " + result);
                    }
                    return result.ToString();
                }
            }
            catch (Newtonsoft.Json.JsonReaderException e)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("Update Sorgulaması yaparken sorunla karşılaşıldı " + e.ToString());
                // The empty string returned here cannot be parsed by JObject.Parse in
                // CheckForUpdates, so that call ends in its catch.
                return string.Empty;
            }

        }

        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        public void RefreshMediaBluetooth()
        {
            try
            {

                MicrophonesList.Clear();
                SpeakersList.Clear();

                if (Speaker.GetDevicesCount() > 0)
                {
                    Speaker.GetDevices(Galtezo.Properties.Settings.Default.AudioAPI).ForEach(x => { SpeakersList.Add(x); });
                }
                else
                {
                    SpeakersList.Clear();
                }

                if (Microphone.GetDevicesCount() > 0)
                {
                    Microphone.GetDevices().ForEach(x => { MicrophonesList.Add(x); });
                }
                else
                {
                    MicrophonesList.Clear();
                }

            }
            catch (Exception e)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("Medya ögelerini(Hoparlör,Mikrofon,Çalma Cihazı) yenileme olayı esnasında hata ile karşılaşıldı " + e.ToString());
            }
        }

        /// <summary>
        /// Bluetooth devices seen as connected in earlier scans, and the subset for which a refresh
        /// was already triggered because no speaker matched. Only the polling loop changes them.
        /// </summary>
        private List<BluetoothDeviceInfo> connectedDevices = new List<BluetoothDeviceInfo>();
        private List<BluetoothDeviceInfo> refreshedDevices = new List<BluetoothDeviceInfo>();
        /// <summary>
        /// Roaming app data resources folder used for toast icons. Field initializers run before
        /// the constructor body, so the path is ready for the constructor's toasts.
        /// </summary>
        private string iconFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\netgsmresources\\");
        /// <summary>
        /// Bluetooth cihazları ekleme ve çıkarma kontrolü tarafı.
        /// </summary>
        private void BluetoothHandler()
        {
            // Polls for Bluetooth devices once a second and runs forever on its background thread.
            // It refreshes the audio lists through the dispatcher when a device connects, when a
            // known device has no matching speaker, or when a known device disconnects. Any
            // exception ends the loop.
            try
            {
                //Bluetooth cihazı ekleme ve çıkarma eventleri için kontrol.
                while (true)
                {
                    // A new BluetoothClient runs a full discovery on every pass, so each scan can
                    // take as long as discovery takes on top of the one-second sleep.
                    BluetoothDeviceInfo[] deviceInfo = new BluetoothClient().DiscoverDevices();

                    foreach (var device in deviceInfo)
                    {
                        // For a device already known as connected, speakers are counted whose
                        // ProductName contains the device name. Zero matches means the audio
                        // endpoint was not listed yet.
                        if (device.Connected && connectedDevices.Contains(device))
                        {
                            int counter = 0;
                            foreach (var speaker in SpeakersList)
                            {
                                if (speaker.ProductName.Contains(device.DeviceName))
                                {
                                    counter++;
                                }
                            }
                            // The retry refresh happens at most once per connection, because the
                            // device stays in refreshedDevices until it disconnects.
                            if (counter == 0 && !refreshedDevices.Contains(device))
                            {
                                refreshedDevices.Add(device);
                                Galtezo.Logger.Log4Net.log4galtezo.Debug("Bluetooth cihaz girişi algılandı. Ses cihazları yenilenecek.");
                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    SubmitRefreshMediaExecute("BluetoothArrived");
                                }));
                            }
                        }

                        // A newly connected device triggers a toast, is remembered, and after a
                        // 500 ms pause the lists are refreshed on the UI dispatcher.
                        if (device.Connected && !connectedDevices.Contains(device))
                        {
                            Model.NotificationService.NotificationServiceFactory.CreateNotificationService().ShowToast("Bluetooth cihaz girişi algılandı. Ses cihazları yenilenecek.", iconFilePath + "toastIcons\\blue.png");
                            Galtezo.Logger.Log4Net.log4galtezo.Debug(Properties.Languages.Lang.BluetoothDeviceAdd);
                            connectedDevices.Add(device);
                            Thread.Sleep(500);
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                SubmitRefreshMediaExecute("BluetoothArrived");
                            }));
                        }
                        else if (!device.Connected && connectedDevices.Contains(device))
                        {
                            // A known device that is no longer connected is forgotten in both
                            // lists, so a reconnect is treated as new again.
                            Model.NotificationService.NotificationServiceFactory.CreateNotificationService().ShowToast(Properties.Languages.Lang.BluetoothDeviceRemove, iconFilePath + "toastIcons\\blue.png");
                            Galtezo.Logger.Log4Net.log4galtezo.Debug("Bluetooth cihaz çıkışı algılandı. Ses cihazları yenilenecek.");
                            connectedDevices.Remove(device);
                            refreshedDevices.Remove(device);
                            Thread.Sleep(500);
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                // Uses the "UsbRemoved" tag so that the refresh asks for
                                // substitute devices, as for a USB removal.
                                SubmitRefreshMediaExecute("UsbRemoved");
                            }));

                        }
                    }
                    Thread.Sleep(1000);

                }
            }
            catch (Exception e)
            {
                // After an exception the loop is over for good. connectedDevices is cleared, but
                // refreshedDevices keeps its entries.
                connectedDevices.Clear();
                Galtezo.Logger.Log4Net.log4galtezo.Error("Bluetooth cihaz kontrolü sırasında hata." + e.Message);
            }
        }

        /// <summary>
        /// Bu eventhandler softphonehandler'da catcher'a verilen bool sonucunu set ediyor.
        /// </summary>
        private void SoftphoneHandler_RegistrationStateChanged(object sender, EventController.RegistrationStateChangedEventArgs e)
        {
            // Registration results arrive off the UI thread, so the three status properties are
            // set through the dispatcher. Invoke waits until they are applied.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                BoolRegStatus = e.State;
                RegStatusColor = e.State;
                IsSelectedRegistration = e.State;
            }));

            if (e.State == true)
            {

                // The account is saved only after a successful registration, using the current
                // credential properties.
                softphoneHandler.SaveAccountToTheProperties(UName.ToString(), DName.ToString(), Password.ToString(), Domain.ToString());
            }


        }

        private void CommandHandler_BreakStatusChanged(object sender, EventController.BreakStatusEventArgs e)
        {
            // Going on break turns auto answer off and leaving break turns it back on. The setting
            // is saved and both configs are sent again in either case.
            if (e.Breakstatus == true)
            {
                Properties.Settings.Default.IsAutoAnswerOn = false;
                log4galtezo.Debug("Molaya alınmış, auto answer kapatılıyor.");
            }
            if (e.Breakstatus == false)
            {
                Properties.Settings.Default.IsAutoAnswerOn = true;
                log4galtezo.Debug("Moladan çıkılmış, auto answer açılıyor.");
            }
            Properties.Settings.Default.Save();
            calveTec.Send();
            torriTec.Send();
        }
        private void EventController_RegistrationSend(object sender, EventController.RegistrationSendEventArgs e)
        {
            // Registration is retried from saved settings on a new background thread, but only
            // when the event reports a registration error.
            if (e.RegisterError)
            {
                new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        Thread.CurrentThread.IsBackground = true;
                        InitialRegistration();
                        Galtezo.Logger.Log4Net.log4galtezo.Info("Registrasyon İşlemi yapılıyor");
                    }

                    catch (Exception ex)
                    {
                        Galtezo.Logger.Log4Net.log4galtezo.Error("InitialRegistration threadinde Hata oluştu: " + ex.Message);
                    }
                })).Start();

            }
        }
        private void EventController_USBDeviceChanged(object sender, EventController.USBDeviceEventArgs e)
        {
            // Only the "UsbArrived" and "UsbRemoved" tags trigger a refresh. This goes straight to
            // SubmitRefreshMediaExecute, not to makeusbarrivedops or makeusbremoveops, and any
            // other tag is ignored.
            if (e.Sender == "UsbArrived")
            {
                SubmitRefreshMediaExecute("UsbArrived");
                return;
            }

            if (e.Sender == "UsbRemoved")
            {
                SubmitRefreshMediaExecute("UsbRemoved");
            }

        }


        /// <summary>
        /// The whole setup sits in one try block. A failure at any step skips all later steps and
        /// logs only the stack trace.
        /// </summary>
        public SettingsViewModel() //İlk yüklenildiğinde çalışan.
        {
            try
            {
                //PowerModeChanged sistemin sleep moda geçtiğinde ve ondan çıkıldığında event triggerlanmasını sağlamak için kullanılır.

                if (softphoneHandler == null)
                {
                    // In a new instance every field checked below is still null, so each branch
                    // runs. mediaHandler and the SIP manipulator come from shared instances, while
                    // the other helpers are created for this object.
                    softphoneHandler = new SoftphoneHandler();
                }
                if(mediaHandler == null)
                {
                    mediaHandler = MediaHandler.Instance;

                }
                if (calveTec == null)
                {
                    calveTec = new CalveTecConfig();
                }
                if (computerStatusHandler == null)
                {
                    computerStatusHandler = new ComputerStatusHandler();
                }
                if (torriTec == null)
                {
                    torriTec = new TorriTecConfig();
                }
                if (commandHandler == null)
                {
                    commandHandler = new CommandHandler();
                }
                if(sipMessageManipulator == null)
                {
                    sipMessageManipulator = SIP_CustomMessageManipulator.Instance;
                }
                if(sdpMessageManipulator == null)
                {
                    sdpMessageManipulator = new SDP_CustomMessageManipulator();
                }
                if (ChangelogItems == null)
                {
                    ChangelogItems = new ObservableCollection<string>();
                }

                if(schedulerFactory == null)
                {
                    schedulerFactory = new SchedulerFactory();
                }

                if(usbDeviceMonitor == null)
                {
                    usbDeviceMonitor = new USBDeviceMonitor();
                }

                // The status flags start at false until the first registration result arrives.
                RegStatusColor = false;
                BoolRegStatus = false;
                IsSelectedRegistration = false;

                if (_IPCServer == null)
                {
                    _IPCServer = new IPCServer();
                    if (CryptoGraphy.Chipher.Decrypt(Galtezo.Properties.Settings.Default.PowerMode) == "Altavel")
                    {
                        // The pipe server runs on the thread pool and is not awaited, so
                        // construction continues while it listens.
                        Task.Run(async () => await _IPCServer.StartAltavelPipeAsync());
                    }
                }

                if (SoftphoneHandler.softphone == null)
                {
                    // The softphone is static and created only once, by passing 10000 and 20000 to
                    // Ozeki's factory. Later instances reuse it.
                    SoftphoneHandler.softphone = SoftPhoneFactory.CreateSoftPhone(10000, 20000);
                }
                if (SoftphoneHandler.softphone != null && sipMessageManipulator != null && sdpMessageManipulator != null)
                {
                    
                    // Both manipulators are installed before any registration, so they see the
                    // first SIP and SDP messages.
                    SoftphoneHandler.softphone.SetSIPMessageManipulator(sipMessageManipulator);
                    SoftphoneHandler.softphone.SetSDPMessageManipulator(sdpMessageManipulator);
                }
                // These are static events. Each constructed instance adds its own handlers and is
                // never removed, so every instance keeps receiving them.
                EventController.RegistrationStateChanged += SoftphoneHandler_RegistrationStateChanged;
                EventController.BreakStatusChanged += CommandHandler_BreakStatusChanged;
                EventController.RegistrationSend += EventController_RegistrationSend;
                EventController.USBDeviceChanged += EventController_USBDeviceChanged;

                try
                {
                    // Each list has its own try block, so a microphone failure still lets speakers
                    // load. Each failure shows a red toast.
                    if (MicrophonesList == null)
                    {
                        MicrophonesList = new ObservableCollection<AudioDeviceInfo>();
                        if (Microphone.GetDevices() != null && Microphone.GetDevicesCount() > 0)
                        {
                            Microphone.GetDevices().ForEach(x => { MicrophonesList.Add(x); });
                        }
                    }
                }
                catch (Exception e)
                {
                    Galtezo.Logger.Log4Net.log4galtezo.Error("Mikrofonlar çekilirken hata oldu." + e.Message);
                    Galtezo.Model.NotificationService.NotificationServiceFactory.CreateNotificationService().ShowToast("Mikrofonlar çekilirken hata oldu.", iconFilePath + "toastIcons\\redwhite.png");
                }


                try
                {
                    if (SpeakersList == null)
                    {
                        SpeakersList = new ObservableCollection<AudioDeviceInfo>();
                        if (Speaker.GetDevices(AudioApi.Default) != null && Speaker.GetDevicesCount() > 0)
                        {
                            Speaker.GetDevices(AudioApi.Default).ForEach(x => { SpeakersList.Add(x); });
                        }
                    }
                }
                catch (Exception e)
                {
                    Galtezo.Logger.Log4Net.log4galtezo.Error("Kulaklıklar çekilirken hata oldu." + e.Message);
                    Galtezo.Model.NotificationService.NotificationServiceFactory.CreateNotificationService().ShowToast("Kulaklıklar çekilirken hata oldu.", iconFilePath + "toastIcons\\redwhite.png");
                }

                // An empty codec setting falls back to "PCMA,PCMU,G722,G729", which RegisterTask
                // passes to Registration.
                if (Galtezo.Properties.Settings.Default.Codecs == null || Galtezo.Properties.Settings.Default.Codecs == "")
                {
                    Galtezo.Properties.Settings.Default.Codecs = "PCMA,PCMU,G722,G729";
                }
                if (SoftphoneHandler.softphone != null)
                {
                    // Incoming calls go to the shared MediaHandler before the initial codec set is
                    // applied.
                    SoftphoneHandler.softphone.IncomingCall += mediaHandler.Softphone_IncomingCall;
                    EnableInitialCodecs();
                }

                if (Ringtonelist == null)
                {
                    Ringtonelist = new List<string>();
                    Ringtonelist.Add("Ringtone");
                    Ringtonelist.Add("Ringtone2");
                    Ringtonelist.Add("Ringtone3");
                }

                if (Transportlist == null)
                {
                    Transportlist = new List<string>();
                    Transportlist.Add("Udp");
                    Transportlist.Add("Tcp");
                }
                if (Transport == null)
                {
                    // Assigning through the setter also writes the same value back to
                    // TransportType and saves it.
                    Transport = Properties.Settings.Default.TransportType;
                }
                Properties.Settings.Default.Save();
                if (Galtezo.Properties.Settings.Default.DisplayName != null)
                {
                    DName = Galtezo.Properties.Settings.Default.DisplayName;
                }
                else
                {
                    DName = "";
                }

                if (Galtezo.Properties.Settings.Default.UserName != null)
                {
                    UName = Galtezo.Properties.Settings.Default.UserName;
                }
                else
                {
                    UName = "";
                }

                if (Galtezo.Properties.Settings.Default.Password != null)
                {
                    // The stored password is encrypted, so it is decrypted before being placed in
                    // the bound Password property.
                    Password = Galtezo.CryptoGraphy.Chipher.Decrypt(Galtezo.Properties.Settings.Default.Password);
                }
                else
                {
                    Password = "";
                }

                if (Galtezo.Properties.Settings.Default.Domain != null)
                {
                    Domain = Galtezo.Properties.Settings.Default.Domain;
                }
                else
                {
                    Domain = "";
                }

                // mediaHandler already exists at this point, so the setter also saves the name and
                // computes the ringtone path.
                SelectedRingTone = Galtezo.Properties.Settings.Default.SelectedRingTone;
                appdatafolderpath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                VersionOfApp = "©Evbenex A.Ş. - v" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // Every first-chance exception in the application passes through
                // App_FirstChanceExceptionOccurred from here on.
                App.FirstChanceExceptionOccurred += App_FirstChanceExceptionOccurred;
                
                // Sleep, resume and network changes are forwarded to computerStatusHandler. These
                // are static system events, so the handler stays referenced for the life of the
                // process.
                SystemEvents.PowerModeChanged += computerStatusHandler.OnPowerChange;
                NetworkChange.NetworkAvailabilityChanged += computerStatusHandler.NetworkAvailabilityChanged;
                NetworkChange.NetworkAddressChanged += computerStatusHandler.NetworkAddressChanged;

                // The ringtone path is computed again here with the same mapping as the setter, so
                // it is set even when the setter skipped an unchanged or null value.
                if (Properties.Settings.Default.SelectedRingTone == "Ringtone")
                {
                    mediaHandler.incomingringingpath = new Uri(Path.Combine(appdatafolderpath + @"\Netgsm\Galtezo\netgsmresources\basic_ring_yuksek.wav")).LocalPath; ;
                }
                else if (Properties.Settings.Default.SelectedRingTone == "Ringtone2")
                {
                    mediaHandler.incomingringingpath = new Uri(Path.Combine(appdatafolderpath + @"\Netgsm\Galtezo\netgsmresources\basic_ring2.wav")).LocalPath; ;
                }
                else if (Properties.Settings.Default.SelectedRingTone == "Ringtone3")
                {
                    mediaHandler.incomingringingpath = new Uri(Path.Combine(appdatafolderpath + @"\Netgsm\Galtezo\netgsmresources\basic_ring3.wav")).LocalPath; ;
                }
                else
                {
                    mediaHandler.incomingringingpath = new Uri(Path.Combine(appdatafolderpath + @"\Netgsm\Galtezo\netgsmresources\basic_ring_yuksek.wav")).LocalPath; ;
                }

                // Initial registration starts only when none of the four stored values is an empty
                // string. It runs on a background thread.
                if (Properties.Settings.Default.DisplayName != "" && Properties.Settings.Default.UserName != "" && Properties.Settings.Default.Password != "" && Properties.Settings.Default.Domain != "")
                {
                    new Thread(new ThreadStart(() =>
                    {
                        try
                        {
                            Thread.CurrentThread.IsBackground = true;
                            InitialRegistration();
                            Galtezo.Logger.Log4Net.log4galtezo.Debug("Initial Registrasyon İşlemi yapılıyor");
                        }

                        catch (Exception ex)
                        {
                            Galtezo.Logger.Log4Net.log4galtezo.Error("InitialRegistration threadinde Hata oluştu: " + ex.Message);
                        }
                    })).Start();
                }

                // The decrypted PowerMode decides which helper config is sent and which helper
                // executable is started from the app data folder. "Altavel" starts CalveTec,
                // "Renravel" and "ATB" start TorriTec, and any other value starts nothing.
                if (CryptoGraphy.Chipher.Decrypt(Galtezo.Properties.Settings.Default.PowerMode) == "Altavel")
                {
                    calveTec.Send();
                    try
                    {
                        // Disposing the Process object only releases this handle; the started
                        // program keeps running.
                        using (System.Diagnostics.Process pro = new System.Diagnostics.Process())
                        {
                            var appdatafolderpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                            var filepath = Path.Combine(appdatafolderpath + @"\Netgsm\Galtezo\Altavelbinfile\");
                            // CalveTec is started through the shell, while TorriTec is started
                            // directly with UseShellExecute false.
                            pro.StartInfo.UseShellExecute = true;
                            pro.StartInfo.FileName = filepath + "CalveTec.exe";
                            pro.StartInfo.CreateNoWindow = true;
                            pro.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                            pro.Start();
                        }
                        Galtezo.Logger.Log4Net.log4galtezo.Info("CalveTec açıldı.");
                    }
                    catch (Exception e)
                    {
                        Galtezo.Logger.Log4Net.log4galtezo.Error("CalveTec açılırken hata oldu. " + e);
                    }
                }
                else if (CryptoGraphy.Chipher.Decrypt(Galtezo.Properties.Settings.Default.PowerMode) == "Renravel")
                {
                    // "Renravel" and "ATB" run the same steps, so a change to one branch has to be
                    // repeated in the other.
                    torriTec.Send();
                    try
                    {
                        using (System.Diagnostics.Process pro = new System.Diagnostics.Process())
                        {
                            var appdatafolderpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                            var filepath = Path.Combine(appdatafolderpath + @"\Netgsm\Galtezo\Santralbinfile\");
                            pro.StartInfo.UseShellExecute = false;
                            pro.StartInfo.FileName = filepath + "TorriTec.exe";
                            pro.StartInfo.CreateNoWindow = true;
                            pro.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                            pro.Start();
                        }
                        Galtezo.Logger.Log4Net.log4galtezo.Info("TorriTecü açıldı.");
                    }
                    catch (Exception e)
                    {
                        Galtezo.Logger.Log4Net.log4galtezo.Error("TorriTecü açılırken hata oldu. " + e);
                    }
                }
                else if (CryptoGraphy.Chipher.Decrypt(Galtezo.Properties.Settings.Default.PowerMode) == "ATB")
                {
                    torriTec.Send();
                    try
                    {
                        using (System.Diagnostics.Process pro = new System.Diagnostics.Process())
                        {
                            var appdatafolderpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                            var filepath = Path.Combine(appdatafolderpath + @"\Netgsm\Galtezo\Santralbinfile\");
                            pro.StartInfo.UseShellExecute = false;
                            pro.StartInfo.FileName = filepath + "TorriTec.exe";
                            pro.StartInfo.CreateNoWindow = true;
                            pro.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                            pro.Start();
                        }
                        Galtezo.Logger.Log4Net.log4galtezo.Info("TorriTecü açıldı.");
                    }
                    catch (Exception e)
                    {
                        Galtezo.Logger.Log4Net.log4galtezo.Error("TorriTecü açılırken hata oldu. " + e);
                    }
                }
                else
                {
                    Galtezo.Logger.Log4Net.log4galtezo.Debug("Galtezo normal açıldı.");
                }

                // The USB monitor runs on its own background thread, so Start may block without
                // holding up construction.
                new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        Thread.CurrentThread.IsBackground = true;
                        usbDeviceMonitor.Start();
                        Galtezo.Logger.Log4Net.log4galtezo.Info("Monitoring USB devices. ");
                    }

                    catch (Exception ex)
                    {
                        Galtezo.Logger.Log4Net.log4galtezo.Error("USB Cihazları izleme threadinde Hata oluştu: " + ex.Message);
                    }
                })).Start();

                // The Bluetooth loop never returns normally, so the "started" log line is written
                // only after the loop has ended with an exception.
                new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        Thread.CurrentThread.IsBackground = true;
                        BluetoothHandler();
                        Galtezo.Logger.Log4Net.log4galtezo.Info("Bluetooth listen event started.");
                    }

                    catch (Exception ex)
                    {
                        Galtezo.Logger.Log4Net.log4galtezo.Error("Bluetooth listen event threadinde Hata oluştu: " + ex.Message);
                    }
                })).Start();

                // Not awaited: the update check continues in the background while construction
                // finishes, and its dialogs may appear later.
                CheckForUpdates();

                // Scheduling is the last step and is skipped if any earlier step threw.
                schedulerFactory.Schedule();



            }
            catch (Exception e)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Fatal("Settings View Model Constructor'da hata meydana geldi " + e.StackTrace);
            }

        }

        private void App_FirstChanceExceptionOccurred(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e)
        {
            // Runs for every first-chance exception, including ones that are later handled, so it
            // must stay cheap. Its own failures are caught and logged so they do not start another
            // chain.
            try
            {
                var exception = e.Exception;
                var commonappdatafolderpath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                var iconfilepath = Path.Combine(commonappdatafolderpath + @"\Netgsm\Galtezo\netgsmresources\");

                // Recognised only by message text: "No device driver is present" or the literal
                // code string.
                if (exception.Message.Contains("No device driver is present") || exception.Message.Contains("0x88890004"))
                {
                    Model.NotificationService.NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastnodevicedriver, iconfilepath + "toastIcons\\redwhite.png");
                    Galtezo.Logger.Log4Net.log4galtezo.Error("Programdaki Genel Hatayı Tespit Ettik -No device driver is present " + exception.ToString());
                    // The line is unregistered only when it is registered, no call is active, and
                    // IsSelectedMediaDeviceControl is on. The toast icon path here uses common app
                    // data, unlike iconFilePath.
                    if (SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered && mediaHandler.call == null && mediaHandler.call2 == null && mediaHandler.call3 == null && mediaHandler.call4 == null && Properties.Settings.Default.IsSelectedMediaDeviceControl == true)
                    {
                        Galtezo.Logger.Log4Net.log4galtezo.Error("No device driver is present FirstChanceExceptionEventArgs event triggered unregister.");
                        // The state-change handler is detached before unregistering, so that
                        // unregistration does not reach it.
                        SoftphoneHandler.phoneLine.RegistrationStateChanged -= EventController.sipAccount_RegStateChanged;
                        SoftphoneHandler.softphone.UnregisterPhoneLine(SoftphoneHandler.phoneLine);
                    }

                }
            }
            catch (Exception)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("Hatalar handle edilirken hata oldu.");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged; //Bunu asla kurcalayamazsın.
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "") //[CallerMemberName] => Otomatik olarak property name'i al.
        {

            // Copying the delegate to a local first means a handler removed on another thread
            // between the check and the call cannot cause a null call. All callers in this class
            // pass the property name explicitly.
            PropertyChangedEventHandler handler = PropertyChanged; //handler nesnesini tetikliyoruz.
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }

        }
    }
}
