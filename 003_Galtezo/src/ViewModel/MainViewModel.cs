using System;
using System.ComponentModel;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using Galtezo.Commands;
using Galtezo.CryptoGraphy;
using Galtezo.Logger;
using Galtezo.Model.AfterUpdate;
using Galtezo.Model.Altavel;
using Galtezo.Model.NotificationService;
using Galtezo.Model.SIPAndSDP;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Model.Renravel;
using Galtezo.Properties.Languages;

using Ozeki.Common;
using Ozeki.Media;
using Ozeki.VoIP;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.ViewModel
{
    /// <summary>
    /// Implements INotifyPropertyChanged by hand with no base view model. Each bindable property
    /// pairs a backing member with a setter that calls OnPropertyChanged with the property's name
    /// as a literal string. Renaming a property therefore also requires changing that string, or
    /// bound controls stop refreshing.
    /// </summary>
    public class MainViewModel : INotifyPropertyChanged
    {


        /// <summary>
        /// Created in the constructor. SettingsViewModelInstance and blfvmvalid both read through
        /// it, and the registration handler uses them to show the account name and refresh the BLF
        /// list.
        /// </summary>
        private readonly ViewModelLocator _viewModelLocator;
        /// <summary>
        /// These companion objects are public fields that the constructor creates. It then calls
        /// Send on both config objects once at startup, and ModulOperations calls Send again every
        /// 30 s in the module power modes.
        /// </summary>
        public CalveTecConfig calveTec;
        public TorriTecConfig tekstantralModul;
        public AltavelControl altavelControl;
        public Databasefix databasefix;
        public MediaHandler mediaHandler;

        /// <summary>
        /// The whole body runs inside one try block. Any exception skips every later step and is
        /// logged only as Fatal with its stack trace. For example, if calveTec.Send throws, the log
        /// level, the module timer and the Altavel login are never set up.
        /// </summary>
        public MainViewModel()
        {
            try
            {
                // No initializer assigns these fields, so at this point each check finds null and
                // creates the object.
                if (calveTec == null)
                {
                    calveTec = new CalveTecConfig();
                }
                if (tekstantralModul == null)
                {
                    tekstantralModul = new TorriTecConfig();
                }
                if (altavelControl == null)
                {
                    altavelControl = new AltavelControl();
                }
                if (databasefix == null)
                {
                    databasefix = new Databasefix();
                }
                // Takes the shared Instance rather than a new object. The SIPCallInfoChanged
                // subscription below is therefore on the same object that other code reaches
                // through Instance.
                if (sipMessageManipulator == null)
                {
                    sipMessageManipulator = SIP_CustomMessageManipulator.Instance;
                }
                _viewModelLocator = new ViewModelLocator();
                // Handlers are attached before any display state is set. Because MediaHandler and
                // the SIP manipulator are singletons, these subscriptions keep this view model
                // referenced for as long as those objects live.
                mediaHandler = MediaHandler.Instance;
                mediaHandler.CallInfoChanged += CallHandler_CallInfoChanged;
                mediaHandler.ExecuteMethodRequested += MediaHandler_ExecuteMethodRequested;
                mediaHandler.CallTimerChanged += MediaHandler_CallTimerChanged;
                mediaHandler.CallShowTimerChanged += MediaHandler_CallShowTimerChanged;
                // This event is reached through the EventController type name rather than an
                // instance. Its handler below shows or clears the registered account.
                EventController.RegistrationStateChanged += EventController_RegistrationStateChanged;
                mediaHandler.UpdateBlinkerChanged += MediaHandler_UpdateBlinkerChanged;
                sipMessageManipulator.SIPCallInfoChanged += SipMessageManipulator_SIPCallInfoChanged;
                // Assigning Normal also makes the CurrentWindowState setter send the
                // FocusToTextBox message, so the number box is asked to take focus at startup.
                CurrentWindowState = WindowState.Normal;
                // Starting button layout is the call button visible with the hangup and multiple
                // buttons hidden. After it, all five timers are hidden, their texts cleared and
                // the codec label hidden.
                showcallbutton();
                ShowFirstTimer = false;
                ShowSecondTimer = false;
                ShowThirdTimer = false;
                ShowFourthTimer = false;
                ShowConfTimer = false;
                CurrentCodec = string.Empty;
                TimerTextFirst = string.Empty;
                TimerTextSecond = string.Empty;
                TimerTextThird = string.Empty;
                TimerTextFourth = string.Empty;
                TimerTextConf = string.Empty;
                ShowCodecInUse = false;
                // Builds the idle gradient: a vertical brush from #194564 at offset 0 to #102B3E
                // at offset 0.5. The same two stops are rebuilt wherever the DND or conference
                // button returns to its resting look. Freeze makes the brush read-only, which WPF
                // requires before a brush can be used from threads other than the one that created
                // it.
                LinearGradientBrush RedBrush4DND = new LinearGradientBrush();
                RedBrush4DND.StartPoint = new System.Windows.Point(0.5, 0);
                RedBrush4DND.EndPoint = new System.Windows.Point(0.5, 1);
                RedBrush4DND.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#194564"), 0));
                RedBrush4DND.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#102B3E"), 0.5));
                this.DNDColorBrush = RedBrush4DND;
                this.DNDColorBrush.Freeze();
                // The conference button starts with the same idle gradient as the DND button. A
                // separate brush is built so each property holds its own frozen instance.
                LinearGradientBrush whiteBrush4Conf = new LinearGradientBrush();
                whiteBrush4Conf.StartPoint = new System.Windows.Point(0.5, 0);
                whiteBrush4Conf.EndPoint = new System.Windows.Point(0.5, 1);
                whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#194564"), 0));
                whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#102B3E"), 0.5));
                this.ConfColorBrush = whiteBrush4Conf;
                this.ConfColorBrush.Freeze();
                // NumtoCall is cleared through its setter. Because the new value is empty,
                // ExecuteDTMF stops at its first check and no tone is played at startup.
                NumtoCall = string.Empty;
                lastnum4enterdial = string.Empty;
                CallParty4Screen = string.Empty;
                CallState4Screen = string.Empty;
                // A false RegisteredAccountColor and four null line colors mean not registered and
                // no call on any line. The line commands treat a null color as an empty line.
                RegisteredAccountColor = false;
                IsLine1ActiveColor = null;
                IsLine2ActiveColor = null;
                IsLine3ActiveColor = null;
                IsLine4ActiveColor = null;
                // Unanswered-call indicators start off. SelectedIndex 1 and
                // MediaHandler_UpdateBlinkerChanged change them later.
                UnansweredBlinker = false;
                UnansweredCallTextBoxVisibility = false;
                UnansweredcallCounter = 0;
                VersionOfApp = "©Evbenex A.Ş. - v" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
                SelectedIndex = 2;
                SelectedLine = "Hat-1";
                PressedLine = "line1";
                // These startup sends run in every PowerMode. Only the periodic resend in
                // ModulOperations depends on the mode.
                if (calveTec != null)
                {
                    calveTec.Send();
                }
                if (tekstantralModul != null)
                {
                    tekstantralModul.Send();
                }
                if (databasefix != null)
                {
                    databasefix.Fixer();
                }
                // Applies the saved log level and log file path through LogConfigurator first. It
                // then calls XmlConfigurator.Configure, which loads log4net settings from the
                // application configuration file.
                if (Properties.Settings.Default.SelectedLogLevel != null)
                {
                    LogConfigurator.ChangeLogLevel(Properties.Settings.Default.SelectedLogLevel);
                }
                if (Properties.Settings.Default.LogLocation != null)
                {
                    LogConfigurator.ChangeLogFilePath(Properties.Settings.Default.LogLocation);
                }
                log4net.Config.XmlConfigurator.Configure();
                // The 30 s module status timer only runs in the companion modes "Altavel",
                // "Renravel" and "ATB". In any other mode, including when decrypting fails, no
                // timer is created.
                if (CryptoGraphy.Chipher.Decrypt(Properties.Settings.Default.PowerMode) == "Altavel" || CryptoGraphy.Chipher.Decrypt(Properties.Settings.Default.PowerMode) == "Renravel" || CryptoGraphy.Chipher.Decrypt(Properties.Settings.Default.PowerMode) == "ATB")
                {
                    // A DispatcherTimer ticks on the UI thread, so ModulOperations can work with
                    // objects the UI also uses. The first tick comes 30 s after Start, not
                    // immediately.
                    dispatcherTimerOtherProtocolsWithoutFreeze = new DispatcherTimer();
                    dispatcherTimerOtherProtocolsWithoutFreeze.Tick += ModulOperations;
                    dispatcherTimerOtherProtocolsWithoutFreeze.Interval = new TimeSpan(0, 0, 30);
                    dispatcherTimerOtherProtocolsWithoutFreeze.Start();
                }
                // In Altavel mode only, the code logs in and then requests extensions for the last
                // 10 characters of UserName together with the Domain setting. For example,
                // UserName "ab1234567890" gives "1234567890". A UserName shorter than 10
                // characters makes Substring throw, and the constructor's catch logs it.
                if (CryptoGraphy.Chipher.Decrypt(Properties.Settings.Default.PowerMode) == "Altavel")
                {
                    if (altavelControl != null)
                    {
                        altavelControl.LoginControl();
                        altavelControl.GetExtensionsFromAltavel(Properties.Settings.Default.UserName.Substring(Properties.Settings.Default.UserName.Length - 10), Properties.Settings.Default.Domain);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace goes into the log entry; the exception message and type are
                // not included.
                log4galtezo.Fatal("Main View Model Constructor'da hata meydana geldi " + ex.StackTrace);
            }



        }



        /// <summary>
        /// Stays null unless PowerMode decrypted to Altavel, Renravel or ATB when the constructor
        /// ran. It is not created or stopped anywhere else in this class.
        /// </summary>
        public DispatcherTimer dispatcherTimerOtherProtocolsWithoutFreeze { get; set; }

        public SIP_CustomMessageManipulator sipMessageManipulator { get; set; }
        // Property to expose SettingsViewModel
        public SettingsViewModel SettingsViewModelInstance
        {
            // Reads through the locator on every get. The registration handler takes the displayed
            // account name from this object's UName.
            get { return _viewModelLocator.SettingsViewModel; }
        }

        // Property to expose BLFViewModel
        public BLFViewModel blfvmvalid
        {
            // The registration handler calls RefreshBLFList on this instance each time the line
            // becomes registered.
            get { return _viewModelLocator.BLFViewModel; }
        }

        private WindowState _curWindowState;
        /// <summary>
        /// The setter has no equality check. Every assignment of Normal, including a repeated one,
        /// sends FocusToTextBox through the MVVM Light default Messenger to any recipient
        /// registered for NotificationMessage.
        /// </summary>
        public WindowState CurrentWindowState
        {
            get { return _curWindowState; }
            set
            {
                _curWindowState = value;
                OnPropertyChanged("CurrentWindowState");
                if (CurrentWindowState == WindowState.Normal)
                {
                    var message = new GalaSoft.MvvmLight.Messaging.NotificationMessage("FocusToTextBox");
                    Messenger.Default.Send(message);
                }
            }
        }

        /// <summary>
        /// The call, hangup and multiple button flags are normally set together by showcallbutton,
        /// showhangupbutton and showmultiplebutton. Each helper leaves exactly one of the three
        /// true.
        /// </summary>
        private bool _showAraButton { get; set; }
        public bool ShowAraButton
        {
            get { return _showAraButton; }
            set
            {
                _showAraButton = value;
                OnPropertyChanged("ShowAraButton");
            }
        }

        private bool _showKapatButton { get; set; }
        public bool ShowKapatButton
        {
            get { return _showKapatButton; }
            set
            {
                _showKapatButton = value;
                OnPropertyChanged("ShowKapatButton");
            }
        }

        private bool _showMultipleButton { get; set; }
        public bool ShowMultipleButton
        {
            get { return _showMultipleButton; }
            set
            {
                _showMultipleButton = value;
                OnPropertyChanged("ShowMultipleButton");
            }
        }

        /// <summary>
        /// ShowMuteOption and ShowUnmuteOption are set as a pair by showtotalyactivemicrophone,
        /// showtotalypassivemicrophone and closemicrophoneicons. At most one of the two is true
        /// after any of those helpers.
        /// </summary>
        private bool _showMuteOption { get; set; }
        public bool ShowMuteOption
        {
            get { return _showMuteOption; }
            set
            {
                _showMuteOption = value;
                OnPropertyChanged("ShowMuteOption");
            }
        }

        private bool _showUnmuteOption { get; set; }
        public bool ShowUnmuteOption
        {
            get { return _showUnmuteOption; }
            set
            {
                _showUnmuteOption = value;
                OnPropertyChanged("ShowUnmuteOption");
            }
        }

        /// <summary>
        /// The timer text setters return early on an unchanged value. A tick that repeats the same
        /// text therefore raises no PropertyChanged.
        /// </summary>
        private string timerTextFirst { get; set; }
        public string TimerTextFirst
        {
            get { return timerTextFirst; }
            set
            {
                if (timerTextFirst == value) return;
                timerTextFirst = value;
                OnPropertyChanged("TimerTextFirst");
            }
        }

        private string timerTextSecond { get; set; }
        public string TimerTextSecond
        {
            get { return timerTextSecond; }
            set
            {
                if (timerTextSecond == value) return;
                timerTextSecond = value;
                OnPropertyChanged("TimerTextSecond");
            }
        }

        private string timerTextThird { get; set; }
        public string TimerTextThird
        {
            get { return timerTextThird; }
            set
            {
                if (timerTextThird == value) return;
                timerTextThird = value;
                OnPropertyChanged("TimerTextThird");
            }
        }

        private string timerTextFourth { get; set; }
        public string TimerTextFourth
        {
            get { return timerTextFourth; }
            set
            {
                if (timerTextFourth == value) return;
                timerTextFourth = value;
                OnPropertyChanged("TimerTextFourth");
            }
        }

        private string timerTextConf { get; set; }
        public string TimerTextConf
        {
            get { return timerTextConf; }
            set
            {
                if (timerTextConf == value) return;
                timerTextConf = value;
                OnPropertyChanged("TimerTextConf");
            }
        }

        /// <summary>
        /// Unlike the timer texts, the Show*Timer setters raise PropertyChanged even when the value
        /// has not changed.
        /// </summary>
        private bool _showFirstTimer { get; set; }
        public bool ShowFirstTimer
        {
            get { return _showFirstTimer; }
            set
            {
                _showFirstTimer = value;
                OnPropertyChanged("ShowFirstTimer");
            }
        }

        private bool _showSecondTimer { get; set; }
        public bool ShowSecondTimer
        {
            get { return _showSecondTimer; }
            set
            {
                _showSecondTimer = value;
                OnPropertyChanged("ShowSecondTimer");
            }
        }

        private bool _showThirdTimer { get; set; }
        public bool ShowThirdTimer
        {
            get { return _showThirdTimer; }
            set
            {
                _showThirdTimer = value;
                OnPropertyChanged("ShowThirdTimer");
            }
        }

        private bool _showFourthTimer { get; set; }
        public bool ShowFourthTimer
        {
            get { return _showFourthTimer; }
            set
            {
                _showFourthTimer = value;
                OnPropertyChanged("ShowFourthTimer");
            }
        }

        /// <summary>
        /// Nullable bool. The constructor, the line and hangup commands and
        /// MediaHandler_ConfInfoChanged assign only true or false to it.
        /// </summary>
        private bool? _showConfTimer { get; set; }
        public bool? ShowConfTimer
        {
            get { return _showConfTimer; }
            set
            {
                _showConfTimer = value;
                OnPropertyChanged("ShowConfTimer");
            }
        }

        public string _CurrentCodec { get; set; }
        public string CurrentCodec
        {
            get { return _CurrentCodec; }
            set
            {
                _CurrentCodec = value;
                OnPropertyChanged("CurrentCodec");
            }
        }

        /// <summary>
        /// Text for the call-party display. Line commands, the Dial command,
        /// CallHandler_CallInfoChanged and the SIP handler all write it; the last write wins.
        /// </summary>
        public string callparty4screen { get; set; }
        public string CallParty4Screen
        {
            get
            {
                return callparty4screen;
            }
            set
            {
                if (callparty4screen == value) return;
                callparty4screen = value;
                OnPropertyChanged("CallParty4Screen");
            }
        }
        /// <summary>
        /// Text for the call-state display. Dial sets it to Lang.Calling, and the Transfer command
        /// puts its prompt here when a transfer starts.
        /// </summary>
        public string callstate4screen { get; set; }
        public string CallState4Screen
        {
            get
            {
                return callstate4screen;
            }
            set
            {
                if (callstate4screen == value) return;
                callstate4screen = value;
                OnPropertyChanged("CallState4Screen");
            }
        }

        public bool _ShowCodecInUse { get; set; }
        public bool ShowCodecInUse
        {
            get
            {
                return _ShowCodecInUse;
            }
            set
            {
                _ShowCodecInUse = value;
                OnPropertyChanged("ShowCodecInUse");
            }
        }

        /// <summary>
        /// The DND command replaces this brush on each toggle. The equality check compares
        /// references, so a newly built brush always raises PropertyChanged.
        /// </summary>
        private Brush _DNDColorBrush { get; set; }
        public Brush DNDColorBrush
        {
            get { return _DNDColorBrush; }
            set
            {
                if (_DNDColorBrush == value) return;
                _DNDColorBrush = value;
                OnPropertyChanged("DNDColorBrush");
            }
        }

        /// <summary>
        /// The last number dialed. When Dial is pressed with an empty box, this value is copied
        /// back into NumtoCall, so a second press dials it again.
        /// </summary>
        public string lastnum4enterdial { get; set; }
        /// <summary>
        /// Holds NumtoCall as it was just before the latest assignment. ExecuteDTMF compares the
        /// new text against it to find the newly typed character.
        /// </summary>
        public string dtmfstring { get; set; }
        private string numtocall { get; set; }
        public string NumtoCall
        {
            get { return numtocall; }
            set
            {
                // The old value is saved before the equality check. After typing 3 into "12", the
                // setter sees numtocall "12" and value "123", so dtmfstring becomes "12" and
                // ExecuteDTMF works out that 3 was added.
                dtmfstring = numtocall;
                if (numtocall == value) return;
                numtocall = value;
                OnPropertyChanged("NumtoCall");
                // Every change that passes the equality check calls ExecuteDTMF. This includes
                // assignments from code such as the Dial command and CallHandler_CallInfoChanged,
                // not only typing.
                ExecuteDTMF(numtocall);
            }
        }

        private string versionOfApp { get; set; }
        public string VersionOfApp
        {
            get { return versionOfApp; }
            set
            {
                if (versionOfApp == value) return;
                versionOfApp = value;
                OnPropertyChanged("VersionOfApp");
            }
        }

        /// <summary>
        /// Nullable, and the event handler applies a value only when it is non-null. The shown code
        /// uses index 1 to clear unanswered calls, 2 at startup and on dial, and 4 from the
        /// settings command.
        /// </summary>
        public int? _SelectedIndex { get; set; }
        public int? SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                if (_SelectedIndex == value) return;
                _SelectedIndex = value;
                OnPropertyChanged("SelectedIndex");
                // Moving to index 1 clears the unanswered blinker, the counter and the counter's
                // text box. Any other index leaves them as they are.
                if (SelectedIndex == 1)
                {
                    UnansweredBlinker = false;
                    UnansweredcallCounter = 0;
                    UnansweredCallTextBoxVisibility = false;
                }
            }
        }

        /// <summary>
        /// Holds "line1" to "line4"; CallHandler_CallInfoChanged may also set it to "". ExecuteDTMF
        /// and SubmitExecuteTransfer call Equals on it, so a null value makes them throw, and their
        /// catch blocks log the exception.
        /// </summary>
        public string PressedLine { get; set; }

        /// <summary>
        /// Set by SubmitExecuteTransfer to the line it puts on hold when a transfer starts. A later
        /// press on a line marked "transfer" transfers that held call onto the pressed line's call.
        /// </summary>
        public string PressedLineForTransfer { get; set; }

        // This line catches in which line the transfer button cliccked for checking transfer while using multiple call at the same time
        public bool TransferBttnPressed { get; set; }

        /// <summary>
        /// Holds "Hat-1" to "Hat-4", or null while the all-lines conference view is active.
        /// SubmitExecuteHangup uses it to choose which single call to end.
        /// </summary>
        public string SelectedLine { get; set; }

        /// <summary>
        /// Swapped between the idle gradient and the active-conference gradient by the conference,
        /// line, hangup and conference-event code. Every replacement brush is frozen right after
        /// assignment.
        /// </summary>
        private Brush _ConfColorBrush { get; set; }
        public Brush ConfColorBrush
        {
            get { return _ConfColorBrush; }
            set
            {
                if (_ConfColorBrush == value) return;
                _ConfColorBrush = value;
                OnPropertyChanged("ConfColorBrush");
            }
        }
        public bool _UnansweredBlinker { get; set; }
        public bool UnansweredBlinker
        {
            get { return _UnansweredBlinker; }
            set
            {
                if (_UnansweredBlinker == value) return;
                _UnansweredBlinker = value;
                OnPropertyChanged("UnansweredBlinker");
            }
        }

        //Using camelcase to use as textbox visibility as bool.
        public bool _unansweredcalltexttoxvisibility { get; set; }
        public bool UnansweredCallTextBoxVisibility
        {
            get { return _unansweredcalltexttoxvisibility; }
            set
            {
                if (_unansweredcalltexttoxvisibility == value) return;
                _unansweredcalltexttoxvisibility = value;
                OnPropertyChanged("UnansweredCallTextBoxVisibility");
            }
        }

        /// <summary>
        /// Accumulated by MediaHandler_UpdateBlinkerChanged, and reset to 0 either by an event
        /// carrying 0 or by moving SelectedIndex to 1.
        /// </summary>
        private int _UnansweredcallCounter { get; set; }
        public int UnansweredcallCounter
        {
            get { return _UnansweredcallCounter; }
            set
            {
                if (_UnansweredcallCounter == value) return;
                _UnansweredcallCounter = value;
                OnPropertyChanged("UnansweredcallCounter");
            }
        }


        /// <summary>
        /// Shows the registered user name. It is filled from SettingsViewModelInstance.UName on
        /// registration and set to "" when registration is lost.
        /// </summary>
        private string _RegisteredAccount4Screen { get; set; }
        public string RegisteredAccount4Screen
        {
            get { return _RegisteredAccount4Screen; }
            set
            {
                if (_RegisteredAccount4Screen == value) return;
                _RegisteredAccount4Screen = value;
                OnPropertyChanged("RegisteredAccount4Screen");
            }
        }

        /// <summary>
        /// Nullable, but the shown code only ever assigns true (registered) or false.
        /// </summary>
        private bool? _RegisteredAccountColor { get; set; }
        public bool? RegisteredAccountColor
        {
            get { return _RegisteredAccountColor; }
            set
            {
                if (_RegisteredAccountColor == value) return;
                _RegisteredAccountColor = value;
                OnPropertyChanged("RegisteredAccountColor");
            }
        }

        private string _IsLine1ActiveColor { get; set; }
        public string IsLine1ActiveColor
        {
            get { return _IsLine1ActiveColor; }
            set
            {
                if (_IsLine1ActiveColor == value) return;
                _IsLine1ActiveColor = value;
                OnPropertyChanged("IsLine1ActiveColor");
            }
        }

        private string _IsLine2ActiveColor { get; set; }
        public string IsLine2ActiveColor
        {
            get { return _IsLine2ActiveColor; }
            set
            {
                if (_IsLine2ActiveColor == value) return;
                _IsLine2ActiveColor = value;
                OnPropertyChanged("IsLine2ActiveColor");
            }
        }

        private string _IsLine3ActiveColor { get; set; }
        public string IsLine3ActiveColor
        {
            get { return _IsLine3ActiveColor; }
            set
            {
                if (_IsLine3ActiveColor == value) return;
                _IsLine3ActiveColor = value;
                OnPropertyChanged("IsLine3ActiveColor");
            }
        }

        private string _IsLine4ActiveColor { get; set; }
        public string IsLine4ActiveColor
        {
            get { return _IsLine4ActiveColor; }
            set
            {
                if (_IsLine4ActiveColor == value) return;
                _IsLine4ActiveColor = value;
                OnPropertyChanged("IsLine4ActiveColor");
            }
        }

        /// <summary>
        /// Public and created lazily in the getter, so one RelayCommandGeneral is reused for every
        /// binding.
        /// </summary>
        public ICommand showSettings;
        public ICommand ShowSettings
        {
            get
            {
                if (showSettings == null)
                {
                    showSettings = new RelayCommandGeneral(showSettingsEvents, CanshowSettingsEvents);
                }
                return showSettings;
            }
        }
        public bool CanshowSettingsEvents(object obj)
        {
            return true;
        }

        /// <summary>
        /// Only switches SelectedIndex to 4. The bound view decides what that index displays.
        /// </summary>
        public void showSettingsEvents(object obj)
        {
            try
            {
                SelectedIndex = 4;
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Settings gösterilirken hata oldu" + ex.ToString());
            }
        }
        /// <summary>
        /// Plays a tone only when exactly one character was appended. Going from "12" to "123"
        /// sends "3". Pasting to turn "12" into "12345" yields "345" and sends nothing. Deleting or
        /// replacing text never yields a longer string, so no tone is sent then either.
        /// </summary>
        private void ExecuteDTMF(string clickedNumber)
        {
            string clickedbutton;
            try
            {
                // IsNullOrEmpty is checked first, so dtmfstring, which is null before NumtoCall's
                // first assignment, is not dereferenced while numtocall is empty.
                if (!string.IsNullOrEmpty(numtocall) && numtocall.Length > dtmfstring.Length)
                {
                    clickedbutton = numtocall.Substring(dtmfstring.Length);
                    if (log4galtezo.IsDebugEnabled) log4galtezo.Debug("Basılan buton " + clickedbutton);
                    if (clickedbutton.Length == 1)
                    {
                        // The choice of path depends on PressedLine, not on which calls exist. For
                        // example, PressedLine "line2" with call2 null takes the off-call path
                        // through DTMFSetup and DTMFSenderOffCall, even if slot 1 holds a live
                        // call.
                        if ((mediaHandler.call == null && PressedLine.Equals("line1")) ||
                        (mediaHandler.call2 == null && PressedLine.Equals("line2")) ||
                        (mediaHandler.call3 == null && PressedLine.Equals("line3")) ||
                        (mediaHandler.call4 == null && PressedLine.Equals("line4")))
                        {
                            mediaHandler.DTMFSetup();
                            // The tone call runs on a new thread at Highest priority, but Join
                            // makes the caller wait for it. The NumtoCall setter therefore returns
                            // only after the tone call completes.
                            System.Threading.Thread dtmfthread = new System.Threading.Thread(new ThreadStart(delegate
                            {
                                mediaHandler.DTMFSenderOffCall(clickedbutton, false);
                            }));
                            dtmfthread.Priority = System.Threading.ThreadPriority.Highest;
                            dtmfthread.Start();
                            dtmfthread.Join();
                        }
                        else
                        {
                            // The in-call path sends the digit with DTMFSender at Normal priority.
                            // Join again makes it synchronous for the caller.
                            System.Threading.Thread dtmfthread = new System.Threading.Thread(new ThreadStart(delegate
                            {
                                mediaHandler.DTMFSender(clickedbutton, true);
                            }));
                            dtmfthread.Priority = System.Threading.ThreadPriority.Normal;
                            dtmfthread.Start();
                            dtmfthread.Join();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("DTMF sinyali gönderilirken hata oldu." + ex.ToString());
            }
        }


        #region Commands
        /// <summary>
        /// Created on first get and cached. The same pattern is used for each line, dial, hangup,
        /// mute, transfer, DND and conference command below.
        /// </summary>
        private ICommand _SubmitLine1Command;
        public ICommand SubmitLine1Command
        {
            get
            {
                if (_SubmitLine1Command == null)
                {
                    _SubmitLine1Command = new RelayCommandGeneral(SubmitExecuteLine1, CanSubmitExecuteLine1);
                }
                return _SubmitLine1Command;
            }
        }

        /// <summary>
        /// On .NET Framework, HandleProcessCorruptedStateExceptions together with SecurityCritical
        /// lets this method's catch blocks receive corrupted-state exceptions such as access
        /// violations, which managed catch blocks otherwise never get.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void SubmitExecuteLine1(object sender)
        {
            // Guard: if any of the four calls is InCall or RemoteHeld, the press is ignored. The
            // state switch below runs only when every existing call is in some other state.
            if (mediaHandler.call != null)
            {
                if (mediaHandler.call.CallState == CallState.InCall || mediaHandler.call.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            if (mediaHandler.call2 != null)
            {
                if (mediaHandler.call2.CallState == CallState.InCall || mediaHandler.call2.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            if (mediaHandler.call3 != null)
            {
                if (mediaHandler.call3.CallState == CallState.InCall || mediaHandler.call3.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            if (mediaHandler.call4 != null)
            {
                if (mediaHandler.call4.CallState == CallState.InCall || mediaHandler.call4.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            try
            {
                PressedLine = "line1";
                if (IsLine1ActiveColor == null)
                {
                    if (mediaHandler.conferenceRoom != null)
                    {
                        mediaHandler.IsConfOnHold = true;
                        LinearGradientBrush whiteBrush4Conf = new LinearGradientBrush();
                        whiteBrush4Conf.StartPoint = new System.Windows.Point(0.5, 0);
                        whiteBrush4Conf.EndPoint = new System.Windows.Point(0.5, 1);
                        whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFAD3B"), 0));
                        whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#F29838"), 0.5));
                        this.ConfColorBrush = whiteBrush4Conf;
                        this.ConfColorBrush.Freeze();
                        ShowConfTimer = false;
                    }
                    if (mediaHandler.call2 != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call2);
                    }
                    if (mediaHandler.call3 != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call3);
                    }
                    if (mediaHandler.call4 != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call4);
                    }
                    // Resets the display for a fresh dial. Microphone icons, the first and second
                    // timers and the codec label are hidden, both call texts are cleared and the
                    // call button is shown.
                    ShowMuteOption = false;
                    ShowUnmuteOption = false;
                    ShowFirstTimer = false;
                    ShowSecondTimer = false;
                    ShowCodecInUse = false;
                    CallState4Screen = string.Empty;
                    CallParty4Screen = string.Empty;
                    showcallbutton();
                }
                else if (IsLine1ActiveColor == "true")
                {
                    if (mediaHandler.conferenceRoom != null)
                    {
                        if (mediaHandler.IsAllLinesSelected)
                        {
                            CallParty4Screen = "Hat 1 Konferansta " + mediaHandler.call.DialInfo.Dialed + "-" + mediaHandler.call.DialInfo.CallerDisplay;
                            IsLine1ActiveColor = "conf";
                            mediaHandler.IsAllLinesSelected = false;
                            SelectedLine = "Hat-1";
                            log4galtezo.Info("Konferans sırasında Hat 1 açıkken hat 1 e basıldı.");
                        }
                    }
                    else
                    {
                        // Outside a conference, pressing the line in use holds it and the screen
                        // reports that every line is waiting.
                        mediaHandler.HoldTheCall(mediaHandler.call);
                        log4galtezo.Info("Hat 1 açıkken hat 1 e basıldı. Hat 1 beklemeye alındı.");
                        CallParty4Screen = "Tüm hatlar beklemede.";
                        CallState4Screen = "";
                    }
                }
                else if (IsLine1ActiveColor == "false")
                {
                    // Picking a held line while a transfer is pending cancels the transfer. Lines
                    // still marked "transfer" go back to "false" and the flag is cleared before
                    // switching.
                    if (TransferBttnPressed)
                    {
                        if (IsLine2ActiveColor != null) { IsLine2ActiveColor = "false"; }
                        if (IsLine3ActiveColor != null) { IsLine3ActiveColor = "false"; }
                        if (IsLine4ActiveColor != null) { IsLine4ActiveColor = "false"; }
                        TransferBttnPressed = false;
                    }
                    log4galtezo.Info("hat 1 e basıldı. Hat'lar beklemeye alındı.");
                    if (mediaHandler.call2 != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call2);
                    }
                    if (mediaHandler.call3 != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call3);
                    }
                    if (mediaHandler.call4 != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call4);
                    }
                    Task.Delay(250).Wait();
                    mediaHandler.UnholdTheCall(mediaHandler.call);
                }
                else if (IsLine1ActiveColor == "conf")
                {
                    // A second press on a focused conference line returns to the all-lines view.
                    // SelectedLine becomes null and IsAllLinesSelected true, so Hangup takes its
                    // conference path.
                    CallParty4Screen = "Konferans Aktif";
                    IsLine1ActiveColor = "true";
                    mediaHandler.IsAllLinesSelected = true;
                    SelectedLine = null;
                }
                else if (IsLine1ActiveColor == "transfer")
                {
                    try
                    {
                        if (PressedLineForTransfer == "line2")
                        {
                            mediaHandler.call2.AttendedTransfer(mediaHandler.call);
                            if (IsLine3ActiveColor != null) { IsLine3ActiveColor = "false"; }
                            if (IsLine4ActiveColor != null) { IsLine4ActiveColor = "false"; }
                        }
                        if (PressedLineForTransfer == "line3")
                        {
                            mediaHandler.call3.AttendedTransfer(mediaHandler.call);
                            if (IsLine2ActiveColor != null) { IsLine2ActiveColor = "false"; }
                            if (IsLine4ActiveColor != null) { IsLine4ActiveColor = "false"; }
                        }
                        if (PressedLineForTransfer == "line4")
                        {
                            mediaHandler.call4.AttendedTransfer(mediaHandler.call);
                            if (IsLine3ActiveColor != null) { IsLine3ActiveColor = "false"; }
                            if (IsLine2ActiveColor != null) { IsLine2ActiveColor = "false"; }
                        }
                        TransferBttnPressed = false;
                    }
                    catch (Exception ex)
                    {
                        // On failure, every non-null line is reset: to null if
                        // Application.Current.Properties holds that line's ended marker, otherwise
                        // to "false". The transfer flag is cleared as well.
                        log4galtezo.Error("1. hatta çağrı transferinde hata oldu." + ex.Message);
                        if (IsLine1ActiveColor != null)
                        {
                            if (Application.Current.Properties["Line1CallStatus"] == "Line1CallEnded")
                            {
                                IsLine1ActiveColor = null;
                            }
                            else
                            {
                                IsLine1ActiveColor = "false";
                            }
                        }
                        if (IsLine2ActiveColor != null)
                        {
                            if (Application.Current.Properties["Line2CallStatus"] == "Line2CallEnded")
                            {
                                IsLine2ActiveColor = null;
                            }
                            else
                            {
                                IsLine2ActiveColor = "false";
                            }
                        }
                        if (IsLine3ActiveColor != null)
                        {
                            if (Application.Current.Properties["Line3CallStatus"] == "Line3CallEnded")
                            {
                                IsLine3ActiveColor = null;
                            }
                            else
                            {
                                IsLine3ActiveColor = "false";
                            }
                        }
                        if (IsLine4ActiveColor != null)
                        {
                            if (Application.Current.Properties["Line4CallStatus"] == "Line4CallEnded")
                            {
                                IsLine4ActiveColor = null;
                            }
                            else
                            {
                                IsLine4ActiveColor = "false";
                            }
                        }
                        TransferBttnPressed = false;
                    }

                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Hat 1 Geçişinde Problem Yaşandı : " + ex.ToString());
                if (Xceed.Wpf.Toolkit.MessageBox.Show("Hat düşmüş veya geçiş yapılamıyor. Hat 1'i sıfırlayınız.", "HAT 1 'e Geçiş Yapılamıyor!", MessageBoxButton.OKCancel, MessageBoxImage.Question).ToString().ToLower() == "ok")
                {
                    IsLine1ActiveColor = null;
                    SelectedLine = "Hat-1";
                    if (mediaHandler.call != null)
                    {
                        mediaHandler.call = null;
                    }
                }
            }
        }

        public bool CanSubmitExecuteLine1(object sender)
        {
            if (SoftphoneHandler.phoneLine != null && SoftphoneHandler.softphone != null)
            {
                if (IsLine1ActiveColor == null)
                {
                    if (TransferBttnPressed)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        private ICommand _SubmitLine2Command;
        public ICommand SubmitLine2Command
        {
            get
            {
                if (_SubmitLine2Command == null)
                {
                    _SubmitLine2Command = new RelayCommandGeneral(SubmitExecuteLine2, CanSubmitExecuteLine2);
                }
                return _SubmitLine2Command;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void SubmitExecuteLine2(object sender)
        {
            if (mediaHandler.call != null)
            {
                if (mediaHandler.call.CallState == CallState.InCall || mediaHandler.call.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            if (mediaHandler.call2 != null)
            {
                if (mediaHandler.call2.CallState == CallState.InCall || mediaHandler.call2.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            if (mediaHandler.call3 != null)
            {
                if (mediaHandler.call3.CallState == CallState.InCall || mediaHandler.call3.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            if (mediaHandler.call4 != null)
            {
                if (mediaHandler.call4.CallState == CallState.InCall || mediaHandler.call4.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            // Here PressedLine is set before the try block, so it changes even when the switch
            // later throws.
            PressedLine = "line2";
            try
            {
                if (IsLine2ActiveColor == null)
                {
                    if (mediaHandler.conferenceRoom != null)
                    {
                        mediaHandler.IsConfOnHold = true;
                        LinearGradientBrush whiteBrush4Conf = new LinearGradientBrush();
                        whiteBrush4Conf.StartPoint = new System.Windows.Point(0.5, 0);
                        whiteBrush4Conf.EndPoint = new System.Windows.Point(0.5, 1);
                        whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFAD3B"), 0));
                        whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#F29838"), 0.5));
                        this.ConfColorBrush = whiteBrush4Conf;
                        this.ConfColorBrush.Freeze();
                        ShowConfTimer = false;
                    }
                    if (mediaHandler.call != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call);
                    }
                    if (mediaHandler.call3 != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call3);
                    }
                    if (mediaHandler.call4 != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call4);
                    }
                    ShowMuteOption = false;
                    ShowUnmuteOption = false;
                    ShowFirstTimer = false;
                    ShowSecondTimer = false;
                    ShowCodecInUse = false;
                    CallState4Screen = string.Empty;
                    CallParty4Screen = string.Empty;
                    showcallbutton();
                }
                else if (IsLine2ActiveColor == "true")
                {
                    if (mediaHandler.conferenceRoom != null)
                    {
                        if (mediaHandler.IsAllLinesSelected)
                        {
                            CallParty4Screen = "Hat 2 Konferansta " + mediaHandler.call2.DialInfo.Dialed + "-" + mediaHandler.call2.DialInfo.CallerDisplay;
                            IsLine2ActiveColor = "conf";
                            mediaHandler.IsAllLinesSelected = false;
                            SelectedLine = "Hat-2";
                            log4galtezo.Info("Konferans sırasında Hat 2 açıkken hat 2 e basıldı.");
                        }
                    }
                    else
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call2);
                        log4galtezo.Info("Hat 2 açıkken hat 2 e basıldı. Hat 2 beklemeye alındı.");
                        CallParty4Screen = "Tüm hatlar beklemede.";
                        CallState4Screen = "";
                    }
                }
                else if (IsLine2ActiveColor == "false")
                {
                    if (TransferBttnPressed)
                    {
                        if (IsLine1ActiveColor != null) { IsLine1ActiveColor = "false"; }
                        if (IsLine3ActiveColor != null) { IsLine3ActiveColor = "false"; }
                        if (IsLine4ActiveColor != null) { IsLine4ActiveColor = "false"; }
                        TransferBttnPressed = false;
                    }
                    log4galtezo.Info("hat 2 e basıldı. Hat'lar beklemeye alındı.");
                    if (mediaHandler.call != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call);
                    }
                    if (mediaHandler.call3 != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call3);
                    }
                    if (mediaHandler.call4 != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call4);
                    }
                    Task.Delay(250).Wait();
                    mediaHandler.UnholdTheCall(mediaHandler.call2);
                }
                else if (IsLine2ActiveColor == "conf")
                {
                    CallParty4Screen = "Konferans Aktif";
                    IsLine2ActiveColor = "true";
                    mediaHandler.IsAllLinesSelected = true;
                    SelectedLine = null;
                }
                else if (IsLine2ActiveColor == "transfer")
                {
                    try
                    {
                        // This transfer branch uses else-if, so at most one source line is
                        // transferred onto call2. The uninvolved lines go back to "false".
                        if (PressedLineForTransfer == "line1")
                        {
                            mediaHandler.call.AttendedTransfer(mediaHandler.call2);
                            if (IsLine3ActiveColor != null) { IsLine3ActiveColor = "false"; }
                            if (IsLine4ActiveColor != null) { IsLine4ActiveColor = "false"; }
                        }
                        else if (PressedLineForTransfer == "line3")
                        {
                            mediaHandler.call3.AttendedTransfer(mediaHandler.call2);
                            if (IsLine1ActiveColor != null) { IsLine1ActiveColor = "false"; }
                            if (IsLine4ActiveColor != null) { IsLine4ActiveColor = "false"; }
                        }
                        else if (PressedLineForTransfer == "line4")
                        {
                            mediaHandler.call4.AttendedTransfer(mediaHandler.call2);
                            if (IsLine3ActiveColor != null) { IsLine3ActiveColor = "false"; }
                            if (IsLine1ActiveColor != null) { IsLine1ActiveColor = "false"; }
                        }
                        TransferBttnPressed = false;
                    }
                    catch (Exception ex)
                    {
                        log4galtezo.Error("2. hatta çağrı transferinde hata oldu." + ex.Message);
                        if (IsLine1ActiveColor != null)
                        {
                            if (Application.Current.Properties["Line1CallStatus"] == "Line1CallEnded")
                            {
                                IsLine1ActiveColor = null;
                            }
                            else
                            {
                                IsLine1ActiveColor = "false";
                            }
                        }
                        if (IsLine2ActiveColor != null)
                        {
                            if (Application.Current.Properties["Line2CallStatus"] == "Line2CallEnded")
                            {
                                IsLine2ActiveColor = null;
                            }
                            else
                            {
                                IsLine2ActiveColor = "false";
                            }
                        }
                        if (IsLine3ActiveColor != null)
                        {
                            if (Application.Current.Properties["Line3CallStatus"] == "Line3CallEnded")
                            {
                                IsLine3ActiveColor = null;
                            }
                            else
                            {
                                IsLine3ActiveColor = "false";
                            }
                        }
                        if (IsLine4ActiveColor != null)
                        {
                            if (Application.Current.Properties["Line4CallStatus"] == "Line4CallEnded")
                            {
                                IsLine4ActiveColor = null;
                            }
                            else
                            {
                                IsLine4ActiveColor = "false";
                            }
                        }
                        TransferBttnPressed = false;
                    }

                }

            }
            catch (Exception ex)
            {
                log4galtezo.Error("Hat 2 Geçişinde Problem Yaşandı : " + ex.ToString());
            }
        }

        public bool CanSubmitExecuteLine2(object sender)
        {
            if (SoftphoneHandler.phoneLine != null && SoftphoneHandler.softphone != null)
            {
                if (IsLine2ActiveColor == null)
                {
                    if (TransferBttnPressed)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        private ICommand _SubmitLine3Command;
        public ICommand SubmitLine3Command
        {
            get
            {
                if (_SubmitLine3Command == null)
                {
                    _SubmitLine3Command = new RelayCommandGeneral(SubmitExecuteLine3, CanSubmitExecuteLine3);
                }
                return _SubmitLine3Command;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void SubmitExecuteLine3(object sender)
        {
            if (mediaHandler.call != null)
            {
                if (mediaHandler.call.CallState == CallState.InCall || mediaHandler.call.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            if (mediaHandler.call2 != null)
            {
                if (mediaHandler.call2.CallState == CallState.InCall || mediaHandler.call2.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            if (mediaHandler.call3 != null)
            {
                if (mediaHandler.call3.CallState == CallState.InCall || mediaHandler.call3.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            if (mediaHandler.call4 != null)
            {
                if (mediaHandler.call4.CallState == CallState.InCall || mediaHandler.call4.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            try
            {
                PressedLine = "line3";
                // The inner try catches failures in the state switch. The outer try only covers
                // the PressedLine assignment, and both log the same message.
                try
                {
                    if (IsLine3ActiveColor == null)
                    {
                        if (mediaHandler.conferenceRoom != null)
                        {
                            mediaHandler.IsConfOnHold = true;
                            LinearGradientBrush whiteBrush4Conf = new LinearGradientBrush();
                            whiteBrush4Conf.StartPoint = new System.Windows.Point(0.5, 0);
                            whiteBrush4Conf.EndPoint = new System.Windows.Point(0.5, 1);
                            whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFAD3B"), 0));
                            whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#F29838"), 0.5));
                            this.ConfColorBrush = whiteBrush4Conf;
                            this.ConfColorBrush.Freeze();
                            ShowConfTimer = false;
                        }
                        if (mediaHandler.call != null)
                        {
                            mediaHandler.HoldTheCall(mediaHandler.call);
                        }
                        if (mediaHandler.call2 != null)
                        {
                            mediaHandler.HoldTheCall(mediaHandler.call2);
                        }
                        if (mediaHandler.call4 != null)
                        {
                            mediaHandler.HoldTheCall(mediaHandler.call4);
                        }
                        ShowMuteOption = false;
                        ShowUnmuteOption = false;
                        ShowFirstTimer = false;
                        ShowSecondTimer = false;
                        ShowCodecInUse = false;
                        CallState4Screen = string.Empty;
                        CallParty4Screen = string.Empty;
                        showcallbutton();
                    }
                    else if (IsLine3ActiveColor == "true")
                    {
                        if (mediaHandler.conferenceRoom != null)
                        {
                            if (mediaHandler.IsAllLinesSelected)
                            {
                                CallParty4Screen = "Hat 3 Konferansta " + mediaHandler.call3.DialInfo.Dialed + "-" + mediaHandler.call3.DialInfo.CallerDisplay;
                                IsLine3ActiveColor = "conf";
                                mediaHandler.IsAllLinesSelected = false;
                                SelectedLine = "Hat-3";
                                log4galtezo.Info("Konferans sırasında Hat 3 açıkken hat 3 e basıldı.");
                            }
                        }
                        else
                        {
                            mediaHandler.HoldTheCall(mediaHandler.call3);
                            log4galtezo.Info("Hat 3 açıkken hat 3 e basıldı. Hat 3 beklemeye alındı.");
                            CallParty4Screen = "Tüm hatlar beklemede.";
                            CallState4Screen = "";
                        }
                    }
                    else if (IsLine3ActiveColor == "false")
                    {
                        if (TransferBttnPressed)
                        {
                            if (IsLine2ActiveColor != null) { IsLine2ActiveColor = "false"; }
                            if (IsLine1ActiveColor != null) { IsLine1ActiveColor = "false"; }
                            if (IsLine4ActiveColor != null) { IsLine4ActiveColor = "false"; }
                            TransferBttnPressed = false;
                        }
                        log4galtezo.Info("hat 3 e basıldı. Hat'lar beklemeye alındı.");
                        if (mediaHandler.call != null)
                        {
                            mediaHandler.HoldTheCall(mediaHandler.call);
                        }
                        if (mediaHandler.call2 != null)
                        {
                            mediaHandler.HoldTheCall(mediaHandler.call2);
                        }
                        if (mediaHandler.call4 != null)
                        {
                            mediaHandler.HoldTheCall(mediaHandler.call4);
                        }
                        Task.Delay(250).Wait();
                        mediaHandler.UnholdTheCall(mediaHandler.call3);
                    }
                    else if (IsLine3ActiveColor == "conf")
                    {
                        CallParty4Screen = "Konferans Aktif";
                        IsLine3ActiveColor = "true";
                        mediaHandler.IsAllLinesSelected = true;
                        SelectedLine = null;
                    }
                    else if (IsLine3ActiveColor == "transfer")
                    {
                        try
                        {
                            // The call named by PressedLineForTransfer is transferred onto call3.
                            // These are separate if statements, but PressedLineForTransfer holds a
                            // single value, so only one matches.
                            if (PressedLineForTransfer == "line2")
                            {
                                mediaHandler.call2.AttendedTransfer(mediaHandler.call3);
                                if (IsLine1ActiveColor != null) { IsLine1ActiveColor = "false"; }
                                if (IsLine4ActiveColor != null) { IsLine4ActiveColor = "false"; }
                            }
                            if (PressedLineForTransfer == "line1")
                            {
                                mediaHandler.call.AttendedTransfer(mediaHandler.call3);
                                if (IsLine2ActiveColor != null) { IsLine2ActiveColor = "false"; }
                                if (IsLine4ActiveColor != null) { IsLine4ActiveColor = "false"; }
                            }
                            if (PressedLineForTransfer == "line4")
                            {
                                mediaHandler.call4.AttendedTransfer(mediaHandler.call3);
                                if (IsLine1ActiveColor != null) { IsLine1ActiveColor = "false"; }
                                if (IsLine2ActiveColor != null) { IsLine2ActiveColor = "false"; }
                            }
                            TransferBttnPressed = false;
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("3. hatta çağrı transferinde hata oldu." + ex.Message);
                            if (IsLine1ActiveColor != null)
                            {
                                if (Application.Current.Properties["Line1CallStatus"] == "Line1CallEnded")
                                {
                                    IsLine1ActiveColor = null;
                                }
                                else
                                {
                                    IsLine1ActiveColor = "false";
                                }
                            }
                            if (IsLine2ActiveColor != null)
                            {
                                if (Application.Current.Properties["Line2CallStatus"] == "Line2CallEnded")
                                {
                                    IsLine2ActiveColor = null;
                                }
                                else
                                {
                                    IsLine2ActiveColor = "false";
                                }
                            }
                            if (IsLine3ActiveColor != null)
                            {
                                if (Application.Current.Properties["Line3CallStatus"] == "Line3CallEnded")
                                {
                                    IsLine3ActiveColor = null;
                                }
                                else
                                {
                                    IsLine3ActiveColor = "false";
                                }
                            }
                            if (IsLine4ActiveColor != null)
                            {
                                if (Application.Current.Properties["Line4CallStatus"] == "Line4CallEnded")
                                {
                                    IsLine4ActiveColor = null;
                                }
                                else
                                {
                                    IsLine4ActiveColor = "false";
                                }
                            }
                            TransferBttnPressed = false;
                        }

                    }

                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Hat 3 Geçişinde Problem Yaşandı : " + ex.ToString());
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Hat 3 Geçişinde Problem Yaşandı : " + ex.ToString());
            }
        }

        public bool CanSubmitExecuteLine3(object sender)
        {
            if (SoftphoneHandler.phoneLine != null && SoftphoneHandler.softphone != null)
            {
                if (IsLine3ActiveColor == null)
                {
                    if (TransferBttnPressed)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        private ICommand _SubmitLine4Command;
        public ICommand SubmitLine4Command
        {
            get
            {
                if (_SubmitLine4Command == null)
                {
                    _SubmitLine4Command = new RelayCommandGeneral(SubmitExecuteLine4, CanSubmitExecuteLine4);
                }
                return _SubmitLine4Command;
            }
        }
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void SubmitExecuteLine4(object sender)
        {
            if (mediaHandler.call != null)
            {
                if (mediaHandler.call.CallState == CallState.InCall || mediaHandler.call.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            if (mediaHandler.call2 != null)
            {
                if (mediaHandler.call2.CallState == CallState.InCall || mediaHandler.call2.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            if (mediaHandler.call3 != null)
            {
                if (mediaHandler.call3.CallState == CallState.InCall || mediaHandler.call3.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            if (mediaHandler.call4 != null)
            {
                if (mediaHandler.call4.CallState == CallState.InCall || mediaHandler.call4.CallState == CallState.RemoteHeld)
                {
                    return;
                }
            }
            try
            {
                PressedLine = "line4";
                if (IsLine4ActiveColor == null)
                {
                    if (mediaHandler.conferenceRoom != null)
                    {
                        mediaHandler.IsConfOnHold = true;
                        LinearGradientBrush whiteBrush4Conf = new LinearGradientBrush();
                        whiteBrush4Conf.StartPoint = new System.Windows.Point(0.5, 0);
                        whiteBrush4Conf.EndPoint = new System.Windows.Point(0.5, 1);
                        whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFAD3B"), 0));
                        whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#F29838"), 0.5));
                        this.ConfColorBrush = whiteBrush4Conf;
                        this.ConfColorBrush.Freeze();
                        ShowConfTimer = false;
                    }
                    if (mediaHandler.call != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call);
                    }
                    if (mediaHandler.call2 != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call2);
                    }
                    if (mediaHandler.call3 != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call3);
                    }
                    ShowMuteOption = false;
                    ShowUnmuteOption = false;
                    ShowFirstTimer = false;
                    ShowSecondTimer = false;
                    ShowCodecInUse = false;
                    CallState4Screen = string.Empty;
                    CallParty4Screen = string.Empty;
                    showcallbutton();
                }
                else if (IsLine4ActiveColor == "true")
                {
                    if (mediaHandler.conferenceRoom != null)
                    {
                        if (mediaHandler.IsAllLinesSelected)
                        {
                            CallParty4Screen = "Hat 4 Konferansta " + mediaHandler.call4.DialInfo.Dialed + "-" + mediaHandler.call4.DialInfo.CallerDisplay;
                            IsLine4ActiveColor = "conf";
                            mediaHandler.IsAllLinesSelected = false;
                            SelectedLine = "Hat-4";
                            log4galtezo.Info("Konferans sırasında Hat 4 açıkken hat 4 e basıldı.");
                        }
                    }
                    else
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call4);
                        log4galtezo.Info("Hat 4 açıkken hat 4 e basıldı. Hat 4 beklemeye alındı.");
                        CallParty4Screen = "Tüm hatlar beklemede.";
                        CallState4Screen = "";
                    }
                }
                else if (IsLine4ActiveColor == "false")
                {
                    if (TransferBttnPressed)
                    {
                        if (IsLine2ActiveColor != null) { IsLine2ActiveColor = "false"; }
                        if (IsLine3ActiveColor != null) { IsLine3ActiveColor = "false"; }
                        if (IsLine1ActiveColor != null) { IsLine1ActiveColor = "false"; }
                        TransferBttnPressed = false;
                    }
                    log4galtezo.Info("hat 4 e basıldı. Hat'lar beklemeye alındı.");
                    if (mediaHandler.call != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call);
                    }
                    if (mediaHandler.call2 != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call2);
                    }
                    if (mediaHandler.call3 != null)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call3);
                    }
                    Task.Delay(250).Wait();
                    mediaHandler.UnholdTheCall(mediaHandler.call4);
                }
                else if (IsLine4ActiveColor == "conf")
                {
                    CallParty4Screen = "Konferans Aktif";
                    IsLine4ActiveColor = "true";
                    mediaHandler.IsAllLinesSelected = true;
                    SelectedLine = null;
                }
                else if (IsLine4ActiveColor == "transfer")
                {
                    try
                    {
                        // The call named by PressedLineForTransfer is transferred onto call4, and
                        // the other two lines go back to "false".
                        if (PressedLineForTransfer == "line2")
                        {
                            mediaHandler.call2.AttendedTransfer(mediaHandler.call4);
                            if (IsLine1ActiveColor != null) { IsLine1ActiveColor = "false"; }
                            if (IsLine3ActiveColor != null) { IsLine3ActiveColor = "false"; }
                        }
                        if (PressedLineForTransfer == "line3")
                        {
                            mediaHandler.call3.AttendedTransfer(mediaHandler.call4);
                            if (IsLine1ActiveColor != null) { IsLine1ActiveColor = "false"; }
                            if (IsLine2ActiveColor != null) { IsLine2ActiveColor = "false"; }
                        }
                        if (PressedLineForTransfer == "line1")
                        {
                            mediaHandler.call.AttendedTransfer(mediaHandler.call4);
                            if (IsLine2ActiveColor != null) { IsLine2ActiveColor = "false"; }
                            if (IsLine3ActiveColor != null) { IsLine3ActiveColor = "false"; }
                        }
                        TransferBttnPressed = false;
                    }
                    catch (Exception ex)
                    {
                        log4galtezo.Error("4. hatta çağrı transferinde hata oldu." + ex.Message);
                        if (IsLine1ActiveColor != null)
                        {
                            if (Application.Current.Properties["Line1CallStatus"] == "Line1CallEnded")
                            {
                                IsLine1ActiveColor = null;
                            }
                            else
                            {
                                IsLine1ActiveColor = "false";
                            }
                        }
                        if (IsLine2ActiveColor != null)
                        {
                            if (Application.Current.Properties["Line2CallStatus"] == "Line2CallEnded")
                            {
                                IsLine2ActiveColor = null;
                            }
                            else
                            {
                                IsLine2ActiveColor = "false";
                            }
                        }
                        if (IsLine3ActiveColor != null)
                        {
                            if (Application.Current.Properties["Line3CallStatus"] == "Line3CallEnded")
                            {
                                IsLine3ActiveColor = null;
                            }
                            else
                            {
                                IsLine3ActiveColor = "false";
                            }
                        }
                        if (IsLine4ActiveColor != null)
                        {
                            if (Application.Current.Properties["Line4CallStatus"] == "Line4CallEnded")
                            {
                                IsLine4ActiveColor = null;
                            }
                            else
                            {
                                IsLine4ActiveColor = "false";
                            }
                        }
                        TransferBttnPressed = false;
                    }
                }

            }
            catch (Exception ex)
            {
                log4galtezo.Error("Hat 4 Geçişinde Problem Yaşandı : " + ex.ToString());
            }
        }

        public bool CanSubmitExecuteLine4(object sender)
        {
            if (SoftphoneHandler.phoneLine != null && SoftphoneHandler.softphone != null)
            {
                if (IsLine4ActiveColor == null)
                {
                    if (TransferBttnPressed)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        private ICommand _MultipleButtonsCommand;
        public ICommand MultipleButtonsCommand
        {
            get
            {
                if (_MultipleButtonsCommand == null)
                {
                    _MultipleButtonsCommand = new RelayCommandGeneral(SubmitExecuteMultiple, CanSubmitExecuteMultiple);
                }
                return _MultipleButtonsCommand;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void SubmitExecuteMultiple(object sender)
        {
            try
            {
                // With no call in slot 1, the press is only logged as an error.
                if (mediaHandler.call != null)
                {
                    var test = sender as string;
                    if ((sender as string).Equals("AnswerCallFromMain") && mediaHandler.call != null)
                    {
                        log4galtezo.Info("Gelen çağrı kabul edildi-Arayan Numara " + mediaHandler.call.DialInfo.CallerDisplay + " - " + mediaHandler.call.DialInfo.CallerID);
                        mediaHandler.call.Answer();
                        log4galtezo.Info("Gelen çağrı cevaplandı. Callstate:" + mediaHandler.call.CallState.ToString());
                        // If the call is Cancelled once Answer returns, the slot is set to null.
                        if (mediaHandler.call.CallState == CallState.Cancelled)
                        {
                            mediaHandler.call = null;
                        }
                    }
                    if (test.Equals("RejectCallFromMain") && mediaHandler.call != null)
                    {
                        log4galtezo.Info("Gelen çağrı reddedildi-Arayan Numara " + mediaHandler.call.DialInfo.CallerDisplay + " - " + mediaHandler.call.DialInfo.CallerID);
                        mediaHandler.call.Reject();
                    }
                }
                else
                {
                    log4galtezo.Error("Gelen çağrı tepkisi esnasında hata ile karşılaşıldı");
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Gelen çağrı tepkisi esnasında hata ile karşılaşıldı " + ex.ToString());
            }

        }

        /// <summary>
        /// Always enabled. Whether anything happens is decided inside SubmitExecuteMultiple by the
        /// slot 1 check.
        /// </summary>
        public bool CanSubmitExecuteMultiple(object sender)
        {
            return true;
        }

        private ICommand _DialCommand;
        public ICommand DialCommand
        {
            get
            {
                if (_DialCommand == null)
                {
                    _DialCommand = new RelayCommandGeneral(SubmitExecuteDial, CanSubmitExecuteDial);
                }
                return _DialCommand;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void SubmitExecuteDial(object sender)
        {
            try
            {
                // Removes all whitespace before dialing, so "12 34" becomes "1234". The assignment
                // goes through the NumtoCall setter, but a shorter string never triggers a tone. A
                // null NumtoCall makes Regex.Replace throw, and the outer catch logs it.
                string trim = @"\s+";
                NumtoCall = Regex.Replace(NumtoCall, trim, "");
                if (string.IsNullOrEmpty(NumtoCall) || string.IsNullOrWhiteSpace(NumtoCall))
                {
                    // An empty box only brings back lastnum4enterdial and asks the number box for
                    // focus; no call is placed on this press.
                    NumtoCall = lastnum4enterdial;
                    var message = new GalaSoft.MvvmLight.Messaging.NotificationMessage("FocusToTextBox");
                    Messenger.Default.Send(message);
                }
                else
                {
                    lastnum4enterdial = NumtoCall;
                    try
                    {
                        // With no speaker or no microphone, the dial is blocked with a toast only
                        // when IsSelectedMediaDeviceControl is on. With that setting off, dialing
                        // goes ahead without devices.
                        if (Speaker.GetDevicesCount() == 0 || Microphone.GetDevicesCount() == 0)
                        {
                            if (Properties.Settings.Default.IsSelectedMediaDeviceControl)
                            {
                                NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastdialnodevice, iconFilePath + "toastIcons\\redwhite.png");
                                return;
                            }
                        }
                        if (mediaHandler.call == null || mediaHandler.call2 == null || mediaHandler.call3 == null || mediaHandler.call4 == null)
                        {
                            CallState4Screen = Lang.Calling;
                            CallParty4Screen = lastnum4enterdial;
                            SelectedLine = "Hat-1";
                            SelectedIndex = 2;
                            IsLine1ActiveColor = "false";
                            showhangupbutton();
                            // CreateCall runs on a thread-pool thread, so the UI thread is not
                            // blocked. NumtoCall is read inside the lambda, so its value is taken
                            // when the task runs, not when the command fired.
                            Task.Run(() => mediaHandler.CreateCall(NumtoCall.Trim(), lastnum4enterdial));

                        }
                    }
                    catch (Exception ex)
                    {
                        log4galtezo.Error("Speaker veya Mikrofonda hata var." + ex.Message);
                        NotificationServiceFactory.CreateNotificationService().ShowToast("Ses cihazlarında sorun var. Kontrol ediniz.", iconFilePath + "toastIcons\\redwhite.png");
                    }
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Arama yaparken hata oldu." + ex.ToString());
            }
        }

        /// <summary>
        /// Always enabled. Empty-box, device and free-slot checks all happen inside
        /// SubmitExecuteDial.
        /// </summary>
        private bool CanSubmitExecuteDial(object obj)
        {
            return true;
        }

        private ICommand _HangupCommand;
        public ICommand HangupCommand
        {
            get
            {
                if (_HangupCommand == null)
                {
                    _HangupCommand = new RelayCommandGeneral(SubmitExecuteHangup, CanSubmitExecuteHangup);
                }
                return _HangupCommand;
            }
        }

        /// <summary>
        /// In ATB mode, hangup is enabled only once mediaHandler.isTimeUp is true; in every other
        /// mode it is always enabled. PowerMode is decrypted again on each CanExecute query.
        /// </summary>
        public bool CanSubmitExecuteHangup(object sender)
        {
            if (CryptoGraphy.Chipher.Decrypt(Properties.Settings.Default.PowerMode) == "ATB")
            {
                if (mediaHandler.isTimeUp)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        public void SubmitExecuteHangup(object sender)
        {
            try
            {
                // With the all-lines conference view active, the order is: remove every call from
                // the conference room, dispose conferencing, then hang up each call and empty its
                // line button.
                if (mediaHandler.IsAllLinesSelected == true)
                {
                    log4galtezo.Info("Konferans açıkken tüm çağrılar kapatıldı.");
                    if (mediaHandler.call != null)
                    {
                        if (mediaHandler.conferenceRoom != null)
                        {
                            mediaHandler.conferenceRoom.RemoveFromConference(mediaHandler.call);
                        }
                    }
                    if (mediaHandler.call2 != null)
                    {
                        if (mediaHandler.conferenceRoom != null)
                        {
                            mediaHandler.conferenceRoom.RemoveFromConference(mediaHandler.call2);
                        }
                    }
                    if (mediaHandler.call3 != null)
                    {
                        if (mediaHandler.conferenceRoom != null)
                        {
                            mediaHandler.conferenceRoom.RemoveFromConference(mediaHandler.call3);
                        }
                    }
                    if (mediaHandler.call4 != null)
                    {
                        if (mediaHandler.conferenceRoom != null)
                        {
                            mediaHandler.conferenceRoom.RemoveFromConference(mediaHandler.call4);
                        }
                    }
                    mediaHandler.DisposeConferencing();
                    if (mediaHandler.call != null)
                    {
                        mediaHandler.call.HangUp();
                        IsLine1ActiveColor = null;
                    }
                    if (mediaHandler.call2 != null)
                    {
                        mediaHandler.call2.HangUp();
                        IsLine2ActiveColor = null;
                    }
                    if (mediaHandler.call3 != null)
                    {
                        mediaHandler.call3.HangUp();
                        IsLine3ActiveColor = null;
                    }
                    if (mediaHandler.call4 != null)
                    {
                        mediaHandler.call4.HangUp();
                        IsLine4ActiveColor = null;
                    }
                    // Returns the conference button to the idle gradient, hides and clears the
                    // conference timer, and leaves the all-lines view.
                    LinearGradientBrush whiteBrush4Conf = new LinearGradientBrush();
                    whiteBrush4Conf.StartPoint = new System.Windows.Point(0.5, 0);
                    whiteBrush4Conf.EndPoint = new System.Windows.Point(0.5, 1);
                    whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#194564"), 0));
                    whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#102B3E"), 0.5));
                    this.ConfColorBrush = whiteBrush4Conf;
                    this.ConfColorBrush.Freeze();
                    ShowConfTimer = false;
                    TimerTextConf = string.Empty;
                    mediaHandler.IsAllLinesSelected = false;
                }
                else
                {
                    // Outside the all-lines view, only the call on the line named by SelectedLine
                    // is hung up, and the else-if chain stops at the first match. If slot 1 holds
                    // a call and SelectedLine is null, Equals throws and the outer catch logs it.
                    if (mediaHandler.call != null || mediaHandler.call2 != null || mediaHandler.call3 != null || mediaHandler.call4 != null)
                    {
                        if (mediaHandler.call != null && SelectedLine.Equals("Hat-1"))
                        {
                            try
                            {
                                log4galtezo.Info("Hat-1 seçili iken çağrı kapatıldı Caller:" + mediaHandler.call.DialInfo.CallerDisplay + "--" + mediaHandler.call.DialInfo.Dialed);
                                mediaHandler.call.HangUp();
                            }
                            catch (Exception ex)
                            {
                                log4galtezo.Error("Hat-1 seçili iken çağrı kapatılamadı" + ex.ToString());
                            }
                        }
                        else if (mediaHandler.call2 != null && SelectedLine.Equals("Hat-2"))
                        {
                            try
                            {
                                log4galtezo.Info("Hat-2 seçili iken çağrı kapatıldı Caller:" + mediaHandler.call2.DialInfo.CallerDisplay + "--" + mediaHandler.call2.DialInfo.Dialed);
                                mediaHandler.call2.HangUp();
                            }
                            catch (Exception ex)
                            {
                                log4galtezo.Error("Hat-2 seçili iken çağrı kapatılamadı" + ex.ToString());
                            }
                        }
                        else if (mediaHandler.call3 != null && SelectedLine.Equals("Hat-3"))
                        {
                            try
                            {
                                log4galtezo.Info("Hat-3 seçili iken çağrı kapatıldı Caller:" + mediaHandler.call3.DialInfo.CallerDisplay + "--" + mediaHandler.call3.DialInfo.Dialed);
                                mediaHandler.call3.HangUp();
                            }
                            catch (Exception ex)
                            {
                                log4galtezo.Error("Hat-3 seçili iken çağrı kapatılamadı" + ex.ToString());
                            }
                        }
                        else if (mediaHandler.call4 != null && SelectedLine.Equals("Hat-4"))
                        {
                            try
                            {
                                log4galtezo.Info("Hat-4 seçili iken çağrı kapatıldı Caller:" + mediaHandler.call4.DialInfo.CallerDisplay + "--" + mediaHandler.call4.DialInfo.Dialed);
                                mediaHandler.call4.HangUp();
                            }
                            catch (Exception ex)
                            {
                                log4galtezo.Error("Hat-4 seçili iken çağrı kapatılamadı" + ex.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Arama kapatılırken hata oldu." + ex.ToString());
            }
        }
        private ICommand _MuteCallCommand;
        public ICommand MuteCallCommand
        {
            get
            {
                if (_MuteCallCommand == null)
                {
                    _MuteCallCommand = new RelayCommandGeneral(SubmitExecuteMuteCall, CanSubmitExecuteMuteCall);
                }
                return _MuteCallCommand;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void SubmitExecuteMuteCall(object sender)
        {
            // The command parameter chooses the action: "MuteMicrophoneClick" mutes and
            // "UnmuteMicrophoneClick" unmutes. Without a microphone, or with any other parameter,
            // nothing happens.
            if (sender as string == "MuteMicrophoneClick" && mediaHandler.microphone != null)
            {
                showtotalypassivemicrophone();
                log4galtezo.Info("Mikrofon sessiz konuma alındı");
            }
            if (sender as string == "UnmuteMicrophoneClick" && mediaHandler.microphone != null)
            {
                showtotalyactivemicrophone();
                log4galtezo.Info("Mikrofon sessiz konumdan çıkarıldı");
            }
        }
        /// <summary>
        /// Enabled exactly while mediaHandler.microphone is non-null.
        /// </summary>
        public bool CanSubmitExecuteMuteCall(object sender)
        {
            //Return true when a call is started , return false before and after a call
            if (mediaHandler.microphone != null)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        private ICommand _TransferCommand;
        public ICommand TransferCommand
        {
            get
            {

                if (_TransferCommand == null)
                {
                    _TransferCommand = new RelayCommandGeneral(SubmitExecuteTransfer, CanSubmitExecuteTransfer);
                }
                return _TransferCommand;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void SubmitExecuteTransfer(object sender)
        {
            try
            {
                // A second press with the box still empty cancels the transfer: the held call on
                // PressedLine is resumed and the other lines go back to "false". The return stops
                // the start-transfer code below from holding the call again, since
                // TransferBttnPressed would otherwise still be true with an empty box.
                if (TransferBttnPressed && string.IsNullOrEmpty(NumtoCall))
                {
                    if (PressedLine.Equals("line1"))
                    {
                        mediaHandler.call.Unhold();
                        if (IsLine2ActiveColor != null) { IsLine2ActiveColor = "false"; }
                        if (IsLine3ActiveColor != null) { IsLine3ActiveColor = "false"; }
                        if (IsLine4ActiveColor != null) { IsLine4ActiveColor = "false"; }
                    }
                    if (PressedLine.Equals("line2"))
                    {
                        mediaHandler.call2.Unhold();
                        if (IsLine1ActiveColor != null) { IsLine1ActiveColor = "false"; }
                        if (IsLine3ActiveColor != null) { IsLine3ActiveColor = "false"; }
                        if (IsLine4ActiveColor != null) { IsLine4ActiveColor = "false"; }
                    }
                    if (PressedLine.Equals("line3"))
                    {
                        mediaHandler.call3.Unhold();
                        if (IsLine2ActiveColor != null) { IsLine2ActiveColor = "false"; }
                        if (IsLine1ActiveColor != null) { IsLine1ActiveColor = "false"; }
                        if (IsLine4ActiveColor != null) { IsLine4ActiveColor = "false"; }
                    }
                    if (PressedLine.Equals("line4"))
                    {
                        mediaHandler.call4.Unhold();
                        if (IsLine2ActiveColor != null) { IsLine2ActiveColor = "false"; }
                        if (IsLine3ActiveColor != null) { IsLine3ActiveColor = "false"; }
                        if (IsLine1ActiveColor != null) { IsLine1ActiveColor = "false"; }
                    }
                    TransferBttnPressed = false;
                    return;
                }
                // With a number typed while a transfer is pending, the PressedLine call is
                // blind-transferred to it and the flag is cleared. The per-line checks below are
                // separate if statements and still run after this block.
                if (TransferBttnPressed && !string.IsNullOrEmpty(NumtoCall))
                {
                    if (!string.IsNullOrEmpty(NumtoCall) && mediaHandler.call != null && PressedLine.Equals("line1"))
                    {
                        if (log4galtezo.IsDebugEnabled) log4galtezo.Debug("Transfer Tuşlandı kör call1");
                        mediaHandler.call.BlindTransfer(NumtoCall);
                        TransferBttnPressed = false;
                        if (mediaHandler.call2 != null) { IsLine2ActiveColor = "false"; }
                        if (mediaHandler.call3 != null) { IsLine3ActiveColor = "false"; }
                        if (mediaHandler.call4 != null) { IsLine4ActiveColor = "false"; }
                    }
                    else if (!string.IsNullOrEmpty(NumtoCall) && mediaHandler.call2 != null && PressedLine.Equals("line2"))
                    {
                        if (log4galtezo.IsDebugEnabled) log4galtezo.Debug("Transfer Tuşlandı kör call2");
                        mediaHandler.call2.BlindTransfer(NumtoCall);
                        TransferBttnPressed = false;
                        if (mediaHandler.call != null) { IsLine1ActiveColor = "false"; }
                        if (mediaHandler.call3 != null) { IsLine3ActiveColor = "false"; }
                        if (mediaHandler.call4 != null) { IsLine4ActiveColor = "false"; }
                    }
                    else if (!string.IsNullOrEmpty(NumtoCall) && mediaHandler.call3 != null && PressedLine.Equals("line3"))
                    {
                        if (log4galtezo.IsDebugEnabled) log4galtezo.Debug("Transfer Tuşlandı kör call3");
                        mediaHandler.call3.BlindTransfer(NumtoCall);
                        TransferBttnPressed = false;
                        if (mediaHandler.call2 != null) { IsLine2ActiveColor = "false"; }
                        if (mediaHandler.call != null) { IsLine1ActiveColor = "false"; }
                        if (mediaHandler.call4 != null) { IsLine4ActiveColor = "false"; }
                    }
                    else if (!string.IsNullOrEmpty(NumtoCall) && mediaHandler.call4 != null && PressedLine.Equals("line4"))
                    {
                        if (log4galtezo.IsDebugEnabled) log4galtezo.Debug("Transfer Tuşlandı kör call4");
                        mediaHandler.call4.BlindTransfer(NumtoCall);
                        TransferBttnPressed = false;
                        if (mediaHandler.call2 != null) { IsLine2ActiveColor = "false"; }
                        if (mediaHandler.call3 != null) { IsLine3ActiveColor = "false"; }
                        if (mediaHandler.call != null) { IsLine1ActiveColor = "false"; }
                    }
                }
                // Per-line start or blind transfer. For example, with PressedLine "line2", an
                // empty box and call2 present: call2 is held, PressedLineForTransfer becomes
                // "line2", the state text asks for a number or a line, and call and call3 (if
                // present) are marked "transfer".
                if (PressedLine.Equals("line1") && string.IsNullOrEmpty(NumtoCall))
                {
                    if (mediaHandler.call != null)
                    {
                        PressedLineForTransfer = "line1";
                        mediaHandler.call.Hold();
                        TransferBttnPressed = true;
                        CallState4Screen = "Numara yazıp transfer tuşuna basınız veye hat seçiniz.";
                        if (mediaHandler.call2 != null) { IsLine2ActiveColor = "transfer"; }
                        if (mediaHandler.call3 != null) { IsLine3ActiveColor = "transfer"; }
                        if (mediaHandler.call4 != null) { IsLine4ActiveColor = "transfer"; }
                    }
                }
                else if (!string.IsNullOrEmpty(NumtoCall) && mediaHandler.call != null && PressedLine.Equals("line1"))
                {
                    if (log4galtezo.IsDebugEnabled) log4galtezo.Debug("Transfer Tuşlandı kör call1");
                    mediaHandler.call.BlindTransfer(NumtoCall);
                    TransferBttnPressed = false;
                    if (mediaHandler.call2 != null) { IsLine2ActiveColor = "false"; }
                    if (mediaHandler.call3 != null) { IsLine3ActiveColor = "false"; }
                    if (mediaHandler.call4 != null) { IsLine4ActiveColor = "false"; }
                }
                if (PressedLine.Equals("line2") && string.IsNullOrEmpty(NumtoCall))
                {
                    if (mediaHandler.call2 != null)
                    {
                        PressedLineForTransfer = "line2";
                        mediaHandler.call2.Hold();
                        TransferBttnPressed = true;
                        CallState4Screen = "Numara yazıp transfer tuşuna basınız veye hat seçiniz.";
                        if (mediaHandler.call != null) { IsLine1ActiveColor = "transfer"; }
                        if (mediaHandler.call3 != null) { IsLine3ActiveColor = "transfer"; }
                        if (mediaHandler.call4 != null) { IsLine4ActiveColor = "transfer"; }
                    }
                }
                else if (!string.IsNullOrEmpty(NumtoCall) && mediaHandler.call2 != null && PressedLine.Equals("line2"))
                {
                    if (log4galtezo.IsDebugEnabled) log4galtezo.Debug("Transfer Tuşlandı kör call2");
                    mediaHandler.call2.BlindTransfer(NumtoCall);
                    TransferBttnPressed = false;
                    if (mediaHandler.call != null) { IsLine1ActiveColor = "false"; }
                    if (mediaHandler.call3 != null) { IsLine3ActiveColor = "false"; }
                    if (mediaHandler.call4 != null) { IsLine4ActiveColor = "false"; }
                }
                if (PressedLine.Equals("line3") && string.IsNullOrEmpty(NumtoCall))
                {
                    if (mediaHandler.call3 != null)
                    {
                        PressedLineForTransfer = "line3";
                        mediaHandler.call3.Hold();
                        TransferBttnPressed = true;
                        CallState4Screen = "Numara yazıp transfer tuşuna basınız veye hat seçiniz.";
                        if (mediaHandler.call2 != null) { IsLine2ActiveColor = "transfer"; }
                        if (mediaHandler.call != null) { IsLine1ActiveColor = "transfer"; }
                        if (mediaHandler.call4 != null) { IsLine4ActiveColor = "transfer"; }
                    }
                }
                else if (!string.IsNullOrEmpty(NumtoCall) && mediaHandler.call3 != null && PressedLine.Equals("line3"))
                {
                    if (log4galtezo.IsDebugEnabled) log4galtezo.Debug("Transfer Tuşlandı kör call3");
                    mediaHandler.call3.BlindTransfer(NumtoCall);
                    TransferBttnPressed = false;
                    if (mediaHandler.call2 != null) { IsLine2ActiveColor = "false"; }
                    if (mediaHandler.call != null) { IsLine1ActiveColor = "false"; }
                    if (mediaHandler.call4 != null) { IsLine4ActiveColor = "false"; }
                }
                if (PressedLine.Equals("line4") && string.IsNullOrEmpty(NumtoCall))
                {
                    if (mediaHandler.call4 != null)
                    {
                        PressedLineForTransfer = "line4";
                        mediaHandler.call4.Hold();
                        TransferBttnPressed = true;
                        CallState4Screen = "Numara yazıp transfer tuşuna basınız veye hat seçiniz.";
                        if (mediaHandler.call2 != null) { IsLine2ActiveColor = "transfer"; }
                        if (mediaHandler.call3 != null) { IsLine3ActiveColor = "transfer"; }
                        if (mediaHandler.call != null) { IsLine1ActiveColor = "transfer"; }
                    }
                }
                else if (!string.IsNullOrEmpty(NumtoCall) && mediaHandler.call4 != null && PressedLine.Equals("line4"))
                {
                    if (log4galtezo.IsDebugEnabled) log4galtezo.Debug("Transfer Tuşlandı kör call4");
                    mediaHandler.call4.BlindTransfer(NumtoCall);
                    TransferBttnPressed = false;
                    if (mediaHandler.call2 != null) { IsLine2ActiveColor = "false"; }
                    if (mediaHandler.call3 != null) { IsLine3ActiveColor = "false"; }
                    if (mediaHandler.call != null) { IsLine1ActiveColor = "false"; }
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("SubmitExecuteTransfer hata ile karşılaşıldı " + ex.ToString());
            }
        }
        /// <summary>
        /// Enabled while any of the four call slots holds a call.
        /// </summary>
        public bool CanSubmitExecuteTransfer(object sender)
        {
            if (mediaHandler.call != null || mediaHandler.call2 != null || mediaHandler.call3 != null || mediaHandler.call4 != null)
            {
                return true;
            }
            return false;
        }

        private ICommand _DNDCommand;
        public ICommand DNDCommand
        {
            get
            {
                if (_DNDCommand == null)
                {
                    _DNDCommand = new RelayCommandGeneral(SubmitExecuteDND, CanSubmitExecuteDND);
                }
                return _DNDCommand;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void SubmitExecuteDND(object sender)
        {
            try
            {
                if (SoftphoneHandler.phoneLine.DoNotDisturb == false)
                {
                    log4galtezo.Info("Rahatsız Etmeyin modu aktive edildi");
                    SoftphoneHandler.phoneLine.DoNotDisturb = true;
                    LinearGradientBrush RedBrush4DND = new LinearGradientBrush();
                    RedBrush4DND.StartPoint = new System.Windows.Point(0.5, 0);
                    RedBrush4DND.EndPoint = new System.Windows.Point(0.5, 1);
                    RedBrush4DND.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FF1000"), 0));
                    RedBrush4DND.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FF0000"), 0.5));
                    this.DNDColorBrush = RedBrush4DND;
                    this.DNDColorBrush.Freeze();
                }
                else if (SoftphoneHandler.phoneLine.DoNotDisturb == true)
                {
                    log4galtezo.Info("Rahatsiz etmeyin modu kapatıldı.");
                    SoftphoneHandler.phoneLine.DoNotDisturb = false;
                    LinearGradientBrush RedBrush4DND = new LinearGradientBrush();
                    RedBrush4DND.StartPoint = new System.Windows.Point(0.5, 0);
                    RedBrush4DND.EndPoint = new System.Windows.Point(0.5, 1);
                    RedBrush4DND.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#194564"), 0));
                    RedBrush4DND.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#102B3E"), 0.5));
                    this.DNDColorBrush = RedBrush4DND;
                    this.DNDColorBrush.Freeze();
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("submitexecutednd hata ile karşılaşıldı " + ex.ToString());
            }
        }

        /// <summary>
        /// Enabled only while a phone line exists and its registration state reports registered.
        /// </summary>
        public bool CanSubmitExecuteDND(object sender)
        {
            if (SoftphoneHandler.phoneLine != null)
            {
                if (SoftphoneHandler.phoneLine.RegState.IsRegistered())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

        }

        private ICommand _ConferansCommand;
        public ICommand ConferansCommand
        {
            get
            {
                if (_ConferansCommand == null)
                {
                    _ConferansCommand = new RelayCommandGeneral(SubmitExecuteConferans, CanSubmitExecuteConferans);
                }
                return _ConferansCommand;
            }
        }


        private void SubmitExecuteConferans(object obj)
        {
            // Each press subscribes MediaHandler_ConfInfoChanged before startConferancing runs.
            // Only the failure branch unsubscribes, so every successful press adds the handler
            // once more.
            mediaHandler.ConfInfoChanged += MediaHandler_ConfInfoChanged;
            if (mediaHandler.startConferancing() == true)
            {
                // On success the conference button shows the active gradient and the conference
                // timer is made visible. Timer text then arrives through
                // MediaHandler_ConfInfoChanged.
                LinearGradientBrush whiteBrush4Conf = new LinearGradientBrush();
                whiteBrush4Conf.StartPoint = new System.Windows.Point(0.5, 0);
                whiteBrush4Conf.EndPoint = new System.Windows.Point(0.5, 1);
                whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFAD3B"), 0));
                whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#F29838"), 0.5));
                this.ConfColorBrush = whiteBrush4Conf;
                this.ConfColorBrush.Freeze();
                ShowConfTimer = true;

            }
            else
            {
                // On failure the button returns to idle, the timer is hidden, the all-lines view
                // is cleared, the call button is shown and the microphone icons are hidden.
                LinearGradientBrush whiteBrush4Conf = new LinearGradientBrush();
                whiteBrush4Conf.StartPoint = new System.Windows.Point(0.5, 0);
                whiteBrush4Conf.EndPoint = new System.Windows.Point(0.5, 1);
                whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#194564"), 0));
                whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#102B3E"), 0.5));
                this.ConfColorBrush = whiteBrush4Conf;
                this.ConfColorBrush.Freeze();
                ShowConfTimer = false;
                mediaHandler.ConfInfoChanged -= MediaHandler_ConfInfoChanged;
                mediaHandler.IsAllLinesSelected = false;
                showcallbutton();
                closemicrophoneicons();
            }
        }

        /// <summary>
        /// Enabled when mediaHandler.LineCount() is above 1. An exception from LineCount disables
        /// the button instead of propagating.
        /// </summary>
        private bool CanSubmitExecuteConferans(object obj)
        {
            try
            {
                if (mediaHandler.LineCount() > 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the cached commands above, the window and tray commands build a new
        /// RelayCommandSwitch on every get.
        /// </summary>
        public ICommand CmdMin
        {
            get
            {
                return new RelayCommandSwitch((object param) => onCmdMin());
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void onCmdMin()
        {
            try
            {
                CurrentWindowState = WindowState.Minimized;
                Application.Current.MainWindow.WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Galtezo Ana Ekran aşağıya indirilirken hata ile karşılaşıldı " + ex.ToString());
            }
        }

        public ICommand CmdClose
        {
            get
            {
                return new RelayCommandSwitch((object param) => onCmdClose());
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void onCmdClose()
        {
            try
            {
                if (Application.Current.MainWindow != null)
                {
                    Application.Current.MainWindow.Hide();
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Netspp Uygulaması gizleme işlemi yapılırken hata ile karşılaşıldı " + ex.ToString());
            }

        }

        public ICommand TrayIconOpenWindow
        {
            get
            {
                return new RelayCommandSwitch((object param) => onTrayIconOpenWindow());
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void onTrayIconOpenWindow()
        {
            try
            {
                if (Application.Current.MainWindow != null)
                {
                    Application.Current.MainWindow.Activate();
                    if (Properties.Settings.Default.IsSelectedAlwaysontop)
                    {
                        Application.Current.MainWindow.Topmost = true;
                    }
                    Application.Current.MainWindow.Show();
                }
                if (CurrentWindowState == WindowState.Minimized)
                {
                    CurrentWindowState = WindowState.Normal;
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Netspp Ana Ekran açılırken hata ile karşılaşıldı " + ex.ToString());
            }
        }

        public ICommand TrayIconOpenURL
        {
            get
            {
                return new RelayCommandSwitch((object param) => onTrayIconOpenURL());
            }
        }

        /// <summary>
        /// Hands a fixed web address to Process.Start, which opens it with the system's default
        /// handler.
        /// </summary>
        public void onTrayIconOpenURL()
        {
            System.Diagnostics.Process.Start("https://www.softphone-vendor.example");
        }

        public ICommand TrayIconExit
        {
            get
            {
                return new RelayCommandSwitch((object param) => onTrayIconExit());
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void onTrayIconExit()
        {
            try
            {
                if (mediaHandler.call != null)
                {
                    NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastshutdownfailedwithline, iconFilePath + "toastIcons\\redwhite.png");
                }
                else if (mediaHandler.call2 != null)
                {
                    NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastshutdownfailedwithline, iconFilePath + "toastIcons\\redwhite.png");
                }
                else if (mediaHandler.call3 != null)
                {
                    NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastshutdownfailedwithline, iconFilePath + "toastIcons\\redwhite.png");
                }
                else if (mediaHandler.call4 != null)
                {
                    NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastshutdownfailedwithline, iconFilePath + "toastIcons\\redwhite.png");
                }
                else
                {

                    if (Properties.Settings.Default.IsSelectedConfirmbeforeclose)
                    {
                        MessageBoxResult result = Xceed.Wpf.Toolkit.MessageBox.Show(Lang.IsSelectedConfirmbeforeclose, "Galtezo", MessageBoxButton.OKCancel, MessageBoxImage.Question);
                        // Cancel returns before anything is torn down. OK only logs and falls
                        // through to the shutdown steps.
                        if (result.ToString().ToLower() == "ok")
                        {
                            log4galtezo.Error("Uygulama sonlandırılıyor.");
                        }
                        else
                        {
                            return;
                        }
                    }
                    log4galtezo.Error("Uygulama sonlandırılıyor.");
                    try
                    {
                        if (SoftphoneHandler.softphone != null && SoftphoneHandler.phoneLine != null)
                        {
                            // This line is used for softphone engine. It does not make it technically shutdown.
                            if (SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered)
                            {
                                SoftphoneHandler.phoneLine.RegistrationStateChanged -= EventController.sipAccount_RegStateChanged;
                                SoftphoneHandler.softphone.UnregisterPhoneLine(SoftphoneHandler.phoneLine);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log4galtezo.Error("Registrasyonun iptal edilmesi işlemi sırasında hatalar meydana geldi " + ex.ToString());
                    }
                    // Kills every process with this name and waits for each to exit. Kill throws
                    // for a process that has already exited; that exception is logged and the loop
                    // moves on to the next process.
                    foreach (Process proc in Process.GetProcessesByName("CalveTec"))
                    {
                        try
                        {
                            proc.Kill();
                            proc.WaitForExit(); // Ensure it has exited
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error($"CalveTec süreci sonlandırılırken hata: {ex}");
                        }
                    }
                    foreach (Process proc in Process.GetProcessesByName("TorriTec"))
                    {
                        try
                        {
                            proc.Kill();
                            proc.WaitForExit(); // Ensure it has exited
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error($"TorriTec süreci sonlandırılırken hata: {ex}");
                        }
                    }
                    // Application.Current.Shutdown runs only after both process loops have
                    // finished.
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Uygulama tamamen sonlandırılırken hata ile karşılaşıldı " + ex.ToString());
            }
        }

        public void closemicrophoneicons()
        {
            ShowMuteOption = false;
            ShowUnmuteOption = false;
        }

        /// <summary>
        /// The three button helpers are also reached by name through
        /// MediaHandler_ExecuteMethodRequested.
        /// </summary>
        public void showcallbutton()
        {
            ShowAraButton = true;
            ShowKapatButton = false;
            ShowMultipleButton = false;
        }

        public void showhangupbutton()
        {
            ShowAraButton = false;
            ShowKapatButton = true;
            ShowMultipleButton = false;
        }

        public void showmultiplebutton()
        {
            ShowAraButton = false;
            ShowKapatButton = false;
            ShowMultipleButton = true;
        }

        /// <summary>
        /// Shows the mute option and unmutes the microphone if it is muted. With no microphone,
        /// neither the icons nor the mute state change.
        /// </summary>
        public void showtotalyactivemicrophone()
        {
            if (mediaHandler.microphone != null)
            {
                ShowMuteOption = true;
                ShowUnmuteOption = false;
                if (mediaHandler.microphone.Muted == true)
                {
                    mediaHandler.microphone.Muted = false;
                }
            }
        }

        /// <summary>
        /// Shows the unmute option and mutes the microphone if it is not muted. With no microphone,
        /// nothing changes.
        /// </summary>
        public void showtotalypassivemicrophone()
        {
            if (mediaHandler.microphone != null)
            {
                ShowMuteOption = false;
                ShowUnmuteOption = true;
                if (mediaHandler.microphone.Muted == false)
                {
                    mediaHandler.microphone.Muted = true;
                }
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void SendMessage4FocusTextBox()
        {
            try
            {
                var message = new GalaSoft.MvvmLight.Messaging.NotificationMessage("FocusToTextBox");
                Messenger.Default.Send(message);
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Textbox'a focuslanmak için mesaj gönderilirken hata ile karşılaşıldı " + ex.ToString());
            }
        }

        /// <summary>
        /// Applies conference event fields. ShowConfTimer changes only on true or false, and an
        /// empty timerTextConf leaves the text unchanged. ConfColorBrush "DarkBlueBrush" selects
        /// the idle gradient, "ConfColorBrush" selects the active one, and any other value keeps
        /// the current brush.
        /// </summary>
        private void MediaHandler_ConfInfoChanged(object sender, ConfInfoChangedEventArgs e)
        {
            if (e.ShowConfTimer == true)
            { ShowConfTimer = e.ShowConfTimer; }
            if (e.ShowConfTimer == false)
            { ShowConfTimer = e.ShowConfTimer; }
            if (e.timerTextConf != "")
            { TimerTextConf = e.timerTextConf; }
            if (e.ConfColorBrush == "DarkBlueBrush")
            {
                LinearGradientBrush whiteBrush4Conf = new LinearGradientBrush();
                whiteBrush4Conf.StartPoint = new System.Windows.Point(0.5, 0);
                whiteBrush4Conf.EndPoint = new System.Windows.Point(0.5, 1);
                whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#194564"), 0));
                whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#102B3E"), 0.5));
                this.ConfColorBrush = whiteBrush4Conf;
                this.ConfColorBrush.Freeze();
            }
            else if (e.ConfColorBrush == "ConfColorBrush")
            {
                LinearGradientBrush whiteBrush4Conf = new LinearGradientBrush();
                whiteBrush4Conf.StartPoint = new System.Windows.Point(0.5, 0);
                whiteBrush4Conf.EndPoint = new System.Windows.Point(0.5, 1);
                whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFAD3B"), 0));
                whiteBrush4Conf.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#F29838"), 0.5));
                this.ConfColorBrush = whiteBrush4Conf;
                this.ConfColorBrush.Freeze();
            }
        }

        /// <summary>
        /// Copies call event fields into the display, where "" means leave unchanged. When
        /// CallState is "empty", the state and party texts are cleared and SelectedLine,
        /// PressedLine and NumtoCall change only if their own field is "empty". When CallState is
        /// not "empty", a SelectedLine field of "empty" is copied literally as "empty". For the
        /// line colors, a null field is not equal to "", so it is copied and empties that line.
        /// </summary>
        private void CallHandler_CallInfoChanged(object sender, CallInfoChangedEventArgs e)
        {
            if (e.CallState != "" && e.CallState != "empty")
            { CallState4Screen = e.CallState; }
            else if (e.CallState == "empty")
            { CallState4Screen = ""; }
            if (e.CallParty != "" && e.CallState != "empty")
            { CallParty4Screen = e.CallParty; }
            else if (e.CallState == "empty")
            { CallParty4Screen = ""; }
            if (e.SelectedLine != "" && e.CallState != "empty")
            { SelectedLine = e.SelectedLine; }
            else if (e.SelectedLine == "empty")
            { SelectedLine = ""; }
            if (e.PressedLine != "" && e.CallState != "empty")
            { PressedLine = e.PressedLine; }
            else if (e.PressedLine == "empty")
            { PressedLine = ""; }
            if (e.SelectedIndex != null)
            { SelectedIndex = e.SelectedIndex; }
            // Assigning NumtoCall here goes through its setter, so a value exactly one character
            // longer than the box's current text plays that character as a tone.
            if (e.NumtoCall != "" && e.CallState != "empty")
            { NumtoCall = e.NumtoCall; }
            else if (e.NumtoCall == "empty")
            { NumtoCall = ""; }
            // DON"T USE ELSE HERE BECAUSE THIS LINES WORKS LIKE TRUE FALSE SINCE ISLINE#ACTIVECOLOR PROPERTIES ARE NULLABLE
            if (e.IsLine1ActiveColor != "")
            { this.IsLine1ActiveColor = e.IsLine1ActiveColor; }
            if (e.IsLine2ActiveColor != "")
            { this.IsLine2ActiveColor = e.IsLine2ActiveColor; }
            if (e.IsLine3ActiveColor != "")
            { this.IsLine3ActiveColor = e.IsLine3ActiveColor; }
            if (e.IsLine4ActiveColor != "")
            { this.IsLine4ActiveColor = e.IsLine4ActiveColor; }
        }

        private void SipMessageManipulator_SIPCallInfoChanged(object sender, SIPCallInfoChangedEventArgs e)
        {
            // Call Party Cnam returns which call is connected last so can not use that , use call id remote
            if (e.CallParty != "" && mediaHandler.call != null && mediaHandler.call.CallID == e.Callidremote)
            {
                CallParty4Screen = e.CallParty;
            }
        }
        #endregion

        /// <summary>
        /// Folder for toast icons under the user's roaming application data directory. Toasts
        /// append toastIcons\redwhite.png to it, so the value must end with a backslash, as it
        /// does.
        /// </summary>
        private string iconFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), $@"Evbenex\Galtezo\netgsmresources\");
        /// <summary>
        /// This runs every 30 s on the UI thread (DispatcherTimer) and only in the module modes.
        /// It resends status to whichever module matches the current power mode.
        /// </summary>
        private void ModulOperations(object sender, EventArgs e)
        {
            // PowerMode is decrypted on every tick, so a changed setting takes effect on the next
            // tick. The timer itself exists only if a module mode was active when the constructor
            // ran.
            if (CryptoGraphy.Chipher.Decrypt(Properties.Settings.Default.PowerMode) == "Altavel")
            {
                if (calveTec != null)
                {
                    calveTec.Send();
                }
            }

            if (CryptoGraphy.Chipher.Decrypt(Properties.Settings.Default.PowerMode) == "Renravel" || CryptoGraphy.Chipher.Decrypt(Properties.Settings.Default.PowerMode) == "ATB")
            {
                if (tekstantralModul != null)
                {
                    tekstantralModul.Send();
                }
            }
        }

        private void MediaHandler_UpdateBlinkerChanged(object sender, UpdateBlinkerChangedEventArgs e)
        {
            // This prop needs to be reset to false for the blinker event to be  constantly true no matter what
            UnansweredBlinker = e.UnansweredBlinker;
            // A non-zero count is added to the running total, and 0 resets it. For example, events
            // carrying 2 and then 1 show 3, and a following 0 shows 0.
            if (e.UnansweredcallCounter != 0)
            {
                UnansweredcallCounter = UnansweredcallCounter + e.UnansweredcallCounter;
            }
            else
            {
                UnansweredcallCounter = 0;
            }
            UnansweredCallTextBoxVisibility = e.UnansweredCallTextBoxVisibility;
        }

        /// <summary>
        /// Each of the four line timers changes only when its event field is true or false, and
        /// each field is handled independently.
        /// </summary>
        private void MediaHandler_CallShowTimerChanged(object sender, CallShowTimerChangedEventArgs e)
        {
            if (e.ShowFirstTimer == true)
            {
                ShowFirstTimer = true;
            }
            else if (e.ShowFirstTimer == false)
            {
                ShowFirstTimer = false;
            }
            if (e.ShowSecondTimer == true)
            {
                ShowSecondTimer = true;
            }
            else if (e.ShowSecondTimer == false)
            {
                ShowSecondTimer = false;
            }
            if (e.ShowThirdTimer == true)
            {
                ShowThirdTimer = true;
            }
            else if (e.ShowThirdTimer == false)
            {
                ShowThirdTimer = false;
            }
            if (e.ShowFourthTimer == true)
            {
                ShowFourthTimer = true;
            }
            else if (e.ShowFourthTimer == false)
            {
                ShowFourthTimer = false;
            }
        }

        /// <summary>
        /// An empty string in any timer field leaves that line's displayed time unchanged.
        /// </summary>
        private void MediaHandler_CallTimerChanged(object sender, CallTimerChangedEventArgs e)
        {
            if (e.TimerTextFirst != "")
            { TimerTextFirst = e.TimerTextFirst; }
            if (e.TimerTextSecond != "")
            { TimerTextSecond = e.TimerTextSecond; }
            if (e.TimerTextThird != "")
            { TimerTextThird = e.TimerTextThird; }
            if (e.TimerTextFourth != "")
            { TimerTextFourth = e.TimerTextFourth; }
        }

        /// <summary>
        /// Maps state names sent by MediaHandler to the button and microphone helpers. An
        /// unrecognised name does nothing.
        /// </summary>
        private void MediaHandler_ExecuteMethodRequested(object sender, CallButtonEventArgs e)
        {
            if (e.State == "showcallbutton")
            {
                showcallbutton();
            }
            else if (e.State == "showhangupbutton")
            {
                showhangupbutton();
            }
            else if (e.State == "showmultiplebutton")
            {
                showmultiplebutton();
            }
            else if (e.State == "showtotalyactivemicrophone")
            {
                showtotalyactivemicrophone();
            }
            else if (e.State == "closemicrophoneicons")
            {
                closemicrophoneicons();
            }
        }

        /// <summary>
        /// On registration, the display shows SettingsViewModelInstance.UName, the account flag
        /// turns true and the BLF list is refreshed. On loss of registration, the name is cleared
        /// and the flag turns false.
        /// </summary>
        private void EventController_RegistrationStateChanged(object sender, EventController.RegistrationStateChangedEventArgs e)
        {
            if (e.State == true)
            {
                RegisteredAccount4Screen = SettingsViewModelInstance.UName.ToString();
                RegisteredAccountColor = true;
                blfvmvalid.RefreshBLFList();
            }
            else
            {
                RegisteredAccount4Screen = "";
                RegisteredAccountColor = false;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the event to a local before the null check, so a handler removed between the
        /// check and the call cannot cause a null invocation. Every setter in this class passes the
        /// property name explicitly instead of relying on CallerMemberName.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
