using Ozeki.Common;
using Ozeki.Network;
using Ozeki.VoIP;
using System;
using System.Threading.Tasks;

namespace Galtezo.Model.SoftphoneEngine
{
    /// <summary>
    /// Holds the phone, line, line configuration and NAT configuration as static state, so every
    /// instance of this handler shares and replaces the same objects.
    /// </summary>
    public class SoftphoneHandler
    {
        /// <summary>
        /// creates an instance of an Ozeki DialerSoftPhone class 
        /// </summary>
        public static ISoftPhone softphone { get; set; }
        /// <summary>
        /// IPhoneLine instance 
        /// </summary>
        public static IPhoneLine phoneLine { get; set; }
        /// <summary>
        /// Configuration instance for the SIP  account
        /// </summary>
        public static PhoneLineConfiguration phonelineconfig { get; set; }
        /// <summary>
        /// NatConfiguration instance for setting outer internet access to be available in registered phone line instance
        /// </summary>
        public static NatConfiguration natconfig { get; set; }
        /// <summary>
        /// Constructor of Softhpone Handler Class
        /// </summary>
        public SoftphoneHandler()
        {
            // Each constructed handler adds its own subscription to this static event, so creating
            // several handlers runs the disposal below once per instance.
            EventController.RegistrationStateChanged += new EventHandler<EventController.RegistrationStateChangedEventArgs>(EventController_RegistrationStateChanged);
        }
        /// <summary>
        /// Event Controller for Registration State Changed Event 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventController_RegistrationStateChanged(object sender, EventController.RegistrationStateChangedEventArgs e)
        {
            // A false state means the line is no longer registered; the line is disposed and
            // cleared so the next registration builds a fresh one.
            if (!e.State)
            {
                if (phoneLine != null)
                {
                    phoneLine.Dispose();
                    phoneLine = null;
                }
            }
        }
        /// <summary>
        /// Method for initializing phoneline config for eligibile SIP Account
        /// </summary>
        /// <param name="account"></param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void InitPhoneLineConfig(SIPAccount account)
        {
            // Replaces the shared configuration on every call, so a later registration never
            // reuses transport or NAT settings from an earlier account.
            phonelineconfig = new PhoneLineConfiguration(account);
            // Keep-alive messages every 60 seconds keep a NAT or firewall mapping open between
            // registrations.
            phonelineconfig.KeepAliveInterval = 60;
            phonelineconfig.KeepAliveMode = KeepAliveMode.BothMessageTypes;
            phonelineconfig.SRTPMode = SRTPMode.None;
            Galtezo.Logger.Log4Net.log4galtezo.Info("transport type:" + Galtezo.Properties.Settings.Default.TransportType);

            // Comparison is exact and case-sensitive; "udp", "TCP" or an empty setting all fall
            // through to UDP.
            if (Galtezo.Properties.Settings.Default.TransportType == "Udp")
            {
                phonelineconfig.TransportType = TransportType.Udp;
            }
            else if (Galtezo.Properties.Settings.Default.TransportType == "Tcp")
            {
                phonelineconfig.TransportType = TransportType.Tcpip;
            }
            else
            {
                phonelineconfig.TransportType = TransportType.Udp;
            }

            // Reset to null right before the check, so the branch below always runs and always
            // builds a new NAT configuration.
            natconfig = null;
            if (natconfig == null)
            {
                if (Galtezo.Properties.Settings.Default.AutoNatActive) // if nat automatic is selected in the properties as true,nat configuration will set automatic
                {
                    natconfig = new NatConfiguration();
                    natconfig.AutoDetect = true;
                    // With auto-detect on and a setting that is neither "STUN" nor "TURN", the
                    // traversal method is left at the library's default.
                    if (Galtezo.Properties.Settings.Default.SelectedNatMethod == "STUN")
                    {
                        natconfig.TraversalMethodType = Ozeki.Network.NatTraversalMethod.STUN;
                    }
                    else if (Galtezo.Properties.Settings.Default.SelectedNatMethod == "TURN")
                    {
                        natconfig.TraversalMethodType = Ozeki.Network.NatTraversalMethod.TURN;
                    }

                }
                else if (Galtezo.Properties.Settings.Default.ManualNat) // if nat manual is selected in the properties as true ,nat configuration will set manual
                {
                    natconfig = new NatConfiguration();
                    natconfig.AutoDetect = false;
                    natconfig.TraversalMethodType = Ozeki.Network.NatTraversalMethod.StaticAddress;
                    // The static public address comes straight from the settings, unvalidated; an
                    // empty or malformed address goes through unchanged.
                    natconfig.StaticPublicAddress = Galtezo.Properties.Settings.Default.IPAddressForNat;
                }
                else//if nat manual is not selected in the properties as true ,nat configuration will remain deactivative
                {
                    natconfig = new NatConfiguration();
                    natconfig.AutoDetect = false;
                    natconfig.TraversalMethodType = Ozeki.Network.NatTraversalMethod.DirectConnection;
                }


            }

            // Assigned last, so the line configuration always carries the NAT object built just
            // above.
            phonelineconfig.NatConfig = natconfig;
            Galtezo.Logger.Log4Net.log4galtezo.Info("Phoneline Konfigürasyonları yapıldı.");
        }
        /// <summary>
        /// Method for register eligibile SIP Account
        /// </summary>
        /// <param name="dName"></param>
        /// <param name="uName"></param>
        /// <param name="password"></param>
        /// <param name="domain"></param>
        /// <param name="ısSelectedRegistration"></param>
        /// <param name="savedcodecs"></param>
        public void Registration(string dName, string uName, string password, string domain, bool ısSelectedRegistration, string savedcodecs)
        {
            // These null checks only log; execution continues either way, and a null phone line is
            // normal before the first registration.
            if (softphone == null)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("softphone objesi boş geldi");
            }
            if (phoneLine == null)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("phoneline objesi boş geldi");
            }
            // True registers the given account; false unregisters the current line, and only when
            // it is actually registered.
            if (ısSelectedRegistration == true)
            {
                try
                {
                    // The account always uses port 5060 here, whatever the domain.
                    int port = 5060;
                    bool isvalid = true;
                    string registrationname = uName;
                    string displayname = dName;
                    string Username = uName;
                    string Password = password;
                    string Domain = domain;
                    // Only null is rejected here; empty strings pass through to the account.
                    if (displayname != null && registrationname != null && Username != null && Password != null && Domain != null)
                    {
                        SIPAccount account = new SIPAccount(isvalid, displayname, registrationname, Username, Password, Domain, port);
                        if (account != null)
                        {
                            // ini the phone line config account
                            InitPhoneLineConfig(account);
                            if (phonelineconfig != null)
                            {
                                Logger.Log4Net.log4galtezo.Info("Registrasyon İşlemi yapılıyor");
                                // RegisterAccount is async void and is not awaited, so this call
                                // returns before registration finishes and its errors are logged
                                // there, never thrown back here.
                                RegisterAccount(phonelineconfig);
                            }
                        }
                        // Codecs are saved whenever the fields are non-null, even if registration
                        // later fails on the background task.
                        Galtezo.Properties.Settings.Default.Codecs = savedcodecs;
                        Galtezo.Properties.Settings.Default.Save();
                    }
                    else
                    {
                        Galtezo.Logger.Log4Net.log4galtezo.Error("Registrasyon İşlemi yapılırken gerekli bilgiler boş geldi bu sebepten dolayı işlem yapılamıyor");
                    }
                }
                catch (Exception exp)
                {
                    Galtezo.Logger.Log4Net.log4galtezo.Error("Registrasyon İşlemi yapılması sırasında hatalar meydana geldi " + exp.ToString());
                }
            }
            else if (ısSelectedRegistration == false)
            {
                try
                {
                    if (softphone != null && phoneLine != null && phoneLine.RegistrationInfo.IsRegistered == true)
                    {
                        softphone.UnregisterPhoneLine(phoneLine);
                    }
                }
                catch (Exception exp)
                {
                    Galtezo.Logger.Log4Net.log4galtezo.Error("Registrasyonun iptal edilmesi işlemi sırasında hatalar meydana geldi " + exp.ToString());
                }
            }

        }
        /// <summary>
        /// register account to the sip server
        /// </summary>
        /// <param name="phonelineconf"></param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        private async void RegisterAccount(PhoneLineConfiguration phonelineconf)
        {
            try
            {
                await Task.Run(() =>
                {
                    if (phoneLine != null && softphone != null)
                    {
                        // Any previous line is unregistered before it is replaced, so the server
                        // never holds two registrations from this client. Its late "not
                        // registered" must not dispose the line that replaces it.
                        phoneLine.RegistrationStateChanged -= EventController.sipAccount_RegStateChanged;
                        softphone.UnregisterPhoneLine(phoneLine);
                    }
                    // Throws if the softphone is null; the general catch below only logs it.
                    phoneLine = softphone.CreatePhoneLine(phonelineconf);
                    // Subscribed before RegisterPhoneLine so the first state change from the
                    // server is not missed.
                    phoneLine.RegistrationStateChanged += EventController.sipAccount_RegStateChanged;
                    softphone.RegisterPhoneLine(phoneLine);
                });
            }
            catch (Ozeki.Common.VoIPException exp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("Sip kaydı esnasında hata meydana geldi " + exp.ToString());
                // Error code 10010: the port objects could not be created, for example because the
                // port is already in use.
                if (exp.ErrorCode == 10010)
                {
                    // Port objects could not be created. Maybe the port is already in use.
                    Galtezo.Logger.Log4Net.log4galtezo.Error("SIP kaydı esnasında gerekli portların dolu olduğu gözlemlendi.10010");
                }
                // Error code 10011: the port could not be created, or the local address is
                // invalid.
                if (exp.ErrorCode == 10011)
                {
                    // the application could not be created the port, or the local address is invalid.
                    Galtezo.Logger.Log4Net.log4galtezo.Error("SIP kaydı esnasında port yaratma işlemi yapılamadı veya geçersiz bir lokal adres girildi.10011");
                }
            }
            catch (Exception exp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("Sip kaydı esnasında hata meydana geldi " + exp.ToString());
            }
        }
        /// <summary>
        /// Method for prepared to registration and register account automatically at startup
        /// </summary>
        /// <param name="username"></param>
        /// <param name="displayname"></param>
        /// <param name="password"></param>
        /// <param name="domain"></param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void makeInitialRegistration(string username, string displayname, string password, string domain)
        {
            try
            {
                // Unlike Registration, this rejects both empty and null values and silently does
                // nothing when any field is missing.
                if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(displayname) && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(domain))
                {
                    try
                    {
                        int port = 5060;
                        bool isvalid = true;
                        string registrationname = username;
                        SIPAccount account = new SIPAccount(isvalid, displayname, registrationname, username, password, domain, port);
                        if (account != null)
                        {
                            // initialize phone line configurations
                            InitPhoneLineConfig(account);
                            if (phonelineconfig != null)
                            {
                                // Fire-and-forget as in Registration; the success log below is
                                // written before registration actually completes.
                                RegisterAccount(phonelineconfig);
                            }
                            Galtezo.Logger.Log4Net.log4galtezo.Info("Başlangıç Registrasyon işlemi yapıldı");
                        }
                    }
                    catch (Exception exp)
                    {
                        Galtezo.Logger.Log4Net.log4galtezo.Error("Başlangıç Registrasyonunda sorun yaşandı" + exp.ToString());
                    }
                }
            }
            catch (Exception exp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("Başlangıç Registrasyon işlemi yapılırken hata ile karşılaşıldı " + exp.ToString());
            }
        }
        /// <summary>
        /// Save the registration account to the properties
        /// </summary>
        /// <param name="username"></param>
        /// <param name="displayname"></param>
        /// <param name="password"></param>
        /// <param name="domain"></param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void SaveAccountToTheProperties(string username, string displayname, string password, string domain)
        {
            Galtezo.Properties.Settings.Default.UserName = username;
            Galtezo.Properties.Settings.Default.DisplayName = displayname;
            // Only the password is encrypted before saving; the user name, display name and domain
            // are stored as given.
            string encryptedpassword = Galtezo.CryptoGraphy.Chipher.Encrypt(password).ToString();
            Galtezo.Properties.Settings.Default.Password = encryptedpassword;
            Galtezo.Properties.Settings.Default.Domain = domain;
            // Persists all four values together; nothing is written to disk until this call.
            Galtezo.Properties.Settings.Default.Save();
        }
    }
}
