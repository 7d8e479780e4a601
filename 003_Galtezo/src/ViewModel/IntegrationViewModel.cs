/*
 * Binds a settings form for two integrations that respond to call events. One sends the chosen
 * events to a URL with POST or GET. The other opens the chosen events in a browser. The
 * constructor fills the event choice lists from Lang, then reads the stored Settings values back
 * into the bindable properties. Each of the two commands reads the current properties, builds
 * comma-joined lists of "Name@value" entries, writes them to Settings.Default, saves, and shows a
 * toast. The stored strings are the only state passed from a save to the next construction, so the
 * save format and the constructor's parsing must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Galtezo.Commands;
using Galtezo.Logger;
using Galtezo.Model.NotificationService;
using Galtezo.Properties;
using Galtezo.Properties.Languages;
using Ozeki.Common;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Security;

namespace Galtezo.ViewModel
{
    /// <summary>
    /// Implements INotifyPropertyChanged by hand. Each string and bool property raises
    /// PropertyChanged through OnPropertyChanged, and only when the assigned value differs from the
    /// stored one.
    /// </summary>
    public class IntegrationViewModel : INotifyPropertyChanged
    {
        #region Fields
        #region private fields
        /// <summary>
        /// Backing store for eventlistforsend, filled by the constructor with five event names from
        /// Lang. It is public, so code that writes it directly skips the PropertyChanged raised by
        /// the property setter.
        /// </summary>
        public ObservableCollection<string> _eventlistforsend;
        /// <summary>
        /// Backing store for eventlistforopenbrowser, to which the constructor adds six event names
        /// from Lang.
        /// </summary>
        public ObservableCollection<string> _eventlistforopenbrowser;
        /// <summary>
        /// Cached command, created on the first read of SubmitCheckPostAddressCommand and returned
        /// unchanged after that.
        /// </summary>
        public ICommand _SubmitCheckPostAddressCommand;
        /// <summary>
        /// Cached command for the browser path, created lazily the same way by
        /// SubmitCheckBrowserAddressCommand.
        /// </summary>
        public ICommand _SubmitCheckBrowserAddressCommand;
        #endregion
        #region public fields
        /// <summary>
        /// Private auto-property used as the store for PostURL. The constructor writes it directly,
        /// which raises no PropertyChanged.
        /// </summary>
        string postURL { get; set; }
        /// <summary>
        /// The submit command trims this value and saves it as Settings.Default.PostURL. String !=
        /// compares by value, so assigning equal text raises no notification.
        /// </summary>
        public string PostURL
        {
            get { return postURL; }
            set
            {
                if (postURL != value)
                {
                    postURL = value;
                    OnPropertyChanged("PostURL");
                }
            }
        }
        /// <summary>
        /// Store for the method choice. True means POST and false means GET.
        /// </summary>
        bool isSelectedPostOrGetMethod { get; set; }
        /// <summary>
        /// The submit writes "POST" or "GET" from this flag. The constructor starts it at true and
        /// sets it to false only when the stored method equals "GET" exactly.
        /// </summary>
        public bool IsSelectedPostOrGetMethod
        {
            get { return isSelectedPostOrGetMethod; }
            set
            {
                if (isSelectedPostOrGetMethod != value)
                {
                    isSelectedPostOrGetMethod = value;
                    OnPropertyChanged("IsSelectedPostOrGetMethod");
                }
            }
        }

        /// <summary>
        /// Public auto-property used as the store for Direction2send. Assigning it directly
        /// bypasses the change notification of the wrapping property. The same store-plus-property
        /// pattern repeats for every field below.
        /// </summary>
        public String direction2send { get; set; }
        /// <summary>
        /// Its trimmed text is saved as the value of a Direction@ entry in Parameters2Send. Left
        /// empty, no entry is written and the constructor leaves the field empty.
        /// </summary>
        public string Direction2send
        {
            get { return direction2send; }
            set
            {
                if (direction2send != value)
                {
                    direction2send = value;
                    OnPropertyChanged("Direction2send");
                }
            }
        }
        public String dndagent2send { get; set; }
        /// <summary>
        /// Saved as a Dndagent@ entry. It is restored by matching the text "Dndagent", which a
        /// Dnddate entry's name does not contain, so the two read back independently.
        /// </summary>
        public string Dndagent2send
        {
            get { return dndagent2send; }
            set
            {
                if (dndagent2send != value)
                {
                    dndagent2send = value;
                    OnPropertyChanged("Dndagent2send");
                }
            }
        }

        public String dnddate2send { get; set; }
        /// <summary>
        /// Saved as a Dnddate@ entry and restored from the last stored entry that contains
        /// "Dnddate".
        /// </summary>
        public string Dnddate2send
        {
            get { return dnddate2send; }
            set
            {
                if (dnddate2send != value)
                {
                    dnddate2send = value;
                    OnPropertyChanged("Dnddate2send");
                }
            }
        }
        public String transferer2send { get; set; }
        /// <summary>
        /// Saved as a Transferer@ entry. "Transferer" and "Transferdate" are not substrings of one
        /// another, so the name lookups on load can't swap them.
        /// </summary>
        public string Transferer2send
        {
            get { return transferer2send; }
            set
            {
                if (transferer2send != value)
                {
                    transferer2send = value;
                    OnPropertyChanged("Transferer2send");
                }
            }
        }

        public String transferdate2send { get; set; }
        /// <summary>
        /// Saved as a Transferdate@ entry in Parameters2Send and restored from the last stored
        /// entry containing that name.
        /// </summary>
        public string Transferdate2send
        {
            get { return transferdate2send; }
            set
            {
                if (transferdate2send != value)
                {
                    transferdate2send = value;
                    OnPropertyChanged("Transferdate2send");
                }
            }
        }
        public String scenario2send { get; set; }
        /// <summary>
        /// Saved as a Scenario@ entry in Parameters2Send. The constructor restores it from the last
        /// stored entry that contains "Scenario".
        /// </summary>
        public string Scenario2send
        {
            get { return scenario2send; }
            set
            {
                if (scenario2send != value)
                {
                    scenario2send = value;
                    OnPropertyChanged("Scenario2send");
                }
            }
        }
        public String calldate2send { get; set; }
        /// <summary>
        /// Saved as a Calldate@ entry. "Calldate" and "Called" are not substrings of one another,
        /// so each lookup finds only its own entry name.
        /// </summary>
        public string Calldate2send
        {
            get { return calldate2send; }
            set
            {
                if (calldate2send != value)
                {
                    calldate2send = value;
                    OnPropertyChanged("Calldate2send");
                }
            }
        }
        public String callid2send { get; set; }
        /// <summary>
        /// Saved as a Callid@ entry. On load it is taken only from entries containing "Callid@" but
        /// not "TargetCallid@", because "TargetCallid@x" also contains "Callid@".
        /// </summary>
        public string Callid2send
        {
            get { return callid2send; }
            set
            {
                if (callid2send != value)
                {
                    callid2send = value;
                    OnPropertyChanged("Callid2send");
                }
            }
        }

        public String duration2send { get; set; }
        /// <summary>
        /// Saved as a Duration@ entry in Parameters2Send and restored from the last stored entry
        /// containing "Duration".
        /// </summary>
        public string Duration2send
        {
            get { return duration2send; }
            set
            {
                if (duration2send != value)
                {
                    duration2send = value;
                    OnPropertyChanged("Duration2send");
                }
            }
        }
        public String targetcallid2send { get; set; }
        /// <summary>
        /// Saved as a TargetCallid@ entry. A plain Callid@ entry does not contain "TargetCallid",
        /// so the FirstOrDefault lookup for this field can't pick it.
        /// </summary>
        public string TargetCallid2send
        {
            get { return targetcallid2send; }
            set
            {
                if (targetcallid2send != value)
                {
                    targetcallid2send = value;
                    OnPropertyChanged("TargetCallid2send");
                }
            }
        }
        public String called2send { get; set; }
        /// <summary>
        /// Saved as a Called@ entry. A Caller entry does not contain "Called" because the two names
        /// differ in their last letter.
        /// </summary>
        public string Called2send
        {
            get { return called2send; }
            set
            {
                if (called2send != value)
                {
                    called2send = value;
                    OnPropertyChanged("Called2send");
                }
            }
        }
        public String caller2send { get; set; }
        /// <summary>
        /// Saved as a Caller@ entry. The send list has no CallerName entry, so the constructor can
        /// search this list for "Caller" without the '@'.
        /// </summary>
        public string Caller2send
        {
            get { return caller2send; }
            set
            {
                if (caller2send != value)
                {
                    caller2send = value;
                    OnPropertyChanged("Caller2send");
                }
            }
        }

        public String extraEventParameter1 { get; set; }
        /// <summary>
        /// Value half of the first extra pair for the send integration. It is saved only when both
        /// it and ExtraEventParameterKey1 are non-empty after the IsNullOrEmpty check.
        /// </summary>
        public string ExtraEventParameter1
        {
            get { return extraEventParameter1; }
            set
            {
                if (extraEventParameter1 != value)
                {
                    extraEventParameter1 = value;
                    OnPropertyChanged("ExtraEventParameter1");
                }
            }
        }
        public String extraEventParameter2 { get; set; }
        public string ExtraEventParameter2
        {
            get { return extraEventParameter2; }
            set
            {
                if (extraEventParameter2 != value)
                {
                    extraEventParameter2 = value;
                    OnPropertyChanged("ExtraEventParameter2");
                }
            }
        }
        public String extraEventParameter3 { get; set; }
        public string ExtraEventParameter3
        {
            get { return extraEventParameter3; }
            set
            {
                if (extraEventParameter3 != value)
                {
                    extraEventParameter3 = value;
                    OnPropertyChanged("ExtraEventParameter3");
                }
            }
        }
        public String extraEventParameterKey1 { get; set; }
        /// <summary>
        /// Name half of the first extra send pair, written before the '@' of the saved entry. On
        /// reload the name ends at the first '@', so a name holding '@' would be cut there.
        /// </summary>
        public string ExtraEventParameterKey1
        {
            get { return extraEventParameterKey1; }
            set
            {
                if (extraEventParameterKey1 != value)
                {
                    extraEventParameterKey1 = value;
                    OnPropertyChanged("ExtraEventParameterKey1");
                }
            }
        }
        public String extraEventParameterKey2 { get; set; }
        public string ExtraEventParameterKey2
        {
            get { return extraEventParameterKey2; }
            set
            {
                if (extraEventParameterKey2 != value)
                {
                    extraEventParameterKey2 = value;
                    OnPropertyChanged("ExtraEventParameterKey2");
                }
            }
        }
        public String extraEventParameterKey3 { get; set; }
        public string ExtraEventParameterKey3
        {
            get { return extraEventParameterKey3; }
            set
            {
                if (extraEventParameterKey3 != value)
                {
                    extraEventParameterKey3 = value;
                    OnPropertyChanged("ExtraEventParameterKey3");
                }
            }
        }

        public String extraParameter1 { get; set; }
        /// <summary>
        /// Value half of the first extra pair for the browser integration. The constructor writes
        /// its store extraParameter1 directly, as it does for the other two browser pairs.
        /// </summary>
        public string ExtraParameter1
        {
            get { return extraParameter1; }
            set
            {
                if (extraParameter1 != value)
                {
                    extraParameter1 = value;
                    OnPropertyChanged("ExtraParameter1");
                }
            }
        }
        public String extraParameterKey1 { get; set; }
        /// <summary>
        /// Name half of the first extra browser pair. It is saved with its value as "name@value" in
        /// ExtraParameters2OpenBrowser only when both halves are non-empty.
        /// </summary>
        public string ExtraParameterKey1
        {
            get { return extraParameterKey1; }
            set
            {
                if (extraParameterKey1 != value)
                {
                    extraParameterKey1 = value;
                    OnPropertyChanged("ExtraParameterKey1");
                }
            }
        }
        public String extraParameter2 { get; set; }
        public string ExtraParameter2
        {
            get { return extraParameter2; }
            set
            {
                if (extraParameter2 != value)
                {
                    extraParameter2 = value;
                    OnPropertyChanged("ExtraParameter2");
                }
            }
        }
        public String extraParameterKey2 { get; set; }
        public string ExtraParameterKey2
        {
            get { return extraParameterKey2; }
            set
            {
                if (extraParameterKey2 != value)
                {
                    extraParameterKey2 = value;
                    OnPropertyChanged("ExtraParameterKey2");
                }
            }
        }
        public String extraParameter3 { get; set; }
        public string ExtraParameter3
        {
            get { return extraParameter3; }
            set
            {
                if (extraParameter3 != value)
                {
                    extraParameter3 = value;
                    OnPropertyChanged("ExtraParameter3");
                }
            }
        }
        public String extraParameterKey3 { get; set; }
        public string ExtraParameterKey3
        {
            get { return extraParameterKey3; }
            set
            {
                if (extraParameterKey3 != value)
                {
                    extraParameterKey3 = value;
                    OnPropertyChanged("ExtraParameterKey3");
                }
            }
        }








        public string openBrowserURL { get; set; }
        /// <summary>
        /// Trimmed and saved as Settings.Default.OpenBrowserURL. The constructor restores it into
        /// the store openBrowserURL, or an empty string when nothing is stored.
        /// </summary>
        public string OpenBrowserURL
        {
            get { return openBrowserURL; }
            set
            {
                if (openBrowserURL != value)
                {
                    openBrowserURL = value;
                    OnPropertyChanged("OpenBrowserURL");
                }
            }
        }

        public String called2openbrowser { get; set; }
        /// <summary>
        /// Saved as a Called@ entry in Parameters2OpenBrowser and restored from the last stored
        /// entry containing "Called".
        /// </summary>
        public string Called2openbrowser
        {
            get { return called2openbrowser; }
            set
            {
                if (called2openbrowser != value)
                {
                    called2openbrowser = value;
                    OnPropertyChanged("Called2openbrowser");
                }
            }
        }
        public String caller2openbrowser { get; set; }
        /// <summary>
        /// Saved as a Caller@ entry in Parameters2OpenBrowser. On this list the lookup keeps the
        /// '@' so that it does not stop on CallerName.
        /// </summary>
        public string Caller2openbrowser
        {
            get { return caller2openbrowser; }
            set
            {
                if (caller2openbrowser != value)
                {
                    caller2openbrowser = value;
                    OnPropertyChanged("Caller2openbrowser");
                }
            }
        }

        public String callerName2openbrowser { get; set; }
        /// <summary>
        /// Exists only for the browser integration. It is saved as a CallerName@ entry, which on
        /// load is found by the text "CallerName".
        /// </summary>
        public string CallerName2openbrowser
        {
            get { return callerName2openbrowser; }
            set
            {
                if (callerName2openbrowser != value)
                {
                    callerName2openbrowser = value;
                    OnPropertyChanged("CallerName2openbrowser");
                }
            }
        }






        public String callid2openbrowser { get; set; }
        /// <summary>
        /// Saved as a Callid@ entry in Parameters2OpenBrowser. On load it is restored by the same
        /// loop rule as Callid2send.
        /// </summary>
        public string Callid2openbrowser
        {
            get { return callid2openbrowser; }
            set
            {
                if (callid2openbrowser != value)
                {
                    callid2openbrowser = value;
                    OnPropertyChanged("Callid2openbrowser");
                }
            }
        }


        public String calldate2openbrowser { get; set; }
        /// <summary>
        /// Saved as a Calldate@ entry in Parameters2OpenBrowser and restored from the last stored
        /// entry containing "Calldate".
        /// </summary>
        public string Calldate2openbrowser
        {
            get { return calldate2openbrowser; }
            set
            {
                if (calldate2openbrowser != value)
                {
                    calldate2openbrowser = value;
                    OnPropertyChanged("Calldate2openbrowser");
                }
            }
        }
        public String scenario2openbrowser { get; set; }
        /// <summary>
        /// Saved as a Scenario@ entry in Parameters2OpenBrowser and restored from the last stored
        /// entry containing "Scenario".
        /// </summary>
        public string Scenario2openbrowser
        {
            get { return scenario2openbrowser; }
            set
            {
                if (scenario2openbrowser != value)
                {
                    scenario2openbrowser = value;
                    OnPropertyChanged("Scenario2openbrowser");
                }
            }
        }
        /// <summary>
        /// Event names picked for sending. On submit they are joined with commas into
        /// Settings.Default.Events2Send, and the constructor splits them back.
        /// </summary>
        public ObservableCollection<String> Selectedeventsforsend { get; set; }
        /// <summary>
        /// Event names picked for the browser. They are joined into
        /// Settings.Default.Event2OpenBrowser on submit and split back by the constructor.
        /// </summary>
        public ObservableCollection<String> Selectedeventforopenbrowser { get; set; }

        /// <summary>
        /// Scratch list that is rebuilt on every submit. It is cleared first, then gets one
        /// Name@value entry per non-empty fixed field, in a fixed order.
        /// </summary>
        public List<String> Selectedparametersforsend { get; set; }
        /// <summary>
        /// Scratch list of "key@value" strings for the three extra send pairs, rebuilt on every
        /// submit.
        /// </summary>
        public List<String> Selectedextraparametersforsend { get; set; }

        /// <summary>
        /// Scratch list for the fixed browser fields, cleared and refilled by
        /// SubmitCheckBrowserAddress.
        /// </summary>
        public List<String> Selectedparametersforopenbrowser { get; set; }
        /// <summary>
        /// Scratch list for the three extra browser pairs, cleared and refilled by
        /// SubmitCheckBrowserAddress.
        /// </summary>
        public List<String> Selectedextraparametersforopenbrowser { get; set; }
        #endregion
        /// <summary>
        /// Unlike the string properties, this setter raises PropertyChanged even when the same
        /// collection instance is assigned again.
        /// </summary>
        public ObservableCollection<String> eventlistforsend
        {
            get { return _eventlistforsend; }
            set
            {
                _eventlistforsend = value;
                OnPropertyChanged("eventlistforsend");
            }

        }

        /// <summary>
        /// Same unconditional notification as eventlistforsend. The constructor fills the backing
        /// field, not this property.
        /// </summary>
        public ObservableCollection<String> eventlistforopenbrowser
        {
            get { return _eventlistforopenbrowser; }
            set
            {
                _eventlistforopenbrowser = value;
                OnPropertyChanged("eventlistforopenbrowser");
            }

        }
        /// <summary>
        /// The command is created once and then reused, so every binding that reads this property
        /// gets the same instance.
        /// </summary>
        public ICommand SubmitCheckPostAddressCommand
        {
            get
            {
                if (_SubmitCheckPostAddressCommand == null)
                {
                    _SubmitCheckPostAddressCommand =
                        new RelayCommandGeneral(SubmitCheckPostAddress, CanSubmitCheckPostAddress, false);
                }

                return _SubmitCheckPostAddressCommand;
            }
        }
        /// <summary>
        /// On .NET Framework, this attribute lets the catch block below also catch corrupted-state
        /// exceptions such as access violations, which catch (Exception) would otherwise not
        /// receive.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]

        public void SubmitCheckPostAddress(object sender)
        {
            // Everything up to the toast runs in one try block. If any step throws, the error is
            // logged, Save is never reached and no toast appears, though Settings values assigned
            // before the throw stay changed in memory.
            try
            {
                // Trim throws when PostURL is null. The constructor always gives it a string, so
                // that case arises only if a binding assigns null.
                Settings.Default.PostURL = PostURL.Trim();
                //get selected event names for send
                if (Selectedeventsforsend != null)
                {
                    // Each selected name becomes one comma-separated item; for example, [A, B]
                    // gives "A,B". The constructor splits on commas, so a name containing a comma
                    // would come back as two.
                    string eventstosend = string.Join(",", ConvertAll<string, string>(Selectedeventsforsend.ToArray(),
                        i => i.ToString()));
                    Settings.Default.Events2Send = eventstosend;
                }

                //get selected parameters for send event
                Selectedparametersforsend.Clear();
                // Both lists are cleared so they hold only the current field values. Without this,
                // each later submit would append another copy of every entry.
                Selectedextraparametersforsend.Clear();

                // The flag picks between the only two method strings this class writes, "POST" and
                // "GET".
                if (IsSelectedPostOrGetMethod)
                {
                    Settings.Default.Method4EventsSend = "POST";
                }
                else
                {
                    Settings.Default.Method4EventsSend = "GET";
                }
                // Entries are added in this fixed order, so Caller always precedes Called, Callid
                // and the rest in Parameters2Send. Whitespace-only text passes this check and
                // gives an entry with an empty value, for example "Caller@", which the constructor
                // skips on load.
                if (!string.IsNullOrEmpty(Caller2send))
                {
                    Selectedparametersforsend.Add("Caller@" + Caller2send.Trim());
                }
                if (!string.IsNullOrEmpty(Called2send))
                {
                    Selectedparametersforsend.Add("Called@" + Called2send.Trim());
                }
                if (!string.IsNullOrEmpty(Callid2send))
                {
                    Selectedparametersforsend.Add("Callid@" + Callid2send.Trim());
                }
                if (!string.IsNullOrEmpty(TargetCallid2send))
                {
                    Selectedparametersforsend.Add("TargetCallid@" + TargetCallid2send.Trim());
                }
                if (!string.IsNullOrEmpty(Duration2send))
                {
                    Selectedparametersforsend.Add("Duration@" + Duration2send.Trim());
                }
                if (!string.IsNullOrEmpty(Calldate2send))
                {
                    Selectedparametersforsend.Add("Calldate@" + Calldate2send.Trim());
                }
                if (!string.IsNullOrEmpty(Scenario2send))
                {
                    Selectedparametersforsend.Add("Scenario@" + Scenario2send.Trim());
                }

                if (!string.IsNullOrEmpty(Transferdate2send))
                {
                    Selectedparametersforsend.Add("Transferdate@" + Transferdate2send.Trim());
                }
                if (!string.IsNullOrEmpty(Transferer2send))
                {
                    Selectedparametersforsend.Add("Transferer@" + Transferer2send.Trim());
                }

                if (!string.IsNullOrEmpty(Dnddate2send))
                {
                    Selectedparametersforsend.Add("Dnddate@" + Dnddate2send.Trim());
                }
                if (!string.IsNullOrEmpty(Dndagent2send))
                {
                    Selectedparametersforsend.Add("Dndagent@" + Dndagent2send.Trim());
                }
                if (!string.IsNullOrEmpty(Direction2send))
                {
                    Selectedparametersforsend.Add("Direction@" + Direction2send.Trim());
                }
                //extra situation

                if (!string.IsNullOrEmpty(ExtraEventParameterKey1) &&
                    !string.IsNullOrEmpty(ExtraEventParameter1))
                {
                    // A pair is kept only when both halves are non-empty. If pair 1 is blank and
                    // pair 2 holds "src" and "app", the save writes "src@app", and the constructor
                    // loads it into ExtraEventParameterKey1 and ExtraEventParameter1.
                    Selectedextraparametersforsend.Add(ExtraEventParameterKey1.Trim() + "@" +
                                                       ExtraEventParameter1.Trim());
                }
                if (!string.IsNullOrEmpty(ExtraEventParameterKey2) &&
                    !string.IsNullOrEmpty(ExtraEventParameter2))
                {
                    Selectedextraparametersforsend.Add(ExtraEventParameterKey2.Trim() + "@" +
                                                       ExtraEventParameter2.Trim());
                }
                if (!string.IsNullOrEmpty(ExtraEventParameterKey3) &&
                    !string.IsNullOrEmpty(ExtraEventParameter3))
                {
                    Selectedextraparametersforsend.Add(ExtraEventParameterKey3.Trim() + "@" +
                                                       ExtraEventParameter3.Trim());
                }

                // When no fixed field is filled, an empty string is stored. The constructor's
                // IsNullOrEmpty check then leaves all fixed fields empty on load.
                if (Selectedparametersforsend != null && Selectedparametersforsend.Count > 0)
                {
                    string parameterforsend = string.Join(",", ConvertAll<string, string>(
                        Selectedparametersforsend.ToArray(),
                        i => i.ToString()));
                    Settings.Default.Parameters2Send = parameterforsend;
                }
                else
                {
                    Settings.Default.Parameters2Send = "";
                }
                ;
                // Joining an empty list also yields an empty string. So when no pair is kept, this
                // branch stores the same value as the else branch.
                if (Selectedextraparametersforsend != null)
                {
                    string extraparameterforsend = string.Join(",",
                        ConvertAll<string, string>(Selectedextraparametersforsend.ToArray(), i => i.ToString()));
                    Settings.Default.ExtraParameters2Send = extraparameterforsend;
                }
                else
                {
                    Settings.Default.ExtraParameters2Send = "";
                }
                ;

                // Persists every Settings value assigned above in one call; nothing reaches
                // storage before this point.
                Settings.Default.Save();
                // The toast is reached only when every step above returned without throwing. Its
                // icon path is iconFilePath followed by "toastIcons\blue.png".
                NotificationServiceFactory.CreateNotificationService().ShowToast(
                    "Çağrı Olayları Üyeliği Sisteme Kaydedilmiştir.",
                    iconFilePath + @"toastIcons\blue.png");
            }
            catch (Exception ex)
            {
                // The full exception text is logged and not rethrown, so the command's caller sees
                // no error.
                Log4Net.log4galtezo.Error("Post Edilecek URL Kontrol edilirken hata ile karşılaşıldı " + ex.ToString());
            }


        }

        /// <summary>
        /// Returns true for any parameter, including null.
        /// </summary>
        public bool CanSubmitCheckPostAddress(object parameter)
        {
            return true;
        }
        /// <summary>
        /// Created once on the first read and cached in _SubmitCheckBrowserAddressCommand, like the
        /// send command.
        /// </summary>
        public ICommand SubmitCheckBrowserAddressCommand
        {
            get
            {
                if (_SubmitCheckBrowserAddressCommand == null)
                {
                    _SubmitCheckBrowserAddressCommand =
                        new RelayCommandGeneral(SubmitCheckBrowserAddress, CanSubmitCheckBrowserAddress, false);
                }

                return _SubmitCheckBrowserAddressCommand;
            }
        }
        /// <summary>
        /// Returns true for any parameter, including null.
        /// </summary>
        public bool CanSubmitCheckBrowserAddress(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Browser counterpart of SubmitCheckPostAddress.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void SubmitCheckBrowserAddress(object sender)
        {
            // Same flow as the send path, but with no method choice. The fixed fields are Caller,
            // CallerName, Called, Callid, Calldate and Scenario.
            try
            {

                // Throws when OpenBrowserURL is null. That case lands in the catch below, so
                // nothing is saved and no toast is shown.
                Settings.Default.OpenBrowserURL = OpenBrowserURL.Trim();
                //get selected event names for open browser
                if (Selectedeventforopenbrowser != null)
                {
                    // Same comma joining as the send path, written to Event2OpenBrowser.
                    string eventstosend = string.Join(",", ConvertAll<string, string>(Selectedeventforopenbrowser.ToArray(),
                        i => i.ToString()));
                    Settings.Default.Event2OpenBrowser = eventstosend;
                }


                //get selected parameters for browser open event
                Selectedparametersforopenbrowser.Clear();
                // Clearing both lists first keeps a repeated submit from duplicating entries.
                Selectedextraparametersforopenbrowser.Clear();

                // The order here fixes the order in Parameters2OpenBrowser: Caller, CallerName,
                // Called, Callid, Calldate, then Scenario.
                if (!string.IsNullOrEmpty(Caller2openbrowser))
                {
                    Selectedparametersforopenbrowser.Add("Caller@" + Caller2openbrowser.Trim());
                }
                if (!string.IsNullOrEmpty(CallerName2openbrowser))
                {
                    Selectedparametersforopenbrowser.Add("CallerName@" + CallerName2openbrowser.Trim());
                }
                if (!string.IsNullOrEmpty(Called2openbrowser))
                {
                    Selectedparametersforopenbrowser.Add("Called@" + Called2openbrowser.Trim());
                }
                if (!string.IsNullOrEmpty(Callid2openbrowser))
                {
                    Selectedparametersforopenbrowser.Add("Callid@" + Callid2openbrowser.Trim());
                }
                if (!string.IsNullOrEmpty(Calldate2openbrowser))
                {
                    Selectedparametersforopenbrowser.Add("Calldate@" + Calldate2openbrowser.Trim());
                }
                if (!string.IsNullOrEmpty(Scenario2openbrowser))
                {
                    Selectedparametersforopenbrowser.Add("Scenario@" + Scenario2openbrowser.Trim());
                }


                // An extra browser pair is saved only when both key and value are non-empty. The
                // pairs keep their order but lose their slot numbers.
                if(!string.IsNullOrEmpty(ExtraParameterKey1)&&
                   !string.IsNullOrEmpty(ExtraParameter1))
                {
                    Selectedextraparametersforopenbrowser.Add(ExtraParameterKey1.Trim()+"@"+ExtraParameter1.Trim());
                }
                if (!string.IsNullOrEmpty(ExtraParameterKey2) &&
                    !string.IsNullOrEmpty(ExtraParameter2))
                {
                    Selectedextraparametersforopenbrowser.Add(ExtraParameterKey2.Trim() + "@" + ExtraParameter2.Trim());
                }
                if (!string.IsNullOrEmpty(ExtraParameterKey3) &&
                    !string.IsNullOrEmpty(ExtraParameter3))
                {
                    Selectedextraparametersforopenbrowser.Add(ExtraParameterKey3.Trim() + "@" + ExtraParameter3.Trim());
                }



                // An empty list stores an empty string, which the constructor treats as "nothing
                // stored".
                if (Selectedparametersforopenbrowser != null && Selectedparametersforopenbrowser.Count > 0)
                {
                    string parameterforsend = string.Join(",", ConvertAll<string, string>(
                        Selectedparametersforopenbrowser.ToArray(),
                        i => i.ToString()));
                    Settings.Default.Parameters2OpenBrowser = parameterforsend;
                }
                else
                {
                    Settings.Default.Parameters2OpenBrowser = "";
                }

                // The list was cleared above, not replaced, so it is non-null here. Joining an
                // empty list writes an empty string and removes earlier pairs.
                if(Selectedextraparametersforopenbrowser != null)
                {
                    string extraparameterforopenbrowser = string.Join(",",
                        ConvertAll<string, string>(Selectedextraparametersforopenbrowser.ToArray(), i => i.ToString()));
                    Settings.Default.ExtraParameters2OpenBrowser = extraparameterforopenbrowser;
                }
                // A single Save persists the URL, the events and both parameter strings together.
                Settings.Default.Save();
                NotificationServiceFactory.CreateNotificationService().ShowToast(
                    "Çağrı Olaylarını Tarayıcıda Açma Üyeliği Sisteme Kaydedilmiştir.",
                    iconFilePath + @"toastIcons\blue.png");
            }
            catch (Exception ex)
            {
                // Logged with the full exception text; Save and the toast are skipped.
                Log4Net.log4galtezo.Error("Tarayıcıda açılacak URL Kontrol edilirken hata ile karşılaşıldı "+ex.ToString());
            }

        }



        /// <summary>
        /// Maps each element into a new array of the same length. A null array throws at
        /// array.Length, and with the i =&gt; i.ToString() converters used here a null element
        /// throws too. The result is a new array, so callers can't change the source collection
        /// through it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public static TOutput[] ConvertAll<TInput, TOutput>(TInput[] array,
            Converter<TInput, TOutput> converter)
        {
            TOutput[] output = new TOutput[array.Length];
            for (int i = 0; i < array.Length; i++) output[i] = converter(array[i]);
            return output;
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Built once per instance as a field initializer, before the constructor body runs.
        /// Path.Combine with one argument returns it unchanged. The value is the roaming
        /// application-data folder plus a fixed subfolder path ending in a backslash, so the toast
        /// code can append "toastIcons\blue.png" directly.
        /// </summary>
        string iconFilePath =
            System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                @"\Netgsm\Galtezo\netgsmresources\");
        /// <summary>
        /// The order of steps matters. The collections are created first because stored selections
        /// are added to them, and the fixed fields are set to empty before stored values overwrite
        /// them. No PropertyChanged handler can be attached yet, so writing a store or its property
        /// has the same effect here.
        /// </summary>
        public IntegrationViewModel()
        {

            //event checkbox list

            if (_eventlistforsend == null)
            {
                // A new instance's fields start null, so each of these checks creates its
                // collection.
                _eventlistforsend = new ObservableCollection<string>();
            }

            if (_eventlistforopenbrowser == null)
            {
                _eventlistforopenbrowser = new ObservableCollection<string>();
            }

            //init parameter events 
            if (Selectedparametersforsend == null)
            {
                // Created before any submit can run, because both submit methods call Clear on
                // these lists.
                Selectedparametersforsend = new List<string>();
            }
            if (Selectedextraparametersforsend == null)
            {
                Selectedextraparametersforsend = new List<string>();
            }

            if (Selectedeventsforsend == null)
            {
                Selectedeventsforsend = new ObservableCollection<string>();
            }

            //init browser open event
            if (Selectedparametersforopenbrowser == null)
            {
                Selectedparametersforopenbrowser = new List<string>();
            }
            if (Selectedeventforopenbrowser == null)
            {
                Selectedeventforopenbrowser = new ObservableCollection<string>();
            }
            if (Selectedextraparametersforopenbrowser == null)
            {
                Selectedextraparametersforopenbrowser = new List<string>();
            }

            // An empty stored string splits into one empty item, so the selection then holds a
            // single empty string rather than nothing.
            if (Properties.Settings.Default.Event2OpenBrowser != null)
            {
                foreach (var eventname in Properties.Settings.Default.Event2OpenBrowser.ToString().Split(','))
                {
                    Selectedeventforopenbrowser.Add((eventname).ToString());
                }
            }
            // The same splitting applies to Events2Send. Each comma-separated name becomes one
            // selected item, in stored order.
            if (Properties.Settings.Default.Events2Send != null)
            {
                foreach (var eventname in Properties.Settings.Default.Events2Send.ToString().Split(','))
                {
                    Selectedeventsforsend.Add(eventname.ToString());
                }
            }

            // The choice lists come from Lang resources. Stored selections are added as saved
            // text, with no check against these lists.
            _eventlistforsend.Add(Lang.Eventforsendring);
            _eventlistforsend.Add(Lang.Eventforsendanswer);
            _eventlistforsend.Add(Lang.Eventforsendhold);
            _eventlistforsend.Add(Lang.Eventforsendhangup);
            _eventlistforsend.Add(Lang.Eventforsendtransfer);
            // The browser list gets six names, in this fixed order.
            _eventlistforopenbrowser.Add(Lang.Eventforbrowserincring);
            _eventlistforopenbrowser.Add(Lang.Eventforbrowserincstart);
            _eventlistforopenbrowser.Add(Lang.Eventforbrowserinchangup);

            _eventlistforopenbrowser.Add(Lang.Eventforbrowseroutring);
            _eventlistforopenbrowser.Add(Lang.Eventforbrowseroutstart);
            _eventlistforopenbrowser.Add(Lang.Eventforbrowserouthangup);

            // The constructor writes the store directly. A null or empty stored value becomes
            // string.Empty, so the submit's Trim gets a string.
            if (!string.IsNullOrEmpty(Settings.Default.PostURL))
            {
                postURL = Settings.Default.PostURL;
            }
            else
            {
                postURL = string.Empty;
            }

            // Same rule for the browser URL: null or empty stored text becomes string.Empty.
            if (!string.IsNullOrEmpty(Settings.Default.OpenBrowserURL))
            {
                openBrowserURL = Settings.Default.OpenBrowserURL;
            }
            else
            {
                openBrowserURL = string.Empty;
            }

            // Default method when nothing usable is stored.
            IsSelectedPostOrGetMethod = true;

            // All fixed fields start empty. The parsing below overwrites only the fields that have
            // a stored non-empty value.
            Caller2send = string.Empty;
            Called2send = string.Empty;
            Callid2send = string.Empty;
            TargetCallid2send = string.Empty;
            Duration2send = string.Empty;
            Calldate2send = string.Empty;
            Scenario2send = string.Empty;
            Transferdate2send = string.Empty;
            Transferer2send = string.Empty;
            Dnddate2send = string.Empty;
            Dndagent2send = string.Empty;
            Direction2send = string.Empty;

            Caller2openbrowser = string.Empty;
            CallerName2openbrowser = string.Empty;
            Called2openbrowser = string.Empty;
            Callid2openbrowser = string.Empty;
            Calldate2openbrowser = string.Empty;
            Scenario2openbrowser = string.Empty;




            //load setting
            if (!string.IsNullOrEmpty(Settings.Default.Method4EventsSend))
            {
                // Equals here is ordinal and case-sensitive, so "post" or "get" fall through to
                // the last branch and select POST.
                if (Settings.Default.Method4EventsSend.Equals("POST"))
                {
                    IsSelectedPostOrGetMethod = true;
                }
                else if (Settings.Default.Method4EventsSend.Equals("GET"))
                {
                    IsSelectedPostOrGetMethod = false;
                }
                else
                {
                    IsSelectedPostOrGetMethod = true;
                }
            }



            // The reason for Reverse: FirstOrDefault then returns the last matching stored entry.
            // Contains matches substrings, so Caller is looked up with its '@' to pass over the
            // CallerName entry.
            if (!string.IsNullOrEmpty(Settings.Default.Parameters2OpenBrowser))
            {
                // The whole joined string is tested with Contains before each lookup. The search
                // texts hold no comma, so a hit lies inside one entry, and FirstOrDefault then
                // finds it instead of returning null.
                List<string> settingParameters2OpenBrowser = Enumerable.Reverse(Settings.Default.Parameters2OpenBrowser.Split(',')).ToList();
                if (Settings.Default.Parameters2OpenBrowser.Contains("Caller@"))
                {
                    // Split('@')[1] takes the text between the first and second '@'. For example,
                    // "Caller@a@b" yields "a". An entry written by the submit always has at least
                    // one '@', so index 1 exists.
                    string _caller2openbrowser = settingParameters2OpenBrowser.FirstOrDefault(stringToCheck => stringToCheck.Contains("Caller@")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_caller2openbrowser))
                    {
                        // Assigned to the store rather than the property. With no handler attached
                        // yet, the result is the same.
                        caller2openbrowser = _caller2openbrowser;
                    }

                }
                if (Settings.Default.Parameters2OpenBrowser.Contains("CallerName"))
                {
                    // Matched without '@'. A Caller@ entry does not contain "CallerName", so only
                    // the CallerName entry's name matches.
                    string _callername2openbrowser = settingParameters2OpenBrowser.FirstOrDefault(stringToCheck => stringToCheck.Contains("CallerName")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_callername2openbrowser))
                    {
                        CallerName2openbrowser = _callername2openbrowser;
                    }
                }
                // "Called" is not found in a Caller or CallerName entry's name, since those end in
                // "r" where this ends in "d".
                if (Settings.Default.Parameters2OpenBrowser.Contains("Called"))
                {
                    string _called2openbrowser = settingParameters2OpenBrowser.FirstOrDefault(stringToCheck => stringToCheck.Contains("Called")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_called2openbrowser))
                    {
                        Called2openbrowser = _called2openbrowser;
                    }

                }
                if (Settings.Default.Parameters2OpenBrowser.Contains("Calldate"))
                {



                    // Taken from the last stored entry whose text contains "Calldate".
                    string _calldate2openbrowser = settingParameters2OpenBrowser.FirstOrDefault(stringToCheck => stringToCheck.Contains("Calldate")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_calldate2openbrowser))
                    {
                        Calldate2openbrowser = _calldate2openbrowser;
                    }

                }
                if (Settings.Default.Parameters2OpenBrowser.Contains("Scenario"))
                {
                    string _scenario2openbrowser = settingParameters2OpenBrowser.FirstOrDefault(stringToCheck => stringToCheck.Contains("Scenario")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_scenario2openbrowser))
                    {
                        Scenario2openbrowser = _scenario2openbrowser;
                    }

                }
                if (Settings.Default.Parameters2OpenBrowser.Contains("Callid"))
                {
                    // Each matching entry is assigned in turn over the reversed list. The value
                    // left at the end therefore comes from the first Callid@ entry in stored
                    // order. For example, "Callid@a,Callid@b" reverses to [b, a] and leaves "a".
                    // The submit writes each name once, so a saved list holds one such entry.
                    foreach (string callparameter in settingParameters2OpenBrowser.FindAll(stringToCheck => stringToCheck.Contains("Callid")))
                    {
                        // Entries containing "TargetCallid@" are excluded, since they also contain
                        // "Callid@".
                        if (callparameter.Contains("Callid@") && !callparameter.Contains("TargetCallid@"))
                        {
                            string _callid2openbrowser = callparameter.Split('@')[1];
                            if (!string.IsNullOrEmpty(_callid2openbrowser))
                            {
                                Callid2openbrowser = _callid2openbrowser;
                            }
                        }

                    }

                }
            }

            if (!string.IsNullOrEmpty(Settings.Default.Parameters2Send))
            {
                // Reversed for the same reason as the browser list, so each FirstOrDefault below
                // returns the last stored entry holding its name.
                List<string> settingParameters2Send = Enumerable.Reverse(Settings.Default.Parameters2Send.Split(',')).ToList();
                // Here Caller is matched without '@'. The send list has no CallerName entry, so
                // only a Caller entry's name contains this text.
                if (Settings.Default.Parameters2Send.Contains("Caller"))
                {
                    string _caller2send = settingParameters2Send.FirstOrDefault(stringToCheck => stringToCheck.Contains("Caller")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_caller2send))
                    {
                        Caller2send = _caller2send;
                    }
                }
                if (Settings.Default.Parameters2Send.Contains("Called"))
                {
                    string _called2send = settingParameters2Send.FirstOrDefault(stringToCheck => stringToCheck.Contains("Called")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_called2send))
                    {
                        Called2send = _called2send;
                    }
                }
                if (Settings.Default.Parameters2Send.Contains("Callid"))
                {
                    // Same assign-in-turn loop as on the browser side. The first Callid@ entry in
                    // stored order wins, and TargetCallid@ entries are skipped.
                    foreach (string callparameter in settingParameters2Send.FindAll(stringToCheck => stringToCheck.Contains("Callid")))
                    {
                        if (callparameter.Contains("Callid@") && !callparameter.Contains("TargetCallid@"))
                        {
                            string _callid2send = callparameter.Split('@')[1];
                            if (!string.IsNullOrEmpty(_callid2send))
                            {
                                Callid2send = _callid2send;
                            }
                        }

                    }
                }
                if (Settings.Default.Parameters2Send.Contains("TargetCallid"))
                {
                    // Restored from the last stored entry containing "TargetCallid". That entry's
                    // value goes only here, not into Callid2send, because of the exclusion above.
                    string _targetcallid2send = settingParameters2Send.FirstOrDefault(stringToCheck => stringToCheck.Contains("TargetCallid")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_targetcallid2send))
                    {
                        TargetCallid2send = _targetcallid2send;
                    }
                }
                if (Settings.Default.Parameters2Send.Contains("Duration"))
                {
                    // Like every lookup in this block, matching runs over the whole entry, value
                    // included, and the value is read between the first two '@'.
                    string _duration2send = settingParameters2Send.FirstOrDefault(stringToCheck => stringToCheck.Contains("Duration")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_duration2send))
                    {
                        Duration2send = _duration2send;
                    }
                }
                if (Settings.Default.Parameters2Send.Contains("Calldate"))
                {
                    string _calldate2send = settingParameters2Send.FirstOrDefault(stringToCheck => stringToCheck.Contains("Calldate")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_calldate2send))
                    {
                        Calldate2send = _calldate2send;
                    }
                }
                if (Settings.Default.Parameters2Send.Contains("Scenario"))
                {
                    string _scenario2send = settingParameters2Send.FirstOrDefault(stringToCheck => stringToCheck.Contains("Scenario")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_scenario2send))
                    {
                        Scenario2send = _scenario2send;
                    }
                }
                if (Settings.Default.Parameters2Send.Contains("Transferdate"))
                {
                    // Restored from the last stored entry containing "Transferdate".
                    string _transferdate2send = settingParameters2Send.FirstOrDefault(stringToCheck => stringToCheck.Contains("Transferdate")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_transferdate2send))
                    {
                        Transferdate2send = _transferdate2send;
                    }
                }
                if (Settings.Default.Parameters2Send.Contains("Transferer"))
                {
                    string _transferer2send = settingParameters2Send.FirstOrDefault(stringToCheck => stringToCheck.Contains("Transferer")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_transferer2send))
                    {
                        Transferer2send = _transferer2send;
                    }
                }
                if (Settings.Default.Parameters2Send.Contains("Dnddate"))
                {
                    string _dnddate2send = settingParameters2Send.FirstOrDefault(stringToCheck => stringToCheck.Contains("Dnddate")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_dnddate2send))
                    {
                        Dnddate2send = _dnddate2send;
                    }
                }
                if (Settings.Default.Parameters2Send.Contains("Dndagent"))
                {
                    string _dndagent2send = settingParameters2Send.FirstOrDefault(stringToCheck => stringToCheck.Contains("Dndagent")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_dndagent2send))
                    {
                        Dndagent2send = _dndagent2send;
                    }
                }
                if (Settings.Default.Parameters2Send.Contains("Direction"))
                {
                    // Direction is the last fixed send field the submit writes, and the last one
                    // restored here.
                    string _direction2send = settingParameters2Send.FirstOrDefault(stringToCheck => stringToCheck.Contains("Direction")).Split('@')[1];
                    if (!string.IsNullOrEmpty(_direction2send))
                    {
                        Direction2send = _direction2send;
                    }
                }
            }

            // Restores up to three key/value pairs. The number of entries holding an '@' is used as
            // the pair count. Example: "id@5,src@app" gives a count of 2.
            if (!string.IsNullOrEmpty(Settings.Default.ExtraParameters2Send) && Settings.Default.ExtraParameters2Send.Contains("@"))
            {

                int extraParametercount = Settings.Default.ExtraParameters2Send.Split(',').Count(x => x.Contains("@"));
                // More than three entries skip loading entirely, and all three pairs stay null.
                if (extraParametercount > 0 && extraParametercount < 4)
                {
                    // Indexing uses the first extraParametercount items of the full split list.
                    // Entries written by the submit always hold an '@', so these are the counted
                    // ones.
                    List<String> parameters2send = Settings.Default.ExtraParameters2Send.Split(',').ToList();
                    // The pairs are mapped in saved order: the first entry goes to pair 1, and so
                    // on. The name ends at the first '@', so a value may hold '@' itself.
                    for (int i = 0; i < extraParametercount; i++)
                    {
                        string[] mykeyvalue = parameters2send[i].Split(new[] { '@' }, 2);
                        string keyname = mykeyvalue[0].Trim();
                        // Index 1 exists only when entry i holds an '@'; entries written by the
                        // submit always do.
                        string keyvalue = mykeyvalue[1].Trim();
                        // i ranges from 0 to at most 2 because the count is at most 3, so each
                        // pass fills exactly one pair slot.
                        switch (i)
                        {
                            case 0:
                                ExtraEventParameterKey1 = keyname;
                                ExtraEventParameter1 = keyvalue;
                                break;
                            case 1:
                                ExtraEventParameterKey2 = keyname;
                                ExtraEventParameter2 = keyvalue;
                                break;
                            case 2:
                                ExtraEventParameterKey3 = keyname;
                                ExtraEventParameter3 = keyvalue;
                                break;
                            default:
                                break;
                        }

                    }




                }

            }

            // Same rules as the send pairs above: a count of 1 to 3 entries, with the first '@'
            // splitting name from value.
            if (!string.IsNullOrEmpty(Settings.Default.ExtraParameters2OpenBrowser) && Settings.Default.ExtraParameters2OpenBrowser.Contains("@"))
            {

                // Counted with the same lambda as on the send side: only entries holding an '@'
                // count.
                int extraParametercount = Settings.Default.ExtraParameters2OpenBrowser.Split(',').Count(y => y.Contains("@"));
                if (extraParametercount > 0 && extraParametercount < 4)
                {
                    List<String> parametersopenbrowser = Settings.Default.ExtraParameters2OpenBrowser.Split(',').ToList();
                    for (int i = 0; i < extraParametercount; i++)
                    {
                        // Limiting the split to two parts keeps any later '@' inside the value.
                        string[] mykeyvalue2 = parametersopenbrowser[i].Split(new[] { '@' }, 2);
                        string keyname2 = mykeyvalue2[0].Trim();
                        string keyvalue2 = mykeyvalue2[1].Trim();
                        switch (i)
                        {
                            case 0:
                                // Writes the stores directly. As elsewhere in the constructor, no
                                // handler exists yet to receive a notification.
                                extraParameterKey1 = keyname2;
                                extraParameter1 = keyvalue2;
                                break;
                            case 1:
                                extraParameterKey2 = keyname2;
                                extraParameter2 = keyvalue2;
                                break;
                            case 2:
                                extraParameterKey3 = keyname2;
                                extraParameter3 = keyvalue2;
                                break;
                            default:
                                break;
                        }

                    }




                }

            }

        }



        #endregion
        #region PropertyChanged method
        /// <summary>
        /// Raised by OnPropertyChanged with the name of the property that changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed on another
        /// thread between the check and the call can't cause a null invocation. CallerMemberName
        /// supplies the calling member's name when none is passed; every call in this class passes
        /// one.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }
}
