/*
 * Backs a WPF settings window: the constructor loads persisted values from Settings.Default, the
 * shared softphone and the MediaHandler singleton into bindable properties and fixed option lists,
 * and the commands write them back or run side tasks. Saving goes through
 * SubmitSaveAdvancedSettingsExecute. It can stop early on an empty codec selection or on a
 * redirect number equal to the line's own number, and it launches restarter.bat after a confirmed
 * language change. The network commands ping a host and query public services for the caller's IP
 * details. The update commands post device details to an update endpoint, fill the changelog
 * fields, and later run msiexec on the returned link.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using Microsoft.Toolkit.Uwp.Notifications;
using Galtezo.Commands;
using Galtezo.Integration;
using Galtezo.Logger;
using Galtezo.Model.AdvancedSettings;
using Galtezo.Model.NotificationService;
using Galtezo.Model.Network;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Properties.Languages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ozeki.Media;
using Xceed.Wpf.Toolkit;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using Galtezo.Model;
using Galtezo.Properties;
using Ozeki.Common;
using Ozeki.VoIP;
using Microsoft.Win32;
using System.Runtime.ExceptionServices;
using System.Security;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.ViewModel
{
	/// <summary>
	/// Properties raise PropertyChanged through OnPropertyChanged. Most setters notify only when
	/// the value actually changes. The list setters, SecondToRedirect, the codec-info properties,
	/// SelectedAudipAPIs and the four window-behaviour flags notify on every assignment.
	/// </summary>
	public class AdvancedSettingsViewModel : INotifyPropertyChanged
	{
        /// <summary>
        /// Set to MediaHandler.Instance in the constructor. Its four call slots decide whether
        /// codec changes may be saved and whether the apply-audio command is enabled.
        /// </summary>
        public MediaHandler mediaHandler;
        /// <summary>
        /// Toast icons sit in a folder under roaming AppData. Callers append a relative name such
        /// as toastIcons\green.png, so the trailing backslash must stay.
        /// </summary>
        string iconFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\netgsmresources\");
        /// <summary>
        /// Holds the roaming AppData root. The constructor assigns it before building Forwardsign
        /// and LogLocation, and the save command reads it before reassigning it, so the constructor
        /// must have reached that assignment for saving to work.
        /// </summary>
        public string appdatafolderpath { get; set; }
        private bool _isSelectedAutoAnswer { get; set; }
        public bool IsSelectedAutoAnswer
        {
            get
            {
                return _isSelectedAutoAnswer;
            }
            set
            {
                if (_isSelectedAutoAnswer != value)
                {
                    _isSelectedAutoAnswer = value;
                    OnPropertyChanged(nameof(IsSelectedAutoAnswer));
                }
            }
        }

        private bool _isSelectedEchoCancellation { get; set; }
        public bool IsSelectedEchoCancellation
        {
            get { return _isSelectedEchoCancellation; }
            set
            {
                if (_isSelectedEchoCancellation != value)
                {
                    _isSelectedEchoCancellation = value;
                    OnPropertyChanged(nameof(IsSelectedEchoCancellation));
                }
            }

        }
        private bool _isSelectedAutoGain { get; set; }
        public bool IsSelectedAutoGain
        {
            get { return _isSelectedAutoGain; }
            set
            {
                if (_isSelectedAutoGain != value)
                {
                    _isSelectedAutoGain = value;
                    OnPropertyChanged(nameof(IsSelectedAutoGain));
                }
            }

        }

        /// <summary>
        /// Offered from MaxGainList. The reset command sets it to 30, which is one of that list's
        /// entries.
        /// </summary>
        private int _MaxGain { get; set; }
        public int MaxGain
        {
            get { return _MaxGain; }
            set
            {
                if (_MaxGain != value)
                {
                    _MaxGain = value;
                    OnPropertyChanged(nameof(MaxGain));
                }
            }

        }

        private int _GainSpeed { get; set; }
        public int GainSpeed
        {
            get { return _GainSpeed; }
            set
            {
                if (_GainSpeed != value)
                {
                    _GainSpeed = value;
                    OnPropertyChanged(nameof(GainSpeed));
                }
            }

        }
        List<int> maxGainList { get; set; }
        public List<int> MaxGainList
        {
            get { return maxGainList; }
            set
            { maxGainList = value;
                OnPropertyChanged(nameof(MaxGainList));
            }
        }
        List<int> gainSpeedList { get; set; }
        public List<int> GainSpeedList
        {
            get { return gainSpeedList; }
            set { gainSpeedList = value;
                OnPropertyChanged(nameof(GainSpeedList));
            }
        }

        /// <summary>
        /// Offered from EchoDelayList. The reset command sets it to 25, which is one of that list's
        /// entries.
        /// </summary>
        private int _EchoDelay { get; set; }
        public int EchoDelay
        {
            get { return _EchoDelay; }
            set
            {
                if (_EchoDelay != value)
                {
                    _EchoDelay = value;
                    OnPropertyChanged(nameof(EchoDelay));
                }
            }

        }
        List<int> echoDelayList { get; set; }
        public List<int> EchoDelayList
        {
            get { return echoDelayList; }
            set { echoDelayList = value;
                OnPropertyChanged(nameof(EchoDelayList));
            }
        }
        private bool _isSelectedNoiseReduction { get; set; }
        public bool IsSelectedNoiseReduction
        { get { return _isSelectedNoiseReduction; } set
            { if (_isSelectedNoiseReduction != value)
                {
                    _isSelectedNoiseReduction = value;
                    OnPropertyChanged(nameof(IsSelectedNoiseReduction));
                }
            }
        }
        /// <summary>
        /// NoiseReductionLevel is the value the save command persists. SelectedNoiseReduction is
        /// only assigned alongside it in the constructor and is not read by any save step here.
        /// </summary>
        private string _NoiseReductionLevel { get; set; }
        public string NoiseReductionLevel
        {
            get { return _NoiseReductionLevel; }
            set
            {
                if (_NoiseReductionLevel != value)
                {
                    _NoiseReductionLevel = value;
                    OnPropertyChanged(nameof(NoiseReductionLevel));
                }
            }

        }
        List<string> noiseReductionList { get; set; }
        public List<string> NoiseReductionList
        {
            get { return noiseReductionList; }
            set { noiseReductionList = value;
                OnPropertyChanged(nameof(NoiseReductionList));
            }
        }
        private string _SelectedNoiseReduction { get; set; }
        public string SelectedNoiseReduction
        {
            get
            {
                return _SelectedNoiseReduction;
            }
            set
            {
                if (_SelectedNoiseReduction != value)
                {
                    _SelectedNoiseReduction = value;
                    if (PropertyChanged != null)
                    {
                        OnPropertyChanged(nameof(SelectedNoiseReduction));
                    }
                }
            }
        }
        private bool _IsSelectedAutoRecording { get; set; }
        public bool IsSelectedAutoRecording
        {
            get { return _IsSelectedAutoRecording; }
            set
            {
                if (_IsSelectedAutoRecording != value)
                {
                    _IsSelectedAutoRecording = value;
                    OnPropertyChanged(nameof(IsSelectedAutoRecording));
                }
            }

        }

        /// <summary>
        /// Folder path for recordings, saved as-is. The constructor fills in an AppData-based
        /// default when the stored value is empty.
        /// </summary>
        string recordLocation { get; set; }
        public string RecordLocation
        {
            get { return recordLocation; }
            set
            {
                if (recordLocation != value)
                {
                    recordLocation = value;
                    OnPropertyChanged(nameof(RecordLocation));
                }
            }
        }

        /// <summary>
        /// Holds one of the three fixed RedirectType texts and is saved unchanged into
        /// Settings.Default.RedirectType.
        /// </summary>
        private string _SelectedRedirectType { get; set; }
        public string SelectedRedirectType
        {
            get
            {
                return _SelectedRedirectType;
            }
            set
            {
                if (_SelectedRedirectType != value)
                {
                    _SelectedRedirectType = value;
                    if (PropertyChanged != null)
                    {
                        OnPropertyChanged(nameof(SelectedRedirectType));
                    }
                }
            }
        }
        /// <summary>
        /// Notifies on every assignment, even an equal one. The save command persists the backing
        /// field, which holds the same value.
        /// </summary>
        int secondToRedirect { get; set; }
        public int SecondToRedirect
        {
            get { return secondToRedirect; }
            set { secondToRedirect = value;
                OnPropertyChanged(nameof(SecondToRedirect));
            }
        }

        /// <summary>
        /// "Yönlendirme Aktif" while redirect is on, otherwise empty. It is rebuilt by the
        /// constructor and after each save.
        /// </summary>
        string redirectInfo { get; set; }
        public string RedirectInfo
        {
            get { return redirectInfo; }
            set
            {
                if (redirectInfo != value)
                {
                    redirectInfo = value;
                    OnPropertyChanged(nameof(RedirectInfo));
                }
            }
        }
        private bool _isSelectedRedirect { get; set; }
        public bool IsSelectedRedirect
        {
            get { return _isSelectedRedirect; }
            set
            {
                if (_isSelectedRedirect != value)
                {
                    _isSelectedRedirect = value;
                    OnPropertyChanged(nameof(IsSelectedRedirect));
                }
            }

        }

        /// <summary>
        /// Local file path of the redirect indicator image while redirect is on. Otherwise it is
        /// either the AppData folder path or an empty string, depending on which branch ran last.
        /// </summary>
        private string _Forwardsign { get; set; }
        public string Forwardsign
        {
            get
            {
                return _Forwardsign;
            }
            set
            {
                if (_Forwardsign != value)
                {
                    _Forwardsign = value;
                    if (PropertyChanged != null)
                    {
                        OnPropertyChanged(nameof(Forwardsign));
                    }
                }
            }
        }

        private string _RedirectNumber { get; set; }
        public string RedirectNumber
        {
            get
            {
                return _RedirectNumber;
            }
            set
            {
                if (_RedirectNumber != value)
                {
                    _RedirectNumber = value;
                    OnPropertyChanged(nameof(RedirectNumber));
                }
            }
        }
        List<string> redirectType { get; set; }
        public List<string> RedirectType
        {
            get { return redirectType; }
            set { redirectType = value;
                OnPropertyChanged(nameof(RedirectType));
            }
        }
        /// <summary>
        /// Codec names picked in the view. An empty non-null collection blocks the whole save. Null
        /// skips writing Settings.Default.Codecs but still re-applies the stored codec text.
        /// </summary>
        public ObservableCollection<string> SelectedCodecs { get; set; }
        private ObservableCollection<string> _codecList;

        /// <summary>
        /// The constructor fills this collection in place with Add, so it starts populated without
        /// any setter call.
        /// </summary>
        public ObservableCollection<string> codeclist
        {
            get
            {
                return _codecList;
            }

            set
            {
                _codecList = value;
                OnPropertyChanged("Codeclist");
            }

        }

        /// <summary>
        /// Static descriptive entries built in the constructor. They are not tied to the
        /// softphone's codec objects.
        /// </summary>
        private ObservableCollection<CodecModel> codecsForInfo;
        public ObservableCollection<CodecModel> CodecsForInfo
        {
            get { return codecsForInfo; }
            set
            {
                codecsForInfo = value;
                OnPropertyChanged(nameof(CodecsForInfo));
            }
        }

        private CodecModel selectedCodecForInfo;
        /// <summary>
        /// After notifying, the setter copies the four text fields through UpdateSelectedCodecInfo.
        /// </summary>
        public CodecModel SelectedCodecForInfo
        {
            get { return selectedCodecForInfo; }
            set
            {
                selectedCodecForInfo = value;
                OnPropertyChanged(nameof(SelectedCodecForInfo));
                UpdateSelectedCodecInfo();
            }
        }

        private string selectedCodecDescription;
        public string SelectedCodecDescription
        {
            get { return selectedCodecDescription; }
            set
            {
                selectedCodecDescription = value;
                OnPropertyChanged(nameof(SelectedCodecDescription));
            }
        }

        private string selectedCodecRange;
        public string SelectedCodecRange
        {
            get { return selectedCodecRange; }
            set
            {
                selectedCodecRange = value;
                OnPropertyChanged(nameof(SelectedCodecRange));
            }
        }

        private string selectedCodecFidelity;
        public string SelectedCodecFidelity
        {
            get { return selectedCodecFidelity; }
            set
            {
                selectedCodecFidelity = value;
                OnPropertyChanged(nameof(SelectedCodecFidelity));
            }
        }

        private string selectedCodecQuality;
        public string SelectedCodecQuality
        {
            get { return selectedCodecQuality; }
            set
            {
                selectedCodecQuality = value;
                OnPropertyChanged(nameof(SelectedCodecQuality));
            }
        }
        /// <summary>
        /// Does nothing for a null selection, so the four text properties keep whatever the last
        /// non-null selection wrote.
        /// </summary>
        private void UpdateSelectedCodecInfo()
        {
            if (SelectedCodecForInfo != null)
            {
                SelectedCodecDescription = SelectedCodecForInfo.Description;
                SelectedCodecRange = SelectedCodecForInfo.BitrateRange;
                SelectedCodecFidelity = SelectedCodecForInfo.Fidelity;
                SelectedCodecQuality = SelectedCodecForInfo.BestQuality;
            }
        }

        /// <summary>
        /// Holds one of the two AudipAPIs strings. The constructor and the save command both map it
        /// to the AudioApi enum by exact text comparison, and any other text falls back to WASAPI.
        /// </summary>
        private string _SelectedAudipAPIs;
        public string SelectedAudipAPIs
        {
            get
            {
                return _SelectedAudipAPIs;
            }
            set
            {

                _SelectedAudipAPIs = value;
                OnPropertyChanged("SelectedAudipAPIs");


            }
        }
        private List<string> _AudipAPIs { get; set; }
        public List<string> AudipAPIs
        {
            get
            {
                return _AudipAPIs;
            }
            set
            {
                _AudipAPIs = value;
                OnPropertyChanged(nameof(AudipAPIs));
            }
        }
        /// <summary>
        /// Compared with Settings.Default.Language on save. A difference triggers the confirmation
        /// prompt and the restarter.bat launch.
        /// </summary>
        private string _SelectedLanguage { get; set; }
        public string SelectedLanguage
        {
            get
            {
                return _SelectedLanguage;
            }
            set
            {
                if (_SelectedLanguage != value)
                {
                    _SelectedLanguage = value;
                    if (PropertyChanged != null)
                    {
                        OnPropertyChanged(nameof(SelectedLanguage));
                    }
                }
            }
        }
        /// <summary>
        /// Assigned only inside the language-change branch. It keeps its previous value, initially
        /// null, when the chosen language matches none of the five names.
        /// </summary>
        public string langCode { get; private set; }
        List<string> languages { get; set; }
        public List<string> Languages
        {
            get { return languages; }
            set { languages = value;
                OnPropertyChanged(nameof(Languages));
            }
        }
        private string _SelectedTheme { get; set; }

        public string SelectedTheme
        {
            get { return _SelectedTheme; }
            set
            {
                if (_SelectedTheme != value)
                {
                    _SelectedTheme = value;
                    if (PropertyChanged != null)
                    {
                        OnPropertyChanged(nameof(SelectedTheme));
                    }
                }
            }
        }

        List<string> themes { get; set; }
        public List<string> Themes
        {
            get { return themes; }
            set
            {
                themes = value;
                OnPropertyChanged(nameof(Themes));
            }
        }
        private bool isSelectedAlwaysontop;
        private bool isSelectedAutostartup;
        private bool isSelectedConfirmbeforeclose;
        private bool isSelectedShowatincoming;
        /// <summary>
        /// Calls EventController.RaiseTopmostChanged on every assignment, so the event also fires
        /// when the constructor loads the stored value, before anything is saved.
        /// </summary>
        public bool IsSelectedAlwaysontop
        {
            get { return isSelectedAlwaysontop; }
            set
            {
                isSelectedAlwaysontop = value;
                OnPropertyChanged(nameof(IsSelectedAlwaysontop));
                EventController.RaiseTopmostChanged(isSelectedAlwaysontop); 
            }
        }

        public bool IsSelectedAutostartup
        {
            get { return isSelectedAutostartup; }
            set
            {
                isSelectedAutostartup = value;
                OnPropertyChanged(nameof(IsSelectedAutostartup));
            }
        }

        public bool IsSelectedConfirmbeforeclose
        {
            get { return isSelectedConfirmbeforeclose; }
            set
            {
                isSelectedConfirmbeforeclose = value;
                OnPropertyChanged(nameof(IsSelectedConfirmbeforeclose));
            }
        }

        public bool IsSelectedShowatincoming
        {
            get { return isSelectedShowatincoming; }
            set
            {
                isSelectedShowatincoming = value;
                OnPropertyChanged(nameof(IsSelectedShowatincoming));
            }
        }

        private bool _IsSelectedSaveBackgroundCalls { get; set; }
        public bool IsSelectedSaveBackgroundCalls
        {
            get { return _IsSelectedSaveBackgroundCalls; }
            set
            {
                if (_IsSelectedSaveBackgroundCalls != value)
                {
                    _IsSelectedSaveBackgroundCalls = value;
                    OnPropertyChanged(nameof(IsSelectedSaveBackgroundCalls));
                }
            }

        }

        private bool _IsSelectedAutoRegister { get; set; }
        public bool IsSelectedAutoRegister
        {
            get { return _IsSelectedAutoRegister; }
            set
            {
                if (_IsSelectedAutoRegister != value)
                {
                    _IsSelectedAutoRegister = value;
                    OnPropertyChanged(nameof(IsSelectedAutoRegister));
                }
            }

        }
        private bool _IsSelectedMediaDeviceControl { get; set; }
        public bool IsSelectedMediaDeviceControl
        {
            get { return _IsSelectedMediaDeviceControl; }
            set
            {
                if (_IsSelectedMediaDeviceControl != value)
                {
                    _IsSelectedMediaDeviceControl = value;
                    OnPropertyChanged(nameof(IsSelectedMediaDeviceControl));
                }
            }

        }
        /// <summary>
        /// One of the five LogLevels names. On save it is passed to LogConfigurator.ChangeLogLevel,
        /// and the constructor falls back to "ERROR" when nothing is stored.
        /// </summary>
        private string _SelectedLogLevel { get; set; }
        public string SelectedLogLevel
        {
            get { return _SelectedLogLevel; }
            set
            {
                if (_SelectedLogLevel != value)
                {
                    _SelectedLogLevel = value;
                    OnPropertyChanged(nameof(SelectedLogLevel));
                }
            }

        }
        private List<string> _LogLevels { get; set; }
        public List<string> LogLevels
        {
            get { return _LogLevels; }
            set
            {
                _LogLevels = value;
                OnPropertyChanged(nameof(LogLevels));
            }
        }
        
        /// <summary>
        /// A full file path, not a folder. The save command and the folder picker both pass it to
        /// LogConfigurator.ChangeLogFilePath.
        /// </summary>
        private string _LogLocation { get; set; }
        public string LogLocation
        {
            get { return _LogLocation; }
            set
            {
                if (_LogLocation != value)
                {
                    _LogLocation = value;
                    OnPropertyChanged(nameof(LogLocation));
                }
            }

        }

        private bool _isSelectedAutoNat { get; set; }
        public bool IsSelectedAutoNat
        {
            get { return _isSelectedAutoNat; }
            set
            {
                if (_isSelectedAutoNat != value)
                {
                    _isSelectedAutoNat = value;
                    OnPropertyChanged(nameof(IsSelectedAutoNat));
                }
            }

        }

        private bool _isSelectedManualNat { get; set; }
        public bool IsSelectedManualNat
        {
            get { return _isSelectedManualNat; }
            set
            {
                if (_isSelectedManualNat != value)
                {
                    _isSelectedManualNat = value;
                    OnPropertyChanged(nameof(IsSelectedManualNat));
                }
            }

        }
        string iPAddressForNat { get; set; }
        public string IPAddressForNat
        {
            get { return iPAddressForNat; }
            set
            {
                if (iPAddressForNat != value)
                {
                    iPAddressForNat = value;
                    OnPropertyChanged(nameof(IPAddressForNat));
                }
            }
        }

        List<string> natMethods { get; set; }
        public List<string> NatMethods
        {
            get { return natMethods; }
            set { natMethods = value;
                OnPropertyChanged(nameof(NatMethods));
            }
        }

        /// <summary>
        /// Defaults to "STUN" in the constructor when no method is stored.
        /// </summary>
        string selectedNatMethod{ get; set; }
        public string SelectedNatMethod
        {
            get { return selectedNatMethod; }
            set
            {
                if (selectedNatMethod != value)
                {
                    selectedNatMethod = value;
                    OnPropertyChanged(nameof(SelectedNatMethod));
                }
            }

        }

        /// <summary>
        /// Display strings such as "23 ms", written by TestNetworkPerformanceAsync along with the
        /// other latency, jitter and loss values.
        /// </summary>
        string averageLatency{ get; set; }
        public string AverageLatency
        {
            get { return averageLatency; }
            set
            {
                if (averageLatency != value)
                {
                    averageLatency = value;
                    OnPropertyChanged(nameof(AverageLatency));
                }
            }

        }

        string maximumLatency{ get; set; }
        public string MaximumLatency
        {
            get { return maximumLatency; }
            set
            {
                if (maximumLatency != value)
                {
                    maximumLatency = value;
                    OnPropertyChanged(nameof(MaximumLatency));
                }
            }

        }

        string minimumLatency { get; set; }
        public string MinimumLatency
        {
            get { return minimumLatency; }
            set
            {
                if (minimumLatency != value)
                {
                    minimumLatency = value;
                    OnPropertyChanged(nameof(MinimumLatency));
                }
            }

        }

        string averageJitter { get; set; }
        public string AverageJitter
        {
            get { return averageJitter; }
            set
            {
                if (averageJitter != value)
                {
                    averageJitter = value;
                    OnPropertyChanged(nameof(AverageJitter));
                }
            }

        }
        string packetLossPercentage { get; set; }
        public string PacketLossPercentage
        {
            get { return packetLossPercentage; }
            set
            {
                if (packetLossPercentage != value)
                {
                    packetLossPercentage = value;
                    OnPropertyChanged(nameof(PacketLossPercentage));
                }
            }

        }

        /// <summary>
        /// Written as "city/country" from the IP information response.
        /// </summary>
        string serverLocation { get; set; }
        public string ServerLocation
        {
            get { return serverLocation; }
            set
            {
                if (serverLocation != value)
                {
                    serverLocation = value;
                    OnPropertyChanged(nameof(ServerLocation));
                }
            }

        }

        string yourIPAddress { get; set; }
        public string YourIPAddress
        {
            get { return yourIPAddress; }
            set
            {
                if (yourIPAddress != value)
                {
                    yourIPAddress = value;
                    OnPropertyChanged(nameof(YourIPAddress));
                }
            }


        }

        string yourNetwork{ get; set; }
        public string YourNetwork
        {
            get { return yourNetwork; }
            set
            {
                if (yourNetwork != value)
                {
                    yourNetwork = value;
                    OnPropertyChanged(nameof(YourNetwork));
                }
            }
           
        }
        string timezone{ get; set; }
        public string Timezone
        {
            get { return timezone; }
            set
            {
                if (timezone != value)
                {
                    timezone = value;
                    OnPropertyChanged(nameof(Timezone));
                }
            }


        }
        string downloadResult{ get; set; }
        public string DownloadResult
        {
            get { return downloadResult; }
            set
            {
                if (downloadResult != value)
                {
                    downloadResult = value;
                    OnPropertyChanged(nameof(DownloadResult));
                }
            }


        }
        string versionOfApp { get; set; }
        public string VersionOfApp
        {
            get { return versionOfApp; }
            set
            {
                if (versionOfApp != value)
                {
                    versionOfApp = value;
                    OnPropertyChanged(nameof(VersionOfApp));
                }
            }


        }
        /// <summary>
        /// Created empty in the constructor and cleared and refilled by CheckUpdate, which relies
        /// on it being non-null.
        /// </summary>
        private ObservableCollection<string> _changelogItems;

        public ObservableCollection<string> ChangelogItems
        {
            get { return _changelogItems; }
            set
            {
                _changelogItems = value;
                OnPropertyChanged(nameof(ChangelogItems));
            }
        }

        /// <summary>
        /// Set from the versionname field of the last update response.
        /// </summary>
        string versionOfUpdate { get; set; }
        public string VersionOfUpdate
        {
            get { return versionOfUpdate; }
            set
            {
                if (versionOfUpdate != value)
                {
                    versionOfUpdate = value;
                    OnPropertyChanged(nameof(VersionOfUpdate));
                }
            }


        }
        /// <summary>
        /// This is a string, not a bool. CheckUpdate stores "true" or "false", and
        /// CanSubmitUpdateCommandExecute compares against the exact text "true". Before any check
        /// it is null, which keeps the update command disabled.
        /// </summary>
        string isUpdateAvailable { get; set; }
        public string IsUpdateAvailable
        {
            get { return isUpdateAvailable; }
            set
            {
                if (isUpdateAvailable != value)
                {
                    isUpdateAvailable = value;
                    OnPropertyChanged(nameof(IsUpdateAvailable));
                }
            }


        }
        /// <summary>
        /// These four values come from the last CheckUpdate response and are reset to empty at the
        /// start of each check. downloadlink later becomes the msiexec package argument in update.
        /// </summary>
        public string mandatory { get; private set; }

        public string versionname { get; private set; }
        public string downloadlink { get; private set; }
        public string changelog { get; private set; }
        private ICommand _SubmitSaveAdvancedSettingsCommand;
        public ICommand SubmitSaveAdvancedSettingsCommand
        {
            get
            {
                // Created on first read and cached, so the binding and any later read share one
                // RelayCommandGeneral. Every command below uses the same pattern.
                if (_SubmitSaveAdvancedSettingsCommand == null)
                {
                    _SubmitSaveAdvancedSettingsCommand = new RelayCommandGeneral(new Action<object>(SubmitSaveAdvancedSettingsExecute), new Predicate<object>(CanSubmitSaveAdvancedSettingsExecute), false);
                }

                return _SubmitSaveAdvancedSettingsCommand;
            }
        }

        private bool CanSubmitSaveAdvancedSettingsExecute(object obj)
        {
            return true;
        }
        
        /// <summary>
        /// Persists the whole form, and the order of steps matters. Two guards can return before
        /// the bulk write: an empty codec selection, and a redirect number equal to the registered
        /// line's number. Codecs are applied only while no call slot is busy, a confirmed language
        /// change launches restarter.bat part-way through, and all other settings are written and
        /// saved afterwards.
        /// </summary>
        private void SubmitSaveAdvancedSettingsExecute(object obj)
        {
            try
            {
                // A single notification service is created per save and reused for every toast
                // this method shows.
                INotificationService notificationService = NotificationServiceFactory.CreateNotificationService();

                if (SelectedCodecs != null)
                {
                    // An empty but non-null selection stops the save here, before any setting is
                    // written, and shows an error toast.
                    if (SelectedCodecs.Count == 0)
                    {
                        notificationService.ShowToast(Lang.Toastcodecs, iconFilePath + "toastIcons\\redwhite.png");
                       return;
                    }
                }

                // Codec changes require all four call slots to be idle. With a call in progress
                // only a warning toast is shown, and the method carries on saving everything else.
                if (mediaHandler.call == null && mediaHandler.call2 == null && mediaHandler.call3 == null && mediaHandler.call4 == null)
                {
                    if (SelectedCodecs != null && SelectedCodecs.Count != 0)
                    {
                        // The names are stored as one comma-joined string; for example, X and Y
                        // become "X,Y". EnableSelectedCodecs later matches codec names against
                        // this text.
                        string joined = string.Join(",", ConvertAll(SelectedCodecs.ToArray(), i => i.ToString()));
                        Settings.Default.Codecs = joined;
                    }

                    // Runs even when SelectedCodecs is null, which re-applies whatever
                    // Settings.Default.Codecs already holds.
                    EnableSelectedCodecs();
                }
                else
                {
                    log4galtezo.Warn("Hatlarda çağrı varken codec ayarları kaydedilemez.");
                    notificationService.ShowToast(Lang.Toastcannotsave, iconFilePath + "toastIcons\\redwhite.png");
                }

                if (SelectedLanguage != null && SelectedLanguage != Settings.Default.Language)
                {
                    // Modal Yes/No prompt. The result is compared by its lower-cased enum name, so
                    // only Yes proceeds.
                    var isChangeLang = Xceed.Wpf.Toolkit.MessageBox.Show(Lang.Langchangewarning, "Galtezo", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
                    if (isChangeLang.ToString().ToLower().Equals("yes"))
                    {
                        // The language is saved before the culture switch, so it persists even if
                        // the later restart launch fails.
                        Settings.Default.Language = SelectedLanguage;
                        Settings.Default.Save();
                        // Maps the five display names from Languages to two-letter culture names;
                        // for example, "Deutsch" gives "de".
                        if (Settings.Default.Language == "Türkçe")
                        {
                            langCode = "tr";
                            log4galtezo.Info("Uygulamanın seçilen dili Türkçe. Language Code " + langCode + " yapılacak.");
                        }
                        else if (Settings.Default.Language == "English")
                        {
                            langCode = "en";
                            log4galtezo.Info("Uygulamanın seçilen dili İngilizce. Language Code " + langCode + " yapılacak.");
                        }
                        else if (Settings.Default.Language == "Français")
                        {
                            langCode = "fr";
                            log4galtezo.Info("Uygulamanın seçilen dili İngilizce. Language Code " + langCode + " yapılacak.");

                        }
                        else if (Settings.Default.Language == "Deutsch")
                        {
                            langCode = "de";
                            log4galtezo.Info("Uygulamanın seçilen dili İngilizce. Language Code " + langCode + " yapılacak.");
                        }
                        else if (Settings.Default.Language == "Español")
                        {
                            langCode = "es";
                            log4galtezo.Info("Uygulamanın seçilen dili İngilizce. Language Code " + langCode + " yapılacak.");
                        }
                        
                        // Changes only the current thread's culture. If langCode is still null,
                        // the CultureInfo constructor throws, the outer catch logs it, and the
                        // rest of the save is skipped.
                        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(langCode, true);
                        System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo(langCode, true);
                        string executablePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                        try
                        {
                            log4galtezo.Info("Uygulamanın Dili Değişti Galtezo Restart yapılacak.");
                            // Starts restarter.bat from the executable's folder with no window.
                            // CreateNoWindow takes effect only when UseShellExecute is false. A
                            // failure to start is logged and the save continues.
                            Process process = new System.Diagnostics.Process
                            {
                                StartInfo =
                                {
                                    WindowStyle = ProcessWindowStyle.Hidden,
                                    UseShellExecute = false,
                                    WorkingDirectory = executablePath,
                                    FileName = "restarter.bat",
                                    CreateNoWindow = true
                                }
                            };
                            process.Start();
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("REGİSTER NETSİP Restart yapılırken hata ile karşılaşıldı." + ex.Message);
                        }


                    }
                    else
                    {
                        log4galtezo.Info("Uygulama dil değiştirilmedi.");
                    }

                }


                // Redirect is assigned here, before the redirect checks, and again below. No Save
                // follows before the early returns underneath.
                Settings.Default.Redirect = IsSelectedRedirect;
                // The | operator binds tighter than &&, so this reads IsSelectedRedirect &&
                // (RedirectNumber != null | RedirectNumber != ""), and both sides of | are always
                // evaluated.
                if (IsSelectedRedirect && RedirectNumber != null | RedirectNumber != "")
                {
                    // Needs SoftphoneHandler.phoneLine and its SIP account to exist. Registration
                    // names longer than ten characters are compared by their text before the first
                    // '-', so "abc-defghijk" compares as "abc". Shorter names are compared whole.
                    if (SoftphoneHandler.phoneLine.SIPAccount.RegisterName.Length > 10)
                    {
                        var numers = SoftphoneHandler.phoneLine.SIPAccount.RegisterName.Split('-');
                        if (RedirectNumber != numers[0])
                        {
                            Settings.Default.RedirectNumber = RedirectNumber;
                            log4galtezo.Info(SoftphoneHandler.phoneLine.SIPAccount.RegisterName + " dahilisi için yönlendirme aktif edildi.RedirectNumber:" + RedirectNumber);
                        }
                        else
                        {
                            // When the redirect target equals the line's own number, the method
                            // shows a toast and returns, so none of the settings below are saved.
                            log4galtezo.Warn("Yönlendirme Ayarlarınız Kaydedilemedi. Yönlendireceğiniz numara dahili numaranızdan farklı olmak zorundadır.");
                            notificationService.ShowToast("Yönlendirme Ayarlarınız Kaydedilemedi. Yönlendireceğiniz numara kayıtlı hattınızdan farklı olmak zorundadır.", iconFilePath + "toastIcons\\blue.png");
                            return;
                        }
                    }
                    else
                    {
                        if (RedirectNumber != SoftphoneHandler.phoneLine.SIPAccount.RegisterName)
                        {
                            Settings.Default.RedirectNumber = RedirectNumber;
                        }
                        else
                        {
                            log4galtezo.Warn("Yönlendirme Ayarlarınız Kaydedilemedi. Yönlendireceğiniz numara dahili numaranızdan farklı olmak zorundadır.");
                            notificationService.ShowToast("Yönlendirme Ayarlarınız Kaydedilemedi. Yönlendireceğiniz numara kayıtlı hattınızdan farklı olmak zorundadır.", iconFilePath + "toastIcons\\blue.png");
                            return;
                        }
                    }
                }
                // Once the checks pass, every field is written unconditionally. RedirectNumber is
                // stored even when redirect is off.
                Settings.Default.Redirect = IsSelectedRedirect;
                Settings.Default.RedirectNumber = RedirectNumber;
                Settings.Default.RedirectType = SelectedRedirectType;
                Settings.Default.SecondsRedirect = secondToRedirect;
                Settings.Default.IsAutoRecordOn = IsSelectedAutoRecording;
                Settings.Default.RecordLocation = RecordLocation;
                Settings.Default.SelectedAudipAPI = SelectedAudipAPIs;
                Settings.Default.SelectedLogLevel = SelectedLogLevel;
                Settings.Default.LogLocation = LogLocation;
                Settings.Default.AutoNatActive = IsSelectedAutoNat;
                Settings.Default.IsSelectedAutostartup = IsSelectedAutostartup;
                Settings.Default.IsSelectedConfirmbeforeclose = IsSelectedConfirmbeforeclose;
                Settings.Default.IsSelectedShowatincoming = IsSelectedShowatincoming;
                Settings.Default.IsSelectedAlwaysontop = IsSelectedAlwaysontop;
                Settings.Default.IsAutoAnswerOn = IsSelectedAutoAnswer;
                Settings.Default.SelectedNatMethod = SelectedNatMethod;
                Settings.Default.IPAddressForNat = IPAddressForNat;
                Settings.Default.ManualNat = IsSelectedManualNat;
                Settings.Default.IsSelectedSaveBackgroundCalls = IsSelectedSaveBackgroundCalls;
                Settings.Default.IsSelectedAutoRegister = IsSelectedAutoRegister;
                Settings.Default.IsSelectedMediaDeviceControl = IsSelectedMediaDeviceControl;
                //Audio Ayarları
                Settings.Default.IsEchoCancellationOn = IsSelectedEchoCancellation;
                Settings.Default.IsNoiseReductionOn = IsSelectedNoiseReduction;
                Settings.Default.IsAutoGainOn = IsSelectedAutoGain;
                Settings.Default.EchoDelay = EchoDelay;
                Settings.Default.NoiseReductionLevel = NoiseReductionLevel;
                Settings.Default.MaxGain = MaxGain;
                Settings.Default.GainSpeed = GainSpeed;
                Settings.Default.Save();
                // With redirect on, Forwardsign points at the indicator image under
                // appdatafolderpath. With redirect off, the indicator text is cleared and
                // Redirect=false is saved again.
                if (Settings.Default.Redirect == true)
                {
                    Forwardsign = new Uri(Path.Combine(appdatafolderpath, @"Evbenex\Galtezo\netgsmresources\callforward.png")).LocalPath;
                    RedirectInfo = "Yönlendirme Aktif";
                    Logger.Log4Net.log4galtezo.Debug("Redirect aktif edildi.");
                }
                else
                {
                    IsSelectedRedirect = false;
                    Settings.Default.Redirect = IsSelectedRedirect;
                    Settings.Default.Save();
                    Forwardsign = String.Empty;
                    RedirectInfo = String.Empty;
                }
                // The indicator is rebuilt a second time from a freshly read AppData path. In the
                // off branch this also blanks RedirectNumber in the form, after the number has
                // already been saved.
                appdatafolderpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                if (Settings.Default.Redirect == true)
                {
                    Forwardsign = new Uri(Path.Combine(appdatafolderpath, @"Evbenex\Galtezo\netgsmresources\callforward.png")).LocalPath;
                    RedirectInfo = "Yönlendirme Aktif";
                }
                else
                {
                    Forwardsign = new Uri(Path.Combine(appdatafolderpath, "")).LocalPath;
                    RedirectNumber = "";
                    RedirectInfo = String.Empty;
                }
                //Audio'da API seçimi
                if (Settings.Default.SelectedAudipAPI != null)
                {
                    if (Settings.Default.SelectedAudipAPI == "AudioApi.WASAPI")
                    {
                        Settings.Default.AudioAPI = AudioApi.WASAPI;
                    }
                    else if (Settings.Default.SelectedAudipAPI == "AudioApi.Waveform")
                    {
                        Settings.Default.AudioAPI = AudioApi.Waveform;
                    }
                    else
                    {
                        Settings.Default.AudioAPI = AudioApi.WASAPI;
                    }

                }
                else
                {
                    Settings.Default.AudioAPI = AudioApi.WASAPI;
                };
                Settings.Default.Save();
                // Applies the new level and file path through LogConfigurator, then calls
                // log4net's XmlConfigurator.Configure(), which loads log4net settings from the
                // application's config file.
                if (Galtezo.Properties.Settings.Default.SelectedLogLevel != null)
                {
                    LogConfigurator.ChangeLogLevel(Settings.Default.SelectedLogLevel);
                }
                if (Galtezo.Properties.Settings.Default.LogLocation != null)
                {
                    LogConfigurator.ChangeLogFilePath(Settings.Default.LogLocation);
                }

                log4net.Config.XmlConfigurator.Configure();

                // Clears this application's earlier toasts from the notification history, then
                // shows the success toast.
                ToastNotificationManagerCompat.History.Clear();
                notificationService.ShowToast(Lang.Toastsave, iconFilePath + "toastIcons\\green.png");

            }
            catch (Exception ex)
            {
                // Any exception above ends the save here. Values assigned before the failure stay
                // in Settings.Default in memory, but no further Save runs.
                log4galtezo.Error("Advanced setting save failed." + ex.Message);
            }
        }
        private ICommand _SubmitResetAudioQualityCommand;
        public ICommand SubmitResetAudioQualityCommand
        {
            get
            {
                if (_SubmitResetAudioQualityCommand == null)
                {
                    _SubmitResetAudioQualityCommand = new RelayCommandGeneral(new Action<object>(SubmitResetAudioQualityExecute), new Predicate<object>(CanSubmitResetAudioQualityExecute), false);
                }

                return _SubmitResetAudioQualityCommand;
            }
        }

        private bool CanSubmitResetAudioQualityExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Writes the default audio values to settings and saves them first, then copies the same
        /// values to the bound properties. Each numeric default (30, 12, 25) and "Medium" is an
        /// entry of its option list.
        /// </summary>
        private void SubmitResetAudioQualityExecute(object obj)
        {
            try
            {
                Settings.Default.MaxGain = 30;
                Settings.Default.GainSpeed = 12;
                Settings.Default.EchoDelay = 25;
                Settings.Default.NoiseReductionLevel = "Medium";
                Settings.Default.IsAutoGainOn = true;
                Settings.Default.IsNoiseReductionOn = true;
                Settings.Default.IsEchoCancellationOn = false;
                Settings.Default.Save();
                MaxGain = 30;
                GainSpeed = 12;
                EchoDelay = 25;
                NoiseReductionLevel = "Medium";
                IsSelectedAutoGain = true;
                IsSelectedNoiseReduction = true;
                IsSelectedEchoCancellation = false;
                Logger.Log4Net.log4galtezo.Info("Ses kalitesi ayarları resetlendi.");
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Ses kalitesi ayarları resetlenirken hata oldu."+ex.Message);
            }
            
        }
        private ICommand _SubmitApplyAudioQualityCommand;
        public ICommand SubmitApplyAudioQualityCommand
        {
            get
            {
                if (_SubmitApplyAudioQualityCommand == null)
                {
                    _SubmitApplyAudioQualityCommand = new RelayCommandGeneral(new Action<object>(SubmitApplyAudioQualityExecute), new Predicate<object>(CanSubmitApplyAudioQualityExecute), false);
                }

                return _SubmitApplyAudioQualityCommand;
            }
        }

        /// <summary>
        /// Enabled only while at least one of mediaHandler's four call slots is non-null.
        /// </summary>
        private bool CanSubmitApplyAudioQualityExecute(object obj)
        {

            if (mediaHandler.call != null || mediaHandler.call2 != null || mediaHandler.call3 != null || mediaHandler.call4 != null)
            {
                return true;
            }
            return false;
        }

        private void SubmitApplyAudioQualityExecute(object obj)
        {
            mediaHandler.ResetMediaElement();
        }

        private ICommand _SubmitSpeedTestCommand;
        public ICommand SubmitSpeedTestCommand
        {
            get
            {
                if (_SubmitSpeedTestCommand == null)
                {
                    _SubmitSpeedTestCommand = new RelayCommandGeneral(new Action<object>(SubmitSpeedTestCommandExecute), new Predicate<object>(CanSubmitSpeedTestCommandExecute), false);
                }
                return _SubmitSpeedTestCommand;
            }
        }
        private bool CanSubmitSpeedTestCommandExecute(object obj)
        {
            return true;
        }
        /// <summary>
        /// Starts the 100-ping test without awaiting it, so the ping statistics and the IP lookup
        /// run concurrently and fill their own properties. An empty or failed lookup returns early
        /// and leaves the location fields as they were.
        /// </summary>
        private async void SubmitSpeedTestCommandExecute(object obj)
        {
            TestNetworkPerformanceAsync("www.google.com.tr", 100);
            var networkinfo = await GetNetworkInfo();
            if (string.IsNullOrEmpty(networkinfo))
            {
                return;
            }
            // Maps the lookup JSON to NetworkInfo; for example, city "Paris" and country "FR" give
            // ServerLocation "Paris/FR".
            var networkInfo = JsonConvert.DeserializeObject<NetworkInfo>(networkinfo);
            ServerLocation = networkInfo.city+"/"+networkInfo.country;
            YourIPAddress = networkInfo.ip;
            YourNetwork = networkInfo.org;
            Timezone = networkInfo.timezone;
        }
        /// <summary>
        /// Sends pingCount echo requests one after another, each with a 1000 ms timeout, a 32-byte
        /// zero payload and DontFragment set. Successful replies feed the total, maximum and
        /// minimum latency, and any other status counts as lost. pingCount must be at least 2,
        /// because the jitter average divides by pingCount - 1; smaller values throw
        /// DivideByZeroException, which the catch logs without updating the display.
        /// </summary>
        public async Task TestNetworkPerformanceAsync(string targetHost, int pingCount)
        {
            try
            {
                Ping ping = new Ping();
                PingOptions options = new PingOptions { DontFragment = true };

                long totalLatency = 0;
                long maxLatency = 0;
                long minLatency = long.MaxValue;
                long totalJitter = 0;
                long totalLostPackets = 0;

                for (int i = 0; i < pingCount; i++)
                {
                    PingReply reply = await ping.SendPingAsync(targetHost, 1000, new byte[32], options);

                    if (reply.Status == IPStatus.Success)
                    {
                        long latency = reply.RoundtripTime;
                        totalLatency += latency;

                        maxLatency = Math.Max(maxLatency, latency);
                        minLatency = Math.Min(minLatency, latency);

                        // From the second iteration on, each successful reply is followed by one
                        // more ping. The absolute difference between the two round-trip times is
                        // added to the jitter total, and this extra ping counts toward neither
                        // latency nor loss.
                        if (i > 0)
                        {
                            // Calculate jitter (PDV)
                            PingReply prevReply = await ping.SendPingAsync(targetHost, 1000, new byte[32], options);
                            long prevLatency = prevReply.RoundtripTime;
                            long jitter = Math.Abs(latency - prevLatency);
                            totalJitter += jitter;
                        }
                    }
                    else
                    {
                        totalLostPackets++;
                    }
                }

                // Latency is averaged over pingCount rather than over successes, and integer
                // division truncates. For example, 100 pings totalling 2350 ms give 23 ms, and 3
                // losses out of 100 give 3%.
                long averageLatency = totalLatency / pingCount;
                long averageJitter = totalJitter / (pingCount - 1);
                double packetLossPercentage = ((double)totalLostPackets / pingCount) * 100;

                AverageLatency = averageLatency.ToString() + " ms";
                MaximumLatency= maxLatency.ToString()+ " ms";
                // If no ping succeeded, minLatency is still long.MaxValue and is displayed as that
                // number.
                MinimumLatency= minLatency.ToString() + " ms";
                AverageJitter = averageJitter.ToString() + " ms";
                PacketLossPercentage = packetLossPercentage.ToString() + "%";

                Logger.Log4Net.log4galtezo.Debug(
                    $"Average Latency: {averageLatency} ms\n" +
                    $"Maximum Latency: {maxLatency} ms\n" +
                    $"Minimum Latency: {minLatency} ms\n" +
                    $"Average Jitter: {averageJitter} ms\n" +
                    $"Packet Loss Percentage: {packetLossPercentage}%"
                );
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("An error occurred: " + ex.Message);
            }
        }
        [HandleProcessCorruptedStateExceptions]
        private async Task<string> GetNetworkInfo()
        {
            try
            {
                string publicIP = await GetPublicIPAddress();

                if (!string.IsNullOrEmpty(publicIP))
                {
                    using (HttpClient client = new HttpClient())
                    {
                        var result = await client.GetStringAsync("https://ipinfo.io/" + publicIP.Trim());

                        return result;
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("An error occurred while retrieving network information: " + ex.Message);
                return null;
            }
        }
        [HandleProcessCorruptedStateExceptions]
        private async Task<string> GetPublicIPAddress()
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    return await client.GetStringAsync("http://icanhazip.com");
                }
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("An error occurred while retrieving public IP address: " + ex.Message);
                return null;
            }
        }
#pragma warning disable CA2012 // Use ValueTasks correctly
        [HandleProcessCorruptedStateExceptions]
        public async Task<double> TestDownloadSpeedAsync()
        {
            using (HttpClient client = new HttpClient())
            {
                var startTime = Stopwatch.StartNew();

                var response =  await client.GetAsync("https://softphoneupdate.example/versioncontrol.php?download=true&file=ae27bd658ae19fba20785c1983178c97");
                response.EnsureSuccessStatusCode();

                var content = await response.Content.ReadAsByteArrayAsync();
                startTime.Stop();

                var bytes = response.Content.Headers.ContentLength.GetValueOrDefault();
                var elapsedSeconds = startTime.Elapsed.TotalSeconds;
                

                var bitrate = (bytes * 8) / (elapsedSeconds * 1024 * 1024); // Convert bytes to megabits per second
                response.Dispose();
                return bitrate;
            }
        }
#pragma warning restore CA2012 // Use ValueTasks correctly
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public static TOutput[] ConvertAll<TInput, TOutput>(TInput[] array, Converter<TInput, TOutput> converter)
        {
            TOutput[] outputArray = new TOutput[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                outputArray[i] = converter(array[i]);
            }
            return outputArray;
        }
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void EnableSelectedCodecs()
		{
			try
			{
				if (SoftphoneHandler.softphone != null)
				{
					foreach (CodecInfo loop in SoftphoneHandler.softphone.Codecs)
					{
						SoftphoneHandler.softphone.DisableCodec(loop.PayloadType);
					}

					foreach (CodecInfo loop in SoftphoneHandler.softphone.Codecs)
					{
						if (loop.MediaType == CodecMediaType.Audio && (Settings.Default.Codecs != null) && (Settings.Default.Codecs != "") && Settings.Default.Codecs.Contains(loop.CodecName))
						{
							Logger.Log4Net.log4galtezo.Debug("Aktive edilen kodek " + loop.CodecName);
							SoftphoneHandler.softphone.EnableCodec(loop.PayloadType);
						}
					}
				}
			}
			
			catch (Exception ex)
			{
				Logger.Log4Net.log4galtezo.Error("Seçili kodekler aktive edilirken hata ile karşılaşıldı " + ex.ToString());
			}
		}

		/// <summary>
		/// Loads every field from Settings.Default in a fixed order and fills the option lists.
		/// SoftphoneHandler.softphone must already exist, because the codec loop dereferences it
		/// unchecked. An exception there or later is logged, and every field after that point keeps
		/// its default. Some branches also write defaults back to settings, such as the recording
		/// and log paths when they are empty.
		/// </summary>
		public AdvancedSettingsViewModel()
		{
			try
			{
				if (mediaHandler == null)
				{
					mediaHandler = MediaHandler.Instance;
				}

				if (SelectedCodecs == null)
				{
					SelectedCodecs = new ObservableCollection<string>();
				}

				if (_codecList == null)
				{
					_codecList = new ObservableCollection<string>();
				}
				// Lists only audio codecs whose payload type is one of 0, 8, 9, 18 or 120. Other
				// codecs the softphone supports are not offered.
				foreach (CodecInfo loop in SoftphoneHandler.softphone.Codecs)
				{
					if (loop.MediaType == CodecMediaType.Audio)
					{
						if (loop.PayloadType == 0 || loop.PayloadType == 8 || loop.PayloadType == 9 || loop.PayloadType == 18 || loop.PayloadType == 120)
						{
							codeclist.Add(loop.CodecName);

						}
					}
				}


                // These initial values are overwritten just below from settings. They raise
                // PropertyChanged only if a handler is already attached.
                IsSelectedEchoCancellation = false;

                IsSelectedNoiseReduction = false;
                IsSelectedRedirect = false;
                IsSelectedAutoRecording = false;
                IsSelectedRedirect = false;

                if (Settings.Default.IsEchoCancellationOn == true)
                {
                    IsSelectedEchoCancellation = Settings.Default.IsEchoCancellationOn;
                }
                else
                {
                    IsSelectedEchoCancellation = false;
                }
                if (Settings.Default.IsAutoGainOn == true)
                {
                    IsSelectedAutoGain = Settings.Default.IsAutoGainOn;
                }
                else
                {
                    IsSelectedAutoGain = false;
                }
                if (Settings.Default.IsNoiseReductionOn == true)
                {
                    IsSelectedNoiseReduction = Settings.Default.IsNoiseReductionOn;
                }
                else
                {
                    IsSelectedNoiseReduction = false;
                }
                MaxGain = Settings.Default.MaxGain;
                GainSpeed = Settings.Default.GainSpeed;
                EchoDelay = Settings.Default.EchoDelay;
                if (!string.IsNullOrEmpty(Settings.Default.NoiseReductionLevel))
                {
                    NoiseReductionLevel = Settings.Default.NoiseReductionLevel;
                    SelectedNoiseReduction= Settings.Default.NoiseReductionLevel;
                }
                else
                {
                    NoiseReductionLevel = "Medium";
                    SelectedNoiseReduction = "Medium";
                }

                if (Settings.Default.IsAutoRecordOn == true)
                {
                    IsSelectedAutoRecording = Settings.Default.IsAutoRecordOn;
                }
                else
                {
                    IsSelectedAutoRecording = false;
                }
				// An empty stored path is replaced by a recordings folder under roaming AppData.
				// That folder is saved back, so later runs read it directly.
				if (!string.IsNullOrEmpty(Settings.Default.RecordLocation))
				{
                    RecordLocation= Settings.Default.RecordLocation;
				}
				else
				{
					appdatafolderpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
					RecordLocation = appdatafolderpath + @"\Netgsm\GaltezoRecordings\";
                    Settings.Default.RecordLocation = RecordLocation;
					Settings.Default.Save();
				}
				if (NoiseReductionList==null)
				{
					NoiseReductionList = new List<string>();
					NoiseReductionList.Add("Low");
					NoiseReductionList.Add("Medium");
					NoiseReductionList.Add("High");
				}
				if (GainSpeedList ==null)
				{
					GainSpeedList = new List<int>();
					GainSpeedList.Add(0);
					GainSpeedList.Add(12);
					GainSpeedList.Add(24);
					GainSpeedList.Add(48);
					GainSpeedList.Add(60);
					GainSpeedList.Add(120);
					GainSpeedList.Add(240);
                }
				if (MaxGainList == null)
				{
					MaxGainList = new List<int>();
					MaxGainList.Add(0);
					MaxGainList.Add(15);
					MaxGainList.Add(30);
					MaxGainList.Add(45);
					MaxGainList.Add(60);
					MaxGainList.Add(100);
					MaxGainList.Add(150);
					MaxGainList.Add(200);
                }
				if (EchoDelayList == null)
				{
					EchoDelayList = new List<int>();
					EchoDelayList.Add(0);
					EchoDelayList.Add(25);
					EchoDelayList.Add(50);
					EchoDelayList.Add(75);
					EchoDelayList.Add(100);
					EchoDelayList.Add(200);
					EchoDelayList.Add(500);
                }
				// Three fixed display texts. SelectedRedirectType, loaded below, must equal one of
				// them exactly to appear selected.
				if (RedirectType == null)
				{
					RedirectType = new List<string>();
					RedirectType.Add("Her Durumda Yönlensin");
					RedirectType.Add("Dahili Meşgulken Yönlensin");
					RedirectType.Add("Dahili Cevap Vermediğinde");
				}
				
				if (Themes == null)
				{
					Themes = new List<string>();
					Themes.Add("Default");
				}
				if (Languages == null)
				{
					Languages = new List<string>();
					Languages.Add("Türkçe");
					Languages.Add("English");
					Languages.Add("Français");
					Languages.Add("Deutsch");
					Languages.Add("Español");
				}

                // Taken from settings as stored. A value outside the five Languages entries still
                // loads but matches no list item.
                SelectedLanguage = Settings.Default.Language;
				SelectedTheme = "Default";
				if (LogLevels == null)
				{
					LogLevels = new List<string>();
					LogLevels.Add("DEBUG");
					LogLevels.Add("INFO");
					LogLevels.Add("WARN");
					LogLevels.Add("ERROR");
					LogLevels.Add("OFF");
				}
				if (NatMethods == null)
				{
					NatMethods = new List<string>();
					NatMethods.Add("TURN");
					NatMethods.Add("STUN");

				}
				if (Settings.Default.SelectedNatMethod != null)
				{
					SelectedNatMethod = Settings.Default.SelectedNatMethod;
				}
				else
				{
					SelectedNatMethod= "STUN";
				}

				if (Settings.Default.IPAddressForNat != null)
				{
					IPAddressForNat = Settings.Default.IPAddressForNat;
				}
				else
				{
					IPAddressForNat = "";
				}
				IsSelectedManualNat = Settings.Default.ManualNat;
                // This value from AutoNat is replaced further down by AutoNatActive, which is the
                // key the save command writes.
                IsSelectedAutoNat = Settings.Default.AutoNat;
				SelectedLogLevel = "ERROR";
				if (Settings.Default.SelectedLogLevel != null)
				{
					SelectedLogLevel = Settings.Default.SelectedLogLevel;
				}
				else
				{
					SelectedLogLevel = "ERROR";
				}
                if (CodecsForInfo == null)
                {
                    CodecsForInfo = new ObservableCollection<CodecModel>()
    {
        new CodecModel
        {
            Name = "ALAW (A-law)",
            Description = "A-law is a logarithmic companding audio compression algorithm. It is widely used in telephony systems.",
            BitrateRange = "64 kbps",
            Fidelity = "A-law provides good voice quality, especially for telecommunication purposes.",
            BestQuality = "Typically high quality, but PESQ scores can vary based on network conditions."
        },
        new CodecModel
        {
            Name = "ULAW (μ-law)",
            Description = "Similar to A-law, μ-law is another logarithmic companding audio compression algorithm. It is commonly used in North America and Japan.",
            BitrateRange = "64 kbps",
            Fidelity = "μ-law also provides good voice quality, suitable for telephony applications.",
            BestQuality = "Generally high, but like A-law, PESQ scores can be influenced by network conditions."
        },
        new CodecModel
        {
            Name = "G.722",
            Description = "G.722 is a high-quality audio codec that provides wideband audio at 48 or 56 kbps. It is often used in VoIP and video conferencing.",
            BitrateRange = "Typically 48 or 56 kbps",
            Fidelity = "G.722 offers superior audio quality, especially in comparison to narrowband codecs.",
            BestQuality = "High quality, suitable for demanding audio applications."
        },
        new CodecModel
        {
            Name = "G.729",
            Description = "G.729 is a low-bitrate codec commonly used in VoIP applications to conserve bandwidth.",
            BitrateRange = "8 kbps",
            Fidelity = "G.729 provides reasonable voice quality at a lower bitrate, suitable for low-bandwidth scenarios.",
            BestQuality = "Good quality, especially considering the low bitrate."
        },
        new CodecModel
        {
            Name = "Opus",
            Description = "Opus is a versatile, open-source audio codec designed for low-latency speech and audio transmission over the internet.",
            BitrateRange = "Variable, typically ranging from 6 kbps to 510 kbps",
            Fidelity = "Opus provides excellent audio quality across a wide range of bitrates and is known for its adaptability to varying network conditions.",
            BestQuality = "High quality, and the adaptive nature of Opus allows it to maintain good quality under changing network conditions."
        }
    };

                }
				if (AudipAPIs == null)
				{
					AudipAPIs = new List<string>();
					AudipAPIs.Add("AudioApi.WASAPI");
					AudipAPIs.Add("AudioApi.Waveform");
				}
				// Chooses the displayed API and sets Settings.Default.AudioAPI in memory, using
				// the same mapping as the save command. No Save is called for it here.
				SelectedAudipAPIs = "AudioApi.WASAPI";
				if (Settings.Default.SelectedAudipAPI != null)
				{
					if (Settings.Default.SelectedAudipAPI == "AudioApi.WASAPI")
					{
						Settings.Default.AudioAPI = AudioApi.WASAPI;
						SelectedAudipAPIs = "AudioApi.WASAPI";
					}
					else if (Settings.Default.SelectedAudipAPI == "AudioApi.Waveform")
					{
						Settings.Default.AudioAPI = AudioApi.Waveform;
						SelectedAudipAPIs = "AudioApi.Waveform";
					}
					else
					{
						Settings.Default.AudioAPI = AudioApi.WASAPI;
						SelectedAudipAPIs = "AudioApi.WASAPI";
					}

				}
				else
				{
					Settings.Default.AudioAPI = AudioApi.WASAPI;
					SelectedAudipAPIs = "AudioApi.WASAPI";
				}

                if (ChangelogItems == null)
                {
                    ChangelogItems = new ObservableCollection<string>();
                }
                SelectedRedirectType = Settings.Default.RedirectType;
				if (Settings.Default.RedirectNumber != null)
				{
					// Uses the stored UserName length rather than the live registration name. When
					// it exceeds ten characters, only the text before the first '-' of the stored
					// redirect number is shown, so "abc-1" shows "abc".
					if (Settings.Default.UserName.Length > 10)
					{
						RedirectNumber = Settings.Default.RedirectNumber;
						var numberArray = RedirectNumber.Split('-');
                        this.RedirectNumber = numberArray[0];
					}
					else
					{
						RedirectNumber = Settings.Default.RedirectNumber;
					}

				}
				else
				{
					RedirectNumber = "";
				}
				SecondToRedirect = Settings.Default.SecondsRedirect;
				// A false RedirectSettings forces redirect off in memory only.
				// Settings.Default.Redirect is persisted false only if a later Save runs.
				if (Settings.Default.RedirectSettings == false)
				{
					IsSelectedRedirect = false;
					Settings.Default.Redirect = false;
				}
                if (Settings.Default.Redirect == true)
				{
					IsSelectedRedirect = Settings.Default.Redirect;
				}
				else
				{
					IsSelectedRedirect = false;
				}

                IsSelectedAutoNat = false;
                if (Settings.Default.AutoNatActive == true)
                {
                    IsSelectedAutoNat = Settings.Default.AutoNatActive;
                }
                else
                {
                    IsSelectedAutoNat = false;
                }
                appdatafolderpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

				// Redirect off also blanks RedirectNumber, overriding the value loaded above.
				if (Settings.Default.Redirect == true)
				{
					Forwardsign = new Uri(Path.Combine(appdatafolderpath, @"Evbenex\Galtezo\netgsmresources\callforward.png")).LocalPath;
					RedirectInfo = "Yönlendirme Aktif";
				}
				else
				{
					Forwardsign = new Uri(Path.Combine(appdatafolderpath, "")).LocalPath;
					RedirectNumber = "";
					RedirectInfo = String.Empty;
				}
				// Defaults to a log file under roaming AppData. When no path is stored, that
				// default is saved back.
				LogLocation = new Uri(Path.Combine(appdatafolderpath, @"GaltezoLogs\Galtezo.log")).LocalPath;
				if (!string.IsNullOrEmpty(Settings.Default.LogLocation))
				{
					LogLocation = Settings.Default.LogLocation;
				}
				else
				{
					LogLocation = new Uri(Path.Combine(appdatafolderpath, @"GaltezoLogs\Galtezo.log")).LocalPath;
					Settings.Default.LogLocation = LogLocation;
					Settings.Default.Save();
				}

                IsSelectedAutoAnswer = false;
                
                if (Settings.Default.IsAutoAnswerOn == true)
                {
                    IsSelectedAutoAnswer = Settings.Default.IsAutoAnswerOn;
                }
                else
                {
                    IsSelectedAutoAnswer = false;
                }
                if (Settings.Default.IsSelectedAlwaysontop == true)
                {
                    IsSelectedAlwaysontop = true;
                }
                else
                {
                    IsSelectedAlwaysontop = false;
                }
                if (Settings.Default.IsSelectedAutostartup == true)
                {
                    IsSelectedAutostartup = true;
                }
                else
                {
                    IsSelectedAutostartup = false;
                }
                if (Settings.Default.IsSelectedConfirmbeforeclose == true)
                {
                    IsSelectedConfirmbeforeclose = true;
                }
                else
                {
                    IsSelectedConfirmbeforeclose = false;
                }
                if (Settings.Default.IsSelectedShowatincoming == true)
                {
                    IsSelectedShowatincoming = true;
                }
                else
                {
                    IsSelectedShowatincoming = false;
                }
                if (Settings.Default.IsSelectedSaveBackgroundCalls == true)
                {
                    IsSelectedSaveBackgroundCalls = true;
                }
                else
                {
                    IsSelectedSaveBackgroundCalls = false;
                }
                if (Settings.Default.IsSelectedAutoRegister == true)
                {
                    IsSelectedAutoRegister = true;
                }
                else
                {
                    IsSelectedAutoRegister = false;
                }
                if (Settings.Default.IsSelectedMediaDeviceControl == true)
                {
                    IsSelectedMediaDeviceControl = true;
                }
                else
                {
                    IsSelectedMediaDeviceControl = false;
                }
                VersionOfApp = "©Evbenex A.Ş. - v" + Assembly.GetExecutingAssembly().GetName().Version.ToString();

            }
			catch (Exception ex)
			{
				Logger.Log4Net.log4galtezo.Error("AdvancedSettingsViewModel acılırken hata oldu." + ex.Message);
			}

        }

        public event PropertyChangedEventHandler PropertyChanged;
		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if (propertyChanged == null)
			{
				return;
			}
			propertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

        private ICommand _SubmitChangeLogLocation;

        public ICommand SubmitChangeLogLocation
        {
            get
            {
                if (this._SubmitChangeLogLocation == null)
                {
                    this._SubmitChangeLogLocation = new RelayCommandGeneral(new Action<object>(this.SubmitChangeLogLocationCommandExecute), new Predicate<object>(this.CanSubmitChangeLogLocationCommandExecute), false);
                }
                return this._SubmitChangeLogLocation;
            }
        }
        private bool CanSubmitChangeLogLocationCommandExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Opens a folder picker. On OK, the log file path becomes the chosen folder plus a fixed
        /// file name, for example D:\Logs\Galtezo.log, and it is saved and applied immediately.
        /// Cancel changes nothing.
        /// </summary>
        private void SubmitChangeLogLocationCommandExecute(object obj)
        {
            try
            {

                var dialogClass = new System.Windows.Forms.FolderBrowserDialog();
                dialogClass.SelectedPath = "Desktop";
                


                dialogClass.ShowNewFolderButton = true;
                if (dialogClass.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string folderName = dialogClass.SelectedPath;

                    log4galtezo.Debug("Seçilen dosya adı:" + folderName);
                    
                    Galtezo.Properties.Settings.Default.LogLocation = folderName+"\\Galtezo.log";
                    Galtezo.Properties.Settings.Default.Save();
                    LogLocation = Galtezo.Properties.Settings.Default.LogLocation;

                    LogConfigurator.ChangeLogFilePath(Galtezo.Properties.Settings.Default.LogLocation);
                }
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Ses kaydı lokasyonu değişirken hata oldu.");
            }
        }

        private ICommand _CheckUpdateCommand;
        public ICommand CheckUpdateCommand
        {
            get
            {
                if (_CheckUpdateCommand == null)
                {
                    _CheckUpdateCommand = new RelayCommandGeneral(new Action<object>(SubmitCheckUpdateCommandExecute), new Predicate<object>(CanSubmitCheckUpdateCommandExecute), false);
                }
                return _CheckUpdateCommand;
            }
        }
        private bool CanSubmitCheckUpdateCommandExecute(object obj)
        {
            return true;
        }
        private void SubmitCheckUpdateCommandExecute(object obj)
        {
            try
            {
                CheckUpdate();

            }
            catch (Exception ex)
            {
                
                Logger.Log4Net.log4galtezo.Error("Güncellemeler kontrol edilirken hata."+ex.Message);
            }
        }
        private ICommand _UpdateCommand;
        public ICommand UpdateCommand
        {
            get
            {
                if (_UpdateCommand == null)
                {
                    _UpdateCommand = new RelayCommandGeneral(new Action<object>(SubmitUpdateCommandExecute), new Predicate<object>(CanSubmitUpdateCommandExecute), false);
                }
                return _UpdateCommand;
            }
        }
        /// <summary>
        /// Enabled only after a CheckUpdate response has set IsUpdateAvailable to "true". That same
        /// check also filled downloadlink, if the response had one.
        /// </summary>
        private bool CanSubmitUpdateCommandExecute(object obj)
        {
            if (IsUpdateAvailable == "true")
            {
                return true;
            }
            return false;

        }
        private void SubmitUpdateCommandExecute(object obj)
        {
            update();
        }
        /// <summary>
        /// Reads InstallScope from the WOW6432Node key first and then from the plain key; when both
        /// hold a value, the second read wins. Returns "0" when neither value exists or the
        /// registry read throws.
        /// </summary>
        private String GetInstallScope()
        {

            String x64key = @"SOFTWARE\WOW6432Node\Galtezo";
            String x86key = @"SOFTWARE\Galtezo";
            string keyValue = "0";
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(x64key))
                {
                    if (key != null)
                    {

                        object registryValue = key.GetValue("InstallScope");
                        if (registryValue != null)
                        {
                            keyValue = registryValue.ToString();
                        }
                    }
                }
                using (RegistryKey key2 = Registry.LocalMachine.OpenSubKey(x86key))
                {
                    if (key2 != null)
                    {

                        object registryValue2 = key2.GetValue("InstallScope");
                        if (registryValue2 != null)
                        {
                            keyValue = registryValue2.ToString();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Registry okunamadı: " + ex.Message);
            }
            return keyValue;
        }
        [HandleProcessCorruptedStateExceptions]
		public void update()
		{
			try
			{
                    // SingleOrDefault throws if more than one open window has this Name. The catch
                    // logs that before any install step runs.
                    System.Windows.Window sampleControlWindow =
                        Application.Current.Windows.OfType<System.Windows.Window>()
                        .SingleOrDefault(w => w.Name == "AdvancedSettingsWindow");
                    if (sampleControlWindow != null)
                    {
                        sampleControlWindow.Visibility = Visibility.Collapsed;
                        sampleControlWindow.Close();
                        sampleControlWindow = null;
                    }
               
				// The unregister thread is started but not joined, so msiexec may begin before
				// unregistration finishes.
				Thread registerThread = new Thread(delegate ()
                {
                    try
                    {
                        Thread.CurrentThread.IsBackground = true;
                        UnregisterSoftphone();
                        Logger.Log4Net.log4galtezo.Debug("UnRegistrasyon İşlemi yapılıyor");
                    }
                    catch (Exception ex)
                    {
                        Logger.Log4Net.log4galtezo.Error("UnRegistrasyon threadinde Hata oluştu: " + ex.Message);
                    }
                   
                });
				registerThread.Start();

				// Embedded double quotes are stripped because the link is wrapped in quotes inside
				// the arguments. A scope of "1" produces /qb /i "link" /norestart ALLUSERS=1, and
				// any other scope omits ALLUSERS.
				string url = this.downloadlink.ToString().Replace("\"", string.Empty);
                String installscope= GetInstallScope();
                Process p = new Process();
                p.StartInfo.FileName = "msiexec.exe";
                if (installscope == "1")
                {
                    p.StartInfo.Arguments = string.Format(" /qb /i \"{0}\" /norestart ALLUSERS=1", url.ToString()); //not interactive
                }
                else
                {
                    p.StartInfo.Arguments = string.Format(" /qb /i \"{0}\" /norestart", url.ToString()); //not interactive

                }
                p.Start();
				// WaitForExit blocks the calling thread until msiexec ends, so the relaunch
				// happens only after installation.
				p.WaitForExit();
                
                Process.Start(AppDomain.CurrentDomain.BaseDirectory + "Galtezo.exe");


            }
			catch (Exception ex)
			{
				Logger.Log4Net.log4galtezo.Error("Versiyon güncellemesi yaparken hata meydana geldi "+ex.ToString());
			}
        }
		/// <summary>
		/// Unregisters the phone line only when both static objects exist and the line reports
		/// itself registered. It then removes EventController.sipAccount_RegStateChanged from the
		/// line's RegistrationStateChanged event. Errors are logged, not thrown.
		/// </summary>
		private void UnregisterSoftphone()
		{
			try
			{
                if (SoftphoneHandler.softphone != null && SoftphoneHandler.phoneLine != null)
				{
					if (SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered)
					{
						SoftphoneHandler.softphone.UnregisterPhoneLine(SoftphoneHandler.phoneLine);
						SoftphoneHandler.phoneLine.RegistrationStateChanged -= new EventHandler<RegistrationStateChangedArgs>(EventController.sipAccount_RegStateChanged);
					}

				}
			}
			catch (Exception ex)
			{
				Logger.Log4Net.log4galtezo.Error("Registrasyonun iptal edilmesi işlemi sırasında hatalar meydana geldi "+ex.ToString());
			}
		}
        [HandleProcessCorruptedStateExceptions]
        public async void CheckUpdate()
		{
			try
			{
				this.mandatory = string.Empty;
				this.versionname = string.Empty;
				this.downloadlink = string.Empty;
				this.changelog = string.Empty;
				var response = await GetInfoOfUpdate("https://softphoneupdate.example/versioncontrol.php");
				dynamic data = JObject.Parse(response.ToString());
				string updateFlag = data.update;
				if (data.data != null)
				{
					if (data.data.mandatory != null)
					{
						this.mandatory = data.data.mandatory;
					}
					if (data.data.versionname != null)
					{
						this.versionname = data.data.versionname;
						this.VersionOfUpdate = this.versionname;
					}
					if (data.data.downloadlink != null)
					{
						this.downloadlink = data.data.downloadlink;
					}
					if (data.data.changelog != null)
					{
						this.changelog = data.data.changelog;
						// Splits the changelog on '.' and skips empty pieces. For example, "Fix A.
						// Add B." yields "Fix A" and " Add B", the second keeping its leading
						// space.
						string[] items = changelog.Split('.');
						ChangelogItems.Clear();
						foreach (var item in items)
						{
							if (!string.IsNullOrEmpty(item))
							{
								ChangelogItems.Add(item);
							}
						}
					}
				}
				// With no update, the method stores "false", clears earlier toasts and shows an
				// informational toast. An available update shows no toast here; it only enables
				// the update command.
				if (updateFlag.ToLower().Equals("true"))
                {
                    IsUpdateAvailable = "true";
                    
                }
                else
                {
                    IsUpdateAvailable = "false";
                    ToastNotificationManagerCompat.History.Clear();
                    INotificationService notificationService = NotificationServiceFactory.CreateNotificationService();

                    notificationService.ShowToast(Lang.NoUpdateInfo, iconFilePath + "toastIcons\\blue.png");

                }
				
			}
			catch (Exception ex)
			{
                Logger.Log4Net.log4galtezo.Error(" Güncelleme kontrol ederken hata oldu."+ex.Message);
			}
        }
        /// <summary>
        /// Builds a JSON body with account, os, device and application sections from settings and
        /// environment data, then POSTs it as UTF-8 application/json. The raw response text is
        /// returned whatever the HTTP status. Only JsonReaderException is caught and turned into an
        /// empty string; network and other errors propagate to CheckUpdate.
        /// </summary>
        public async Task<string> GetInfoOfUpdate(string uri)
        {
            try
            {
                dynamic account = new JObject();
                account.accountName = Settings.Default.DisplayName;
                account.accountIP = Settings.Default.Domain;
                // The port is the fixed number 5060, not read from settings.
                account.accountPort = 5060;
                dynamic os = new JObject();
                os.osName = Environment.OSVersion.ToString().Trim();
                os.osVersionName= "";//not available
                // Registry.GetValue returns the "" default when ReleaseId is missing under an
                // existing key. It returns null when the key itself is absent, and ToString then
                // throws to the caller.
                os.osVersionNo = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ReleaseId", "").ToString().Trim();
                dynamic device = new JObject();
                // deviceManufacturer carries the runtime version string, and deviceModel carries
                // the OS bitness as "x64" or "x32".
                device.deviceManufacturer = Environment.Version.ToString().Trim();
                device.deviceModel = Environment.Is64BitOperatingSystem ? "x64" : "x32";
                device.deviceSerial = ""; // not available
                dynamic application = new JObject();
                application.versionName = Assembly.GetExecutingAssembly().GetName().Version.ToString().Trim();
                application.versionTag = IntegrationInfo.versionTagOfApp;
                dynamic data = new JObject();
                data.Add("account", account);
                data.Add("os", os);
                data.Add("device", device);
                data.Add("application", application);

                StringContent content = new StringContent(data.ToString(), Encoding.UTF8, "application/json");
                using (HttpClient client = new HttpClient())
                {
                    var result = await client.PostAsync(uri, content);
                    var resultdata = await result.Content.ReadAsStringAsync();
                    if (Logger.Log4Net.log4galtezo.IsDebugEnabled)
                    {
                        Logger.Log4Net.log4galtezo.Debug("Güncelleme post data'ya verilen cevap : " + resultdata);
                    }
                    return resultdata.ToString();
                }
            }
            catch (JsonReaderException e)
            {
                Logger.Log4Net.log4galtezo.Error("Update Sorgulaması yaparken sorunla karşılaşıldı " + e.ToString());
                return string.Empty;
            }
        }
    }
}
