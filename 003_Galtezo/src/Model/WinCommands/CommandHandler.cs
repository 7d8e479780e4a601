/*
 * Polls per-user registry values about once a second and turns the command strings found there
 * into softphone actions: saving a SIP account and option flags, switching mode and starting
 * restarter.bat, passing numbers to MediaHandler, blind transfers and break-state toggles. The
 * constructor builds the collaborators and starts a DispatcherTimer. Its tick,
 * SendMessageToShowMainWindow, reads each value under HKCU\galtezo, decodes it and hands it to
 * CheckForOtherProtocolMessages, or to CheckForOtherProtocolMessagesAsync for the galtezotek
 * value. Both parsers split the string on ':' and '=', unescape an XML payload and write
 * Settings.Default. They then empty the registry value they consumed, so later ticks read an empty
 * command and ignore it. The public XmlNodeList and string properties are scratch state shared by
 * all commands and overwritten by whichever command ran last.
 */
using System;
using System.Windows;
using System.Xml;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using Microsoft.Toolkit.Uwp.Notifications;
using Newtonsoft.Json.Linq;
using static Galtezo.Logger.Log4Net;
using Galtezo.Model.Renravel;
using Galtezo.CryptoGraphy;
using Galtezo.Model.Altavel;
using Galtezo.Properties.Languages;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Properties;
using RestSharp;
using Galtezo.Model.NotificationService;
using System.IO;

using Ozeki.VoIP;
using System.Windows.Threading;
using Ozeki;

namespace Galtezo.Model.WinCommands
{
    /// <summary>
    /// Keeps the parsed pieces of the latest command in public properties that nothing resets
    /// between commands. A caller reading them sees values from whichever command ran last, and a
    /// string field that a case assigns only when an element is present can still carry a value
    /// from an earlier command.
    /// </summary>
    public class CommandHandler
    {
        /// <summary>
        /// This instance is used only by the synchronous keygaltezo path, which calls
        /// makeInitialRegistration on it after new credentials are saved. Unregistering the current
        /// line goes through the static members SoftphoneHandler.softphone and
        /// SoftphoneHandler.phoneLine, not through this instance.
        /// </summary>
        private SoftphoneHandler softphoneHandler;
        /// <summary>
        /// Used only by the synchronous keygaltezo path. Its Send call runs right after
        /// registration with the account fetched from the portal and before the registry value is
        /// cleared.
        /// </summary>
        private CalveTecConfig calveTec;
        /// <summary>
        /// Used only by the synchronous galtezoatb path. Its Send call runs after the settings,
        /// including SocketAddr and SocketRoom, have been saved and before the registry value is
        /// cleared.
        /// </summary>
        private TorriTecConfig torriTec;
        /// <summary>
        /// Taken from MediaHandler.Instance instead of being constructed. The tel and telto paths
        /// pass numbers to it, and the transfer path reads its call and isTimeUp members.
        /// </summary>
        private MediaHandler mediaHandler;
        /// <summary>
        /// Its transfer and shutdown checks run at the end of every timer tick, after every
        /// registry value handled by this class.
        /// </summary>
        private ProtocolCommandHandler protocolCommandHandler;

        /// <summary>
        /// A folder under the roaming ApplicationData directory whose relative part ends in a
        /// backslash. Toast icons can therefore be addressed by plain concatenation, as in
        /// iconFilePath + "toastIcons\\blue.png" in the galtezobreak case.
        /// </summary>
        private string iconFilePath { get; set; }
        /// <summary>
        /// Body of the last sip request. Because it is a field and not a local, a request that
        /// throws leaves the body from an earlier command in place, or null before any request, and
        /// the emptiness check after the request tests that value.
        /// </summary>
        private string responseAsString;
        /// <summary>
        /// Body of the last access-token request. A request that throws leaves an earlier body here
        /// in the same way, and JObject.Parse then works on that older text.
        /// </summary>
        private string tokenresponseBody;
        /// <summary>
        /// Host, port and the two socket keys from a galtezoatb payload. Each is set to the
        /// unescaped element text, or to an empty string when the element is missing, and they are
        /// later combined into Settings.Default.SocketAddr and SocketRoom.
        /// </summary>
        private string socketaddrhoststring;
        private string socketaddrportstring;
        private string socketkey1string;
        private string socketkey2string;

        /// <summary>
        /// The constructor sets this to false. The commands below change the persisted
        /// Settings.Default.IsAutoAnswerOn and never this property.
        /// </summary>
        public bool IsAutoAnswer { get; set; }
        // Altavel informations on the keyxml object in the url.
        public XmlNodeList keyxml1 { get; private set; }
        /// <summary>
        /// Nodes named key2 in a keygaltezo payload. Only the first node's inner XML is used: it is
        /// unescaped and sent as the user header of the token request.
        /// </summary>
        public XmlNodeList keyxml2 { get; private set; }

        // Get the url parameters at netplus request
        //Username
        public XmlNodeList usernamexml { get; set; }
        /// <summary>
        /// Document for the latest payload. Every case assigns a new XmlDocument before LoadXml, so
        /// the node lists a case reassigns point into the current payload, while lists it does not
        /// touch still refer to older documents.
        /// </summary>
        public XmlDocument xmlDocOtherURL { get; set; }

        public XmlNodeList shutdownphone { get; private set; }

        /// <summary>
        /// Nodes named break from a galtezobreak payload. The first node's text, compared
        /// case-insensitively with true and false, selects the break state.
        /// </summary>
        public XmlNodeList breakphone { get; private set; }

        //displayname
        public XmlNodeList displaynamexml { get; private set; }

        //Password
        public XmlNodeList passwordxml { get; private set; }

        //Domain
        public XmlNodeList domainxml { get; private set; }

        //DND
        public XmlNodeList dndxml { get; private set; }
        /// <summary>
        /// Normalized Dnd text: the payload's exact true or false, and true for anything else or a
        /// missing element. Settings.Default.Dnd is set false only when this is exactly false.
        /// </summary>
        public string dndstring { get; private set; }

        //SipSettings
        public XmlNodeList SipSettingsxml { get; private set; }
        /// <summary>
        /// Nodes named CodecSettings. The galtezotek and galtezoatb cases read the first one, and
        /// registergaltezo reads it only when one exists.
        /// </summary>
        public XmlNodeList CodecSettingsxml { get; private set; }
        /// <summary>
        /// Nodes named Recording, read by the same cases as CodecSettings.
        /// </summary>
        public XmlNodeList Recordingxml { get; private set; }
        public XmlNodeList Forwardingxml { get; private set; }
        /// <summary>
        /// Normalized SipSettings text, true unless the payload says exactly false. It is stored
        /// into Settings.Default.SipSettings as the string true or false, not as a bool.
        /// </summary>
        public string sipsettingsstring { get; private set; }

        //AutoAnswer
        public XmlNodeList AutoAnswerxml { get; private set; }

        //Redirect
        public XmlNodeList Redirectxml { get; private set; }

        // Get the url parameters at netplus request
        // tel to 
        public XmlNodeList teltoxml { get; private set; }

        /// <summary>
        /// Normalized AutoAnswer text, false unless the payload says exactly true. Auto-answer
        /// therefore has to be switched on explicitly, while Dnd and SipSettings fall back to true.
        /// </summary>
        public string autoanswerstring { get; private set; }
        /// <summary>
        /// Normalized CodecSettings text. Its fallback depends on the case: true for galtezotek and
        /// false for galtezoatb.
        /// </summary>
        public string CodecSettingstring { get; private set; }
        /// <summary>
        /// Normalized Recording text. Its fallback is true for galtezotek and false for galtezoatb.
        /// </summary>
        public string Recordingstring { get; private set; }
        public string Forwardingstring { get; private set; }

        // Transfer type 
        public XmlNodeList transfertypexml { get; private set; }

        // Callerid modify
        public XmlNodeList calleridmodify { get; private set; }

        // Renravel socket url parameter
        public XmlNodeList socketaddrhost { get; private set; }

        public XmlNodeList socketaddrport { get; private set; }

        public XmlNodeList socketkey1 { get; private set; }

        public XmlNodeList socketkey2 { get; private set; }

        /// <summary>
        /// Assigned only by registergaltezo and galtezotek. The galtezoatb cases read it without
        /// assigning it, so they store into CallerIdModify whatever one of those commands left, and
        /// store nothing while it is still null.
        /// </summary>
        public string calleridmodifystring { get; private set; }

        /// <summary>
        /// Normalized Redirect text. The fallback is false for registergaltezo and galtezoatb but
        /// true for galtezotek, so a missing Redirect element gives opposite settings depending on
        /// the command.
        /// </summary>
        public string RedirectString { get; private set; }
        /// <summary>
        /// Created and started in the constructor with a one-second interval, with
        /// SendMessageToShowMainWindow as its Tick handler. Polling starts when an instance is
        /// constructed and stops only if something calls Stop on this public property.
        /// </summary>
        public DispatcherTimer dispatcherTimerOtherProtocolsWithoutFreeze { get; set; }

        /// <summary>
        /// Creates the helpers, sets the toast icon folder and starts polling. The fields are null
        /// on entry, so each null check creates its object, and only mediaHandler comes from a
        /// shared instance. Every CommandHandler starts its own timer, so two instances would both
        /// read and empty the same registry values.
        /// </summary>
        public CommandHandler()
        {
            if (softphoneHandler == null)
            {
                softphoneHandler = new SoftphoneHandler();
            }
            if (calveTec == null)
            {
                calveTec = new CalveTecConfig();
            }
            if (torriTec == null)
            {
                torriTec = new TorriTecConfig();
            }
            if (mediaHandler == null)
            {
                mediaHandler = MediaHandler.Instance;
            }
            if (protocolCommandHandler == null)
            {
                protocolCommandHandler = new ProtocolCommandHandler();
            }
            IsAutoAnswer = false;
            iconFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\" + "netgsmresources\\");

            dispatcherTimerOtherProtocolsWithoutFreeze = new DispatcherTimer();
            // Tick is attached before Start, so the first tick already has its handler.
            dispatcherTimerOtherProtocolsWithoutFreeze.Tick += SendMessageToShowMainWindow;
            // TimeSpan(0, 0, 1) is one second, so a value written to the registry is read by the
            // next tick within about a second.
            dispatcherTimerOtherProtocolsWithoutFreeze.Interval = new TimeSpan(0, 0, 1);
            // DispatcherTimer raises Tick on the Dispatcher of the thread that built this object.
            // Every parse, REST request, settings save and process start in the tick handler runs
            // on that thread, and the two REST requests of a keygaltezo command block it until
            // they return.
            dispatcherTimerOtherProtocolsWithoutFreeze.Start();
        }
        /// <summary>
        /// Send another instance's URL protocol handler's args to other protocol handler think we called
        /// from other protocol handler's it uses registry to listen other instances parameter
        /// just look registry .
        /// We have a timer, it is looking registry , and when it works it status changes. 
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]

        public void SendMessageToShowMainWindowAsync(string Key)
        {

            // Reads the command stored for one key and parses it straight away instead of waiting
            // for the timer. Key maps to its own HKCU subkey, the value named Key is read, and the
            // decoded text goes to CheckForOtherProtocolMessagesAsync. Unknown keys return before
            // any registry access, a missing subkey or value returns quietly, and anything that
            // throws is logged and swallowed here.
            try
            {
                string subkey = "";
                // Key is matched exactly and case-sensitively, and it names both the subkey and
                // the value. For example, "registergaltezo" opens galtezo\registergaltezoparameter
                // and reads its registergaltezo value.
                switch (Key)
                {
                    case "keygaltezo":
                        subkey = "galtezo\\keygaltezoparameter";
                        log4galtezo.Debug("keygaltezo");
                        break;
                    case "registergaltezo":
                        subkey = "galtezo\\registergaltezoparameter";
                        log4galtezo.Debug("registergaltezo");
                        break;

                    // galtezotek, galtezoatb and galtezotel use subkeys whose names differ from
                    // the key (netsipptekparameter, netsippatbparameter, netsipptelparameter). The
                    // subkey cannot be built from the key and must be kept in step with the
                    // parsers that clear these values.
                    case "galtezotek":
                        subkey = "galtezo\\netsipptekparameter";
                        log4galtezo.Debug("galtezotek");
                        break;

                    case "galtezoatb":
                        subkey = "galtezo\\netsippatbparameter";
                        log4galtezo.Debug("galtezoatb");
                        break;

                    case "galtezotel":
                        subkey = "galtezo\\netsipptelparameter";

                        log4galtezo.Debug("galtezotel");

                        break;
                    // telto reaches the async parser too, but that parser's switch has no telto
                    // case. There only a string whose part before the first colon is exactly tel
                    // is acted on.
                    case "telto":
                        subkey = "galtezo\\teltoparameter";

                        log4galtezo.Debug("telto");

                        break;


                    // Any other key, including galtezobreak and galtezotransfer, returns without
                    // opening the registry.
                    default:
                        return;

                }

                // Opened with write access. A null result means the subkey does not exist, and the
                // method returns.
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey(subkey, true))
                {

                    if (registerKey != null)
                    {
                        // GetValue gives null when the value does not exist, and that returns. A
                        // value that exists but has been emptied is still passed on, and the
                        // parser returns at once for it.
                        object o = registerKey.GetValue(Key);
                        if (o != null)
                        {
                            log4galtezo.Debug(Key + " => " + o.ToString());

                            // The stored text goes through OzHttpUtility.HtmlDecode before
                            // parsing. The timer path applies the same call, so both routes hand
                            // the parser the same input.
                            CheckForOtherProtocolMessagesAsync(OzHttpUtility.HtmlDecode(o.ToString()));
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only registry errors and errors before the parser call reach this catch, because
                // CheckForOtherProtocolMessagesAsync catches its own exceptions. Nothing is
                // cleared here.
                log4galtezo.Error("An error occurred while sending commands. " + ex.ToString());
            }
        }

        /// <summary>
        /// Reverses what the keygaltezo command sets up. It empties both stored keys, sets
        /// PowerMode to Chipher.Encrypt("Galtezo") and, when no cloud username and password are
        /// saved, sets Startup to Chipher.Encrypt("License"), then saves and starts restarter.bat.
        /// The method is static and needs no instance; both parsers call it when the token response
        /// reports is_alive as false.
        /// </summary>
        public static void changePowerMod()
        {
            try
            {
                Settings.Default.keystring = "";
                Settings.Default.keystring2 = "";
                Settings.Default.PowerMode = Chipher.Encrypt("Galtezo");
                // Both values must equal the empty string exactly. If either is set, or either is
                // null, Startup keeps its current value.
                if (Settings.Default.CloudUsername == "" && Settings.Default.CloudPassword == "")
                {
                    Settings.Default.Startup = Chipher.Encrypt("License");
                }

                // Save persists the values before the batch file starts, so a process it launches
                // reads the new user settings and not the old ones. If an assignment above throws,
                // Save is never reached and nothing is persisted.
                Settings.Default.Save();
                // Folder of the executing assembly, used as the batch file's working directory.
                string exepath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // The inner try keeps a failed process start apart from failures in the settings
                // steps. Each is logged by its own catch, and neither is rethrown.
                try
                {

                    // Hidden launch with no window and UseShellExecute off. Nothing in this method
                    // ends the current process after the start.
                    Process process = new Process()
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            WindowStyle = ProcessWindowStyle.Hidden,
                            UseShellExecute = false,
                            WorkingDirectory = exepath,
                            FileName = "restarter.bat",
                            CreateNoWindow = true,
                        }
                    };
                    // Start returns once the process is launched and does not wait for the batch
                    // file to finish.
                    process.Start();

                    log4galtezo.Info("Altavel control =>>>> Galtezo Restart yapıldı");
                }
                catch (Exception ex)
                {

                    log4galtezo.Error("Altavel control =>>>> Restart yapılırken hata ile karşılaşıldı." + ex.Message);
                }
            }
            catch (Exception ex)
            {

                log4galtezo.Error("Altavel- control =>>>> Restart yapılırken hata ile karşılaşıldı." + ex.Message);
            }
        }

        /// <summary>
        /// Lets the catch blocks below receive corrupted-state exceptions on .NET Framework, where
        /// ordinary catch blocks would otherwise skip them. The method is async void and contains
        /// no await, so it runs to the end synchronously on the caller's thread and no caller can
        /// await it.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]

        public async void CheckForOtherProtocolMessagesAsync(string urlprotocolargs)
        {
            // Accepts tel:NUMBER or galtezo:ACTION=PAYLOAD, where PAYLOAD is percent-encoded XML.
            // This variant handles tel, keygaltezo, registergaltezo, galtezotek and galtezoatb. A
            // null or empty argument does nothing, and an emptied registry value produces exactly
            // that on later reads.
            try
            {
                if (!string.IsNullOrEmpty(urlprotocolargs))
                {

                    log4galtezo.Debug("URL PROTOCOL HANDLER GEREKLI BILGILER : " + urlprotocolargs);
                    // The string is split before any unescaping, so an encoded %3A survives while
                    // a literal ':' ends a piece. For example, galtezo:registergaltezo=%3Cr%3E...
                    // gives [galtezo, registergaltezo=%3Cr%3E...], and tel:1001 gives [tel, 1001].
                    string[] urlprotocol = urlprotocolargs.Split(':');

                    // Exact, case-sensitive test on the untrimmed scheme, unlike the galtezo test
                    // below, so TEL:1001 falls through to that test and matches nothing. A bare
                    // tel without a colon makes urlprotocol[1] throw IndexOutOfRangeException,
                    // which the outer catch handles.
                    if (urlprotocol[0].ToString() == "tel")
                    {
                        // Only the text up to a second colon is kept, so tel:123:45 passes 123.
                        string telefon = urlprotocol[1];

                        if (telefon.Length > 0)
                        {

                            log4galtezo.Debug("Telto ile arama başlatılacak numara: " + telefon);

                            // The number is handed to MediaHandler first, and the registry value
                            // is emptied afterwards.
                            mediaHandler.Createcallfromurlprotocol(telefon.ToString());
                            // Setting galtezotel to an empty string means later reads return an
                            // empty command, which the parser ignores, so the same number is not
                            // passed again on the next poll.
                            using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsipptelparameter", true))
                            {

                                if (registerKey != null)
                                {
                                    registerKey.SetValue("galtezotel", string.Empty);

                                }
                                else
                                {
                                    return;
                                }

                            }
                        }
                        // Returns whether or not a number was present. An empty number after tel:
                        // does nothing and leaves the registry value as it was.
                        return;
                    }
                    else if (Uri.UnescapeDataString(urlprotocol[0].Trim().ToLower()).Equals("galtezo") && urlprotocol.Length > 1)
                    {

                        // Splitting on '=' gives [action, payload, ...]. A literal '=' inside the
                        // payload cuts it at that point, and pieces after pairs[1] are never read.
                        String[] pairs = urlprotocol[1].Split('=');

                        foreach (var item in pairs)
                        {

                            log4galtezo.Debug("URL PROTOCOL HANDLER ACTION DETAIL BILGILER : " + Uri.UnescapeDataString(item.ToString()));

                        }

                        // A string with no '=' still leaves one element. The action can then match
                        // a case, and that case's pairs[1] throws IndexOutOfRangeException into
                        // the outer catch.
                        if (pairs.Length != 0)
                        {
                            // The action is trimmed, lowercased and unescaped. Any action without
                            // a case here, such as telto, galtezobreak or galtezotransfer, leaves
                            // the switch with no effect and no registry change.
                            switch (Uri.UnescapeDataString(pairs[0].Trim().ToLower()))
                            {
                                // Fetches credentials from the portal in two steps. The key1 and
                                // key2 elements buy an access token, and the token buys the SIP
                                // name, password and server. These are saved with the flags from
                                // the token response, PowerMode becomes Chipher.Encrypt("Altavel")
                                // and Startup Chipher.Encrypt("Full"), and then the registry value
                                // is emptied and restarter.bat started.
                                case "keygaltezo":

                                    // pairs came from a split on '=', so pairs[1] contains no '='
                                    // and this split returns one element equal to pairs[1].
                                    // keypairs[0] is therefore the still-encoded payload.
                                    String[] keypairs = pairs[1].Split('=');
                                    if (keypairs.Length != 0)
                                    {
                                        string keystring = keypairs[0];
                                        // The emptiness test is on the unescaped text. A
                                        // keygaltezo= with nothing after it skips the case and
                                        // does not empty the registry value.
                                        if (!string.IsNullOrEmpty(Uri.UnescapeDataString(keystring)))
                                        {
                                            log4galtezo.Debug("KEYNETSİP URL PROTOCOL HANDLER ANA ISLEM YERINE GIRDI ");

                                            xmlDocOtherURL = new XmlDocument();
                                            // LoadXml needs a single root element, for example
                                            // <r><key1>A</key1><key2>B</key2></r>. Malformed XML
                                            // throws XmlException into the outer catch, which
                                            // empties keygaltezo so the same payload is not read
                                            // again.
                                            xmlDocOtherURL.LoadXml(Uri.UnescapeDataString(keystring));

                                            keyxml1 = xmlDocOtherURL.GetElementsByTagName("key1");

                                            keyxml2 = xmlDocOtherURL.GetElementsByTagName("key2");

                                            // The first key1 element's inner XML is unescaped a
                                            // second time here. With no key1 element the indexer
                                            // yields null, and .InnerXml throws
                                            // NullReferenceException into the outer catch.
                                            string key = Uri.UnescapeDataString(keyxml1[0].InnerXml);

                                            string key2 = Uri.UnescapeDataString(keyxml2[0].InnerXml);
                                            // POST with no body that carries key and key2 in the
                                            // app and user headers. Content is read without
                                            // checking the status code, so an error body also
                                            // reaches JObject.Parse below.
                                            try
                                            {
                                                var client = new RestClient("https://portal.voicedesk.example/napi/access-token");
                                                var request = new RestRequest(Method.POST);
                                                request.AddHeader("Content-Type", "application/json");
                                                request.AddHeader("app", key);
                                                request.AddHeader("user", key2);
                                                IRestResponse restResponse = client.Execute(request);
                                                tokenresponseBody = restResponse.Content;
                                            }
                                            catch (Exception ex)
                                            {
                                                log4galtezo.Error("Token alınırken hata oldu." + ex.Message);
                                            }

                                            // Runs outside the request's try. A body that is not a
                                            // JSON object, or a body never stored, makes this
                                            // throw, and the outer catch empties the keygaltezo,
                                            // registergaltezo and galtezotek values.
                                            JObject tokenjson = JObject.Parse(tokenresponseBody);

                                            bool auto_nat_active = false;
                                            // A missing access-token property makes the indexer
                                            // return null and ToString throw. This happens outside
                                            // every inner try, so the command ends in the outer
                                            // catch before any settings are touched.
                                            string accesstoken = tokenjson["access-token"]
                                                .ToString();
                                            bool isAutoAnswerOn = false;
                                            bool Dnd = false;
                                            bool panelActive = false;
                                            bool QueueActive = false;
                                            bool BreakActive = false;
                                            bool AutoNat = false;
                                            bool recording = false;
                                            // transfer is the only flag that starts true. Every
                                            // other flag here starts false, and each start value
                                            // also serves as its fallback below.
                                            bool transfer = true;
                                            bool redirect = false;

                                            string is_alive = "true";
                                            // A missing is_alive makes ToString throw, and the
                                            // catch resets is_alive to true. Only a value whose
                                            // text is false in any letter case switches mode. For
                                            // example, "is_alive": false gives the text False,
                                            // which lowercases to false.
                                            try
                                            {
                                                is_alive = tokenjson["is_alive"]
                                                .ToString();

                                                log4galtezo.Warn("Altavel kullanıcısı aktif mi?:" + is_alive);
                                                if (is_alive.ToLower() == "false")
                                                {
                                                    log4galtezo.Warn("Altavel kullanıcısı aktif değil. Mod değiştiriliyor.");

                                                    // changePowerMod saves its settings and starts
                                                    // restarter.bat. The return that follows skips the
                                                    // SIP request and every later step of this case.
                                                    changePowerMod();

                                                    return;

                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                log4galtezo.Error("Altavel is_alive alınamadı hata." + ex.Message);
                                                is_alive = "true";
                                            }

                                            try
                                            {
                                                auto_nat_active = false;
                                                accesstoken = tokenjson["access-token"]
                                                .ToString();
                                            }
                                            catch (Exception ex)
                                            {
                                                log4galtezo.Error("Altavel ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }

                                            // Each flag sits in its own try, so one missing or
                                            // non-boolean entry under ayarlar falls back alone and
                                            // the others still load. If ayarlar itself is missing,
                                            // the second indexer runs on null, every lookup
                                            // throws, and all flags take their fallbacks.
                                            try
                                            {
                                                auto_nat_active = (bool)tokenjson["ayarlar"]["auto_nat_active"];
                                            }
                                            catch (Exception ex)
                                            {
                                                // auto_nat_active is the one flag that falls back to
                                                // a stored setting, Settings.Default.AutoNat as it
                                                // is before this command saves, instead of to a
                                                // constant.
                                                auto_nat_active = Settings.Default.AutoNat;
                                                log4galtezo.Error("Altavel dnd ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }
                                            try
                                            {
                                                Dnd = (bool)tokenjson["ayarlar"]["dnd"];
                                            }
                                            catch (Exception ex)
                                            {
                                                Dnd = false;
                                                log4galtezo.Error("Altavel dnd ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }
                                            try
                                            {
                                                isAutoAnswerOn = (bool)tokenjson["ayarlar"]["autoanswer"];
                                            }
                                            catch (Exception ex)
                                            {
                                                isAutoAnswerOn = false;
                                                log4galtezo.Error("Altavel autoanswer ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }
                                            try
                                            {
                                                panelActive = (bool)tokenjson["ayarlar"]["panel_active"];
                                            }
                                            catch (Exception ex)
                                            {
                                                panelActive = false;
                                                log4galtezo.Error("Altavel panelactive ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }
                                            try
                                            {
                                                QueueActive = (bool)tokenjson["ayarlar"]["queue_active"];
                                            }
                                            catch (Exception ex)
                                            {
                                                QueueActive = false;
                                                log4galtezo.Error("Altavel queue_active ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }
                                            try
                                            {
                                                BreakActive = (bool)tokenjson["ayarlar"]["break_active"];
                                            }
                                            catch (Exception ex)
                                            {
                                                BreakActive = false;
                                                log4galtezo.Error("Altavel break_active ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }
                                            try
                                            {
                                                AutoNat = (bool)tokenjson["ayarlar"]["auto_nat"];
                                            }
                                            catch (Exception ex)
                                            {
                                                AutoNat = false;
                                                log4galtezo.Error("Altavel auto_nat ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }
                                            try
                                            {
                                                recording = (bool)tokenjson["ayarlar"]["recording"];
                                            }
                                            catch (Exception ex)
                                            {
                                                recording = false;
                                                log4galtezo.Error("Altavel recording ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }
                                            try
                                            {
                                                // A missing or non-boolean transfer entry falls back
                                                // to true, the same as its start value.
                                                transfer = (bool)tokenjson["ayarlar"]["transfer"];
                                            }
                                            catch (Exception ex)
                                            {
                                                transfer = true;
                                                log4galtezo.Error("Altavel transfer ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }
                                            try
                                            {
                                                redirect = (bool)tokenjson["ayarlar"]["redirect"];
                                            }
                                            catch (Exception ex)
                                            {
                                                redirect = false;
                                                log4galtezo.Error("Altavel ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }

                                            try
                                            {
                                                // Second request: a POST to the sip endpoint with
                                                // the access token as the whole Authorization header
                                                // value, with no scheme prefix added.
                                                var client = new RestClient("https://portal.voicedesk.example/napi/sip");
                                                var request = new RestRequest(Method.POST);
                                                request.AddHeader("Authorization", accesstoken);
                                                IRestResponse restResponse = client.Execute(request);
                                                responseAsString = restResponse.Content;
                                            }
                                            catch (Exception ex)
                                            {
                                                // A request failure is only logged at debug level.
                                                // responseAsString then keeps its earlier value,
                                                // which the check below tests.
                                                log4galtezo.Debug("Sip bilgileri alınırken hata oldu." + ex.Message);
                                            }

                                            // A null or empty body skips everything below: saving,
                                            // the unregister, emptying keygaltezo and the restart.
                                            if (!string.IsNullOrEmpty(responseAsString))
                                            {
                                                JObject json = JObject.Parse(responseAsString);
                                                // altavel portal'da username displayname olarak kaydedildiğinden display name'e de username'i aatıyorum.
                                                String displayname;
                                                // The displayname local receives the same sip-name
                                                // text as username. A missing sip-name, sip-pass or
                                                // sip-server property throws at its ToString into
                                                // the outer catch before anything is saved.
                                                String username = displayname = json["sip-name"]
                                                    .ToString();

                                                String password = json["sip-pass"]
                                                    .ToString();

                                                String domain = json["sip-server"]
                                                    .ToString();

                                                // displayname equals username, so in effect three
                                                // values must be non-empty. If any is empty nothing
                                                // is saved, but the registry value below is still
                                                // emptied and restarter.bat still starts.
                                                if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(displayname)
                                                    && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(domain))
                                                {
                                                    Settings.Default.UserName = username;
                                                    Settings.Default.DisplayName = displayname;
                                                    // The password is stored only in Chipher.Encrypt
                                                    // form. The synchronous variant reads it back with
                                                    // Chipher.Decrypt when it registers.
                                                    Settings.Default.Password = Chipher.Encrypt(password);
                                                    Settings.Default.Domain = domain;
                                                    // key and key2 are stored as received.
                                                    // changePowerMod is the code that empties them
                                                    // again.
                                                    Settings.Default.keystring = key;
                                                    Settings.Default.keystring2 = key2;
                                                    Settings.Default.IsAutoAnswerOn = isAutoAnswerOn;
                                                    Settings.Default.Dnd = Dnd;
                                                    Settings.Default.PanelActive = panelActive;
                                                    Settings.Default.QueueActive = QueueActive;
                                                    Settings.Default.BreakActive = BreakActive;
                                                    Settings.Default.AutoNat = AutoNat;
                                                    Settings.Default.AutoNatActive = auto_nat_active;
                                                    Settings.Default.Recording = recording;
                                                    Settings.Default.Transfer = transfer;
                                                    Settings.Default.RedirectSettings = redirect;
                                                    // PowerMode and Startup are stored as
                                                    // Chipher.Encrypt output like the password, so any
                                                    // code comparing them has to apply the same
                                                    // encryption or decryption.
                                                    Settings.Default.PowerMode = Chipher.Encrypt("Altavel");
                                                    Settings.Default.Startup = Chipher.Encrypt("Full");
                                                    Settings.Default.IsSelectedRememberMe = true;
                                                    // IsAutoAnswerFromAltavel ends up equal to
                                                    // isAutoAnswerOn in both branches.
                                                    if (isAutoAnswerOn)
                                                    {
                                                        Settings.Default.IsAutoAnswerFromAltavel = true;
                                                    }
                                                    else
                                                    {
                                                        Settings.Default.IsAutoAnswerFromAltavel = false;
                                                    }

                                                    // Saved before the line is unregistered and before
                                                    // the restart, so the new account is already on disk
                                                    // when the batch file runs.
                                                    Settings.Default.Save();
                                                    log4galtezo.Debug("Alınan ayarlar =>> AutoAnswer:" + isAutoAnswerOn.ToString() + ", DND:" + Dnd.ToString() + " PowerMode: Galtezo+");
                                                    // Works on the static softphone and phoneLine held
                                                    // by SoftphoneHandler. A null softphone or line, or
                                                    // a line that is not registered, skips this step.
                                                    if (SoftphoneHandler.softphone != null && SoftphoneHandler.phoneLine != null)
                                                    {
                                                        if (SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered)
                                                        {
                                                            log4galtezo.Debug("Unregister edilecek.");
                                                            // Unregisters the current line and then detaches
                                                            // EventController.sipAccount_RegStateChanged from
                                                            // it. This variant does not register with the new
                                                            // account; the synchronous variant does.
                                                            SoftphoneHandler.softphone.UnregisterPhoneLine(SoftphoneHandler.phoneLine);
                                                            SoftphoneHandler.phoneLine.RegistrationStateChanged -= EventController.sipAccount_RegStateChanged;
                                                        }
                                                    }
                                                }
                                                // Emptied after the settings step, whether or not
                                                // all four values were present. A missing subkey
                                                // returns here and also skips the restart.
                                                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\keygaltezoparameter", true))
                                                {

                                                    if (registerKey != null)
                                                    {
                                                        registerKey.SetValue("keygaltezo", string.Empty);

                                                    }
                                                    else
                                                    {
                                                        return;
                                                    }

                                                }
                                                // Same hidden restarter.bat launch as in
                                                // changePowerMod, from the executable's folder. A
                                                // failure to start is logged and not retried.
                                                string exepath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                                                try
                                                {

                                                    Process process = new Process()
                                                    {
                                                        StartInfo = new ProcessStartInfo
                                                        {
                                                            WindowStyle = ProcessWindowStyle.Hidden,
                                                            UseShellExecute = false,
                                                            WorkingDirectory = exepath,
                                                            FileName = "restarter.bat",
                                                            CreateNoWindow = true,
                                                        }
                                                    };
                                                    process.Start();

                                                    log4galtezo.Debug("KEYNETSİP =>>>> Galtezo Restart yapıldı");
                                                }
                                                catch (Exception ex)
                                                {

                                                    log4galtezo.Error("KEYNETSİP =>>>> Restart yapılırken hata ile karşılaşıldı." + ex.Message);
                                                }
                                            }
                                        }
                                    }
                                    break;


                                // Stores a SIP account given directly in the payload, with no
                                // network request, and sets PowerMode to
                                // Chipher.Encrypt("Galtezo"). The elements read are username,
                                // displayname, password and domain, all required, plus Dnd,
                                // SipSettings, AutoAnswer, Redirect and an optional callerid.
                                case "registergaltezo":
                                    // keypairs is the variable declared in the keygaltezo section.
                                    // All sections of a C# switch share one scope, so later
                                    // sections assign it instead of declaring it again.
                                    keypairs = pairs[1].Split('=');
                                    if (keypairs.Length != 0)
                                    {
                                        string registerstring = keypairs[0];
                                        if (!string.IsNullOrEmpty(Uri.UnescapeDataString(registerstring)))
                                        {

                                            xmlDocOtherURL = new XmlDocument();
                                            xmlDocOtherURL.LoadXml(Uri.UnescapeDataString(registerstring));

                                            usernamexml = xmlDocOtherURL.GetElementsByTagName("username");

                                            displaynamexml = xmlDocOtherURL.GetElementsByTagName("displayname");

                                            passwordxml = xmlDocOtherURL.GetElementsByTagName("password");

                                            domainxml = xmlDocOtherURL.GetElementsByTagName("domain");

                                            dndxml = xmlDocOtherURL.GetElementsByTagName("Dnd");

                                            SipSettingsxml = xmlDocOtherURL.GetElementsByTagName("SipSettings");

                                            AutoAnswerxml = xmlDocOtherURL.GetElementsByTagName("AutoAnswer");

                                            Redirectxml = xmlDocOtherURL.GetElementsByTagName("Redirect");

                                            // Checked with Count so that an absent callerid leaves
                                            // calleridmodifystring untouched instead of throwing.
                                            if (xmlDocOtherURL.GetElementsByTagName("callerid").Count > 0)
                                            {
                                                calleridmodify = xmlDocOtherURL.GetElementsByTagName("callerid");

                                                calleridmodifystring = Uri.UnescapeDataString(calleridmodify[0].InnerXml);

                                            }

                                            if (xmlDocOtherURL.GetElementsByTagName("CodecSettings").Count > 0)
                                            {
                                                CodecSettingsxml = xmlDocOtherURL.GetElementsByTagName("CodecSettings");

                                                CodecSettingstring = Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml);
                                            }

                                            // RedirectString is set to the raw text here when the
                                            // element exists, and the normalizing try below then
                                            // overwrites it.
                                            if (xmlDocOtherURL.GetElementsByTagName("Redirect").Count > 0)
                                            {
                                                Redirectxml = xmlDocOtherURL.GetElementsByTagName("Redirect");

                                                RedirectString = Uri.UnescapeDataString(Redirectxml[0].InnerXml);
                                            }

                                            if (xmlDocOtherURL.GetElementsByTagName("Recording").Count > 0)
                                            {
                                                Recordingxml = xmlDocOtherURL.GetElementsByTagName("Recording");

                                                Recordingstring = Uri.UnescapeDataString(Recordingxml[0].InnerXml);
                                            }

                                            // Pattern used for every flag: the unescaped text is
                                            // kept only when it is exactly true or false, and a
                                            // per-flag fallback applies otherwise. A missing
                                            // element throws NullReferenceException and takes the
                                            // same fallback. Here the fallback is false, so
                                            // <Redirect>True</Redirect> becomes false because of
                                            // the capital T.
                                            try
                                            {
                                                if (Uri.UnescapeDataString(Redirectxml[0].InnerXml) == "true")
                                                {
                                                    RedirectString = Uri.UnescapeDataString(Redirectxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(Redirectxml[0].InnerXml) == "false")
                                                {
                                                    RedirectString = Uri.UnescapeDataString(Redirectxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    RedirectString = "false";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                RedirectString = "false";

                                            }

                                            try
                                            {
                                                // Dnd falls back to true, so a payload without a Dnd
                                                // element, or with TRUE or yes, stores Dnd as true.
                                                if (Uri.UnescapeDataString(dndxml[0].InnerXml) == "true")
                                                {
                                                    dndstring = Uri.UnescapeDataString(dndxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(dndxml[0].InnerXml) == "false")
                                                {
                                                    dndstring = Uri.UnescapeDataString(dndxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    dndstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                dndstring = "true";

                                            }

                                            try
                                            {
                                                // SipSettings falls back to true for any text other
                                                // than exactly true or false.
                                                if (Uri.UnescapeDataString(SipSettingsxml[0].InnerXml) == "true")
                                                {
                                                    sipsettingsstring = Uri.UnescapeDataString(SipSettingsxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(SipSettingsxml[0].InnerXml) == "false")
                                                {
                                                    sipsettingsstring = Uri.UnescapeDataString(SipSettingsxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    sipsettingsstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                sipsettingsstring = "true";

                                            }
                                            try
                                            {
                                                // AutoAnswer falls back to false, so only the exact
                                                // text true turns it on.
                                                if (Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml) == "true")
                                                {
                                                    autoanswerstring = Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml) == "false")
                                                {
                                                    autoanswerstring = Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    autoanswerstring = "false";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                autoanswerstring = "false";

                                            }

                                            // The four required fields are read without a try. A
                                            // missing element throws into the outer catch, which
                                            // empties registergaltezo so the payload is not
                                            // processed again.
                                            string username = Uri.UnescapeDataString(usernamexml[0].InnerXml);
                                            string displayname = Uri.UnescapeDataString(displaynamexml[0].InnerXml);
                                            string password = Uri.UnescapeDataString(passwordxml[0].InnerXml);
                                            string domain = Uri.UnescapeDataString(domainxml[0].InnerXml);

                                            // All four must be non-empty after unescaping.
                                            // Otherwise nothing is saved, the registry value is
                                            // not emptied and no restart runs.
                                            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(displayname)
                                                 && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(domain))
                                            {
                                                Settings.Default.UserName = username;
                                                Settings.Default.DisplayName = displayname;
                                                Settings.Default.Password = Chipher.Encrypt(password);
                                                Settings.Default.Domain = domain;
                                                Settings.Default.IsAutoAnswerOn = false;
                                                Settings.Default.PowerMode = Chipher.Encrypt("Galtezo");
                                                // By this point dndstring is exactly true or false,
                                                // and only false turns Dnd off.
                                                if (dndstring == "false")
                                                {
                                                    Settings.Default.Dnd = false;
                                                }
                                                else
                                                {
                                                    Settings.Default.Dnd = true;
                                                }
                                                if (sipsettingsstring == "false")
                                                {
                                                    // SipSettings is a string setting, so the literal
                                                    // text true or false is stored.
                                                    Settings.Default.SipSettings = "false";
                                                }
                                                else
                                                {
                                                    Settings.Default.SipSettings = "true";
                                                }
                                                if (autoanswerstring == "true")
                                                {
                                                    Settings.Default.IsAutoAnswerOn = true;
                                                }
                                                else
                                                {
                                                    Settings.Default.IsAutoAnswerOn = false;
                                                }
                                                // Redirect is on unless the normalized text is
                                                // exactly false.
                                                if (RedirectString == "false")
                                                {
                                                    Settings.Default.RedirectSettings = false;
                                                }
                                                else
                                                {
                                                    Settings.Default.RedirectSettings = true;
                                                }
                                                // CallerIdModify is skipped while the field is null,
                                                // which is the case until some command with a
                                                // callerid element has run on this instance.
                                                if (calleridmodifystring != null)
                                                {
                                                    Settings.Default.CallerIdModify = calleridmodifystring;
                                                }
                                                Settings.Default.Save();
                                                // Emptied only after Save has succeeded. If Save
                                                // throws, the outer catch empties it instead.
                                                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\registergaltezoparameter", true))
                                                {

                                                    if (registerKey != null)
                                                    {
                                                        registerKey.SetValue("registergaltezo", string.Empty);

                                                    }
                                                    else
                                                    {
                                                        return;
                                                    }

                                                }
                                                // Restart after emptying the value. A failure to
                                                // start is logged, and the settings stay saved.
                                                string exepath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                                                try
                                                {
                                                    if (log4galtezo.IsDebugEnabled)
                                                    {
                                                        log4galtezo.Debug(" REGİSTER EVNORA Galtezo Restart yapıldı");

                                                    }
                                                    Process process = new Process()
                                                    {
                                                        StartInfo = new ProcessStartInfo
                                                        {
                                                            WindowStyle = ProcessWindowStyle.Hidden,
                                                            UseShellExecute = false,
                                                            WorkingDirectory = exepath,
                                                            FileName = "restarter.bat",
                                                            CreateNoWindow = true,
                                                        }
                                                    };
                                                    process.Start();

                                                }
                                                catch (Exception ex)
                                                {

                                                    log4galtezo.Error("REGİSTER NETSİP Restart yapılırken hata ile karşılaşıldı." + ex.Message);
                                                }
                                            }
                                        }
                                    }
                                    break;

                                // Like registergaltezo, but PowerMode becomes
                                // Chipher.Encrypt("Renravel") and CodecSettings, RedirectSettings
                                // and RecordingSettings are stored too. Every optional element is
                                // looked up without a Count check and normalized with its own
                                // fallback.
                                case "galtezotek":

                                    keypairs = pairs[1].Split('=');
                                    if (keypairs.Length != 0)
                                    {
                                        string renraveltekstring = keypairs[0];
                                        if (!string.IsNullOrEmpty(Uri.UnescapeDataString(renraveltekstring)))
                                        {

                                            xmlDocOtherURL = new XmlDocument();
                                            xmlDocOtherURL.LoadXml(Uri.UnescapeDataString(renraveltekstring));

                                            usernamexml = xmlDocOtherURL.GetElementsByTagName("username");

                                            displaynamexml = xmlDocOtherURL.GetElementsByTagName("displayname");

                                            passwordxml = xmlDocOtherURL.GetElementsByTagName("password");

                                            domainxml = xmlDocOtherURL.GetElementsByTagName("domain");

                                            dndxml = xmlDocOtherURL.GetElementsByTagName("Dnd");

                                            SipSettingsxml = xmlDocOtherURL.GetElementsByTagName("SipSettings");

                                            AutoAnswerxml = xmlDocOtherURL.GetElementsByTagName("AutoAnswer");

                                            CodecSettingsxml = xmlDocOtherURL.GetElementsByTagName("CodecSettings");

                                            Redirectxml = xmlDocOtherURL.GetElementsByTagName("Redirect");

                                            Recordingxml = xmlDocOtherURL.GetElementsByTagName("Recording");

                                            calleridmodify = xmlDocOtherURL.GetElementsByTagName("callerid");

                                            // callerid keeps only the exact text - or an empty
                                            // element. Anything else, or a missing element,
                                            // becomes -, so <callerid>123</callerid> gives
                                            // calleridmodifystring = -.
                                            try
                                            {
                                                if (Uri.UnescapeDataString(calleridmodify[0].InnerXml) == "-")
                                                {
                                                    calleridmodifystring = Uri.UnescapeDataString(calleridmodify[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(calleridmodify[0].InnerXml) == "")
                                                {
                                                    calleridmodifystring = Uri.UnescapeDataString(calleridmodify[0].InnerXml);
                                                }
                                                else
                                                {
                                                    calleridmodifystring = "-";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                calleridmodifystring = "-";

                                            }

                                            // CodecSettings falls back to true in this case.
                                            try
                                            {
                                                if (Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml) == "true")
                                                {
                                                    CodecSettingstring = Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml) == "false")
                                                {
                                                    CodecSettingstring = Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    CodecSettingstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                CodecSettingstring = "true";

                                            }

                                            // Redirect falls back to true here, the opposite of
                                            // the registergaltezo and galtezoatb fallbacks.
                                            try
                                            {
                                                if (Uri.UnescapeDataString(Redirectxml[0].InnerXml) == "true")
                                                {
                                                    RedirectString = Uri.UnescapeDataString(Redirectxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(Redirectxml[0].InnerXml) == "false")
                                                {
                                                    RedirectString = Uri.UnescapeDataString(Redirectxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    RedirectString = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                RedirectString = "true";

                                            }

                                            // Recording falls back to true in this case.
                                            try
                                            {
                                                if (Uri.UnescapeDataString(Recordingxml[0].InnerXml) == "true")
                                                {
                                                    Recordingstring = Uri.UnescapeDataString(Recordingxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(Recordingxml[0].InnerXml) == "false")
                                                {
                                                    Recordingstring = Uri.UnescapeDataString(Recordingxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    Recordingstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                Recordingstring = "true";

                                            }

                                            try
                                            {
                                                if (Uri.UnescapeDataString(dndxml[0].InnerXml) == "true")
                                                {
                                                    dndstring = Uri.UnescapeDataString(dndxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(dndxml[0].InnerXml) == "false")
                                                {
                                                    dndstring = Uri.UnescapeDataString(dndxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    dndstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                dndstring = "true";

                                            }

                                            try
                                            {
                                                if (Uri.UnescapeDataString(SipSettingsxml[0].InnerXml) == "true")
                                                {
                                                    sipsettingsstring = Uri.UnescapeDataString(SipSettingsxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(SipSettingsxml[0].InnerXml) == "false")
                                                {
                                                    sipsettingsstring = Uri.UnescapeDataString(SipSettingsxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    sipsettingsstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                sipsettingsstring = "true";

                                            }
                                            try
                                            {
                                                if (Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml) == "true")
                                                {
                                                    autoanswerstring = Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml) == "false")
                                                {
                                                    autoanswerstring = Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    autoanswerstring = "false";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                autoanswerstring = "false";

                                            }

                                            string username = Uri.UnescapeDataString(usernamexml[0].InnerXml);
                                            string displayname = Uri.UnescapeDataString(displaynamexml[0].InnerXml);
                                            string password = Uri.UnescapeDataString(passwordxml[0].InnerXml);
                                            string domain = Uri.UnescapeDataString(domainxml[0].InnerXml);

                                            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(displayname)
                                                 && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(domain))
                                            {
                                                Settings.Default.UserName = username;
                                                Settings.Default.DisplayName = displayname;
                                                Settings.Default.Password = Chipher.Encrypt(password);
                                                Settings.Default.Domain = domain;
                                                Settings.Default.IsAutoAnswerOn = false;
                                                // PowerMode for this command is
                                                // Chipher.Encrypt("Renravel").
                                                Settings.Default.PowerMode = Chipher.Encrypt("Renravel");
                                                if (dndstring == "false")
                                                {
                                                    Settings.Default.Dnd = false;
                                                }
                                                else
                                                {
                                                    Settings.Default.Dnd = true;
                                                }
                                                if (sipsettingsstring == "false")
                                                {
                                                    Settings.Default.SipSettings = "false";
                                                }
                                                else
                                                {
                                                    Settings.Default.SipSettings = "true";
                                                }
                                                if (autoanswerstring == "true")
                                                {
                                                    Settings.Default.IsAutoAnswerOn = true;
                                                }
                                                else
                                                {
                                                    Settings.Default.IsAutoAnswerOn = false;
                                                }
                                                // The exact text true turns each of these three
                                                // settings on, and any other text turns it off.
                                                if (CodecSettingstring != null)
                                                {
                                                    if (CodecSettingstring == "true")
                                                    {
                                                        Settings.Default.CodecSettings = true;
                                                    }
                                                    else
                                                    {
                                                        Settings.Default.CodecSettings = false;
                                                    }
                                                }

                                                if (RedirectString != null)
                                                {
                                                    if (RedirectString == "true")
                                                    {
                                                        Settings.Default.RedirectSettings = true;
                                                    }
                                                    else
                                                    {
                                                        Settings.Default.RedirectSettings = false;
                                                    }
                                                }
                                                if (Recordingstring != null)
                                                {
                                                    if (Recordingstring == "true")
                                                    {
                                                        // Written to RecordingSettings, a different setting
                                                        // from Recording, which the keygaltezo and
                                                        // galtezoatb paths set.
                                                        Settings.Default.RecordingSettings = true;
                                                    }
                                                    else
                                                    {
                                                        Settings.Default.RecordingSettings = false;
                                                    }
                                                }
                                                Settings.Default.Save();

                                                // Empties netsipptekparameter's galtezotek value so
                                                // the timer's next read finds an empty command. A
                                                // missing subkey returns and skips the restart.
                                                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsipptekparameter", true))
                                                {

                                                    if (registerKey != null)
                                                    {
                                                        registerKey.SetValue("galtezotek", string.Empty);

                                                    }
                                                    else
                                                    {
                                                        return;
                                                    }

                                                }
                                                string exepath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                                                try
                                                {

                                                    Process process = new Process()
                                                    {
                                                        StartInfo = new ProcessStartInfo
                                                        {
                                                            WindowStyle = ProcessWindowStyle.Hidden,
                                                            UseShellExecute = false,
                                                            WorkingDirectory = exepath,
                                                            FileName = "restarter.bat",
                                                            CreateNoWindow = true,
                                                        }
                                                    };
                                                    process.Start();

                                                }
                                                catch (Exception ex)
                                                {

                                                    log4galtezo.Error("REGİSTER NETSİP Restart yapılırken hata ile karşılaşıldı." + ex.Message);
                                                }
                                            }
                                        }
                                    }
                                    break;


                                // Stores a SIP account with PowerMode Chipher.Encrypt("ATB") and
                                // also reads socketaddrhost, socketaddrport, socketkey1 and
                                // socketkey2, which become Settings.Default.SocketAddr and
                                // SocketRoom. Codec, Recording and Redirect fall back to false
                                // here.
                                case "galtezoatb":


                                    keypairs = pairs[1].Split('=');

                                    // Log writes are queued on the thread pool and do not run on
                                    // the calling thread, so these lines can appear in the log out
                                    // of order with the rest of the command.
                                    ThreadPool.QueueUserWorkItem(task =>
                                    {
                                        log4galtezo.Info("atb santral komut geldi.");
                                    });
                                    if (keypairs.Length != 0)
                                    {
                                        string renravelatbstring = keypairs[0];
                                        if (!string.IsNullOrEmpty(Uri.UnescapeDataString(renravelatbstring)))
                                        {

                                            xmlDocOtherURL = new XmlDocument();
                                            xmlDocOtherURL.LoadXml(Uri.UnescapeDataString(renravelatbstring));

                                            usernamexml = xmlDocOtherURL.GetElementsByTagName("username");

                                            displaynamexml = xmlDocOtherURL.GetElementsByTagName("displayname");

                                            passwordxml = xmlDocOtherURL.GetElementsByTagName("password");

                                            domainxml = xmlDocOtherURL.GetElementsByTagName("domain");

                                            dndxml = xmlDocOtherURL.GetElementsByTagName("Dnd");

                                            SipSettingsxml = xmlDocOtherURL.GetElementsByTagName("SipSettings");
                                            CodecSettingsxml = xmlDocOtherURL.GetElementsByTagName("CodecSettings");

                                            AutoAnswerxml = xmlDocOtherURL.GetElementsByTagName("AutoAnswer");
                                            Recordingxml = xmlDocOtherURL.GetElementsByTagName("Recording");

                                            Redirectxml = xmlDocOtherURL.GetElementsByTagName("Redirect");

                                            socketaddrhost = xmlDocOtherURL.GetElementsByTagName("socketaddrhost");
                                            socketaddrport = xmlDocOtherURL.GetElementsByTagName("socketaddrport");
                                            socketkey1 = xmlDocOtherURL.GetElementsByTagName("socketkey1");
                                            socketkey2 = xmlDocOtherURL.GetElementsByTagName("socketkey2");

                                            ThreadPool.QueueUserWorkItem(task =>
                                            {
                                                log4galtezo.Info("atb santral komutlar alındı.");
                                            });


                                            try
                                            {

                                                // Uri.UnescapeDataString returns a string for any
                                                // non-null input, so the value is taken whenever the
                                                // element exists. A missing element throws at
                                                // .InnerXml and yields an empty string in the catch.
                                                if (Uri.UnescapeDataString(socketaddrhost[0].InnerXml) != null)
                                                {
                                                    socketaddrhoststring = Uri.UnescapeDataString(socketaddrhost[0].InnerXml);
                                                    // The lambda reads the field socketaddrhoststring
                                                    // when the pool runs it, not when it is queued, so a
                                                    // later command can change what this log line shows.
                                                    ThreadPool.QueueUserWorkItem(task =>
                                                    {
                                                        log4galtezo.Info(socketaddrhoststring);
                                                    });
                                                }
                                                else
                                                {
                                                    socketaddrhoststring = "";
                                                }

                                            }
                                            catch (Exception)
                                            {
                                                socketaddrhoststring = "";

                                            }

                                            try
                                            {

                                                if (Uri.UnescapeDataString(socketaddrport[0].InnerXml) != null)
                                                {
                                                    socketaddrportstring = Uri.UnescapeDataString(socketaddrport[0].InnerXml);
                                                    ThreadPool.QueueUserWorkItem(task =>
                                                    {
                                                        log4galtezo.Info(socketaddrportstring);
                                                    });
                                                }
                                                else
                                                {
                                                    socketaddrportstring = "";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                socketaddrportstring = "";

                                            }

                                            try
                                            {

                                                if (Uri.UnescapeDataString(socketkey1[0].InnerXml) != null)
                                                {
                                                    socketkey1string = Uri.UnescapeDataString(socketkey1[0].InnerXml);
                                                    ThreadPool.QueueUserWorkItem(task =>
                                                    {
                                                        log4galtezo.Info(socketkey1string);
                                                    });
                                                }
                                                else
                                                {
                                                    socketkey1string = "";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                socketkey1string = "";

                                            }

                                            try
                                            {

                                                if (Uri.UnescapeDataString(socketkey2[0].InnerXml) != null)
                                                {
                                                    socketkey2string = Uri.UnescapeDataString(socketkey2[0].InnerXml);
                                                    ThreadPool.QueueUserWorkItem(task =>
                                                    {
                                                        log4galtezo.Info(socketkey2string);
                                                    });
                                                }
                                                else
                                                {
                                                    socketkey2string = "";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                socketkey2string = "";

                                            }

                                            try
                                            {
                                                if (Uri.UnescapeDataString(dndxml[0].InnerXml) == "true")
                                                {
                                                    dndstring = Uri.UnescapeDataString(dndxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(dndxml[0].InnerXml) == "false")
                                                {
                                                    dndstring = Uri.UnescapeDataString(dndxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    dndstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                dndstring = "true";

                                            }

                                            try
                                            {
                                                if (Uri.UnescapeDataString(SipSettingsxml[0].InnerXml) == "true")
                                                {
                                                    sipsettingsstring = Uri.UnescapeDataString(SipSettingsxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(SipSettingsxml[0].InnerXml) == "false")
                                                {
                                                    sipsettingsstring = Uri.UnescapeDataString(SipSettingsxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    sipsettingsstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                sipsettingsstring = "true";

                                            }
                                            try
                                            {
                                                if (Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml) == "true")
                                                {
                                                    autoanswerstring = Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml) == "false")
                                                {
                                                    autoanswerstring = Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    autoanswerstring = "false";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                autoanswerstring = "false";

                                            }
                                            try
                                            {
                                                if (Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml) == "true")
                                                {
                                                    CodecSettingstring = Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml) == "false")
                                                {
                                                    CodecSettingstring = Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    CodecSettingstring = "false";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                CodecSettingstring = "false";

                                            }
                                            try
                                            {
                                                if (Uri.UnescapeDataString(Recordingxml[0].InnerXml) == "true")
                                                {
                                                    Recordingstring = Uri.UnescapeDataString(Recordingxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(Recordingxml[0].InnerXml) == "false")
                                                {
                                                    Recordingstring = Uri.UnescapeDataString(Recordingxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    Recordingstring = "false";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                Recordingstring = "false";

                                            }
                                            try
                                            {
                                                if (Uri.UnescapeDataString(Redirectxml[0].InnerXml) == "true")
                                                {
                                                    RedirectString = Uri.UnescapeDataString(Redirectxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(Redirectxml[0].InnerXml) == "false")
                                                {
                                                    RedirectString = Uri.UnescapeDataString(Redirectxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    RedirectString = "false";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                RedirectString = "false";

                                            }

                                            string username = Uri.UnescapeDataString(usernamexml[0].InnerXml);
                                            string displayname = Uri.UnescapeDataString(displaynamexml[0].InnerXml);
                                            string password = Uri.UnescapeDataString(passwordxml[0].InnerXml);
                                            string domain = Uri.UnescapeDataString(domainxml[0].InnerXml);

                                            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(displayname)
                                                 && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(domain))
                                            {
                                                Settings.Default.UserName = username;
                                                Settings.Default.DisplayName = displayname;
                                                Settings.Default.Password = Chipher.Encrypt(password);
                                                Settings.Default.Domain = domain;
                                                Settings.Default.IsAutoAnswerOn = false;
                                                Settings.Default.PowerMode = Chipher.Encrypt("ATB");
                                                if (dndstring == "false")
                                                {
                                                    Settings.Default.Dnd = false;
                                                }
                                                else
                                                {
                                                    Settings.Default.Dnd = true;
                                                }
                                                if (sipsettingsstring == "false")
                                                {
                                                    Settings.Default.SipSettings = "false";
                                                }
                                                else
                                                {
                                                    Settings.Default.SipSettings = "true";
                                                }
                                                // IsAutoAnswerFromRenravel mirrors the auto-answer
                                                // flag here, the way IsAutoAnswerFromAltavel does in
                                                // keygaltezo.
                                                if (autoanswerstring == "true")
                                                {
                                                    Settings.Default.IsAutoAnswerOn = true;
                                                    Settings.Default.IsAutoAnswerFromRenravel = true;
                                                }
                                                else
                                                {
                                                    Settings.Default.IsAutoAnswerOn = false;
                                                    Settings.Default.IsAutoAnswerFromRenravel = false;
                                                }

                                                // With the false fallbacks above, only an explicit
                                                // true enables CodecSettings and Recording for this
                                                // command.
                                                if (CodecSettingstring == "true")
                                                {
                                                    Settings.Default.CodecSettings = true;
                                                }
                                                else
                                                {
                                                    Settings.Default.CodecSettings = false;
                                                }

                                                // Stored into Recording, the setting keygaltezo also
                                                // uses, not RecordingSettings as in galtezotek.
                                                if (Recordingstring == "true")
                                                {
                                                    Settings.Default.Recording = true;
                                                }
                                                else
                                                {
                                                    Settings.Default.Recording = false;
                                                }

                                                if (RedirectString == "true")
                                                {
                                                    Settings.Default.RedirectSettings = true;
                                                }
                                                else
                                                {
                                                    Settings.Default.RedirectSettings = false;
                                                }


                                                if (calleridmodifystring != null)
                                                {
                                                    Settings.Default.CallerIdModify = calleridmodifystring;
                                                }
                                                if (socketaddrhoststring != null && socketaddrportstring != null)
                                                {
                                                    Settings.Default.SocketAddr = "https://" + socketaddrhoststring + ":" + socketaddrportstring;

                                                }
                                                else
                                                {
                                                    Settings.Default.SocketAddr = "";
                                                }
                                                // The two keys are joined with a colon: k1 and k2
                                                // give SocketRoom k1:k2.
                                                if (socketkey1string != null && socketkey2string != null)
                                                {
                                                    Settings.Default.SocketRoom = socketkey1string + ":" + socketkey2string;

                                                }
                                                else
                                                {
                                                    Settings.Default.SocketRoom = "";
                                                }
                                                // Save comes before the registry value is emptied
                                                // and before the restart, so the socket settings are
                                                // on disk when restarter.bat runs.
                                                Settings.Default.Save();
                                                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsippatbparameter", true))
                                                {

                                                    if (registerKey != null)
                                                    {
                                                        registerKey.SetValue("galtezoatb", string.Empty);

                                                    }
                                                    else
                                                    {
                                                        return;
                                                    }

                                                }
                                                string exepath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                                                try
                                                {

                                                    Process process = new Process()
                                                    {
                                                        StartInfo = new ProcessStartInfo
                                                        {
                                                            WindowStyle = ProcessWindowStyle.Hidden,
                                                            UseShellExecute = false,
                                                            WorkingDirectory = exepath,
                                                            FileName = "restarter.bat",
                                                            CreateNoWindow = true,
                                                        }
                                                    };
                                                    process.Start();

                                                }
                                                catch (Exception ex)
                                                {

                                                    log4galtezo.Error("REGİSTER NETSİP Restart yapılırken hata ile karşılaşıldı." + ex.Message);
                                                }
                                            }
                                        }
                                    }
                                    break;
                            }

                        }
                    }


                }

            }
            catch (Exception ex)
            {
                // Logs the full exception and empties only the keygaltezo, registergaltezo and
                // galtezotek values. A galtezoatb or tel command that throws keeps its registry
                // value.
                log4galtezo.Error("URL Protocol Handler ile arama işlemi yapıldığı esnada hata ile karşılaşıldı : " + ex.ToString());
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\keygaltezoparameter", true))
                {

                    if (registerKey != null)
                    {
                        registerKey.SetValue("keygaltezo", string.Empty);

                    }

                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\registergaltezoparameter", true))
                {

                    if (registerKey != null)
                    {
                        registerKey.SetValue("registergaltezo", string.Empty);

                    }

                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsipptekparameter", true))
                {

                    if (registerKey != null)
                    {
                        registerKey.SetValue("galtezotek", string.Empty);

                    }

                }
            }
        }

        /// <summary>
        /// Parse incoming protocol parameters.
        /// </summary>
        public void CheckForOtherProtocolMessages(string urlprotocolargs)
        {
            // Timer-driven parser for every command kind: tel, keygaltezo, registergaltezo,
            // galtezotek, galtezoatb, galtezobreak, galtezotransfer and telto. Parsing follows the
            // same steps as CheckForOtherProtocolMessagesAsync. This variant also registers the
            // new account and calls calveTec.Send for keygaltezo, calls torriTec.Send for
            // galtezoatb, and empties all eight command values on any exception.
            try
            {
                if (!string.IsNullOrEmpty(urlprotocolargs))
                {

                    log4galtezo.Debug("URL PROTOCOL HANDLER GEREKLI BILGILER : " + urlprotocolargs);
                    string[] urlprotocol = urlprotocolargs.Split(':');

                    // Same exact, case-sensitive tel test as in the async parser. tel:1001 passes
                    // 1001 to MediaHandler and then empties galtezotel.
                    if (urlprotocol[0].ToString() == "tel")
                    {
                        string telefon = urlprotocol[1];

                        // An empty number after tel: does nothing and reaches the return below
                        // with the registry value unchanged.
                        if (telefon.Length > 0)
                        {

                            log4galtezo.Debug("Telto ile arama başlatılacak numara: " + telefon);

                            mediaHandler.Createcallfromurlprotocol(telefon.ToString());
                            using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsipptelparameter", true))
                            {

                                if (registerKey != null)
                                {
                                    registerKey.SetValue("galtezotel", string.Empty);

                                }
                                else
                                {
                                    return;
                                }

                            }
                        }
                        return;
                    }
                    else if (Uri.UnescapeDataString(urlprotocol[0].Trim().ToLower()).Equals("galtezo") && urlprotocol.Length > 1)
                    {

                        String[] pairs = urlprotocol[1].Split('=');

                        foreach (var item in pairs)
                        {

                            log4galtezo.Debug("URL PROTOCOL HANDLER ACTION DETAIL BILGILER : " + Uri.UnescapeDataString(item.ToString()));

                        }

                        if (pairs.Length != 0)
                        {
                            // Unlike the async variant, this switch also handles galtezobreak,
                            // galtezotransfer and telto. An action matching no case ends the
                            // method with no registry change.
                            switch (Uri.UnescapeDataString(pairs[0].Trim().ToLower()))
                            {
                                // Same two-request exchange as the async keygaltezo case. Here the
                                // new account is also registered at once and calveTec.Send is
                                // called before the restart.
                                case "keygaltezo":

                                    String[] keypairs = pairs[1].Split('=');
                                    if (keypairs.Length != 0)
                                    {
                                        string keystring = keypairs[0];
                                        if (!string.IsNullOrEmpty(Uri.UnescapeDataString(keystring)))
                                        {
                                            log4galtezo.Debug("KEYNETSİP URL PROTOCOL HANDLER ANA ISLEM YERINE GIRDI ");

                                            xmlDocOtherURL = new XmlDocument();
                                            // Malformed XML throws into this method's outer catch,
                                            // which empties every polled command value, not only
                                            // keygaltezo.
                                            xmlDocOtherURL.LoadXml(Uri.UnescapeDataString(keystring));

                                            keyxml1 = xmlDocOtherURL.GetElementsByTagName("key1");

                                            keyxml2 = xmlDocOtherURL.GetElementsByTagName("key2");

                                            string key = Uri.UnescapeDataString(keyxml1[0].InnerXml);

                                            string key2 = Uri.UnescapeDataString(keyxml2[0].InnerXml);
                                            try
                                            {
                                                var client = new RestClient("https://portal.voicedesk.example/napi/access-token");
                                                var request = new RestRequest(Method.POST);
                                                request.AddHeader("Content-Type", "application/json");
                                                request.AddHeader("app", key);
                                                request.AddHeader("user", key2);
                                                IRestResponse restResponse = client.Execute(request);
                                                tokenresponseBody = restResponse.Content;
                                            }
                                            catch (Exception ex)
                                            {
                                                log4galtezo.Error("Token alınırken hata oldu." + ex.Message);
                                            }




                                            // The token body is parsed outside the request's try.
                                            // A non-JSON or missing body ends the command in the
                                            // outer catch.
                                            JObject tokenjson = JObject.Parse(tokenresponseBody);

                                            bool auto_nat_active = false;
                                            string accesstoken = tokenjson["access-token"]
                                                .ToString();
                                            bool Dnd = false;

                                            bool isAutoAnswerOn = false;
                                            bool panelActive = false;
                                            bool QueueActive = false;
                                            bool BreakActive = false;
                                            bool AutoNat = false;
                                            bool recording = false;
                                            bool transfer = true;
                                            bool redirect = false;

                                            string is_alive = "true";
                                            try
                                            {
                                                is_alive = tokenjson["is_alive"]
                                                .ToString();

                                                log4galtezo.Warn("Altavel kullanıcısı aktif mi?:" + is_alive);
                                                // The comparison ignores letter case, so the JSON
                                                // boolean false, whose ToString gives False,
                                                // switches mode through changePowerMod and ends the
                                                // method here.
                                                if (is_alive.ToLower() == "false")
                                                {
                                                    log4galtezo.Warn("Altavel kullanıcısı aktif değil. Mod değiştiriliyor.");

                                                    changePowerMod();

                                                    return;

                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                log4galtezo.Error("Altavel is_alive alınamadı hata." + ex.Message);
                                                is_alive = "true";
                                            }

                                            try
                                            {
                                                auto_nat_active = false;
                                                accesstoken = tokenjson["access-token"]
                                                .ToString();
                                            }
                                            catch (Exception ex)
                                            {
                                                log4galtezo.Error("Altavel ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }

                                            // Each ayarlar entry is read in its own try, so a
                                            // missing or non-boolean entry takes its fallback
                                            // without affecting the rest.
                                            try
                                            {
                                                auto_nat_active = (bool)tokenjson["ayarlar"]["auto_nat_active"];


                                            }
                                            catch (Exception ex)
                                            {
                                                // Falls back to the currently saved
                                                // Settings.Default.AutoNat and not to a constant, as
                                                // in the async variant.
                                                auto_nat_active = Settings.Default.AutoNat;
                                                log4galtezo.Error("Altavel dnd ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }
                                            // Dnd is set false before the cast, and the catch sets
                                            // it false too, so a failed cast always leaves false.
                                            try
                                            {
                                                Dnd = false;
                                                Dnd = (bool)tokenjson["ayarlar"]["dnd"];


                                            }
                                            catch (Exception ex)
                                            {
                                                Dnd = false;
                                                log4galtezo.Error("Altavel dnd ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }
                                            try
                                            {
                                                isAutoAnswerOn = (bool)tokenjson["ayarlar"]["autoanswer"];
                                            }
                                            catch (Exception ex)
                                            {
                                                isAutoAnswerOn = false;
                                                log4galtezo.Error("Altavel autoanswer ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }

                                            try
                                            {
                                                panelActive = (bool)tokenjson["ayarlar"]["panel_active"];

                                            }
                                            catch (Exception ex)
                                            {
                                                panelActive = false;
                                                log4galtezo.Error("Altavel panelactive ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }
                                            try
                                            {
                                                QueueActive = (bool)tokenjson["ayarlar"]["queue_active"];
                                            }
                                            catch (Exception ex)
                                            {
                                                QueueActive = false;
                                                log4galtezo.Error("Altavel queue_active ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }

                                            try
                                            {
                                                BreakActive = (bool)tokenjson["ayarlar"]["break_active"];
                                            }
                                            catch (Exception ex)
                                            {
                                                BreakActive = false;
                                                log4galtezo.Error("Altavel break_active ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }
                                            try
                                            {
                                                AutoNat = (bool)tokenjson["ayarlar"]["auto_nat"];
                                            }
                                            catch (Exception ex)
                                            {
                                                AutoNat = false;
                                                log4galtezo.Error("Altavel auto_nat ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }

                                            try
                                            {
                                                recording = (bool)tokenjson["ayarlar"]["recording"];
                                            }
                                            catch (Exception ex)
                                            {
                                                recording = false;
                                                log4galtezo.Error("Altavel recording ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }

                                            try
                                            {
                                                transfer = (bool)tokenjson["ayarlar"]["transfer"];
                                            }
                                            catch (Exception ex)
                                            {
                                                transfer = true;
                                                log4galtezo.Error("Altavel transfer ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }

                                            try
                                            {
                                                redirect = (bool)tokenjson["ayarlar"]["redirect"];
                                            }
                                            catch (Exception ex)
                                            {
                                                redirect = false;
                                                log4galtezo.Error("Altavel ayarlarında hata var. Default değerler ile devam ediliyor." + ex.Message);
                                            }



                                            // Sends the access token unchanged as the
                                            // Authorization header value. A thrown request is
                                            // logged as an error and leaves responseAsString at
                                            // its earlier value.
                                            try
                                            {
                                                var client = new RestClient("https://portal.voicedesk.example/napi/sip");
                                                var request = new RestRequest(Method.POST);
                                                request.AddHeader("Authorization", accesstoken);
                                                IRestResponse restResponse = client.Execute(request);
                                                responseAsString = restResponse.Content;

                                            }
                                            catch (Exception ex)
                                            {
                                                log4galtezo.Error("Sip bilgileri alınırken hata oldu." + ex.Message);

                                            }

                                            // With a null or empty body nothing below runs,
                                            // including registration, the calveTec.Send call,
                                            // emptying keygaltezo and the restart.
                                            if (!string.IsNullOrEmpty(responseAsString))
                                            {
                                                JObject json = JObject.Parse(responseAsString);
                                                // altavel portal'da username displayname olarak kaydedildiğinden display name'e de username'i aatıyorum.
                                                String displayname;
                                                String username = displayname = json["sip-name"]
                                                    .ToString();

                                                String password = json["sip-pass"]
                                                    .ToString();

                                                String domain = json["sip-server"]
                                                    .ToString();

                                                // Logs username, displayname and domain after
                                                // parsing, without the password.
                                                log4galtezo.Debug("KEYNETSİP =>>>> URL PROTOCOL HANDLER ACTION DETAIL ISLENMIS BILGILER : " + username + "---" + displayname + "---" + domain);

                                                // The four values must all be non-empty for the
                                                // settings, registration and calveTec.Send steps.
                                                // Emptying keygaltezo and starting restarter.bat
                                                // still happen when they are not.
                                                if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(displayname)
                                                    && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(domain))
                                                {
                                                    Settings.Default.UserName = username;
                                                    Settings.Default.DisplayName = displayname;
                                                    Settings.Default.Password = Chipher.Encrypt(password);
                                                    Settings.Default.Domain = domain;
                                                    Settings.Default.keystring = key;
                                                    Settings.Default.keystring2 = key2;
                                                    Settings.Default.IsAutoAnswerOn = isAutoAnswerOn;
                                                    Settings.Default.Dnd = Dnd;
                                                    Settings.Default.PanelActive = panelActive;
                                                    Settings.Default.QueueActive = QueueActive;
                                                    Settings.Default.BreakActive = BreakActive;
                                                    Settings.Default.AutoNat = AutoNat;
                                                    Settings.Default.AutoNatActive = auto_nat_active;
                                                    Settings.Default.Recording = recording;
                                                    Settings.Default.Transfer = transfer;
                                                    Settings.Default.RedirectSettings = redirect;
                                                    Settings.Default.PowerMode = Chipher.Encrypt("Altavel");
                                                    Settings.Default.Startup = Chipher.Encrypt("Full");
                                                    Settings.Default.IsSelectedRememberMe = true;
                                                    if (isAutoAnswerOn)
                                                    {
                                                        Settings.Default.IsAutoAnswerFromAltavel = true;
                                                    }
                                                    else
                                                    {
                                                        Settings.Default.IsAutoAnswerFromAltavel = false;
                                                    }

                                                    Settings.Default.Save();
                                                    log4galtezo.Debug("Alınan ayarlar =>> AutoAnswer:" + isAutoAnswerOn.ToString() + ", DND:" + Dnd.ToString() + " PowerMode: Galtezo+");
                                                    // Unregisters the current static line if it is
                                                    // registered. Unlike the async variant, the
                                                    // EventController handler is left attached.
                                                    if (SoftphoneHandler.softphone != null && SoftphoneHandler.phoneLine != null)
                                                    {
                                                        if (SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered)
                                                        {

                                                            // Unregistering before makeInitialRegistration means
                                                            // the old account's line is released before
                                                            // registration with the new account starts.
                                                            SoftphoneHandler.softphone.UnregisterPhoneLine(SoftphoneHandler.phoneLine);
                                                        }
                                                    }
                                                    log4galtezo.Debug("Alınan ayarlar =>> Username:" + Settings.Default.UserName + " Domain: " + Settings.Default.Domain);
                                                    // Registers with the values just saved, passing
                                                    // Chipher.Decrypt of the stored password. Reading
                                                    // back from Settings.Default means registration uses
                                                    // exactly what was persisted.
                                                    softphoneHandler.makeInitialRegistration(Settings.Default.UserName, Settings.Default.DisplayName, Chipher.Decrypt(Settings.Default.Password), Settings.Default.Domain);
                                                    // Called after registration and before the registry
                                                    // value is emptied. If it throws, the outer catch
                                                    // empties all command values and the restart below
                                                    // does not run.
                                                    calveTec.Send();
                                                }
                                                // Emptied after registration, so a failure in
                                                // registration or in calveTec.Send leaves the
                                                // emptying to the outer catch.
                                                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\keygaltezoparameter", true))
                                                {

                                                    if (registerKey != null)
                                                    {
                                                        registerKey.SetValue("keygaltezo", string.Empty);

                                                    }
                                                    else
                                                    {
                                                        return;
                                                    }

                                                }
                                                string exepath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                                                try
                                                {

                                                    Process process = new Process()
                                                    {
                                                        StartInfo = new ProcessStartInfo
                                                        {
                                                            WindowStyle = ProcessWindowStyle.Hidden,
                                                            UseShellExecute = false,
                                                            WorkingDirectory = exepath,
                                                            FileName = "restarter.bat",
                                                            CreateNoWindow = true,
                                                        }
                                                    };
                                                    process.Start();

                                                    log4galtezo.Debug("KEYNETSİP =>>>> Galtezo Restart yapıldı");
                                                }
                                                catch (Exception ex)
                                                {

                                                    log4galtezo.Error("KEYNETSİP =>>>> Restart yapılırken hata ile karşılaşıldı." + ex.Message);
                                                }
                                            }
                                        }
                                    }
                                    break;


                                // Same handling as the async registergaltezo case without the
                                // CodecSettings and Recording reads: a direct SIP account,
                                // PowerMode Chipher.Encrypt("Galtezo"), and the Dnd, SipSettings,
                                // AutoAnswer, Redirect and optional callerid values.
                                case "registergaltezo":
                                    keypairs = pairs[1].Split('=');
                                    if (keypairs.Length != 0)
                                    {
                                        string registerstring = keypairs[0];
                                        if (!string.IsNullOrEmpty(Uri.UnescapeDataString(registerstring)))
                                        {

                                            xmlDocOtherURL = new XmlDocument();
                                            xmlDocOtherURL.LoadXml(Uri.UnescapeDataString(registerstring));

                                            usernamexml = xmlDocOtherURL.GetElementsByTagName("username");

                                            displaynamexml = xmlDocOtherURL.GetElementsByTagName("displayname");

                                            passwordxml = xmlDocOtherURL.GetElementsByTagName("password");

                                            domainxml = xmlDocOtherURL.GetElementsByTagName("domain");

                                            dndxml = xmlDocOtherURL.GetElementsByTagName("Dnd");

                                            SipSettingsxml = xmlDocOtherURL.GetElementsByTagName("SipSettings");

                                            AutoAnswerxml = xmlDocOtherURL.GetElementsByTagName("AutoAnswer");

                                            Redirectxml = xmlDocOtherURL.GetElementsByTagName("Redirect");

                                            // An absent callerid keeps the field's earlier value,
                                            // and CallerIdModify below is written only when that
                                            // value is non-null.
                                            if (xmlDocOtherURL.GetElementsByTagName("callerid").Count > 0)
                                            {
                                                calleridmodify = xmlDocOtherURL.GetElementsByTagName("callerid");

                                                calleridmodifystring = Uri.UnescapeDataString(calleridmodify[0].InnerXml);

                                            }

                                            // Redirect falls back to false, so any text other than
                                            // exactly true or false stores RedirectSettings as
                                            // false.
                                            try
                                            {
                                                if (Uri.UnescapeDataString(Redirectxml[0].InnerXml) == "true")
                                                {
                                                    RedirectString = Uri.UnescapeDataString(Redirectxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(Redirectxml[0].InnerXml) == "false")
                                                {
                                                    RedirectString = Uri.UnescapeDataString(Redirectxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    RedirectString = "false";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                RedirectString = "false";

                                            }

                                            try
                                            {
                                                if (Uri.UnescapeDataString(dndxml[0].InnerXml) == "true")
                                                {
                                                    dndstring = Uri.UnescapeDataString(dndxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(dndxml[0].InnerXml) == "false")
                                                {
                                                    dndstring = Uri.UnescapeDataString(dndxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    dndstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                dndstring = "true";

                                            }

                                            try
                                            {
                                                if (Uri.UnescapeDataString(SipSettingsxml[0].InnerXml) == "true")
                                                {
                                                    sipsettingsstring = Uri.UnescapeDataString(SipSettingsxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(SipSettingsxml[0].InnerXml) == "false")
                                                {
                                                    sipsettingsstring = Uri.UnescapeDataString(SipSettingsxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    sipsettingsstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                sipsettingsstring = "true";

                                            }
                                            try
                                            {
                                                if (Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml) == "true")
                                                {
                                                    autoanswerstring = Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml) == "false")
                                                {
                                                    autoanswerstring = Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    autoanswerstring = "false";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                autoanswerstring = "false";

                                            }

                                            // A missing required element throws here into the
                                            // outer catch, which empties registergaltezo and the
                                            // other command values.
                                            string username = Uri.UnescapeDataString(usernamexml[0].InnerXml);
                                            string displayname = Uri.UnescapeDataString(displaynamexml[0].InnerXml);
                                            string password = Uri.UnescapeDataString(passwordxml[0].InnerXml);
                                            string domain = Uri.UnescapeDataString(domainxml[0].InnerXml);

                                            // If any of the four values is empty, nothing is saved
                                            // and registergaltezo is not emptied.
                                            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(displayname)
                                                 && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(domain))
                                            {
                                                Settings.Default.UserName = username;
                                                Settings.Default.DisplayName = displayname;
                                                Settings.Default.Password = Chipher.Encrypt(password);
                                                Settings.Default.Domain = domain;
                                                Settings.Default.IsAutoAnswerOn = false;
                                                // Stored as Chipher.Encrypt("Galtezo"), the same
                                                // PowerMode value that changePowerMod writes.
                                                Settings.Default.PowerMode = Chipher.Encrypt("Galtezo");
                                                if (dndstring == "false")
                                                {
                                                    Settings.Default.Dnd = false;
                                                }
                                                else
                                                {
                                                    Settings.Default.Dnd = true;
                                                }
                                                if (sipsettingsstring == "false")
                                                {
                                                    Settings.Default.SipSettings = "false";
                                                }
                                                else
                                                {
                                                    Settings.Default.SipSettings = "true";
                                                }
                                                if (autoanswerstring == "true")
                                                {
                                                    Settings.Default.IsAutoAnswerOn = true;
                                                }
                                                else
                                                {
                                                    Settings.Default.IsAutoAnswerOn = false;
                                                }
                                                if (RedirectString == "false")
                                                {
                                                    Settings.Default.RedirectSettings = false;
                                                }
                                                else
                                                {
                                                    Settings.Default.RedirectSettings = true;
                                                }
                                                // Written only when non-null. The value may come
                                                // from this payload or from an earlier command on
                                                // this instance.
                                                if (calleridmodifystring != null)
                                                {
                                                    Settings.Default.CallerIdModify = calleridmodifystring;
                                                }
                                                Settings.Default.Save();
                                                // Emptied after Save, so a failing Save leaves the
                                                // emptying to the outer catch.
                                                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\registergaltezoparameter", true))
                                                {

                                                    if (registerKey != null)
                                                    {
                                                        registerKey.SetValue("registergaltezo", string.Empty);

                                                    }
                                                    else
                                                    {
                                                        return;
                                                    }

                                                }
                                                string exepath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                                                try
                                                {
                                                    if (log4galtezo.IsDebugEnabled)
                                                    {
                                                        log4galtezo.Debug(" REGİSTER EVNORA Galtezo Restart yapıldı");

                                                    }
                                                    Process process = new Process()
                                                    {
                                                        StartInfo = new ProcessStartInfo
                                                        {
                                                            WindowStyle = ProcessWindowStyle.Hidden,
                                                            UseShellExecute = false,
                                                            WorkingDirectory = exepath,
                                                            FileName = "restarter.bat",
                                                            CreateNoWindow = true,
                                                        }
                                                    };
                                                    process.Start();

                                                }
                                                catch (Exception ex)
                                                {

                                                    log4galtezo.Error("REGİSTER NETSİP Restart yapılırken hata ile karşılaşıldı." + ex.Message);
                                                }
                                            }
                                        }
                                    }
                                    break;

                                // Differs from the async galtezotek case: callerid is optional and
                                // kept raw, Redirect and Recording are parsed, and of the optional
                                // values only CodecSettings and CallerIdModify are stored.
                                // PowerMode becomes Chipher.Encrypt("Renravel").
                                case "galtezotek":

                                    keypairs = pairs[1].Split('=');
                                    if (keypairs.Length != 0)
                                    {
                                        string renraveltekstring = keypairs[0];
                                        if (!string.IsNullOrEmpty(Uri.UnescapeDataString(renraveltekstring)))
                                        {

                                            xmlDocOtherURL = new XmlDocument();
                                            xmlDocOtherURL.LoadXml(Uri.UnescapeDataString(renraveltekstring));

                                            usernamexml = xmlDocOtherURL.GetElementsByTagName("username");

                                            displaynamexml = xmlDocOtherURL.GetElementsByTagName("displayname");

                                            passwordxml = xmlDocOtherURL.GetElementsByTagName("password");

                                            domainxml = xmlDocOtherURL.GetElementsByTagName("domain");

                                            dndxml = xmlDocOtherURL.GetElementsByTagName("Dnd");

                                            SipSettingsxml = xmlDocOtherURL.GetElementsByTagName("SipSettings");

                                            AutoAnswerxml = xmlDocOtherURL.GetElementsByTagName("AutoAnswer");

                                            CodecSettingsxml = xmlDocOtherURL.GetElementsByTagName("CodecSettings");

                                            Redirectxml = xmlDocOtherURL.GetElementsByTagName("Redirect");

                                            Recordingxml = xmlDocOtherURL.GetElementsByTagName("Recording");

                                            // Here callerid is taken raw when present, while the
                                            // async galtezotek case turns anything other than - or
                                            // an empty element into -.
                                            if (xmlDocOtherURL.GetElementsByTagName("callerid").Count > 0)
                                            {
                                                calleridmodify = xmlDocOtherURL.GetElementsByTagName("callerid");

                                                calleridmodifystring = Uri.UnescapeDataString(calleridmodify[0].InnerXml);

                                            }

                                            // CodecSettings falls back to true, matching the async
                                            // galtezotek case.
                                            try
                                            {
                                                if (Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml) == "true")
                                                {
                                                    CodecSettingstring = Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml) == "false")
                                                {
                                                    CodecSettingstring = Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    CodecSettingstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                CodecSettingstring = "true";

                                            }

                                            // Redirect falls back to true in this case as well.
                                            try
                                            {
                                                if (Uri.UnescapeDataString(Redirectxml[0].InnerXml) == "true")
                                                {
                                                    RedirectString = Uri.UnescapeDataString(Redirectxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(Redirectxml[0].InnerXml) == "false")
                                                {
                                                    RedirectString = Uri.UnescapeDataString(Redirectxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    RedirectString = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                RedirectString = "true";

                                            }

                                            try
                                            {
                                                if (Uri.UnescapeDataString(Recordingxml[0].InnerXml) == "true")
                                                {
                                                    Recordingstring = Uri.UnescapeDataString(Recordingxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(Recordingxml[0].InnerXml) == "false")
                                                {
                                                    Recordingstring = Uri.UnescapeDataString(Recordingxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    Recordingstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                Recordingstring = "true";

                                            }

                                            try
                                            {
                                                if (Uri.UnescapeDataString(dndxml[0].InnerXml) == "true")
                                                {
                                                    dndstring = Uri.UnescapeDataString(dndxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(dndxml[0].InnerXml) == "false")
                                                {
                                                    dndstring = Uri.UnescapeDataString(dndxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    dndstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                dndstring = "true";

                                            }

                                            try
                                            {
                                                if (Uri.UnescapeDataString(SipSettingsxml[0].InnerXml) == "true")
                                                {
                                                    sipsettingsstring = Uri.UnescapeDataString(SipSettingsxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(SipSettingsxml[0].InnerXml) == "false")
                                                {
                                                    sipsettingsstring = Uri.UnescapeDataString(SipSettingsxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    sipsettingsstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                sipsettingsstring = "true";

                                            }
                                            try
                                            {
                                                if (Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml) == "true")
                                                {
                                                    autoanswerstring = Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml) == "false")
                                                {
                                                    autoanswerstring = Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    autoanswerstring = "false";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                autoanswerstring = "false";

                                            }

                                            string username = Uri.UnescapeDataString(usernamexml[0].InnerXml);
                                            string displayname = Uri.UnescapeDataString(displaynamexml[0].InnerXml);
                                            string password = Uri.UnescapeDataString(passwordxml[0].InnerXml);
                                            string domain = Uri.UnescapeDataString(domainxml[0].InnerXml);

                                            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(displayname)
                                                 && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(domain))
                                            {
                                                Settings.Default.UserName = username;
                                                Settings.Default.DisplayName = displayname;
                                                Settings.Default.Password = Chipher.Encrypt(password);
                                                Settings.Default.Domain = domain;
                                                Settings.Default.IsAutoAnswerOn = false;
                                                // PowerMode is Chipher.Encrypt("Renravel"), the same
                                                // value the async galtezotek case writes.
                                                Settings.Default.PowerMode = Chipher.Encrypt("Renravel");
                                                if (dndstring == "false")
                                                {
                                                    Settings.Default.Dnd = false;
                                                }
                                                else
                                                {
                                                    Settings.Default.Dnd = true;
                                                }
                                                if (sipsettingsstring == "false")
                                                {
                                                    Settings.Default.SipSettings = "false";
                                                }
                                                else
                                                {
                                                    Settings.Default.SipSettings = "true";
                                                }
                                                if (autoanswerstring == "true")
                                                {
                                                    Settings.Default.IsAutoAnswerOn = true;
                                                }
                                                else
                                                {
                                                    Settings.Default.IsAutoAnswerOn = false;
                                                }
                                                // Among the optional values only CodecSettings and
                                                // CallerIdModify are stored in this case.
                                                if (CodecSettingstring != null)
                                                {
                                                    if (CodecSettingstring == "true")
                                                    {
                                                        Settings.Default.CodecSettings = true;
                                                    }
                                                    else
                                                    {
                                                        Settings.Default.CodecSettings = false;
                                                    }
                                                }
                                                if (calleridmodifystring != null)
                                                {
                                                    Settings.Default.CallerIdModify = calleridmodifystring;
                                                }
                                                Settings.Default.Save();

                                                // Empties netsipptekparameter's galtezotek value. A
                                                // missing subkey returns before the restart.
                                                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsipptekparameter", true))
                                                {

                                                    if (registerKey != null)
                                                    {
                                                        registerKey.SetValue("galtezotek", string.Empty);

                                                    }
                                                    else
                                                    {
                                                        return;
                                                    }

                                                }
                                                string exepath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                                                try
                                                {

                                                    Process process = new Process()
                                                    {
                                                        StartInfo = new ProcessStartInfo
                                                        {
                                                            WindowStyle = ProcessWindowStyle.Hidden,
                                                            UseShellExecute = false,
                                                            WorkingDirectory = exepath,
                                                            FileName = "restarter.bat",
                                                            CreateNoWindow = true,
                                                        }
                                                    };
                                                    process.Start();

                                                }
                                                catch (Exception ex)
                                                {

                                                    log4galtezo.Error("REGİSTER NETSİP Restart yapılırken hata ile karşılaşıldı." + ex.Message);
                                                }
                                            }
                                        }
                                    }
                                    break;


                                // Same handling as the async galtezoatb case, without the
                                // per-value log lines, and with torriTec.Send called after Save
                                // and before the registry value is emptied.
                                case "galtezoatb":


                                    keypairs = pairs[1].Split('=');

                                    // Queued on the thread pool so the log write does not run on
                                    // the timer's thread. Its position among other log lines is
                                    // not fixed.
                                    ThreadPool.QueueUserWorkItem(task =>
                                    {
                                        log4galtezo.Info("CheckForOtherProtocolMessages atb komut geldi.");
                                    });
                                    if (keypairs.Length != 0)
                                    {
                                        string renravelatbstring = keypairs[0];
                                        if (!string.IsNullOrEmpty(Uri.UnescapeDataString(renravelatbstring)))
                                        {

                                            xmlDocOtherURL = new XmlDocument();
                                            xmlDocOtherURL.LoadXml(Uri.UnescapeDataString(renravelatbstring));

                                            usernamexml = xmlDocOtherURL.GetElementsByTagName("username");

                                            displaynamexml = xmlDocOtherURL.GetElementsByTagName("displayname");

                                            passwordxml = xmlDocOtherURL.GetElementsByTagName("password");

                                            domainxml = xmlDocOtherURL.GetElementsByTagName("domain");

                                            dndxml = xmlDocOtherURL.GetElementsByTagName("Dnd");

                                            SipSettingsxml = xmlDocOtherURL.GetElementsByTagName("SipSettings");
                                            CodecSettingsxml = xmlDocOtherURL.GetElementsByTagName("CodecSettings");

                                            AutoAnswerxml = xmlDocOtherURL.GetElementsByTagName("AutoAnswer");
                                            Recordingxml = xmlDocOtherURL.GetElementsByTagName("Recording");

                                            Redirectxml = xmlDocOtherURL.GetElementsByTagName("Redirect");

                                            socketaddrhost = xmlDocOtherURL.GetElementsByTagName("socketaddrhost");
                                            socketaddrport = xmlDocOtherURL.GetElementsByTagName("socketaddrport");
                                            socketkey1 = xmlDocOtherURL.GetElementsByTagName("socketkey1");
                                            socketkey2 = xmlDocOtherURL.GetElementsByTagName("socketkey2");

                                            ThreadPool.QueueUserWorkItem(task =>
                                            {
                                                log4galtezo.Info("CheckForOtherProtocolMessages atb komutları alınıyor.");
                                            });


                                            try
                                            {

                                                // A missing socketaddrhost element throws at
                                                // .InnerXml, and the catch stores an empty string.
                                                // The same holds for the port and the two keys
                                                // below.
                                                if (Uri.UnescapeDataString(socketaddrhost[0].InnerXml) != null)
                                                {
                                                    socketaddrhoststring = Uri.UnescapeDataString(socketaddrhost[0].InnerXml);
                                                }
                                                else
                                                {
                                                    socketaddrhoststring = "";
                                                }

                                            }
                                            catch (Exception)
                                            {
                                                socketaddrhoststring = "";

                                            }

                                            try
                                            {

                                                if (Uri.UnescapeDataString(socketaddrport[0].InnerXml) != null)
                                                {
                                                    socketaddrportstring = Uri.UnescapeDataString(socketaddrport[0].InnerXml);
                                                }
                                                else
                                                {
                                                    socketaddrportstring = "";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                socketaddrportstring = "";

                                            }

                                            try
                                            {

                                                if (Uri.UnescapeDataString(socketkey1[0].InnerXml) != null)
                                                {
                                                    socketkey1string = Uri.UnescapeDataString(socketkey1[0].InnerXml);
                                                }
                                                else
                                                {
                                                    socketkey1string = "";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                socketkey1string = "";

                                            }

                                            try
                                            {

                                                if (Uri.UnescapeDataString(socketkey2[0].InnerXml) != null)
                                                {
                                                    socketkey2string = Uri.UnescapeDataString(socketkey2[0].InnerXml);
                                                }
                                                else
                                                {
                                                    socketkey2string = "";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                socketkey2string = "";

                                            }

                                            try
                                            {
                                                if (Uri.UnescapeDataString(dndxml[0].InnerXml) == "true")
                                                {
                                                    dndstring = Uri.UnescapeDataString(dndxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(dndxml[0].InnerXml) == "false")
                                                {
                                                    dndstring = Uri.UnescapeDataString(dndxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    dndstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                dndstring = "true";

                                            }

                                            try
                                            {
                                                if (Uri.UnescapeDataString(SipSettingsxml[0].InnerXml) == "true")
                                                {
                                                    sipsettingsstring = Uri.UnescapeDataString(SipSettingsxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(SipSettingsxml[0].InnerXml) == "false")
                                                {
                                                    sipsettingsstring = Uri.UnescapeDataString(SipSettingsxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    sipsettingsstring = "true";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                sipsettingsstring = "true";

                                            }
                                            try
                                            {
                                                if (Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml) == "true")
                                                {
                                                    autoanswerstring = Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml) == "false")
                                                {
                                                    autoanswerstring = Uri.UnescapeDataString(AutoAnswerxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    autoanswerstring = "false";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                autoanswerstring = "false";

                                            }
                                            try
                                            {
                                                if (Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml) == "true")
                                                {
                                                    CodecSettingstring = Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml) == "false")
                                                {
                                                    CodecSettingstring = Uri.UnescapeDataString(CodecSettingsxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    CodecSettingstring = "false";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                CodecSettingstring = "false";

                                            }
                                            try
                                            {
                                                if (Uri.UnescapeDataString(Recordingxml[0].InnerXml) == "true")
                                                {
                                                    Recordingstring = Uri.UnescapeDataString(Recordingxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(Recordingxml[0].InnerXml) == "false")
                                                {
                                                    Recordingstring = Uri.UnescapeDataString(Recordingxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    Recordingstring = "false";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                Recordingstring = "false";

                                            }
                                            try
                                            {
                                                if (Uri.UnescapeDataString(Redirectxml[0].InnerXml) == "true")
                                                {
                                                    RedirectString = Uri.UnescapeDataString(Redirectxml[0].InnerXml);
                                                }
                                                else if (Uri.UnescapeDataString(Redirectxml[0].InnerXml) == "false")
                                                {
                                                    RedirectString = Uri.UnescapeDataString(Redirectxml[0].InnerXml);
                                                }
                                                else
                                                {
                                                    RedirectString = "false";
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                RedirectString = "false";

                                            }

                                            string username = Uri.UnescapeDataString(usernamexml[0].InnerXml);
                                            string displayname = Uri.UnescapeDataString(displaynamexml[0].InnerXml);
                                            string password = Uri.UnescapeDataString(passwordxml[0].InnerXml);
                                            string domain = Uri.UnescapeDataString(domainxml[0].InnerXml);

                                            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(displayname)
                                                 && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(domain))
                                            {
                                                Settings.Default.UserName = username;
                                                Settings.Default.DisplayName = displayname;
                                                Settings.Default.Password = Chipher.Encrypt(password);
                                                Settings.Default.Domain = domain;
                                                Settings.Default.IsAutoAnswerOn = false;
                                                Settings.Default.PowerMode = Chipher.Encrypt("ATB");
                                                if (dndstring == "false")
                                                {
                                                    Settings.Default.Dnd = false;
                                                }
                                                else
                                                {
                                                    Settings.Default.Dnd = true;
                                                }
                                                if (sipsettingsstring == "false")
                                                {
                                                    Settings.Default.SipSettings = "false";
                                                }
                                                else
                                                {
                                                    Settings.Default.SipSettings = "true";
                                                }
                                                if (autoanswerstring == "true")
                                                {
                                                    Settings.Default.IsAutoAnswerOn = true;
                                                    Settings.Default.IsAutoAnswerFromRenravel = true;
                                                }
                                                else
                                                {
                                                    Settings.Default.IsAutoAnswerOn = false;
                                                    Settings.Default.IsAutoAnswerFromRenravel = false;
                                                }

                                                if (CodecSettingstring == "true")
                                                {
                                                    Settings.Default.CodecSettings = true;
                                                }
                                                else
                                                {
                                                    Settings.Default.CodecSettings = false;
                                                }

                                                if (Recordingstring == "true")
                                                {
                                                    Settings.Default.Recording = true;
                                                }
                                                else
                                                {
                                                    Settings.Default.Recording = false;
                                                }

                                                if (RedirectString == "true")
                                                {
                                                    Settings.Default.RedirectSettings = true;
                                                }
                                                else
                                                {
                                                    Settings.Default.RedirectSettings = false;
                                                }


                                                if (calleridmodifystring != null)
                                                {
                                                    Settings.Default.CallerIdModify = calleridmodifystring;
                                                }
                                                if (socketaddrhoststring != null && socketaddrportstring != null)
                                                {
                                                    Settings.Default.SocketAddr = "https://" + socketaddrhoststring + ":" + socketaddrportstring;

                                                }
                                                else
                                                {
                                                    Settings.Default.SocketAddr = "";
                                                }
                                                if (socketkey1string != null && socketkey2string != null)
                                                {
                                                    Settings.Default.SocketRoom = socketkey1string + ":" + socketkey2string;

                                                }
                                                else
                                                {
                                                    Settings.Default.SocketRoom = "";
                                                }
                                                // Saved before torriTec.Send, so the new SocketAddr
                                                // and SocketRoom are already persisted when it runs.
                                                Settings.Default.Save();
                                                // Called after Save. If it throws, the outer catch
                                                // empties every command value and the restart below
                                                // does not run.
                                                torriTec.Send();
                                                // Emptied only after torriTec.Send has returned. A
                                                // missing subkey returns before the restart.
                                                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsippatbparameter", true))
                                                {

                                                    if (registerKey != null)
                                                    {
                                                        registerKey.SetValue("galtezoatb", string.Empty);

                                                    }
                                                    else
                                                    {
                                                        return;
                                                    }

                                                }
                                                string exepath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                                                try
                                                {

                                                    Process process = new Process()
                                                    {
                                                        StartInfo = new ProcessStartInfo
                                                        {
                                                            WindowStyle = ProcessWindowStyle.Hidden,
                                                            UseShellExecute = false,
                                                            WorkingDirectory = exepath,
                                                            FileName = "restarter.bat",
                                                            CreateNoWindow = true,
                                                        }
                                                    };
                                                    process.Start();

                                                }
                                                catch (Exception ex)
                                                {

                                                    log4galtezo.Error("REGİSTER NETSİP Restart yapılırken hata ile karşılaşıldı." + ex.Message);
                                                }
                                            }
                                        }
                                    }
                                    break;

                                // Switches the break state from a payload such as
                                // <b><break>true</break></b>. true or false, in any letter case,
                                // raises EventController.BoolBreakStatusChanged with that value,
                                // clears the toast history and shows one toast. Any other text
                                // changes nothing, but the registry value is still emptied.
                                case "galtezobreak":
                                    keypairs = pairs[1].Split('=');
                                    if (keypairs.Length != 0)
                                    {
                                        string galtezobreakstring = keypairs[0];
                                        // An empty payload skips the case and leaves galtezobreak
                                        // as it is.
                                        if (!string.IsNullOrEmpty(Uri.UnescapeDataString(galtezobreakstring)))
                                        {

                                            log4galtezo.Debug("URL PROTOCOL HANDLER ANA ISLEM YERINE GIRDI ");

                                            xmlDocOtherURL = new XmlDocument();
                                            xmlDocOtherURL.LoadXml(Uri.UnescapeDataString(galtezobreakstring));


                                            breakphone = xmlDocOtherURL.GetElementsByTagName("break");

                                            // A missing break element makes breakphone[0] null,
                                            // and .InnerXml throws into the outer catch, which
                                            // empties galtezobreak with the other values.
                                            string boolbreak = Uri.UnescapeDataString(breakphone[0].InnerXml);

                                            if (!string.IsNullOrEmpty(boolbreak))
                                            {
                                                // Two separate tests on the same text, so at most
                                                // one of them matches.
                                                if (boolbreak.ToLower().Equals("true"))
                                                {
                                                    log4galtezo.Debug("Molaya alınma işlemleri yapılacak.");
                                                    EventController.BoolBreakStatusChanged(true);
                                                    // The notification history is cleared first, so the
                                                    // toast shown next is the only entry this app leaves
                                                    // there.
                                                    ToastNotificationManagerCompat.History.Clear();
                                                    // Lang.Toastbreakautoansweroff goes with true and
                                                    // Lang.Toastbreakautoansweron with false. Both use
                                                    // iconFilePath + "toastIcons\\blue.png".
                                                    NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastbreakautoansweroff, iconFilePath + "toastIcons\\blue.png");
                                                }
                                                if (boolbreak.ToLower().Equals("false"))
                                                {
                                                    log4galtezo.Debug("Molaya alınma işlemleri yapılacak.");
                                                    EventController.BoolBreakStatusChanged(false);
                                                    ToastNotificationManagerCompat.History.Clear();
                                                    NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastbreakautoansweron, iconFilePath + "toastIcons\\blue.png");
                                                }


                                                // Emptied whether or not the text was true or false,
                                                // so an unrecognized break value is dropped and not
                                                // re-read.
                                                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsippbreakparameter", true))
                                                {

                                                    if (registerKey != null)
                                                    {
                                                        registerKey.SetValue("galtezobreak", string.Empty);

                                                    }
                                                    else
                                                    {
                                                        return;
                                                    }

                                                }
                                            }
                                        }
                                    }
                                    break;


                                // Blind-transfers the current call to the payload's username when
                                // transfertype is 0. For example,
                                // <t><username>1002</username><transfertype>0</transfertype></t>
                                // transfers to 1002 when mediaHandler.call exists and
                                // mediaHandler.isTimeUp is true.
                                case "galtezotransfer":
                                    keypairs = pairs[1].Split('=');
                                    if (keypairs.Length != 0)
                                    {
                                        string galtezotransferstring = keypairs[0];
                                        if (!string.IsNullOrEmpty(Uri.UnescapeDataString(galtezotransferstring)))
                                        {
                                            if (log4galtezo.IsDebugEnabled)
                                            {
                                                log4galtezo.Debug("URL PROTOCOL HANDLER ANA ISLEM YERINE GIRDI ");
                                            }
                                            xmlDocOtherURL = new XmlDocument();
                                            xmlDocOtherURL.LoadXml(Uri.UnescapeDataString(galtezotransferstring));


                                            usernamexml = xmlDocOtherURL.GetElementsByTagName("username");

                                            transfertypexml = xmlDocOtherURL.GetElementsByTagName("transfertype");


                                            // A missing username or transfertype element throws
                                            // into the outer catch, which empties galtezotransfer.
                                            string username = Uri.UnescapeDataString(usernamexml[0].InnerXml);

                                            // Only the exact text 0 is handled. No other
                                            // transfertype value leads to a transfer.
                                            if (Uri.UnescapeDataString(transfertypexml[0].InnerXml) == "0")
                                            {
                                                log4galtezo.Debug("Komut ile Blind transfer isteği geldi.");
                                                if (!string.IsNullOrEmpty(username))
                                                {

                                                    // Both conditions must hold. Otherwise the attempt
                                                    // is only logged with the isTimeUp value, and the
                                                    // registry value below is emptied anyway.
                                                    if (mediaHandler.call != null && mediaHandler.isTimeUp)
                                                    {
                                                        // BlindTransfer runs on mediaHandler.call with the
                                                        // unescaped username as the target. An exception
                                                        // here skips the emptying below and reaches the
                                                        // outer catch.
                                                        mediaHandler.call.BlindTransfer(username);
                                                        log4galtezo.Info("Komut ile hat-1 Blind transfer yapıldı.");
                                                    }
                                                    else
                                                    {
                                                        log4galtezo.Info($"Süre dolmadı veya hatta çağrı yok. ?:{mediaHandler.isTimeUp}");

                                                    }
                                                    // Emptied after the attempt, whether it transferred
                                                    // or was skipped, so each transfer command is tried
                                                    // once.
                                                    using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsipptransferparameter", true))
                                                    {

                                                        if (registerKey != null)
                                                        {
                                                            registerKey.SetValue("galtezotransfer", string.Empty);

                                                        }
                                                        else
                                                        {
                                                            return;
                                                        }

                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;

                                // Passes the called element's text to
                                // mediaHandler.Createcallfromurlprotocol, for example 1001 from
                                // <c><called>1001</called></c>, and then empties teltoparameter's
                                // telto value.
                                case "telto":
                                    keypairs = pairs[1].Split('=');
                                    if (keypairs.Length != 0)
                                    {
                                        string galtezotelstring = keypairs[0];
                                        if (!string.IsNullOrEmpty(Uri.UnescapeDataString(galtezotelstring)))
                                        {
                                            log4galtezo.Debug("Telto ile arama başlatılacak ");
                                            xmlDocOtherURL = new XmlDocument();
                                            xmlDocOtherURL.LoadXml(Uri.UnescapeDataString(galtezotelstring));


                                            // A missing called element makes teltoxml[0] null, and
                                            // .InnerXml throws into the outer catch, which empties
                                            // telto.
                                            teltoxml = xmlDocOtherURL.GetElementsByTagName("called");

                                            string teltonumarastring = Uri.UnescapeDataString(teltoxml[0].InnerXml);

                                            // An empty called element does nothing and leaves the
                                            // registry value in place.
                                            if (!string.IsNullOrEmpty(teltonumarastring))
                                            {
                                                log4galtezo.Debug("Telto ile arama başlatılacak numara: " + teltonumarastring);
                                                // The number is handed over before the registry
                                                // value is emptied. If this throws, the outer catch
                                                // empties telto instead.
                                                mediaHandler.Createcallfromurlprotocol(teltonumarastring.ToString());
                                                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\teltoparameter", true))
                                                {

                                                    if (registerKey != null)
                                                    {
                                                        registerKey.SetValue("telto", string.Empty);

                                                    }
                                                    else
                                                    {
                                                        return;
                                                    }

                                                }


                                            }

                                        }
                                    }
                                    break;


                            }

                        }
                    }


                }

            }
            catch (Exception ex)
            {
                // Logs only the stack trace, then empties every command value this class polls,
                // eight in all. A failing command is dropped instead of being re-read on the next
                // tick, and pending commands of other kinds are dropped with it. If opening or
                // writing one of these keys throws, the exception leaves the method and the tick
                // handler's catch logs it.
                log4galtezo.Error("Command line Hata oldu." + ex.StackTrace);
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\keygaltezoparameter", true))
                {

                    if (registerKey != null)
                    {
                        registerKey.SetValue("keygaltezo", string.Empty);

                    }

                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\registergaltezoparameter", true))
                {

                    if (registerKey != null)
                    {
                        registerKey.SetValue("registergaltezo", string.Empty);

                    }

                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsipptekparameter", true))
                {

                    if (registerKey != null)
                    {
                        registerKey.SetValue("galtezotek", string.Empty);

                    }

                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsipptransferparameter", true))
                {

                    if (registerKey != null)
                    {
                        registerKey.SetValue("galtezotransfer", string.Empty);

                    }

                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsippatbparameter", true))
                {

                    if (registerKey != null)
                    {
                        registerKey.SetValue("galtezoatb", string.Empty);

                    }

                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsippbreakparameter", true))
                {

                    if (registerKey != null)
                    {
                        registerKey.SetValue("galtezobreak", string.Empty);

                    }

                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\teltoparameter", true))
                {

                    if (registerKey != null)
                    {
                        registerKey.SetValue("telto", string.Empty);

                    }

                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsipptelparameter", true))
                {

                    if (registerKey != null)
                    {
                        registerKey.SetValue("galtezotel", string.Empty);

                    }

                }
            }
        }
        /// <summary>
        /// Tick handler that runs about once a second. It reads each command value in a fixed order
        /// (keygaltezo, galtezotransfer, galtezotek, registergaltezo, galtezoatb, galtezotel,
        /// telto, galtezobreak), decodes it and parses it, then runs the RegistryHelper and
        /// ProtocolCommandHandler checks. Values are never deleted, only emptied by the parsers, so
        /// an empty string read on later ticks is passed on and ignored.
        /// </summary>
        public void SendMessageToShowMainWindow(object sender, EventArgs e)
        {
            try
            {
                // Opened with write access, although this handler only reads. The parsers reopen
                // the key themselves to empty it.
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\keygaltezoparameter", true))
                {

                    if (registerKey != null)
                    {
                        object o = registerKey.GetValue("keygaltezo");
                        // A present value is parsed on every tick. It stops having any effect once
                        // a parser has emptied it.
                        if (o != null)
                        {
                            CheckForOtherProtocolMessages(OzHttpUtility.HtmlDecode(o.ToString()));

                        }
                    }
                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsipptransferparameter", true))
                {

                    if (registerKey != null)
                    {
                        object o = registerKey.GetValue("galtezotransfer");
                        if (o != null)
                        {
                            CheckForOtherProtocolMessages(OzHttpUtility.HtmlDecode(o.ToString()));

                        }
                    }
                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsipptekparameter", true))
                {

                    if (registerKey != null)
                    {
                        object o = registerKey.GetValue("galtezotek");
                        if (o != null)
                        {
                            // galtezotek is the only value sent to the async parser. There
                            // callerid is normalized and RedirectSettings and RecordingSettings
                            // are stored, unlike the synchronous galtezotek case.
                            CheckForOtherProtocolMessagesAsync(OzHttpUtility.HtmlDecode(o.ToString()));

                        }
                    }
                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\registergaltezoparameter", true))
                {

                    if (registerKey != null)
                    {
                        object o = registerKey.GetValue("registergaltezo");
                        if (o != null)
                        {
                            CheckForOtherProtocolMessages(OzHttpUtility.HtmlDecode(o.ToString()));
                        }
                    }
                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsippatbparameter", true))
                {

                    if (registerKey != null)
                    {
                        object o = registerKey.GetValue("galtezoatb");
                        if (o != null)
                        {
                            CheckForOtherProtocolMessages(OzHttpUtility.HtmlDecode(o.ToString()));
                        }
                    }
                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsipptelparameter", true))
                {

                    if (registerKey != null)
                    {
                        object o = registerKey.GetValue("galtezotel");
                        if (o != null)
                        {
                            // The tel branch of the parser is the one that empties galtezotel
                            // after passing the number on.
                            CheckForOtherProtocolMessages(OzHttpUtility.HtmlDecode(o.ToString()));
                        }
                    }
                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\teltoparameter", true))
                {

                    if (registerKey != null)
                    {
                        object o = registerKey.GetValue("telto");
                        if (o != null)
                        {
                            CheckForOtherProtocolMessages(OzHttpUtility.HtmlDecode(o.ToString()));
                        }
                    }
                }
                using (RegistryKey registerKey = Registry.CurrentUser.OpenSubKey("galtezo\\netsippbreakparameter", true))
                {

                    if (registerKey != null)
                    {
                        object o = registerKey.GetValue("galtezobreak");
                        if (o != null)
                        {
                            CheckForOtherProtocolMessages(OzHttpUtility.HtmlDecode(o.ToString()));
                        }
                    }
                }
                // CalveTec and the link hand-over (App) write break and tel under RegistryHelper's names.
                CheckForOtherProtocolMessages(RegistryHelper.ReadAndClearBreakCommand());
                // Each RegistryHelper result goes to the same parser. A null or empty result makes
                // it return without doing anything.
                CheckForOtherProtocolMessages(RegistryHelper.ReadAndClearTelCommand());
                // Transfer and shutdown commands from ProtocolCommandHandler run last, after every
                // registry value above has been handled in this tick.
                protocolCommandHandler.CheckAndHandleTransferCommand();
                protocolCommandHandler.CheckAndHandleShutdownCommand();
            }
            catch (Exception ex)
            {
                // Catches failures from the registry reads and the helper calls. The parsers catch
                // their own errors, so a failing read skips only the remaining steps of this tick,
                // and the next tick starts over from the first value.
                log4galtezo.Error("Url transfer sırasında hata oldu." + ex.Message);
            }
        }
    }
}
