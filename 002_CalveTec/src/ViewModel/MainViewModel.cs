/*
 * View model behind the main softphone window. It exposes bindable registration, connection, queue
 * and break state, and turns UI commands into calls on santralintegrators, a portal client
 * obtained from SantralIntegrators.Instance(). The constructor repairs a corrupt per-user config
 * from a .bak copy, builds every collection, subscribes to connection and break-state events, and
 * starts two one-second timers: one rebuilds the queue tables from static SantralIntegrators
 * dictionaries and one rereads registration from config. Queue entry and exit, break start and
 * stop, and list refreshes run their portal calls on thread-pool tasks and marshal
 * bound-collection edits through Application.Current.Dispatcher. Break state lives in breakCheck,
 * durationofbreak and a per-second System.Threading.Timer, and a started or finished break can
 * also be signalled to another process through IPCclient and an HKCU registry value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using log4net.Config;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using CalveTec.Commands;
using CalveTec.Logger;
using CalveTec.Model.Config;
using CalveTec.Model.IPC.Pipes.AutoAnswerPipe;
using CalveTec.Model.Santral;
using CalveTec.Properties;
using Notifications.Wpf;
using static CalveTec.Model.Santral.EventController;

namespace CalveTec.ViewModel
{
    public class MainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Değişkenlerin oluşturulduğu alan
        /// </summary>
        private SantralIntegrators santralintegrators { get; set; }
        public NotificationManager notificationmanager { get; set; }
        /// <summary>
        /// Rereads settings from config through getConfigSettings. The constructor creates it, and
        /// the timer tick, refreshReg, SubmitRefreshRegistration and the delayed tasks queued by
        /// the RegisterStatus setter all call it, so it must exist before any of those run.
        /// </summary>
        private UpdateConfig updateConfig { get; set; }
        /// <summary>
        /// Holds the most recently built toast. Each notification path replaces it and calls Show
        /// at once, so the field carries no state from one notification to the next.
        /// </summary>
        private ToastContentBuilder builder;
        /// <summary>
        /// Sends the words "BreakStarted" and "BreakFinished" to another process through
        /// startAltavelPipe. The constructor creates it, and only the break branches of
        /// SubmitRenraVelBreakEventsAsync use it.
        /// </summary>
        private IPCClient IPCclient;
        /// <summary>
        /// These lock objects are static but are replaced with new instances each time the
        /// constructor runs. Of the three, this class locks only on lock4Subscription2Call, which
        /// serialises entry into SubmitRenraVelBreakEventsAsync.
        /// </summary>
        public static object lockOfSoftphone { get; set; }
        public static object lock4Subscription2Call { get; set; }
        public static object lock4RefreshRegistration { get; set; }

        /// <summary>
        /// Folder of the toast icon images under the roaming application-data folder. The trailing
        /// separator lets callers append a relative name such as the toastIcons subfolder plus a
        /// png file. The Uri built from the result is absolute because the ApplicationData folder
        /// is an absolute path.
        /// </summary>
        private string iconFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),"Evbenex\\Galtezo\\netgsmresources\\");
        #region Static Fields





        /// <summary>
        /// Backing value for VersionOfApp. The constructor sets it once, from the executing
        /// assembly's version.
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
                // Setting an equal string returns early, so assigning the same text again raises
                // no PropertyChanged. The other string properties below follow the same rule.
                if (versionOfApp == value)
                    return;

                versionOfApp = value;
                OnPropertyChanged("VersionOfApp");
            }
        }

        #endregion
        /// <summary>
/// Mola Listesi
/// </summary>
        public Dictionary<string, string> _agentsinbreakconstructor { get; set; }
        public Dictionary<string, string> agentsinbreak { get; set; }
        /// <summary>
        /// Per-second break counter timer, or null when no break is counting. Every break start in
        /// this class stops and disposes the existing instance before creating a new one, so a
        /// restart does not leave an older timer ticking BreakTimerCallBack alongside the new one.
        /// </summary>
        public System.Threading.Timer dispatcherTimerBreakWithoutFreeze { get; set; } = null;
        #region Queue Waiters


        /// <summary>
        /// QueueConstructor adı verilen bir yere atıyoruz kuyrukları static bir prob. içinden almaya olanak sağlayan yere atıyoruz listedeki tüm queueleri
        /// </summary>
        public Dictionary<string, string> _queuewaitersconstructor { get; set; }
        /// <summary>
        /// Queue Waiters kısmındaki DataTable
        /// </summary>
        private DataTable queuewaitersDataTable;

        /// <summary>
        /// Queue waiters kısmına başlangıç değeri atılması gerekli
        /// </summary>
        public Dictionary<string, string> _depqueuewaitersconstructor { get; set; }
        /// <summary>
        /// Thread-pool timer created by the constructor with a 1000 ms due time and a 1000 ms
        /// period. It calls DependedQueueCallback, so both queue tables are rebuilt once a second
        /// off the UI thread.
        /// </summary>
        public System.Threading.Timer dispatcherTimerDependedQueuesWithoutFreeze { get; set; } = null;
        public System.Windows.Threading.DispatcherTimer dispatcherTimerDependedQueues {get; set;} = null;
        #endregion
        #region Queue Actions for extension



        /// <summary>
        /// Bu değişken bir önceki seçilen kuyruğu alıyor
        /// </summary>
        public DataRowView LastSelectedQueue4Transfer { get; set; } = null;
        /// <summary>
        /// Public backing field of SelectedQueue4Transfer. Writing this field directly bypasses
        /// both the change notification and the update of LastSelectedQueue4Transfer.
        /// </summary>
        public DataRowView selectedQueue4Transfer { get; set; } = null;
        /// <summary>
        /// Datagriddeki kuyruklara basıldığında bazı komutlar tetikliyoruz
        /// </summary>
        public DataRowView SelectedQueue4Transfer
        {
            get
            {
                return selectedQueue4Transfer;
            }
            set
            {
                // Reference comparison on DataRowView, so selecting the row that is already
                // selected raises nothing.
                if (selectedQueue4Transfer == value)
                    return;

                selectedQueue4Transfer = value;

                OnPropertyChanged(nameof(SelectedQueue4Transfer));

                // Only non-null selections are remembered. For example, if row A is selected and
                // the grid selection then becomes null, SelectedQueue4Transfer is null but
                // LastSelectedQueue4Transfer still holds A. TransferFromQueuesListFrameExecute
                // reads that remembered row, not the current selection.
                if (selectedQueue4Transfer is not null)
                    LastSelectedQueue4Transfer = SelectedQueue4Transfer;
            }

        }



        /// <summary>
        /// DispatcherTimer that the constructor sets to a one-second Interval. Its Tick runs get on
        /// the UI thread, and get then moves the config read onto a task.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer dispatcherTimerOtherProtocolsWithoutFreeze { get; set; }
        /// <summary>
        /// Delegate to DependedQueueCallback, stored by the constructor. The thread-pool timer is
        /// built from the method group directly, not from this field.
        /// </summary>
        public TimerCallback dependedqueueCallback { get; set; }

        /// <summary>
        /// Queue waiters kısmının datatbale property'si
        /// </summary>
        public DataTable QueuewaitersDataTable
        {
            get { return queuewaitersDataTable; }
            set
            {
                // Reference comparison. The table builders return a new DataTable on every call,
                // so each rebuild replaces the table and notifies the view. A null result from an
                // empty dictionary also replaces a non-null table, which leaves the grid without a
                // table.
                if (queuewaitersDataTable != value)
                {
                    queuewaitersDataTable = value;
                    if(PropertyChanged != null)
                        OnPropertyChanged(nameof(QueuewaitersDataTable));
                }
            }
        }
        /// <summary>
        /// Bağlı olunan queuelar
        /// </summary>
        private DataTable depqueuewaitersDataTable;
        /// <summary>
        /// Table of the agent's linked queues, with Kuyruk and Durum columns, rebuilt from
        /// SantralIntegrators.Queuesforextension. It is rebuilt by the per-second callback, after
        /// queue entry or exit, and by SantralBreakStatusRefresh. Bindings must use this
        /// lowercase-initial name, because that is the name the change event carries.
        /// </summary>
        public DataTable depQueuewaitersDataTable
        {
            get { return depqueuewaitersDataTable; }
            set
            {
                if (depqueuewaitersDataTable != value)
                {
                    depqueuewaitersDataTable = value;
                    if (PropertyChanged != null)
                        OnPropertyChanged(nameof(depQueuewaitersDataTable));
                }
            }
        }
        #endregion
        /// <summary>
        /// Crm'e kaydedilecek mola tipi
        /// </summary>
        public List<string> _breakypesconstructorofcrm { get; set; }

        /// <summary>
        /// Backing collection of BreakTypesOfCrm. Refresh code adds to this field directly, and
        /// because it is the same ObservableCollection instance, the binding still sees each Add.
        /// </summary>
        private ObservableCollection<string> _breaktypesofcrm { get; set; }
        /// <summary>
        /// UI'da gösterilecek alan
        /// </summary>
        public ObservableCollection<string> BreakTypesOfCrm
        {
            get { return _breaktypesofcrm; }

            set
            {
                if (_breaktypesofcrm != value)
                {
                    _breaktypesofcrm = value;
                    if (PropertyChanged != null)
                        OnPropertyChanged("BreakTypesOfCrm");
                }
            }
        }
        /// <summary>
        /// UI'da gösterilen seçilen mola tipi stringi
        /// </summary>
        public ObservableCollection<string> Selectedbreaktypeofcrm { get; set; }

        /// <summary>
        /// Queue
        /// </summary>
        public Dictionary<string, string> _queuetypesconstructor4queuenum { get; set; }
        private Dictionary<string, string> _queuetypes4queuenum { get; set; }
        /// <summary>
        /// Maps each queue name shown in QueueTypes to the text written into the transfer registry
        /// value. Both loaders store every item under its own name, so key and value are equal.
        /// Entries are overwritten on reload but never removed.
        /// </summary>
        public Dictionary<string, string> QueueTypes4queuenum {
            get { return _queuetypes4queuenum; }

            set
            {
                if (_queuetypes4queuenum != value)
                {
                    _queuetypes4queuenum = value;
                    if (PropertyChanged != null)
                        OnPropertyChanged("QueueTypes4queuenum");
                }
            }
        }

        /// <summary>
        /// Crm'e kaydedilecek kuyruk tipi
        /// </summary>
        public List<string> _queuetypesconstructor { get; set; }

        /// <summary>
        /// Backing collection of QueueTypes. SubmitRenraVelQueueListRefreshAsync clears and fills
        /// this field directly through the dispatcher, and the binding sees those edits because it
        /// is the same instance.
        /// </summary>
        private ObservableCollection<string> _queuetypes { get; set; }

        /// <summary>
        /// UI'da gösterilecek alan
        /// </summary>
        public ObservableCollection<string> QueueTypes
        {
            get { return _queuetypes; }

            set
            {
                if (_queuetypes != value)
                {
                    _queuetypes = value;
                    if (PropertyChanged != null)
                        OnPropertyChanged("QueueTypes");
                }
            }
        }

        /// <summary>
        /// Queues selected in the UI. The constructor seeds it from the comma-separated
        /// Settings.Default.QueueName, and queue entry writes the selection back there, so the
        /// selection survives a restart. An empty saved QueueName yields a single empty-string
        /// entry.
        /// </summary>
        public ObservableCollection<string> Selectedqueuetype { get; set; }

        private WindowState _curWindowState;
        /// <summary>
        /// Unlike the other setters, this one notifies even when the window state is unchanged.
        /// </summary>
        public WindowState CurrentWindowState
        {
            get { return _curWindowState; }
            set
            {
                _curWindowState = value;
                OnPropertyChanged(nameof(CurrentWindowState));
            }
        }

        /// <summary>
        /// The command fields start null. Each command getter creates its RelayCommandGeneral on
        /// first read and reuses that instance afterwards.
        /// </summary>
        public ICommand _RefreshQueueListCommand;
        public ICommand _RefreshBreakListCommand;
        public ICommand _TransferFromQueuesListFrameCommand;
        private ICommand _EnterQueueCommand;
        private ICommand _ConnectionCommand;
        private ICommand _DisconnectCommand;
        private ICommand _RefreshRegistration;

        private ICommand _TriggerBreakCommand;



        /// <summary>
        /// Seconds elapsed in the current break. Every start and stop path resets it to 0, and
        /// BreakTimerCallBack adds one per tick.
        /// </summary>
        public int durationofbreak { get; set; } = 0;
        /// <summary>
        /// Only the StopAltaVelBreakParameter branch of the full-name half writes this flag,
        /// setting it to false.
        /// </summary>
        public bool molakontrol { get; set; } = false;


        #region Master Fields

        private string connectionStatus { get; set; }
        /// <summary>
        /// Updated by Santralintegrators_ConnectionChanged with the text carried by the event.
        /// </summary>
        public string ConnectionStatus
        {
            get
            {
                return connectionStatus;
            }
            set
            {
                if (connectionStatus == value)
                    return;

                connectionStatus = value;
                OnPropertyChanged(nameof(ConnectionStatus));
            }
        }

        private string registerStatus { get; set; }

        /// <summary>
        /// Besides notifying, each real change schedules two tasks one second later: one rereads
        /// config and one runs refreshReg. refreshReg may assign this property again, but an equal
        /// value returns early, so the chain stops once the status text settles.
        /// </summary>
        public string RegisterStatus
        {
            get
            {
                return registerStatus;
            }
            set
            {
                if (registerStatus == value)
                    return;

                registerStatus = value;
                OnPropertyChanged(nameof(RegisterStatus));
                // This continuation runs on a thread-pool thread a second later. So updateConfig
                // is already assigned even when the constructor sets this property before creating
                // updateConfig.
                Task.Delay(1000).ContinueWith(x => { 
                    updateConfig.getConfigSettings();
                });
                // refreshReg marshals its own property updates through the dispatcher, so it can
                // be called from this continuation thread.
                Task.Delay(1000).ContinueWith(x => refreshReg());
            }
        }

        

        private string callbreak4screen { get; set; }
        /// <summary>
        /// Break banner text. Start paths set the break type followed by " Molası Aktif", stop
        /// paths clear it, and the startup and after-connection checks set a generic active-break
        /// message.
        /// </summary>
        public string Callbreak4screen
        {
            get
            {
                return callbreak4screen;
            }
            set
            {
                if (callbreak4screen == value)
                    return;

                callbreak4screen = value;
                OnPropertyChanged(nameof(Callbreak4screen));
            }
        }

        /// <summary>
        /// Index, within the flattened break list, of the value sent to the portal for the chosen
        /// break type; see the worked example in the start branch. It keeps its previous value,
        /// initially 0, when no list item matches the selected name.
        /// </summary>
        public int selectedmola { get; set; }

        private string breakColor { get; set; }
        /// <summary>
        /// Colour string bound by the view: "#FF000D" while a break runs and "#ffffff" after a
        /// stop.
        /// </summary>
        public string BreakColor
        {
            get
            {
                return breakColor;
            }
            set
            {
                if (breakColor == value)
                    return;

                breakColor = value;
                OnPropertyChanged(nameof(BreakColor));
            }
        }

        private string showbreak { get; set; }
        /// <summary>
        /// Holds a coffee-cup glyph while a break runs and an empty string after a stop.
        /// </summary>
        public string Showbreak
        {
            get
            {
                return showbreak;
            }
            set
            {
                if (showbreak == value)
                    return;

                showbreak = value;
                OnPropertyChanged(nameof(Showbreak));
            }
        }

        private string showbreakDurationTime { get; set; }
        /// <summary>
        /// Second copy of the running break time, updated together with BreakDurationTime by
        /// BreakTimerCallBack. Its change event uses the exact lowercase-initial name, which
        /// bindings must match.
        /// </summary>
        public string showBreakDurationTime
        {
            get
            {
                return showbreakDurationTime;
            }
            set
            {
                if (showbreakDurationTime == value)
                    return;

                showbreakDurationTime = value;
                OnPropertyChanged("showBreakDurationTime");
            }
        }

        private string dependedQueues { get; set; }
        public string DependedQueues
        {
            get
            {
                return dependedQueues;
            }
            set
            {
                if (dependedQueues == value)
                    return;

                dependedQueues = value;
                OnPropertyChanged(nameof(DependedQueues));
            }
        }

        /// <summary>
        /// True while this view model treats a break as active. SubmitEnterQueueEvents refuses to
        /// run while it is true. It is set by successful starts and by the startup and
        /// after-connection checks, and cleared by stops and some failures; the private setter
        /// leaves outside code read-only access.
        /// </summary>
        public bool breakCheck { get; private set; } = false;

        private string breakDurationTime { get; set; }
        /// <summary>
        /// Running break time in hh:mm:ss. StartAltaVelBreakParameter accepts a start only while
        /// this reads exactly "00:00:00", so the counter value also serves as the test for whether
        /// a break is already counting locally.
        /// </summary>
        public string BreakDurationTime
        {
            get
            {
                return breakDurationTime;
            }
            set
            {
                if (breakDurationTime == value)
                    return;

                breakDurationTime = value;
                OnPropertyChanged(nameof(BreakDurationTime));
            }
        }

        private string lastBreakDate { get; set; }
        /// <summary>
        /// Start time of the last break, as the date and time joined by " - ". Only the start paths
        /// that begin a fresh break write it; the switch-break path leaves it unchanged.
        /// </summary>
        public string LastBreakDate
        {
            get
            {
                return lastBreakDate;
            }
            set
            {
                if (lastBreakDate == value)
                    return;

                lastBreakDate = value;
                OnPropertyChanged(nameof(LastBreakDate));
            }
        }


        private string registerName { get; set; }

        /// <summary>
        /// Agent register name copied from Settings. The queue and break methods branch on its
        /// length and, when it has more than 11 characters, send it to the portal without its last
        /// 11.
        /// </summary>
        public string RegisterName
        {
            get
            {
                return registerName;
            }
            set
            {
                if (registerName == value)
                    return;

                registerName = value;
                OnPropertyChanged(nameof(RegisterName));
            }
        }
        #endregion
        #region kuyruğa giriş çıkış RelayCommand - girme - Galtezo
        /// <summary>
        /// Kuyruk Bilgileri Yenileme Komutu Getter Setter
        /// </summary>
        public ICommand RefreshQueueListCommand
        {
            // Built on first read and cached. The second argument, the CanSubmit method, gates
            // execution on registration.
            get
            {
                if (_RefreshQueueListCommand == null)
                {
                    _RefreshQueueListCommand = new RelayCommandGeneral(SubmitRenraVelQueueListRefreshAsync, CanSubmitRenraVelQueueListRefreshAsync);
                }
                return _RefreshQueueListCommand;
            }
        }
        /// <summary>
        /// Queue Bilgilerini Yenileme işlemini gerçekleştirir, referanslanacak veriler:
        /// </summary>
        /// <param name="sender"></param>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void SubmitRenraVelQueueListRefreshAsync(object sender)
        {
            // Reloads the selectable queue list. Task.Run returns at once, so this method finishes
            // before any portal data arrives. The catch covers only scheduling the task; failures
            // inside the task body do not reach this log call or the message box.
            try
            {
                Task.Run(async () =>
                {
                    // Clearing goes through the dispatcher because _queuetypes is bound to the
                    // view, and WPF collection views accept ObservableCollection changes only on
                    // the dispatcher thread.
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => _queuetypes.Clear()));
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => _queuetypesconstructor.Clear()));
                    // The awaited result replaces the list object. The Clear just above only
                    // emptied the previous instance.
                    _queuetypesconstructor = await santralintegrators.GetQueueList4OperationsAsync("https://portal.callcenter.example/napi/departman");

                        // A null or empty answer only logs an error. The UI list has already been
                        // cleared, so it stays empty until the next successful refresh.
                        if (_queuetypesconstructor is not null && _queuetypesconstructor.Count > 0)
                        {
                            foreach (var item in _queuetypesconstructor)
                            {
                                if (Log4Net.log4galtezo.IsDebugEnabled)
                                {
                                    Log4Net.log4galtezo.Debug("Sisteme kaydedilecek yenileme kuyruk " + item.ToString());
                                }
                                // Each item is added with its own blocking Invoke, so N queues
                                // make N ordered round trips to the dispatcher and appear in the
                                // order the portal returned them.
                                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => _queuetypes.Add(item)));
                                // The indexer overwrites rather than adds, so refreshing with the
                                // same names does not throw on duplicate keys. Names that
                                // disappear from the portal remain in the map, because only
                                // _queuetypes was cleared.
                                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => QueueTypes4queuenum[item] = item));
                            }
                            // Clearing after the copy leaves _queuetypesconstructor empty, so it
                            // only carries data between the portal call and the UI collections.
                            _queuetypesconstructor.Clear();
                        }
                        else
                        {
                            Log4Net.log4galtezo.Error("Sisteme kaydedilecek yenileme kuyruk listesi boş geldi");
                        }
                    
                });
            }
            catch (Exception srex)
            {
                Log4Net.log4galtezo.Error("Seçilebilir kuyruk listesi yenilenirken hata ile karşılaşıldı " + srex);
                Xceed.Wpf.Toolkit.MessageBox.Show("Seçilebilir kuyruk listesi yenilenirken hata ile karşılaşıldı " + srex, "EVBENEX Uyarı", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
        /// <summary>
        /// Kuyruk Bilgilerini Yenileme fonksiyonunun Getter Setter'ı
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanSubmitRenraVelQueueListRefreshAsync(object parameter)
        {
            // Registration gate shared by most commands. Only the exact string "Registered" in
            // Settings.Default.RegState enables the command; any other value, including null,
            // disables it.
            if (Settings.Default.RegState == "Registered") return true; else return false;
        }
        /// <summary>
        /// Mola Bilgileri Yenileme Komutu Getter Setter
        /// </summary>
        public ICommand RefreshBreakListCommand
        {
            get
            {
                if (_RefreshBreakListCommand == null)
                {
                    _RefreshBreakListCommand = new RelayCommandGeneral(SubmitSantralBreakListRefresh, CanSubmitSantralBreakListRefresh);
                }
                return _RefreshBreakListCommand;
            }
        }

        /// <summary>
        /// Mola Bilgilerini Yenileme işlemini gerçekleştirir, referanslanacak veriler:
        /// </summary>
        /// <param name="sender"></param>
        public void SubmitSantralBreakListRefresh(object sender)
        {
            try
            {
                // Same pattern as the queue refresh: clear on the dispatcher, fetch on a pool
                // thread, then add each item back on the dispatcher.
                Task.Run(async () =>
                    {
                        // BreakTypesOfCrm and _breaktypesofcrm are the same collection, so this
                        // clears what the following Adds fill.
                        Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => BreakTypesOfCrm.Clear()));
                        Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => _breakypesconstructorofcrm.Clear()));
                        // Each returned entry holds a comma, and only the text before the first
                        // comma becomes a selectable break type.
                        _breakypesconstructorofcrm = await santralintegrators.GetBreakList4OperationsAsync("https://portal.callcenter.example/napi/mola/bilgiler");

                    if (_breakypesconstructorofcrm != null && _breakypesconstructorofcrm.Count > 0)
                    {
                        foreach (var item in _breakypesconstructorofcrm)
                        {
                            int index = item.IndexOf(",");
                            // Worked example: "Tea,2" gives index 3 and mola "Tea". An entry with
                            // no comma makes IndexOf return -1, so Substring throws and ends the
                            // loop inside the task, leaving the list partly filled.
                            var mola = item.Substring(0, index);
                            Log4Net.log4galtezo.Debug("Sisteme kaydedilecek yenileme mola tipi " + item.ToString());
                            // Adds to the backing field, the same collection bound through
                            // BreakTypesOfCrm.
                            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => _breaktypesofcrm.Add(mola)));
                        }
                    }
                    else
                    {
                        // An empty answer leaves the break list empty, because it was cleared
                        // before the request.
                        Log4Net.log4galtezo.Error("Sisteme kaydedilecek yenileme mola listesi boş geldi");
                    }
                });
            }
            catch (Exception srex)
            {
                Log4Net.log4galtezo.Error("Seçilebilir mola listesi yenilenirken hata ile karşılaşıldı " + srex);
            }
        }
        /// <summary>
        /// Mola Bilgilerini Yenileme fonksiyonunun Getter Setter'ı
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        public bool CanSubmitSantralBreakListRefresh(object sender)
        {
            // Same registration gate as the queue refresh command.
            if (Settings.Default.RegState == "Registered") return true; else return false;
        }

        /// <summary>
        /// Queue Bilgilerini Getter Setter
        /// </summary>
        public ICommand TransferFromQueuesListFrameCommand
        {
            get
            {
                if (_TransferFromQueuesListFrameCommand == null)
                {
                    _TransferFromQueuesListFrameCommand = new RelayCommandGeneral(TransferFromQueuesListFrameExecute, CanTransferFromQueuesListFrameExecute);
                }
                return _TransferFromQueuesListFrameCommand;
            }
        }

        /// <summary>
        /// Kuyruk panelindeki Çağrıyı Transfer Et butonu
        /// </summary>
        /// <param name="sender"></param>

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void TransferFromQueuesListFrameExecute(object sender)
        {
            try
            {
                Log4Net.log4galtezo.Error("Kuyruk Panelinden Transfer Fonksiyonalitesine Girdi ");
                // Only the command parameter "Table1Line1" triggers a transfer. The queue comes
                // from the Kuyruk column of the remembered row, and a null or blank cell skips the
                // write. A null parameter throws on Equals and is logged by the catch below.
                if ((sender as string).Equals("Table1Line1") && LastSelectedQueue4Transfer is not null
                    && LastSelectedQueue4Transfer["Kuyruk"]!=null && !string.IsNullOrEmpty(LastSelectedQueue4Transfer["Kuyruk"].ToString()))
                {
                    Log4Net.log4galtezo.Error("HAT 1 deki çağrı kuyruk gosterme paneli vasıtasıyla kuyruğa transfer edilecektir " + LastSelectedQueue4Transfer["Kuyruk"].ToString());

                    // The key is created if it is missing.
                    using (RegistryKey transferkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezotransferparameter"))
                    {
                        // CreateSubKey returns the opened or newly created key, and the property
                        // pattern skips the write if it ever returns null.
                        if (transferkey is { })
                        {
                            // The row's queue name is looked up in _queuetypes4queuenum to build
                            // the value. A name missing from that map throws KeyNotFoundException,
                            // which the catch logs, and nothing is written. The transfer type is
                            // always 0 on this path.
                            transferkey.SetValue("galtezotransfer", "galtezo:galtezotransfer=<line> <username>" + _queuetypes4queuenum[LastSelectedQueue4Transfer["Kuyruk"].ToString()] + "</username><transfertype>0</transfertype> </line>");
                        }
                    }
                }
            }
            catch (Exception error)
            {
                Log4Net.log4galtezo.Error("Kuyruk Listesinin olduğu yerden çağrıyı transfer ederken hata ile karşılaşıldı " + error.ToString());
            }
        }
        /// <summary>
        /// Kuyruk Bilgilerini yenileme fonksiyonunun Getter Setter'ı
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanTransferFromQueuesListFrameExecute(object parameter)
        {
            // Same registration gate as the refresh commands.
            if (Settings.Default.RegState == "Registered") return true; else return false;
        }
        /// <summary>
        /// Kuyruğa giriş ve çıkış komutu Getter Setter
        /// </summary>
        public ICommand EnterQueueCommand
        {
            get
            {
                if (_EnterQueueCommand == null)
                {
                    _EnterQueueCommand = new RelayCommandGeneral(SubmitEnterQueueEvents, CanSubmitEnterQueueEvents);
                }
                return _EnterQueueCommand;
            }
        }

        /// <summary>
        /// Seçili kuyruklara giriş veya çıkış isteği gönderir
        /// </summary>
        /// <param name="sender"></param>
        /// 
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public async void SubmitEnterQueueEvents(object sender)
        {
            // Two parallel bodies follow. When RegisterName is longer than 11 characters, the
            // agent id sent to the portal is the name without its last 11; a 15-character name
            // yields its first 4. Otherwise the whole name is sent, and in that body neither entry
            // nor exit rebuilds depQueuewaitersDataTable directly.
            if (Settings.Default.RegisterName.Length > 11)
            {
                try
                {
                    // Only Count is tested, so a single empty-string entry from an empty saved
                    // QueueName passes this check.
                    if (Selectedqueuetype.Count == 0)
                    {
                        Xceed.Wpf.Toolkit.MessageBox.Show("Kuyruğa giriş ve çıkış işlemlerinde en az 1 kuyruk seçilmelidir",
                                                           "EVBENEX Uyarı",
                                                           MessageBoxButton.OK,
                                                           MessageBoxImage.Exclamation);
                        return;
                    }
                    // Entering or leaving queues is refused while breakCheck marks a break as
                    // active.
                    if (breakCheck == true)
                    {
                        Xceed.Wpf.Toolkit.MessageBox.Show("Kuyruğa giriş ve çıkış işlemlerinde molada olmamalısınız,Lütfen Geçerli molanızı iptal ediniz",
                                                           "EVBENEX Uyarı",
                                                           MessageBoxButton.OK,
                                                           MessageBoxImage.Exclamation);
                        return;
                    }

                    // The parameter string picks entry or exit. Any other string returns without
                    // action, and a null parameter throws into the catch.
                    if ((sender as string).Equals("EnterQueueParameter"))
                    {
                        // Count was checked above, so this effectively tests registration again.
                        // When the agent is not registered, nothing happens and no message is
                        // shown.
                        if (Selectedqueuetype.Count != 0 && Settings.Default.RegState == "Registered")
                        {
                            // The toast is shown before the portal calls, so it reports that a
                            // request is being sent, not that it succeeded.
                            builder = new ToastContentBuilder().AddText("Galtezo Kuyruk Girişi")
                                .AddAttributionText("Galtezo Softphone Seçili Kuyruklara Girme İsteği Gönderildi.")
                                .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\green.png"));
                            builder.Show();
                            Log4Net.log4galtezo.Info("Kuyruklara giriş isteği yapıldı.");

                            // The agent's current queues come back as one comma-separated string.
                            // The agent id passed here is the shortened register name.
                            var queuesofagent = await santralintegrators.AgentBelongsToQueue("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName.Substring(0, Settings.Default.RegisterName.Length - 11));


                            List<string> agentsqueuelist = new List<string>();
                            // A null or empty answer leaves agentsqueuelist empty, so every
                            // selected queue counts as new.
                            if (!string.IsNullOrEmpty(queuesofagent))
                            {
                                // Split keeps surrounding whitespace, so " A" from the portal does
                                // not match "A" in the selection.
                                agentsqueuelist = queuesofagent.Split(',').ToList();
                            }

                            List<string> lastinsertqueuelist = new List<string>();

                            // Only queues the agent is not yet in are logged into. Example:
                            // selection [A, B, C] and portal answer "A,C" give [B], so one login
                            // request is sent. Except also drops duplicate selections.
                            lastinsertqueuelist = Selectedqueuetype.Except(agentsqueuelist).ToList();

                            // The full selection, not just the new queues, is saved to
                            // Settings.QueueName, so the constructor restores it on the next
                            // start.
                            string tempsqueuename1 = string.Join(",", Selectedqueuetype);
                            Settings.Default.QueueName = tempsqueuename1;
                            Settings.Default.Save();

                            // The loop is skipped when the first remaining entry is empty, which
                            // is the case an empty saved QueueName produces.
                            if (lastinsertqueuelist.Count > 0 && !string.IsNullOrEmpty(lastinsertqueuelist[0]))
                            {
                                for (int i = 0; i < lastinsertqueuelist.Count; i++)
                                {
                                    // Thread.Sleep spaces consecutive login requests by at least
                                    // 750 ms. It blocks the thread running this method rather than
                                    // yielding it.
                                    Thread.Sleep(750);
                                    // The last argument "1" requests a login; the exit branch
                                    // passes "2" to the same call.
                                    await santralintegrators.AgentLoginOrLogoff("https://portal.callcenter.example/napi/kuyruk", lastinsertqueuelist[i], "1");
                                }
                            }
                            // The table is rebuilt one second after the last request, from the
                            // static Queuesforextension dictionary. The per-second timer keeps
                            // rebuilding it afterwards as well.
                            Thread.Sleep(1000);
                            depQueuewaitersDataTable = depQueueWaiters2Datatable(Model.Santral.SantralIntegrators.Queuesforextension);
                            Log4Net.log4galtezo.Info("Kuyruklara giriş isteği tamamlandı.");
                            // Another rebuild runs five seconds later through
                            // SantralBreakStatusRefresh. Awaiting the continuation means this
                            // method completes only after that call has started its task.
                            await Task.Delay(5000).ContinueWith(x => SantralBreakStatusRefresh());
                            return;
                        }
                    }
                    else if ((sender as string).Equals("ExitQueueParameter"))
                    {
                        // Same gate as entry, checking registration again.
                        if (Selectedqueuetype.Count != 0 && Settings.Default.RegState == "Registered")
                        {
                            builder = new ToastContentBuilder().AddText("Galtezo Kuyruk Çıkışı")
                                .AddAttributionText("Galtezo Softphone Seçili Kuyruklardan Çıkma İsteği Gönderildi.")
                                .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\green.png"));
                            builder.Show();
                            Log4Net.log4galtezo.Info("Kuyruklara çıkış isteği yapıldı.");
                            // The agent's queues are fetched, but the requests below go to every
                            // selected queue.
                            var queuesofagent = await santralintegrators.AgentBelongsToQueue("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName.Substring(0, Settings.Default.RegisterName.Length - 11));
                            List<string> agentsqueuelist = new List<string>();
                            if (!string.IsNullOrEmpty(queuesofagent))
                            {
                                agentsqueuelist = queuesofagent.Split(',').ToList();
                            }

                            List<string> notneedstochangequeuelist = new List<string>();
                            notneedstochangequeuelist = Selectedqueuetype.Intersect(agentsqueuelist).ToList();

                            List<string> lastinsertqueuelist = new List<string>();
                            lastinsertqueuelist = Selectedqueuetype.ToList();

                            // Exit sends a logoff with flag "2" for every selected queue, with no
                            // pause between requests. An exception from any request skips the
                            // remaining queues and goes to the outer catch.
                            for (int i = 0; i < lastinsertqueuelist.Count; i++)
                            {
                                await santralintegrators.AgentLoginOrLogoff("https://portal.callcenter.example/napi/kuyruk", lastinsertqueuelist[i], "2");
                            }
                            // Pauses one second before rebuilding the linked-queue table from
                            // Queuesforextension.
                            Thread.Sleep(1000);
                            depQueuewaitersDataTable = depQueueWaiters2Datatable(Model.Santral.SantralIntegrators.Queuesforextension);
                            Log4Net.log4galtezo.Info("Kuyruklardan çışık isteği tamamlandı.");
                            await Task.Delay(5000).ContinueWith(x => SantralBreakStatusRefresh());
                            return;
                        }
                    }
                    else
                        return;

                }
                catch (Exception exgleningquene)
                {
                    Log4Net.log4galtezo.Error("Kuyruğa girme veya çıkma olayı tetiklenirken hata ile karşılaşıldı " + exgleningquene.ToString());
                }
            }
            else
            {
                // Body for register names of 11 characters or fewer. The checks match the
                // long-name body, but the whole RegisterName is the agent id.
                try
                {
                    if (Selectedqueuetype.Count == 0)
                    {
                        Xceed.Wpf.Toolkit.MessageBox.Show("Kuyruğa giriş ve çıkış işlemlerinde en az 1 kuyruk seçilmelidir",
                                                           "EVBENEX Uyarı",
                                                           MessageBoxButton.OK,
                                                           MessageBoxImage.Exclamation);
                        return;
                    }

                    if (breakCheck == true)
                    {
                        Xceed.Wpf.Toolkit.MessageBox.Show("Kuyruğa giriş ve çıkış işlemlerinde molada olmamalısınız,Lütfen Geçerli molanızı iptal ediniz",
                                                           "EVBENEX Uyarı",
                                                           MessageBoxButton.OK,
                                                           MessageBoxImage.Exclamation);
                        return;
                    }

                    if ((sender as string).Equals("EnterQueueParameter"))
                    {

                        if (Selectedqueuetype.Count != 0 && Settings.Default.RegState == "Registered")
                        {

                            builder = new ToastContentBuilder().AddText("Galtezo Kuyruk Girişi")
                                .AddAttributionText("Galtezo Softphone Seçili Kuyruklara Girme İsteği Gönderildi.")
                                .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\green.png"));
                            builder.Show();
                            Log4Net.log4galtezo.Info("Kuyruklara giriş isteği yapıldı.");
                            try
                            {
                                // Here the full RegisterName is sent as the agent id, and an inner
                                // try catches portal failures for entry alone.
                                var queuesofagent2 = await santralintegrators.AgentBelongsToQueue("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName.ToString());


                                List<string> agentsqueuelist2 = new List<string>();
                                if (!string.IsNullOrEmpty(queuesofagent2))
                                {
                                    agentsqueuelist2 = queuesofagent2.Split(',').ToList();
                                }

                                List<string> lastinsertqueuelist2 = new List<string>();

                                // Same Except rule as the long-name body. agentsqueuelist2 is
                                // emptied right after, once the difference has been taken.
                                lastinsertqueuelist2 = Selectedqueuetype.Except(agentsqueuelist2).ToList();
                                agentsqueuelist2.Clear();

                                string tempsqueuename2 = string.Join(",", Selectedqueuetype);
                                Settings.Default.QueueName = tempsqueuename2;
                                Settings.Default.Save();


                                // Same empty-first-entry guard as the long-name body, with the
                                // same 750 ms spacing between logins.
                                if (lastinsertqueuelist2.Count > 0 && !string.IsNullOrEmpty(lastinsertqueuelist2[0]))
                                {
                                    for (int i = 0; i < lastinsertqueuelist2.Count; i++)
                                    {
                                        Thread.Sleep(750);
                                        await santralintegrators.AgentLoginOrLogoff("https://portal.callcenter.example/napi/kuyruk", lastinsertqueuelist2[i], "1");
                                    }
                                }

                                Log4Net.log4galtezo.Info("Kuyruklara giriş isteği tamamlandı.");
                                // Unlike the long-name body, there is no one-second pause or
                                // direct table rebuild; only the delayed SantralBreakStatusRefresh
                                // runs.
                                await Task.Delay(5000).ContinueWith(x => SantralBreakStatusRefresh());
                                return;
                            }
                            catch (Exception exqueueenter)
                            {
                                Log4Net.log4galtezo.Error("Kuyruğa girişte hata oldu. Hata: " + exqueueenter.ToString());
                            }

                        }
                    }
                    else if ((sender as string).Equals("ExitQueueParameter"))
                    {

                        if (Selectedqueuetype.Count != 0 && Settings.Default.RegState == "Registered")
                        {

                            builder = new ToastContentBuilder().AddText("Galtezo Kuyruk Çıkışı")
                                .AddAttributionText("Galtezo Softphone Seçili Kuyruklardan Çıkma İsteği Gönderildi.")
                                .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\green.png"));
                            builder.Show();
                            try
                            {
                                Log4Net.log4galtezo.Info("Kuyruklara çıkış isteği yapıldı.");
                                // Exit in this body also sends the full register name when
                                // fetching the agent's queues.
                                var queuesofagent2 = await santralintegrators.AgentBelongsToQueue("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName.ToString());


                                List<string> agentsqueuelist2 = new List<string>();
                                if (!string.IsNullOrEmpty(queuesofagent2))
                                {
                                    agentsqueuelist2 = queuesofagent2.Split(',').ToList();
                                }

                                List<string> notneedstochangequeuelist2 = new List<string>();
                                notneedstochangequeuelist2 = Selectedqueuetype.Intersect(agentsqueuelist2).ToList();

                                List<string> lastinsertqueuelist2 = new List<string>();
                                lastinsertqueuelist2 = Selectedqueuetype.ToList();


                                // A logoff with flag "2" goes to each selected queue. A failure in
                                // any request jumps to the inner catch, so later queues are not
                                // requested.
                                for (int i = 0; i < lastinsertqueuelist2.Count; i++)
                                {
                                    await santralintegrators.AgentLoginOrLogoff("https://portal.callcenter.example/napi/kuyruk", lastinsertqueuelist2[i], "2");
                                }

                                // The one-second pause is kept here although no table is rebuilt
                                // before the delayed refresh.
                                Thread.Sleep(1000);
                                Log4Net.log4galtezo.Info("Kuyruklardan çışık isteği tamamlandı.");

                                await Task.Delay(5000).ContinueWith(x => SantralBreakStatusRefresh());
                                return;


                            }
                            catch (Exception exqueuenter)
                            {
                                Log4Net.log4galtezo.Error("Kuyruktan çıkışta hata oldu. Hata: " + exqueuenter.ToString());

                            }
                        }
                    }
                    else
                        return;

                }
                catch (Exception exgleningquene)
                {
                    Log4Net.log4galtezo.Error("Kuyruğa girme veya çıkma olayı tetiklenirken hata ile karşılaşıldı " + exgleningquene.ToString());
                }
            }



        }

        /// <summary>
        /// KUyruğa giriş ve çıkış fonksiyonunun Getter Setter'ı
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        /// 
        public bool CanSubmitEnterQueueEvents(object parameter)
        {
            // Queue entry and exit also need Settings.Default.QueueActive in addition to
            // registration.
            if (Settings.Default.RegState == "Registered" && Settings.Default.QueueActive) return true; else return false;
        }
        #endregion
        #region HTTP İSTEKLERİ RELAYCOMMAND
        public ICommand ConnectionCommand
        {
            get
            {
                if (_ConnectionCommand == null)
                {
                    _ConnectionCommand = new RelayCommandGeneral(SubmitConnection, CanSubmitConnection);
                }
                return _ConnectionCommand;
            }
        }

        /// <summary>
        /// Connecting and disconnecting are allowed whether or not the agent is registered.
        /// </summary>
        private bool CanSubmitConnection(object obj)
        {
            return true;
        }

        /// <summary>
        /// async void command handler. Exceptions from the awaited connection are caught here and
        /// never reach the command system.
        /// </summary>
        private async void SubmitConnection(object obj)
        {
            try
            {
                // afterConnection runs only if socketConnection completes without throwing. A
                // failure skips it and is logged.
                await santralintegrators.socketConnection();
                // afterConnection starts its refresh tasks and returns at once, so the command
                // finishes before they complete.
                afterConnection();
            }
            catch (Exception exconnectionsantral)
            {
                Log4Net.log4galtezo.Error("Altavela bağlanırken hata oldu. " + exconnectionsantral);
            }

        }

        public ICommand DisconnectCommand
        {
            get
            {
                if (_DisconnectCommand == null)
                {
                    _DisconnectCommand = new RelayCommandGeneral(SubmitDisconnect, CanSubmitDisconnect);
                }
                return _DisconnectCommand;
            }
        }

        private bool CanSubmitDisconnect(object obj)
        {
            return true;
        }

        /// <summary>
        /// Synchronous disconnect. Exceptions are logged, and the command stays available.
        /// </summary>
        private void SubmitDisconnect(object obj)
        {
            try
            {
                santralintegrators.socketDisconnect();
            }
            catch (Exception exsantraldisconnect)
            {
                Log4Net.log4galtezo.Error("Disconnect olurken hata: " + exsantraldisconnect);
            }


        }

        public ICommand RefreshRegistration
        {
            get
            {
                if (_RefreshRegistration == null)
                {
                    _RefreshRegistration = new RelayCommandGeneral(SubmitRefreshRegistration, CanSubmitRefreshRegistration);
                }
                return _RefreshRegistration;
            }
        }

        private bool CanSubmitRefreshRegistration(object obj)
        {
            return true;
        }

        /// <summary>
        /// Same steps as refreshReg: reread config, then update the bound text through the
        /// dispatcher. A state other than "Registered" leaves RegisterStatus at its previous text.
        /// </summary>
        private void SubmitRefreshRegistration(object obj)
        {
            try
            {
                // Runs on the caller's thread, the UI thread when bound to a button, before the
                // Invoke below.
                updateConfig.getConfigSettings();
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    if (Settings.Default.RegState == "Registered")
                    {
                        RegisterStatus = "Kayıtlı";
                    }
                    RegisterName = Settings.Default.RegisterName;
                }));

                Log4Net.log4galtezo.Info("Register yenileniyor. Register durumu: " + Settings.Default.RegState);
                Log4Net.log4galtezo.Info("Register yenileniyor. Registername: " + Settings.Default.RegisterName);

            }
            catch (Exception exregister)
            {
                Log4Net.log4galtezo.Error("Register yenilerken hata oldu. " + exregister);
            }
        }
        #endregion
        #region Mola Command - BindingConfig - RelayCommand

        public ICommand TriggerBreakCommand
        {
            get
            {
                if (_TriggerBreakCommand == null)
                {
                    _TriggerBreakCommand = new RelayCommandGeneral(SubmitRenraVelBreakEventsAsync, CanSubmitRenraVelBreakEvents);
                }
                return _TriggerBreakCommand;
            }
        }


        /// <summary>
        /// Single entry point for break actions, chosen by the string parameter.
        /// StartBreakParameter and StopBreakParameter act for the agent through the portal.
        /// StartAltaVelBreakParameter and StopAltaVelBreakParameter arrive from
        /// EventController_BreakStateChanged. The RegisterName length picks the agent id, as in
        /// SubmitEnterQueueEvents. Validation and the local AltaVel stop run under
        /// lock4Subscription2Call, but portal work runs in Task.Run bodies that begin after the
        /// lock is released, so two quick calls can overlap there. Error branches call back into
        /// this method with StopBreakParameter after 500 ms.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void SubmitRenraVelBreakEventsAsync(object sender)
        {
            // Long-name half: the agent id is RegisterName without its last 11 characters. The
            // else half below repeats each branch with the full name.
            if (Settings.Default.RegisterName.Length > 11)
            {
                lock (lock4Subscription2Call)
                {
                    try
                    {
                        // A null or non-string parameter throws here and is logged by the catch at
                        // the end of this half.
                        if ((sender as string).Equals("StartBreakParameter"))
                        {

                            // Exactly one break type must be selected; none or several show a
                            // warning. A null collection skips this check and fails the next one
                            // silently.
                            if (Selectedbreaktypeofcrm is not null && Selectedbreaktypeofcrm.Count != 1)
                            {
                                Xceed.Wpf.Toolkit.MessageBox.Show("Lütfen yalnızca bir mola tipi seçiniz",
                                                                "EVBENEX Uyarı",
                                                                MessageBoxButton.OK,
                                                                MessageBoxImage.Exclamation);
                                return;
                            }
                            Log4Net.log4galtezo.Info("Molaya girme isteği gönderildi");
                            // The start proceeds only when registered and exactly one type is
                            // selected.
                            if (Settings.Default.RegState == "Registered" && Selectedbreaktypeofcrm is not null && Selectedbreaktypeofcrm.Count == 1)
                            {
                                Log4Net.log4galtezo.Info("Molaya girme isteği için kurallar uygun");
                                // Portal work runs on a pool thread. Each return inside this
                                // lambda ends only the task, not the outer method.
                                Task.Run(async () =>
                                {
                                    // A start is attempted only when the portal lists the agent in
                                    // at least one queue. Otherwise the task ends with no message,
                                    // toast or log entry.
                                    string queuesofagent = await santralintegrators.AgentBelongsToQueue("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName.Substring(0, Settings.Default.RegisterName.Length - 11));
                                    string whetherbreakexistforuser;

                                    if (!string.IsNullOrEmpty(queuesofagent))
                                    {
                                        // A non-empty answer means the agent already has a break.
                                        // That case ends the current break first, in the else
                                        // branch further down.
                                        whetherbreakexistforuser = await santralintegrators.GetQueueSituationOfAgent4OperationsAsync("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName.Substring(0, Settings.Default.RegisterName.Length - 11));

                                        if (string.IsNullOrEmpty(whetherbreakexistforuser))
                                        {
                                            List<string> breaklist = new List<string>();
                                            // The list is fetched again instead of reading
                                            // _breakypesconstructorofcrm, so the lookup uses the
                                            // portal's current list.
                                            breaklist = await santralintegrators.GetBreakList4OperationsAsync("https://portal.callcenter.example/napi/mola/bilgiler");
                                            // Flattening: entries ["Lunch,3", "Tea,5"] are joined
                                            // to "Lunch,3,Tea,5" and split into [Lunch, 3, Tea,
                                            // 5], so each name is directly followed by the value
                                            // that came after its comma.
                                            breaklist = string.Join(",", breaklist).Split(',').ToList();

                                            // Choosing "Tea" finds index 2 and sets selectedmola
                                            // to 3, so breaklist[3], "5", is sent. IndexOf returns
                                            // the first match, so a name that also occurs earlier
                                            // as a value field resolves to that earlier position.
                                            foreach (var item in breaklist)
                                            {
                                                if (item == Selectedbreaktypeofcrm[0])
                                                {
                                                    int index = breaklist.IndexOf(item);
                                                    selectedmola = index + 1;
                                                }
                                            }
                                            // Sends the element after the chosen name. If no name
                                            // matched, selectedmola still holds an earlier call's
                                            // value, or 0, which sends the first list element.
                                            var breakOperation = await santralintegrators.AgentPauseOrContinue("https://portal.callcenter.example/napi/mola", breaklist[selectedmola]);
                                            Log4Net.log4galtezo.Info("Molaya girme isteği durumu " + breakOperation.ToString());

                                            // BreakName is saved before the result is checked, so
                                            // it holds the last requested type even when the
                                            // request fails. The StartAltaVelBreakParameter branch
                                            // resends this saved name.
                                            Settings.Default.BreakName = Selectedbreaktypeofcrm[0];
                                            Settings.Default.Save();

                                            // The portal result is a status string. Only "Success"
                                            // and "Error" are acted on; any other answer is just
                                            // logged.
                                            if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Success"))
                                            {
                                                durationofbreak = 0;
                                                BreakDurationTime = "00:00:00";

                                                // Change(Infinite, Infinite) halts further callbacks
                                                // before Dispose. A callback that is already running
                                                // can still finish after this point.
                                                if (dispatcherTimerBreakWithoutFreeze != null)
                                                {
                                                    dispatcherTimerBreakWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                                    dispatcherTimerBreakWithoutFreeze.Dispose();
                                                    dispatcherTimerBreakWithoutFreeze = null;
                                                }

                                                // First tick after 1000 ms, then every 1000 ms. With
                                                // BreakDurationTime reset to "00:00:00" above, the
                                                // display reads 00:00:01 after the first second.
                                                dispatcherTimerBreakWithoutFreeze = new System.Threading.Timer(BreakTimerCallBack, null, 1000, 1000);

                                                // The banner uses the UI selection here, while the
                                                // AltaVel branches use the saved BreakName.
                                                Callbreak4screen = Selectedbreaktypeofcrm[0] + " Molası Aktif";

                                                Showbreak = "☕";
                                                BreakColor = "#FF000D";



                                                // breakCheck becomes true only after a successful
                                                // start, and from then on it blocks queue entry and
                                                // exit.
                                                breakCheck = true;
                                                DateTime dtki = DateTime.Now;
                                                string intime = dtki.ToString("HH:mm:ss");
                                                // In a custom format, "/" is replaced by the current
                                                // culture's date separator, so the separator shown
                                                // depends on the machine's culture settings.
                                                string date_ = dtki.ToString($"dd/MM/yyyy");
                                                string dateTimeInfo = $"{date_} - {intime}";
                                                LastBreakDate = $"{date_} - {intime}";
                                                builder = new ToastContentBuilder().AddText("Galtezo Mola Başlatma")
                                                .AddAttributionText("Galtezo Softphone " + Selectedbreaktypeofcrm[0] + " Molası Alma İşlemi Başarılı.")
                                                .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\green.png"));
                                                builder.Show();


                                                // Blocks this pool thread for 500 ms before the
                                                // other process is signalled.
                                                Task.Delay(500).Wait();
                                                // Break start goes to the softphone only when auto
                                                // answer is on and is driven from Altavel.
                                                if (Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel)
                                                {
                                                    // The pipe message and the registry value carry the
                                                    // same start signal, and the return after the write
                                                    // ends the task. Without both settings the task
                                                    // simply ends here with no signal.
                                                    IPCclient.startAltavelPipe("BreakStarted");
                                                    // The key is created if it is missing.
                                                    using (RegistryKey breakinandkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                                                    {
                                                        if (breakinandkey is { })
                                                        {
                                                            breakinandkey.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>true</break> </line>");
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                            else if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Error"))
                                            {
                                                Log4Net.log4galtezo.Error("Molaya girme isteği hata verdi");
                                                builder = new ToastContentBuilder().AddText("Galtezo Mola Başlatma")
                                                .AddAttributionText("Galtezo Softphone " + Selectedbreaktypeofcrm[0] + " Molasına Başlama İsteği Başarılı Olmadı,Lütfen Tekrar Deneyiniz")
                                                .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\redwhite.png"));
                                                builder.Show();
                                                // On "Error", a StopBreakParameter call is scheduled
                                                // 500 ms later. That call sends an end request only
                                                // if the portal then reports a break for the agent.
                                                Task.Delay(500).ContinueWith(t => SubmitRenraVelBreakEventsAsync("StopBreakParameter"));
                                                breakCheck = false;
                                            }
                                            else
                                            {
                                                Log4Net.log4galtezo.Error("Molaya girme isteği durumundan cevap alınamadı ");
                                            }
                                        }
                                        else
                                        {
                                            // Switching breaks: send "-1" to end the current
                                            // break, reset the local counter, then look up and
                                            // request the newly selected type as in the direct
                                            // start.
                                            Log4Net.log4galtezo.Error("Dahili başka molada bulunmaktadır. Moladan çıkılıp yeni molaya geçilecektir.");
                                            builder = new ToastContentBuilder().AddText("Galtezo Mola Durdurma")
                                            .AddAttributionText("Dahili başka molada bulunmaktadır. Moladan çıkılıp yeni molaya geçilecektir.")
                                            .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\blue.png"));
                                            builder.Show();
                                            // "-1" is the same end-break value that
                                            // StopBreakParameter sends.
                                            string breakOperation = await santralintegrators.AgentPauseOrContinue("https://portal.callcenter.example/napi/mola", "-1");
                                            Log4Net.log4galtezo.Info("Moladan çıkma isteği durumu " + breakOperation.ToString());
                                            // The new break is requested below whether or not this
                                            // end request succeeded; only the local reset and
                                            // finish signal depend on "Success".
                                            if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Success"))
                                            {
                                                durationofbreak = 0;
                                                BreakDurationTime = "00:00:00";
                                                Callbreak4screen = "";

                                                if (dispatcherTimerBreakWithoutFreeze != null)
                                                {
                                                    dispatcherTimerBreakWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                                    dispatcherTimerBreakWithoutFreeze.Dispose();
                                                    dispatcherTimerBreakWithoutFreeze = null;
                                                }
                                                Log4Net.log4galtezo.Info("Moladan çıkma isteği kurallar uygun");
                                                // Blocks 500 ms between resetting the local state
                                                // and the finish signal.
                                                Task.Delay(500).Wait();


                                                // Break end goes to the softphone only when auto
                                                // answer is off and Altavel drives it.
                                                if (!Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel)
                                                {
                                                    IPCclient.startAltavelPipe("BreakFinished");
                                                    using (RegistryKey breakinandkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                                                    {
                                                        if (breakinandkey is { })
                                                        {
                                                            breakinandkey.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>false</break> </line>");
                                                        }
                                                        else
                                                        {
                                                            return;
                                                        }
                                                    }
                                                }
                                            }

                                            // Same flattening and index lookup as the direct start
                                            // path, using a freshly fetched list.
                                            List<string> breaklist = new List<string>();
                                            breaklist = await santralintegrators.GetBreakList4OperationsAsync("https://portal.callcenter.example/napi/mola/bilgiler");
                                            breaklist = string.Join(",", breaklist).Split(',').ToList();
                                            foreach (var item in breaklist)
                                            {
                                                if (item == Selectedbreaktypeofcrm[0])
                                                {
                                                    int index = breaklist.IndexOf(item);
                                                    selectedmola = index + 1;
                                                }
                                            }
                                            // On success this path updates counter, banner and
                                            // colour, but not LastBreakDate, and it shows no
                                            // toast.
                                            breakOperation = await santralintegrators.AgentPauseOrContinue("https://portal.callcenter.example/napi/mola", breaklist[selectedmola]);
                                            Log4Net.log4galtezo.Info("Molaya girme isteği durumu " + breakOperation.ToString());
                                            Settings.Default.BreakName = Selectedbreaktypeofcrm[0];
                                            Settings.Default.Save();
                                            if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Success"))
                                            {
                                                durationofbreak = 0;
                                                BreakDurationTime = "00:00:00";

                                                if (dispatcherTimerBreakWithoutFreeze != null)
                                                {
                                                    dispatcherTimerBreakWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                                    dispatcherTimerBreakWithoutFreeze.Dispose();
                                                    dispatcherTimerBreakWithoutFreeze = null;
                                                }

                                                dispatcherTimerBreakWithoutFreeze = new System.Threading.Timer(BreakTimerCallBack, null, 1000, 1000);

                                                Callbreak4screen = Selectedbreaktypeofcrm[0] + " Molası Aktif";

                                                Showbreak = "☕";
                                                BreakColor = "#FF000D";
                                                breakCheck = true;
                                                // Same 500 ms pause before the start signal as the
                                                // direct start path.
                                                Task.Delay(500).Wait();
                                                if (Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel)
                                                {
                                                    IPCclient.startAltavelPipe("BreakStarted");
                                                    using (RegistryKey breakinandkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                                                    {
                                                        if (breakinandkey is { })
                                                        {
                                                            breakinandkey.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>true</break> </line>");
                                                            return;
                                                        }
                                                    }
                                                }


                                            }
                                        }
                                    }
                                });

                            }

                        }
                        #region StartAltaVelBreakParameter
                        // Reached from EventController_BreakStateChanged when the event state is
                        // true.
                        if ((sender as string).Equals("StartAltaVelBreakParameter"))
                        {
                            Log4Net.log4galtezo.Info("Altavel Molaya girme isteği gönderildi");
                            // A Altavel start is accepted only while the shown break time is
                            // "00:00:00".
                            if (Settings.Default.RegState == "Registered" && BreakDurationTime is "00:00:00")
                            {
                                Log4Net.log4galtezo.Info("Altavel Molaya girme isteği için kurallar uygun");

                                // The registry and pipe signalling below follows the same
                                // auto-answer rule as the direct start.
                                Task.Run(async () =>
                                {
                                    Log4Net.log4galtezo.Info("Altavel dahili molaya alındımı kontrol ediliyor.");
                                    // Asks whether the agent already has a break. The answer
                                    // decides between requesting one and only reflecting the
                                    // existing break locally.
                                    string queuesofagent = await santralintegrators.GetQueueSituationOfAgent4OperationsAsync("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName.Substring(0, Settings.Default.RegisterName.Length - 11));

                                    if (string.IsNullOrEmpty(queuesofagent))
                                    {
                                        Log4Net.log4galtezo.Info("Altavel molaya alamamış tekrar denenicek.");
                                        // Sends the saved Settings.Default.BreakName serialised as
                                        // a JSON string, so Tea becomes "Tea" with quotes, to a
                                        // different break address from the one the direct start
                                        // uses.
                                        var breakOperation = await santralintegrators.AgentPauseOrContinue("https://portal.callcenter.example/napi/mola/esitle", Newtonsoft.Json.JsonConvert.SerializeObject(Settings.Default.BreakName));
                                        if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Success"))
                                        {
                                            Log4Net.log4galtezo.Info("Altavel Dahili molası alındı.");
                                            durationofbreak = 0;
                                            BreakDurationTime = "00:00:00";

                                            if (dispatcherTimerBreakWithoutFreeze != null)
                                            {
                                                dispatcherTimerBreakWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                                dispatcherTimerBreakWithoutFreeze.Dispose();
                                                dispatcherTimerBreakWithoutFreeze = null;
                                            }

                                            dispatcherTimerBreakWithoutFreeze = new System.Threading.Timer(BreakTimerCallBack, null, 1000, 1000);


                                            // The banner uses the saved BreakName, because this
                                            // branch has no UI selection to read.
                                            Callbreak4screen = "Altavel " + Settings.Default.BreakName + " Molası Aktif";

                                            Showbreak = "☕";
                                            BreakColor = "#FF000D";
                                            DateTime dtki = DateTime.Now;
                                            string intime = dtki.ToString("HH:mm:ss");
                                            string date_ = dtki.ToString($"dd/MM/yyyy");
                                            string dateTimeInfo = $"{date_} - {intime}";
                                            // LastBreakDate is recorded here in the same
                                            // date-and-time form as the direct start.
                                            LastBreakDate = $"{date_} - {intime}";
                                            breakCheck = true;
                                            builder = new ToastContentBuilder().AddText("Galtezo Mola Başlatma")
                                            .AddAttributionText("Altavel " + Settings.Default.BreakName + " Molası Alma İşlemi Başarılı")
                                            .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\green.png"));
                                            builder.Show();
                                            Task.Delay(500).Wait();
                                            if (Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel)
                                            {
                                                IPCclient.startAltavelPipe("BreakStarted");
                                                using (RegistryKey breakinandkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                                                {
                                                    if (breakinandkey is { })
                                                    {
                                                        breakinandkey.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>true</break> </line>");
                                                        return;
                                                    }
                                                }
                                            }


                                        }
                                        else if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Error"))
                                        {
                                            Log4Net.log4galtezo.Error("Molaya girme isteği hata verdi");
                                            // The toast text reads Selectedbreaktypeofcrm[0]. With
                                            // nothing selected, that index throws and the retry on
                                            // the next line is not scheduled.
                                            builder = new ToastContentBuilder().AddText("Galtezo Mola Başlatma")
                                            .AddAttributionText("Galtezo Softphone " + Selectedbreaktypeofcrm[0] + " Molasına Başlama İsteği Başarılı Olmadı,Lütfen Tekrar Deneyiniz.")
                                            .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\redwhite.png"));
                                            builder.Show();
                                            // Same delayed StopBreakParameter retry as the direct
                                            // start. In this half, breakCheck is left as it was.
                                            Task.Delay(500).ContinueWith(t => SubmitRenraVelBreakEventsAsync("StopBreakParameter"));
                                        }
                                        else
                                        {
                                            Log4Net.log4galtezo.Error("Molaya girme isteği durumundan cevap alınamadı ");
                                        }
                                    }
                                    else
                                    {
                                        Log4Net.log4galtezo.Info("Altavel dahili mola alınmış. Sorun yok devam ediliyor.");
                                        // The portal already shows a break, so no request is sent.
                                        // The counter, timer, banner and breakCheck are simply
                                        // started to match it.
                                        durationofbreak = 0;
                                        BreakDurationTime = "00:00:00";

                                        if (dispatcherTimerBreakWithoutFreeze != null)
                                        {
                                            dispatcherTimerBreakWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                            dispatcherTimerBreakWithoutFreeze.Dispose();
                                            dispatcherTimerBreakWithoutFreeze = null;

                                        }

                                        dispatcherTimerBreakWithoutFreeze = new System.Threading.Timer(BreakTimerCallBack, null, 1000, 1000);

                                        Callbreak4screen = "Altavel " + Settings.Default.BreakName + " Molası Aktif";


                                        Showbreak = "☕";
                                        BreakColor = "#FF000D";

                                        DateTime dtki = DateTime.Now;
                                        string intime = dtki.ToString("HH:mm:ss");
                                        string date_ = dtki.ToString($"dd/MM/yyyy");
                                        string dateTimeInfo = $"{date_} - {intime}";
                                        LastBreakDate = $"{date_} - {intime}";



                                        breakCheck = true;


                                        builder = new ToastContentBuilder().AddText("Galtezo Mola Başlatma")
                                        .AddAttributionText("Altavel " + Settings.Default.BreakName + " Molası Alma İşlemi Başarılı.")
                                        .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\green.png"));
                                        builder.Show();




                                        Task.Delay(500).Wait();
                                        if (Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel)
                                        {
                                            IPCclient.startAltavelPipe("BreakStarted");
                                            using (RegistryKey breakinandkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                                            {
                                                if (breakinandkey is { })
                                                {
                                                    breakinandkey.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>true</break> </line>");
                                                    return;
                                                }
                                            }
                                        }

                                    }
                                });

                            }

                        }
                        #endregion
                        #region Altavel break stop
                        else if ((sender as string).Equals("StopAltaVelBreakParameter"))

                        {
                            // The current display time is captured, but the stop below does not
                            // depend on it.
                            string breakOperation = string.Empty;
                            string _curtimestatusbreak = BreakDurationTime;
                            Log4Net.log4galtezo.Info("Altavel Moladan çıkma isteği gönderildi");
                            // Only registration is checked, and the local state is cleared
                            // whatever the portal reports.
                            if (Settings.Default.RegState == "Registered")
                            {
                                // A Altavel stop resets the local state without asking the
                                // portal.
                                durationofbreak = 0;
                                BreakDurationTime = "00:00:00";
                                Showbreak = "";
                                Callbreak4screen = "";
                                BreakColor = "#ffffff";


                                if (dispatcherTimerBreakWithoutFreeze != null)
                                {
                                    dispatcherTimerBreakWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                    dispatcherTimerBreakWithoutFreeze.Dispose();
                                    dispatcherTimerBreakWithoutFreeze = null;
                                }
                                Log4Net.log4galtezo.Info("Altavel Moladan Çıkma Başarılı.");
                                // breakCheck is cleared at once, which re-enables queue entry and
                                // exit.
                                breakCheck = false;
                                builder = new ToastContentBuilder().AddText("Galtezo Mola Durdurma")
                                .AddAttributionText("Altavel Moladan Çıkma İsteği Başarılı.")
                                .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\green.png"));
                                builder.Show();
                                Task.Delay(500).Wait();
                                // The finish signal follows the existing auto-answer rule for
                                // break ends.
                                if (!Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel)
                                {
                                    IPCclient.startAltavelPipe("BreakFinished");
                                    using (RegistryKey breakinandkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                                    {
                                        if (breakinandkey is { })
                                        {
                                            breakinandkey.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>false</break> </line>");
                                            return;
                                        }
                                    }
                                }

                            }
                        }
                        #endregion
                        #region StopBreakParameter
                        else if ((sender as string).Equals("StopBreakParameter"))
                        {
                            // The values captured here are not used by the stop request that
                            // follows.
                            string breakOperation2 = string.Empty;
                            string _curtimestatusbreak2 = BreakDurationTime;
                            Log4Net.log4galtezo.Info("Moladan çıkma isteği gönderildi");

                            if (Settings.Default.RegState == "Registered")
                            {
                                // Portal checks and the end request run on a pool thread after the
                                // lock is released.
                                Task.Run(async () =>
                                {
                                    // A non-empty answer means the agent is in a break, and only
                                    // then is "-1" sent.
                                    string whetherbreakexistforuser = await santralintegrators.GetQueueSituationOfAgent4OperationsAsync("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName.Substring(0, Settings.Default.RegisterName.Length - 11));
                                    Log4Net.log4galtezo.Info("Agent'ın en son hangi kuyrukta molada olduğu tespit edildi " + whetherbreakexistforuser.ToString());
                                    // The last break type is fetched and logged, but the stop
                                    // itself does not use it.
                                    string lastbreaktypeofuser = await santralintegrators.GetLastBreakTypeofAgent4OperationsAsync("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName.Substring(0, Settings.Default.RegisterName.Length - 11));
                                    Log4Net.log4galtezo.Info("Agent'ın en son hangi mola tipinde olduğu tespit edildi " + lastbreaktypeofuser.ToString());

                                    if (!string.IsNullOrEmpty(whetherbreakexistforuser))
                                    {
                                        string breakOperation = await santralintegrators.AgentPauseOrContinue("https://portal.callcenter.example/napi/mola", "-1");
                                        Log4Net.log4galtezo.Info("Moladan çıkma isteği durumu " + breakOperation.ToString());
                                        if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Success"))
                                        {
                                            // On success, banner, counter, colour and timer are
                                            // all reset before the toast.
                                            Showbreak = "";



                                            durationofbreak = 0;
                                            BreakDurationTime = "00:00:00";
                                            Callbreak4screen = "";
                                            BreakColor = "#ffffff";




                                            if (dispatcherTimerBreakWithoutFreeze != null)
                                            {
                                                dispatcherTimerBreakWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                                dispatcherTimerBreakWithoutFreeze.Dispose();
                                                dispatcherTimerBreakWithoutFreeze = null;
                                            }
                                            Log4Net.log4galtezo.Info("Moladan çıkma isteği kurallar uygun");

                                            builder = new ToastContentBuilder().AddText("Galtezo Mola Durdurma")
                                            .AddAttributionText("Galtezo Softphone Moladan Çıkma İsteği Başarılı.")
                                            .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\green.png"));
                                            builder.Show();
                                            // In this half breakCheck is cleared only after a
                                            // successful stop; an "Error" result leaves it
                                            // unchanged.
                                            breakCheck = false;


                                            Task.Delay(500).Wait();
                                            if (!Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel)
                                            {
                                                IPCclient.startAltavelPipe("BreakFinished");
                                                using (RegistryKey breakinandkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                                                {
                                                    if (breakinandkey is { })
                                                    {
                                                        breakinandkey.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>false</break> </line>");
                                                        return;
                                                    }
                                                }
                                            }

                                        }
                                        else if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Error"))
                                        {
                                            // A failed stop keeps the timer running and shows a
                                            // toast asking the user to try again.
                                            Log4Net.log4galtezo.Error("Moladan çıkma isteği hata verdi");
                                            builder = new ToastContentBuilder().AddText("Galtezo Mola Durdurma")
                                            .AddAttributionText("Galtezo Softphone Moladan Çıkma İsteği Başarılı Olmadı,Lütfen Tekrar Mola Durdurmayı Deneyiniz.")
                                            .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\redwhite.png"));
                                            builder.Show();
                                        }
                                        else
                                        {
                                            Log4Net.log4galtezo.Error("Moladan çıkma isteği durumundan cevap alınamadı ");
                                        }
                                    }
                                    else
                                    {
                                        // No break on the portal side means nothing is sent and
                                        // the local state is left unchanged.
                                        Log4Net.log4galtezo.Error("Dahilinin içerisinde olduğu mola bulunmamaktadır");
                                    }
                                });


                            }
                        }
                        #endregion
                    }
                    catch (Exception exx)
                    {
                        // Catches only exceptions thrown before the tasks start, such as a null
                        // parameter. Exceptions inside a task body stay with that task.
                        Log4Net.log4galtezo.Error("Mola başlatma olayı tetiklenirken hata ile karşılaşıldı " + exx.ToString());
                    }
                }
            }
            else
            {
                // Short-name half: the same four branches, with the full RegisterName as the agent
                // id.
                lock (lock4Subscription2Call)
                {
                    try
                    {

                        if ((sender as string).Equals("StartBreakParameter"))
                        {

                            if (Selectedbreaktypeofcrm is not null && Selectedbreaktypeofcrm.Count != 1)
                            {
                                Xceed.Wpf.Toolkit.MessageBox.Show("Lütfen yalnızca bir mola tipi seçiniz",
                                                                "EVBENEX Uyarı",
                                                                MessageBoxButton.OK,
                                                                MessageBoxImage.Exclamation);
                                return;
                            }
                            Log4Net.log4galtezo.Info("Molaya girme isteği gönderildi");
                            if (Settings.Default.RegState == "Registered" && Selectedbreaktypeofcrm is not null && Selectedbreaktypeofcrm.Count == 1)
                            {
                                Log4Net.log4galtezo.Info("Molaya girme isteği için kurallar uygun");
                                Task.Run(async () =>
                                {
                                    // The full register name is the agent id here.
                                    string queuesofagent = await santralintegrators.AgentBelongsToQueue("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName);
                                    string whetherbreakexistforuser;
                                    // This half also requires a non-empty cached break list in
                                    // _breakypesconstructorofcrm, which the break list refreshes
                                    // fill.
                                    if (!string.IsNullOrEmpty(queuesofagent) && _breakypesconstructorofcrm.Count > 0)
                                    {
                                        // Same existing-break test as the long-name half, with the
                                        // full name.
                                        whetherbreakexistforuser = await santralintegrators.GetQueueSituationOfAgent4OperationsAsync("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName);
                                        if (string.IsNullOrEmpty(whetherbreakexistforuser))
                                        {
                                            List<string> breaklist = new List<string>();
                                            breaklist = await santralintegrators.GetBreakList4OperationsAsync("https://portal.callcenter.example/napi/mola/bilgiler");
                                            breaklist = string.Join(",", breaklist).Split(',').ToList();

                                            foreach (var item in breaklist)
                                            {
                                                if (item == Selectedbreaktypeofcrm[0])
                                                {
                                                    int index = breaklist.IndexOf(item);
                                                    selectedmola = index + 1;
                                                }
                                            }
                                            // Same flattened-list index rule as the long-name
                                            // half.
                                            var breakOperation = await santralintegrators.AgentPauseOrContinue("https://portal.callcenter.example/napi/mola", breaklist[selectedmola]);
                                            Log4Net.log4galtezo.Info("Molaya girme isteği durumu " + breakOperation.ToString());
                                            Settings.Default.BreakName = Selectedbreaktypeofcrm[0];
                                            Settings.Default.Save();
                                            if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Success"))
                                            {
                                                durationofbreak = 0;
                                                BreakDurationTime = "00:00:00";

                                                if (dispatcherTimerBreakWithoutFreeze != null)
                                                {
                                                    dispatcherTimerBreakWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                                    dispatcherTimerBreakWithoutFreeze.Dispose();
                                                    dispatcherTimerBreakWithoutFreeze = null;
                                                }

                                                dispatcherTimerBreakWithoutFreeze = new System.Threading.Timer(BreakTimerCallBack, null, 1000, 1000);

                                                Callbreak4screen = Selectedbreaktypeofcrm[0] + " Molası Aktif";

                                                Showbreak = "☕";
                                                BreakColor = "#FF000D";
                                                DateTime dtki = DateTime.Now;
                                                string intime = dtki.ToString("HH:mm:ss");
                                                string date_ = dtki.ToString($"dd/MM/yyyy");
                                                string dateTimeInfo = $"{date_} - {intime}";
                                                LastBreakDate = $"{date_} - {intime}";
                                                breakCheck = true;

                                                builder = new ToastContentBuilder().AddText("Galtezo Mola Başlatma")
                                                .AddAttributionText("Galtezo Softphone " + Selectedbreaktypeofcrm[0] + " Molası Alma İşlemi Başarılı.")
                                                .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\green.png"));
                                                builder.Show();

                                                Task.Delay(500).Wait();
                                                if (Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel)
                                                {
                                                    IPCclient.startAltavelPipe("BreakStarted");
                                                    using (RegistryKey breakinandkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                                                    {
                                                        if (breakinandkey is { })
                                                        {
                                                            breakinandkey.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>true</break> </line>");
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                            else if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Error"))
                                            {
                                                Log4Net.log4galtezo.Error("Molaya girme isteği hata verdi");
                                                builder = new ToastContentBuilder().AddText("Galtezo Mola Başlatma")
                                                .AddAttributionText("Galtezo Softphone " + Selectedbreaktypeofcrm[0] + " Molasına Başlama İsteği Başarılı Olmadı,Lütfen Tekrar Deneyiniz.")
                                                .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\redwhite.png"));
                                                builder.Show();
                                                // Same delayed StopBreakParameter retry, and
                                                // breakCheck is cleared here as well.
                                                Task.Delay(500).ContinueWith(t => SubmitRenraVelBreakEventsAsync("StopBreakParameter"));
                                                breakCheck = false;
                                            }
                                            else
                                            {
                                                Log4Net.log4galtezo.Error("Molaya girme isteği durumundan cevap alınamadı ");
                                            }
                                        }
                                        else
                                        {
                                            Log4Net.log4galtezo.Error("Dahili başka molada bulunmaktadır. Moladan çıkılıp yeni molaya geçilecektir.");
                                            builder = new ToastContentBuilder().AddText("Galtezo Mola Durdurma")
                                            .AddAttributionText("Dahili başka molada bulunmaktadır. Moladan çıkılıp yeni molaya geçilecektir.")
                                            .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\blue.png"));
                                            builder.Show();
                                            // Switching breaks ends the current one with "-1"
                                            // before requesting the new type.
                                            string breakOperation = await santralintegrators.AgentPauseOrContinue("https://portal.callcenter.example/napi/mola", "-1");
                                            Log4Net.log4galtezo.Info("Moladan çıkma isteği durumu " + breakOperation.ToString());
                                            if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Success"))
                                            {
                                                durationofbreak = 0;
                                                BreakDurationTime = "00:00:00";
                                                Callbreak4screen = "";

                                                if (dispatcherTimerBreakWithoutFreeze != null)
                                                {
                                                    dispatcherTimerBreakWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                                    dispatcherTimerBreakWithoutFreeze.Dispose();
                                                    dispatcherTimerBreakWithoutFreeze = null;
                                                }
                                                Log4Net.log4galtezo.Info("Moladan çıkma isteği kurallar uygun");
                                                Task.Delay(500).Wait();

                                                if (!Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel)
                                                {
                                                    IPCclient.startAltavelPipe("BreakFinished");
                                                    using (RegistryKey breakinandkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                                                    {
                                                        if (breakinandkey is { })
                                                        {
                                                            breakinandkey.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>false</break> </line>");
                                                        }
                                                        else
                                                        {
                                                            return;
                                                        }
                                                    }
                                                }
                                            }


                                            List<string> breaklist = new List<string>();
                                            breaklist = await santralintegrators.GetBreakList4OperationsAsync("https://portal.callcenter.example/napi/mola/bilgiler");
                                            breaklist = string.Join(",", breaklist).Split(',').ToList();
                                            foreach (var item in breaklist)
                                            {
                                                if (item == Selectedbreaktypeofcrm[0])
                                                {
                                                    int index = breaklist.IndexOf(item);
                                                    selectedmola = index + 1;
                                                }
                                            }
                                            // The new break is requested whether or not the end
                                            // request succeeded.
                                            breakOperation = await santralintegrators.AgentPauseOrContinue("https://portal.callcenter.example/napi/mola", breaklist[selectedmola]);
                                            Log4Net.log4galtezo.Info("Molaya girme isteği durumu " + breakOperation.ToString());
                                            Settings.Default.BreakName = Selectedbreaktypeofcrm[0];
                                            Settings.Default.Save();
                                            if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Success"))
                                            {
                                                durationofbreak = 0;
                                                BreakDurationTime = "00:00:00";

                                                if (dispatcherTimerBreakWithoutFreeze != null)
                                                {
                                                    dispatcherTimerBreakWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                                    dispatcherTimerBreakWithoutFreeze.Dispose();
                                                    dispatcherTimerBreakWithoutFreeze = null;
                                                }

                                                dispatcherTimerBreakWithoutFreeze = new System.Threading.Timer(BreakTimerCallBack, null, 1000, 1000);

                                                Callbreak4screen = Selectedbreaktypeofcrm[0] + " Molası Aktif";

                                                Showbreak = "☕";
                                                BreakColor = "#FF000D";
                                                breakCheck = true;
                                                Task.Delay(500).Wait();
                                                if (Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel)
                                                {
                                                    IPCclient.startAltavelPipe("BreakStarted");
                                                    using (RegistryKey breakinandkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                                                    {
                                                        if (breakinandkey is { })
                                                        {
                                                            breakinandkey.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>true</break> </line>");
                                                            return;
                                                        }
                                                    }
                                                }

                                            }

                                        }
                                    }
                                });

                            }

                        }
                        #region StartAltaVelBreakParameter
                        if ((sender as string).Equals("StartAltaVelBreakParameter"))
                        {
                            Log4Net.log4galtezo.Info("Altavel Molaya girme isteği gönderildi");
                            if (Settings.Default.RegState == "Registered" && BreakDurationTime is "00:00:00")
                            {
                                Log4Net.log4galtezo.Info("Altavel Molaya girme isteği için kurallar uygun");

                                Task.Run(async () =>
                                {
                                    Log4Net.log4galtezo.Info("Altavel dahili molaya alındımı kontrol ediliyor.");
                                    // Existing-break test with the full register name.
                                    string queuesofagent = await santralintegrators.GetQueueSituationOfAgent4OperationsAsync("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName);

                                    if (string.IsNullOrEmpty(queuesofagent))
                                    {
                                        Log4Net.log4galtezo.Info("Altavel molaya alamamış tekrar denenicek.");
                                        // Resends the saved BreakName, serialised as a JSON
                                        // string, to the same alternate break address as the
                                        // long-name half.
                                        var breakOperation = await santralintegrators.AgentPauseOrContinue("https://portal.callcenter.example/napi/mola/esitle", Newtonsoft.Json.JsonConvert.SerializeObject(Settings.Default.BreakName));
                                        if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Success"))
                                        {
                                            Log4Net.log4galtezo.Info("Altavel Dahili molası alındı.");
                                            durationofbreak = 0;
                                            BreakDurationTime = "00:00:00";

                                            if (dispatcherTimerBreakWithoutFreeze != null)
                                            {
                                                dispatcherTimerBreakWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                                dispatcherTimerBreakWithoutFreeze.Dispose();
                                                dispatcherTimerBreakWithoutFreeze = null;
                                            }

                                            dispatcherTimerBreakWithoutFreeze = new System.Threading.Timer(BreakTimerCallBack, null, 1000, 1000);


                                            Callbreak4screen = "Altavel " + Settings.Default.BreakName + " Molası Aktif";

                                            Showbreak = "☕";
                                            BreakColor = "#FF000D";
                                            DateTime dtki = DateTime.Now;
                                            string intime = dtki.ToString("HH:mm:ss");
                                            string date_ = dtki.ToString($"dd/MM/yyyy");
                                            string dateTimeInfo = $"{date_} - {intime}";
                                            LastBreakDate = $"{date_} - {intime}";
                                            breakCheck = true;
                                            builder = new ToastContentBuilder().AddText("Galtezo Mola Başlatma")
                                            .AddAttributionText("Altavel " + Settings.Default.BreakName + " Molasını Başlatma İsteği Başarılı.")
                                            .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\green.png"));
                                            builder.Show();
                                            // On this path the pipe message is sent before the 500
                                            // ms wait, the reverse of the other start paths.
                                            if (Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel)
                                            {
                                                IPCclient.startAltavelPipe("BreakStarted");
                                                Task.Delay(500).Wait();
                                                using (RegistryKey breakinandkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                                                {
                                                    if (breakinandkey is { })
                                                    {
                                                        breakinandkey.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>true</break> </line>");
                                                        return;
                                                    }
                                                }
                                            }

                                        }
                                        else if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Error"))
                                        {
                                            Log4Net.log4galtezo.Error("Molaya girme isteği hata verdi");
                                            builder = new ToastContentBuilder().AddText("Galtezo Mola Başlatma")
                                            .AddAttributionText("Galtezo Softphone " + Selectedbreaktypeofcrm[0] + " Molasına Başlama İsteği Başarılı Olmadı,Lütfen Tekrar Deneyiniz.")
                                            .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\redwhite.png"));
                                            builder.Show();
                                            Task.Delay(500).ContinueWith(t => SubmitRenraVelBreakEventsAsync("StopBreakParameter"));
                                            // This half also clears breakCheck when the start
                                            // fails.
                                            breakCheck = false;
                                        }
                                        else
                                        {
                                            Log4Net.log4galtezo.Error("Molaya girme isteği durumundan cevap alınamadı ");
                                        }
                                    }
                                    else
                                    {
                                        Log4Net.log4galtezo.Info("Altavel dahili mola alınmış. Sorun yok devam ediliyor.");
                                        durationofbreak = 0;
                                        BreakDurationTime = "00:00:00";

                                        if (dispatcherTimerBreakWithoutFreeze != null)
                                        {
                                            dispatcherTimerBreakWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                            dispatcherTimerBreakWithoutFreeze.Dispose();
                                            dispatcherTimerBreakWithoutFreeze = null;

                                        }

                                        dispatcherTimerBreakWithoutFreeze = new System.Threading.Timer(BreakTimerCallBack, null, 1000, 1000);

                                        Callbreak4screen = "Altavel " + Settings.Default.BreakName + " Molası Aktif";


                                        Showbreak = "☕";
                                        BreakColor = "#FF000D";

                                        DateTime dtki = DateTime.Now;
                                        string intime = dtki.ToString("HH:mm:ss");
                                        string date_ = dtki.ToString($"dd/MM/yyyy");
                                        string dateTimeInfo = $"{date_} - {intime}";
                                        LastBreakDate = $"{date_} - {intime}";



                                        breakCheck = true;


                                        builder = new ToastContentBuilder().AddText("Galtezo Mola Başlatma")
                                        .AddAttributionText("Altavel " + Settings.Default.BreakName + " Molasını Başlatma İsteği Başarılı.")
                                        .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\green.png"));
                                        builder.Show();

                                        Task.Delay(500).Wait();
                                        if (Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel)
                                        {
                                            IPCclient.startAltavelPipe("BreakStarted");
                                            using (RegistryKey breakinandkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                                            {
                                                if (breakinandkey is { })
                                                {
                                                    breakinandkey.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>true</break> </line>");
                                                    return;
                                                }
                                            }
                                        }

                                    }
                                });

                            }

                        }
                        #endregion
                        #region StopBreakParameter
                        else if ((sender as string).Equals("StopBreakParameter"))
                        {
                            string breakOperation2 = string.Empty;
                            string _curtimestatusbreak2 = BreakDurationTime;
                            Log4Net.log4galtezo.Info("Moladan çıkma isteği gönderildi");

                            if (Settings.Default.RegState == "Registered")
                            {
                                Task.Run(async () =>
                                {
                                    // Existing-break test for the stop, with the full register
                                    // name.
                                    string whetherbreakexistforuser = await santralintegrators.GetQueueSituationOfAgent4OperationsAsync("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName);
                                    Log4Net.log4galtezo.Info("Agent'ın en son hangi kuyrukta molada olduğu tespit edildi " + whetherbreakexistforuser.ToString());
                                    string lastbreaktypeofuser = await santralintegrators.GetLastBreakTypeofAgent4OperationsAsync("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName);
                                    Log4Net.log4galtezo.Info("Agent'ın en son hangi mola tipinde olduğu tespit edildi " + lastbreaktypeofuser.ToString());
                                    if (!string.IsNullOrEmpty(whetherbreakexistforuser))
                                    {
                                        // "-1" requests the end of the current break.
                                        string breakOperation = await santralintegrators.AgentPauseOrContinue("https://portal.callcenter.example/napi/mola", "-1");
                                        Log4Net.log4galtezo.Info("Moladan çıkma isteği durumu " + breakOperation.ToString());
                                        if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Success"))
                                        {
                                            Showbreak = "";



                                            durationofbreak = 0;
                                            BreakDurationTime = "00:00:00";
                                            Callbreak4screen = "";
                                            BreakColor = "#ffffff";




                                            if (dispatcherTimerBreakWithoutFreeze != null)
                                            {
                                                dispatcherTimerBreakWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                                dispatcherTimerBreakWithoutFreeze.Dispose();
                                                dispatcherTimerBreakWithoutFreeze = null;
                                            }
                                            Log4Net.log4galtezo.Info("Moladan çıkma isteği kurallar uygun");

                                            builder = new ToastContentBuilder().AddText("Galtezo Mola Durdurma")
                                            .AddAttributionText("Galtezo Softphone Moladan Çıkma İsteği Başarılı.")
                                            .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\green.png"));
                                            builder.Show();
                                            breakCheck = false;

                                            Task.Delay(500).Wait();
                                            if (!Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel)
                                            {
                                                IPCclient.startAltavelPipe("BreakFinished");
                                                using (RegistryKey breakinandkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                                                {
                                                    if (breakinandkey is { })
                                                    {
                                                        breakinandkey.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>false</break> </line>");
                                                        return;
                                                    }
                                                }
                                            }

                                        }
                                        else if (!string.IsNullOrEmpty(breakOperation) && breakOperation.ToString().Equals("Error"))
                                        {
                                            Log4Net.log4galtezo.Error("Moladan çıkma isteği hata verdi");
                                            builder = new ToastContentBuilder().AddText("Galtezo Mola Durdurma")
                                            .AddAttributionText("Galtezo Softphone Moladan Çıkma İsteği Başarılı Olmadı,Lütfen Tekrar Mola Durdurmayı Deneyiniz.")
                                            .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\redwhite.png"));
                                            builder.Show();
                                            // Unlike the long-name half, a failed stop here also
                                            // clears breakCheck.
                                            breakCheck = false;
                                        }
                                        else
                                        {
                                            Log4Net.log4galtezo.Error("Moladan çıkma isteği durumundan cevap alınamadı ");
                                        }
                                    }
                                    else
                                    {
                                        Log4Net.log4galtezo.Error("Dahilinin içerisinde olduğu mola bulunmamaktadır");
                                    }
                                });


                            }
                        }
                        else if ((sender as string).Equals("StopAltaVelBreakParameter"))
                        {
                            string breakOperation2 = string.Empty;
                            string _curtimestatusbreak2 = BreakDurationTime;
                            Log4Net.log4galtezo.Info("AltaVel Moladan çıkma isteği gönderildi");
                            // As in the long-name half, the local state is cleared without a
                            // portal request.
                            if (Settings.Default.RegState == "Registered")
                            {



                                durationofbreak = 0;
                                BreakDurationTime = "00:00:00";
                                Showbreak = "";
                                Callbreak4screen = "";
                                BreakColor = "#ffffff";
                                // Only this branch resets molakontrol.
                                molakontrol = false;


                                if (dispatcherTimerBreakWithoutFreeze != null)
                                {
                                    dispatcherTimerBreakWithoutFreeze.Change(Timeout.Infinite, Timeout.Infinite);
                                    dispatcherTimerBreakWithoutFreeze.Dispose();
                                    dispatcherTimerBreakWithoutFreeze = null;
                                }
                                Log4Net.log4galtezo.Info("Altavel Moladan çıkma isteği kurallar uygun");
                                breakCheck = false;
                                builder = new ToastContentBuilder().AddText("Galtezo Mola Durdurma")
                                .AddAttributionText("Altavel Moladan Çıkma İsteği Başarılı.")
                                .AddAppLogoOverride(new Uri(iconFilePath + @"toastIcons\green.png"));
                                builder.Show();
                                Task.Delay(500).Wait();
                                if (!Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel)
                                {
                                    IPCclient.startAltavelPipe("BreakFinished");
                                    using (RegistryKey breakinandkey = Registry.CurrentUser.CreateSubKey(@"galtezo\galtezobreakparameter"))
                                    {
                                        if (breakinandkey is { })
                                        {
                                            breakinandkey.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>false</break> </line>");
                                            return;
                                        }
                                    }
                                }

                            }
                        }
                        #endregion
                    }
                    catch (Exception exx)
                    {
                        // Same catch scope as the long-name half: it covers only exceptions raised
                        // before the tasks start.
                        Log4Net.log4galtezo.Error("Mola başlatma olayı tetiklenirken hata ile karşılaşıldı " + exx.ToString());
                    }
                }
            }



        }
        /// <summary>
        /// Break commands also need Settings.Default.BreakActive.
        /// </summary>
        public bool CanSubmitRenraVelBreakEvents(object parameter)
        {
            if (Settings.Default.RegState == "Registered" && Settings.Default.BreakActive) return true; else return false;
        }

        /// <summary>
        /// Expression-bodied property, so every read creates a new RelayCommandSwitch instance.
        /// </summary>
        public ICommand CmdClose => new RelayCommandSwitch((param) =>
        {
            onCmdClose();
        });
        #endregion
        #region Main Bind & Tray Icon Binds
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void onCmdClose()
        {
            try
            {
                // Close only minimises the window and hides it from the taskbar. With ShutdownMode
                // set to OnExplicitShutdown in the constructor, the process stays alive until
                // onTrayIconExit calls Shutdown.
                CurrentWindowState = WindowState.Minimized;
                Application.Current.MainWindow.WindowState = WindowState.Minimized;
                Application.Current.MainWindow.ShowInTaskbar = false;
            }
            catch (Exception exclosing)
            {
                Log4Net.log4galtezo.Error("Altavel Uygulaması kapatma işlemi yapılırken hata ile karşılaşıldı " + exclosing);
            }
        }
        public ICommand CmdMin => new RelayCommandSwitch((param) =>
        {
            onCmdMin();
        });
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void onCmdMin()
        {
            try
            {
                // Minimise keeps the taskbar button, unlike onCmdClose.
                CurrentWindowState = WindowState.Minimized;
                Application.Current.MainWindow.WindowState = WindowState.Minimized;
            }
            catch (Exception exminimizng)
            {
                Log4Net.log4galtezo.Error("Galtezo Ana Ekran aşağıya indirilirken hata ile karşılaşıldı " + exminimizng);
            }
        }
        public ICommand TrayIconOpenWindow => new RelayCommandSwitch((param) =>
        {
            onTrayIconOpenWindow();
        });
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void onTrayIconOpenWindow()
        {
            try
            {
                // Restores the taskbar button hidden by onCmdClose, then activates and shows the
                // window.
                Application.Current.MainWindow.ShowInTaskbar = true;
                if (Application.Current.MainWindow is { })
                {
                    Application.Current.MainWindow.Activate();
                    Application.Current.MainWindow.Show();
                }
                // Both the bound CurrentWindowState and the window itself are set, so they stay in
                // agreement.
                if (CurrentWindowState == WindowState.Minimized)
                {
                    CurrentWindowState = WindowState.Normal;
                    Application.Current.MainWindow.WindowState = WindowState.Normal;
                }
            }
            catch (Exception exnotify)
            {
                Log4Net.log4galtezo.Error("Netspp Ana Ekran açılırken hata ile karşılaşıldı. " + exnotify.Message);
            }
        }
        public ICommand TrayIconOpenURL => new RelayCommandSwitch((param) =>
        {
            onTrayIconOpenURL();
        });
        public void onTrayIconOpenURL()
        {
            // Opens the fixed address with the system's default handler for it.
            Process.Start("https://www.vendor.example");
        }
        public ICommand TrayIconExit => new RelayCommandSwitch((param) =>
        {
            onTrayIconExit();
        });
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void onTrayIconExit()
        {
            try
            {
                Log4Net.log4galtezo.Error("Altavel Uygulaması Kapatılıyor.");
                // The only explicit Shutdown in this class; ShutdownMode.OnExplicitShutdown needs
                // it for the process to exit.
                Application.Current.Shutdown();
            }
            catch (Exception exnotify)
            {
                Log4Net.log4galtezo.Error("Uygulama tamamen sonlandırılırken hata ile karşılaşıldı. " + exnotify.Message);
            }
        }
        #endregion
        /// <summary>
        /// Mola süresini her saniye bir artırıp ekrandaki süreyi günceller
        /// </summary>
        /// <param name="State"></param>
        public void BreakTimerCallBack(object State)
        {
            try
            {
                // Called once per second by dispatcherTimerBreakWithoutFreeze on a thread-pool
                // thread.
                durationofbreak = durationofbreak + 1;
                // Worked example: durationofbreak 3725 gives 01:02:05. The hh specifier shows only
                // the hours component, so 90000 seconds, one day and one hour, wraps to 01:00:00.
                BreakDurationTime = string.Format("{0:hh\\:mm\\:ss}", TimeSpan.FromSeconds(durationofbreak).Duration());
                showBreakDurationTime = string.Format("{0:hh\\:mm\\:ss}", TimeSpan.FromSeconds(durationofbreak).Duration());
            }
            catch (Exception exbreaktimer)
            {
                Log4Net.log4galtezo.Error("BreakTimer atama esnasında hata ile karşılaşıldı " + exbreaktimer.Message);
            }
        }
        /// <summary>
        /// Bekleyen arayanların görünmesini sağlayan method
        /// </summary>
        /// <param name="dictionary"></param>
        public DataTable QueueWaiters2Datatable(Dictionary<string, string> dictionary)
        {
            try
            {
                // An empty dictionary returns null rather than an empty table. A null dictionary
                // throws; the catch logs it and also returns null.
                if (dictionary.Count > 0)
                {
                    using (DataTable table = new DataTable())
                    {
                        table.Columns.Add("Kuyruk", typeof(string));
                        table.Columns.Add("Bekleyen", typeof(string));
                        // Rows are ordered by the waiting value compared as a string, not a
                        // number. Values "2", "10" and "5" come out as 5, 2, 10.
                        foreach (var item in dictionary.OrderByDescending(entry => entry.Value))
                        {
                            DataRow row = table.NewRow();
                            row["Kuyruk"] = item.Key;
                            row["Bekleyen"] = item.Value;
                            table.Rows.Add(row);
                        }
                        return table;
                    }
                }
                else
                    return null;
            }
            catch (Exception exdictionaryconvertiontalbe)
            {
                Log4Net.log4galtezo.Error("Kuyruktaki bekleyen sayısını dönüştürürken hata ile karşılaşıldı " + exdictionaryconvertiontalbe.ToString());
                return null;
            }

        }
        /// <summary>
        /// Bağlı olunan kuyrukların durumunu tabloya dönüştüren method
        /// </summary>
        /// <param name="list"></param>
        public DataTable depQueueWaiters2Datatable(Dictionary<string, string> list)
        {
            try
            {
                // Same null and empty rules as QueueWaiters2Datatable. Rows keep the dictionary's
                // enumeration order, with no sorting.
                if (list.Count > 0)
                {
                    using (DataTable table = new DataTable())
                    {
                        table.Columns.Add("Kuyruk", typeof(string));
                        table.Columns.Add("Durum", typeof(string));
                        foreach (var item in list)
                        {
                            DataRow row = table.NewRow();
                            row["Kuyruk"] = item.Key;

                            row["Durum"] = item.Value;
                            table.Rows.Add(row);
                        }
                        return table;
                    }
                }
                else
                    return null;
            }
            catch (Exception exdictionaryconvertiontalbe)
            {
                Log4Net.log4galtezo.Error("Kuyruktaki bekleyen sayısını dönüştürürken hata ile karşılaşıldı " + exdictionaryconvertiontalbe.ToString());
                return null;
            }

        }
        /// <summary>
        /// Config'den kayıt bilgilerini okuyup ekrandaki kayıt durumunu günceller
        /// </summary>
        private async void get(object sender, EventArgs e)
        {
            // Tick handler for the one-second DispatcherTimer. The config read runs in a task so
            // the UI thread is not held, and because that task is awaited, its exceptions reach
            // this catch.
            try
            {
                await Task.Run(() =>
                {
                    updateConfig.getConfigSettings();
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        if (Settings.Default.RegState == "Registered")
                        {
                            // Unlike refreshReg, this path also writes "Kayıt Yok" when not
                            // registered, so each tick restores one of the two texts. Every change
                            // of the text triggers the RegisterStatus setter's delayed rereads.
                            RegisterStatus = "Kayıtlı";
                        }
                        else
                        {
                            RegisterStatus = "Kayıt Yok";
                        }
                        RegisterName = Settings.Default.RegisterName;
                    }));
                });

            }
            catch (Exception exstatusm10)
            {
                Log4Net.log4galtezo.Error("Configden bilgiler alınırken hata oldu. " + exstatusm10);
            }
        }

        /// <summary>
        /// Called from delayed continuations on pool threads. getConfigSettings runs on the
        /// caller's thread, and only the property updates go through the dispatcher. A state other
        /// than "Registered" leaves RegisterStatus unchanged.
        /// </summary>
        public void refreshReg()
        {
            try
            {
                updateConfig.getConfigSettings();
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    if (Settings.Default.RegState == "Registered")
                    {
                        RegisterStatus = "Kayıtlı";
                    }
                    RegisterName = Settings.Default.RegisterName;
                }));

                Log4Net.log4galtezo.Info("Register yenileniyor. Register durumu: " + Settings.Default.RegState);
                Log4Net.log4galtezo.Info("Register yenileniyor. Registername: " + Settings.Default.RegisterName);

            }
            catch (Exception exregister)
            {
                Log4Net.log4galtezo.Error("Register yenilerken hata oldu. " + exregister);
            }
        }
        /// <summary>
        /// Programın çalışmaya başladığı yer
        /// </summary>
        public MainViewModel()
        {
            // An exception anywhere in this try skips the rest of the setup and is logged as
            // Fatal, so later fields and timers stay unset.
            try
            {
                Log4Net.log4galtezo.Info("CalveTec uygulaması startup başlatıldı");
                #region Configlerin temizlenmesi
                string backupFilePath;
                try
                {
                    // Configures log4net from the application config before the per-user config is
                    // opened below.
                    XmlConfigurator.Configure();
                    // Opening the per-user settings file parses it, and a malformed file throws
                    // ConfigurationErrorsException.
                    Configuration settingConfigure = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);

                    backupFilePath = settingConfigure.FilePath + ".bak";
                    // After a clean open, the full per-user config is copied to a .bak file next
                    // to it, overwriting the previous backup. The backup therefore always holds
                    // the last file that opened cleanly.
                    settingConfigure.SaveAs(backupFilePath, ConfigurationSaveMode.Full, true);
                }
                catch (ConfigurationErrorsException confe)
                {
                    try
                    {
                        // The exception's Filename names the file that failed to parse.
                        string filePath = confe.Filename;

                        backupFilePath = filePath + ".bak";

                        Log4Net.log4galtezo.Info("Config dosyası hata tespit edildi.");
                        if (File.Exists(filePath))
                        {
                            Log4Net.log4galtezo.Info("Hatalı dosya bulundu");
                            // The broken file is deleted. If a .bak exists it is copied back;
                            // otherwise settings start from defaults after the Reload below.
                            File.Delete(filePath);
                            Log4Net.log4galtezo.Info("Hatalı dosya silindi");
                            if (!string.IsNullOrEmpty(backupFilePath) && File.Exists(backupFilePath))
                            {
                                Log4Net.log4galtezo.Info("hatalı dosya düzeltildi.");
                                File.Copy(backupFilePath, filePath, true);
                            }
                        }
                    }
                    catch (Exception exsocketmod)
                    {
                        Log4Net.log4galtezo.Error("config file okunurken hata: " + exsocketmod);
                    }

                    // Reload makes Settings.Default read the restored or recreated file instead of
                    // the values from the failed load.
                    Settings.Default.Reload();
                }
                #endregion
                #region Process Constructor Held
                // Asks for the RealTime priority class. Windows grants it only with the needed
                // privilege and otherwise applies High instead.
                Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.RealTime;
                Process.GetCurrentProcess().PriorityBoostEnabled = true;
                // Closing windows no longer ends the application; onTrayIconExit's Shutdown is the
                // exit path in this class.
                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                #endregion
                #region Mola Subscriber Held
                // Break changes from Altavel come in through this event and are routed to the
                // Altavel start and stop branches.
                EventController.BreakStateChanged += EventController_BreakStateChanged;

                #endregion
                Log4Net.log4galtezo.Info("CalveTec çalışmaya hazırlanıyor.");
                #region STATIC FIELD DEFINES
                // When UpdateSettings is set, Upgrade copies user settings from an earlier
                // assembly version's store. The flag is then cleared and saved, so the copy runs
                // once.
                if (Settings.Default.UpdateSettings)
                {
                    Settings.Default.Upgrade();
                    Settings.Default.UpdateSettings = false;
                    Settings.Default.Save();
                }

                // The static locks must exist before any break command runs, and they are
                // recreated on each construction.
                lockOfSoftphone = new object();
                lock4Subscription2Call = new object();
                lock4RefreshRegistration = new object();

                // Seeded from the saved comma list: "A,B" gives [A, B], and an empty string gives
                // one empty entry.
                if (Selectedqueuetype is null)
                {
                    Selectedqueuetype = new ObservableCollection<string>();
                    foreach (var queueitem in Settings.Default.QueueName.Split(','))
                    {
                        Selectedqueuetype.Add(queueitem);
                    }
                }
                if (Selectedbreaktypeofcrm is null)
                {
                    Selectedbreaktypeofcrm = new ObservableCollection<string>();
                }

                BreakDurationTime = "00:00:00";
                LastBreakDate = string.Empty;
                DependedQueues = string.Empty;

                // A null RegState shows "Kayıt Yok."; a non-null value other than "Registered"
                // leaves RegisterStatus unset here, and the timer tick fills it in later.
                if (Settings.Default.RegState is not null)
                {
                    if (Settings.Default.RegState == "Registered")
                        RegisterStatus = "Kayıtlı";
                }
                else
                {
                    RegisterStatus = "Kayıt Yok.";
                }

                // updateConfig is created only now, after RegisterStatus may already have
                // scheduled delayed calls that use it.
                if (updateConfig is null)
                {
                    updateConfig = new Model.Config.UpdateConfig();
                }
                if (santralintegrators is null)
                {
                    // The integrator comes from SantralIntegrators.Instance() rather than being
                    // constructed here.
                    santralintegrators = SantralIntegrators.Instance();
                }
                if (_queuetypesconstructor is null)
                {
                    _queuetypesconstructor = new List<string>();
                }
                if (_queuewaitersconstructor is null)
                {
                    _queuewaitersconstructor = new Dictionary<string, string>();
                }
                if (_depqueuewaitersconstructor is null)
                {
                    _depqueuewaitersconstructor = new Dictionary<string, string>();
                }
                if (_agentsinbreakconstructor is null)
                {
                    _agentsinbreakconstructor = new Dictionary<string, string>();
                }
                if (agentsinbreak is null)
                {
                    agentsinbreak = new Dictionary<string, string>();
                }
                // The BreakTypesOfCrm setter assigns _breaktypesofcrm, so the null check on the
                // backing field that follows finds it already set. QueueTypes and _queuetypes work
                // the same way.
                if (BreakTypesOfCrm is null)
                {
                    BreakTypesOfCrm = new ObservableCollection<string>();
                }
                if (_breaktypesofcrm is null)
                {
                    _breaktypesofcrm = new ObservableCollection<string>();
                }
                if (_breakypesconstructorofcrm is null)
                {
                    _breakypesconstructorofcrm = new List<string>();
                }
                if (QueueTypes is null)
                {
                    QueueTypes = new ObservableCollection<string>();
                }
                if (QueueTypes4queuenum is null)
                {
                    QueueTypes4queuenum = new Dictionary<string, string>();
                }
                // Assigned to the fields directly, so no change notification is raised for these
                // initial empty tables.
                if (queuewaitersDataTable is null)
                {
                    queuewaitersDataTable = new DataTable();
                }

                if (depqueuewaitersDataTable is null)
                {
                    depqueuewaitersDataTable = new DataTable();
                }
                if (notificationmanager is null)
                {
                    notificationmanager = new NotificationManager();
                }
                if (IPCclient is null)
                {
                    IPCclient = new IPCClient();
                }
                #endregion
                #region Connectionstring to SantralIntegrator & Token Retrieval
                // Token creation is fire-and-forget. Later portal requests do not wait for it and
                // can start before it completes.
                _ = Task.Run(async () => { await santralintegrators.createToken(); });
                #endregion
                #region Mola Ataması
                // Reads registration synchronously on the constructing thread; Dispatcher.Invoke
                // then updates the bound text.
                updateConfig.getConfigSettings();
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    if (Settings.Default.RegState == "Registered")
                    {
                        RegisterStatus = "Kayıtlı";
                    }
                    RegisterName = Settings.Default.RegisterName;
                }));
                #endregion
                #region Mola Event Hold
                // From here on, ConnectionStatus follows the integrator's ConnectionChanged
                // events.
                santralintegrators.ConnectionChanged += Santralintegrators_ConnectionChanged;
                #endregion
                #region Update Configurations
                // Schedules a config reread and refreshReg one second after construction; the same
                // pair is queued again below.
                Task.Delay(1000).ContinueWith(x => { updateConfig.getConfigSettings(); });
                Task.Delay(1000).ContinueWith(x => refreshReg());
                #endregion
                #region Mola Var mı
                CurrentWindowState = WindowState.Normal;
                // RegisterName falls back to an empty string when the setting is null.
                if (Settings.Default.RegisterName is not null)
                {
                    RegisterName = Settings.Default.RegisterName;
                }
                else
                {
                    RegisterName = "";
                }
                #endregion
                #region Aktif Mola Kontrolü
                Task.Delay(1000).ContinueWith(x => { updateConfig.getConfigSettings(); });
                Task.Delay(1000).ContinueWith(x => refreshReg());
                // Startup break check. When the portal reports a break for the agent, the banner
                // shows a generic active-break message and breakCheck is set, which blocks queue
                // commands. The counter and timer are not started.
                Task.Run(async () =>
                {
                    // Same 11-character rule for the agent id as the commands. A null RegisterName
                    // throws inside this task.
                    if (Settings.Default.RegisterName.Length > 11)
                    {
                        string whetherbreakexistforuser = await santralintegrators.GetQueueSituationOfAgent4OperationsAsync("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName.Substring(0, Settings.Default.RegisterName.Length - 11));
                        if (!string.IsNullOrEmpty(whetherbreakexistforuser))
                        {
                            Callbreak4screen = "Aktif Molanız Bulunmaktadır.";
                            breakCheck = true;
                            Log4Net.log4galtezo.Info("Breakcheck true yapıdlı");
                        }
                    }
                    else
                    {
                        string whetherbreakexistforuser = await santralintegrators.GetQueueSituationOfAgent4OperationsAsync("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName);
                        if (!string.IsNullOrEmpty(whetherbreakexistforuser))
                        {
                            Callbreak4screen = "Aktif Molanız Bulunmaktadır.";
                            breakCheck = true;
                            Log4Net.log4galtezo.Info("Breakcheck true yapıdlı");
                        }
                    }
                });
                #endregion
                dependedqueueCallback = new TimerCallback(DependedQueueCallback);
                    // Queue tables start updating one second after construction and then every
                    // second.
                    dispatcherTimerDependedQueuesWithoutFreeze = new System.Threading.Timer(DependedQueueCallback, null, 1000, 1000);
                #region Timer - get()
                dispatcherTimerOtherProtocolsWithoutFreeze = new System.Windows.Threading.DispatcherTimer();
                dispatcherTimerOtherProtocolsWithoutFreeze.Tick += new EventHandler(get);
                // Tick fires every second on the UI thread and calls get.
                dispatcherTimerOtherProtocolsWithoutFreeze.Interval = new TimeSpan(0, 0, 1);
                dispatcherTimerOtherProtocolsWithoutFreeze.Start();
                #endregion
                // Version.ToString() gives all four version components separated by dots, appended
                // after the fixed prefix.
                VersionOfApp = "©Evbenex A.Ş. - v" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch (Exception cstructor)
            {
                Log4Net.log4galtezo.Fatal("Settings View Model Constructor'da hata meydana geldi " + cstructor.ToString());
            }

        }
        /// <summary>
        /// Runs on whichever thread raises the event and goes through the same lock as the UI break
        /// commands.
        /// </summary>
        private void EventController_BreakStateChanged(object sender, BreakStateChangedEventArgs e)
        {
            // true starts a Altavel break, false stops it.
            if (e.State)
            {
                SubmitRenraVelBreakEventsAsync("StartAltaVelBreakParameter");
                return;
            }
            SubmitRenraVelBreakEventsAsync("StopAltaVelBreakParameter");
        }

        /// <summary>
        /// Copies the event's status text; the setter ignores an equal value.
        /// </summary>
        private void Santralintegrators_ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            ConnectionStatus = e.ConnectionStatus;
        }





        /// <summary>
        /// Timer callback, run every second on a pool thread. Nothing happens unless registered.
        /// Both tables are rebuilt from the static SantralIntegrators dictionaries and assigned
        /// through their setters, which raise PropertyChanged from this pool thread.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void DependedQueueCallback(object State)
        {
            try
            {
            if (Settings.Default.RegState == "Registered")
            {

                try
                {

                        // Queues come from ListOfQueueWithQueueStatusSocket with their waiting
                        // values. An empty map sets the table to null.
                        QueuewaitersDataTable = QueueWaiters2Datatable(SantralIntegrators.ListOfQueueWithQueueStatusSocket);
                        // Linked queues come from Queuesforextension with their status text.
                        depQueuewaitersDataTable = depQueueWaiters2Datatable(SantralIntegrators.Queuesforextension);

                }
                catch (NullReferenceException exdepqueuefunction)
                {
                    Log4Net.log4galtezo.Error("Bağlı olunan kuyrukları Her 5 Saniyede 1 atama esnasında hata ile karşılaşıldı " + exdepqueuefunction.ToString());
                }
                catch (AggregateException exdepqueuefunction)
                {
                    Log4Net.log4galtezo.Error("Bağlı olunan kuyrukları Her 5 Saniyede 1 atama esnasında hata ile karşılaşıldı " + exdepqueuefunction.ToString());
                }
                catch (Exception exdepqueuefunction)
                {
                    Log4Net.log4galtezo.Error("Bağlı olunan kuyrukları Her 5 Saniyede 1 atama esnasında hata ile karşılaşıldı " + exdepqueuefunction.ToString());
                }


            }
            }
            catch (NullReferenceException exdepqueuefunction)
            {
                // The outer catches repeat the inner ones for exceptions raised outside the inner
                // try, such as while reading RegState.
                Log4Net.log4galtezo.Error("Bağlı olunan kuyrukları Her 5 Saniyede 1 atama esnasında hata ile karşılaşıldı " + exdepqueuefunction.ToString());
            }
            catch (AggregateException exdepqueuefunction)
            {
                Log4Net.log4galtezo.Error("Bağlı olunan kuyrukları Her 5 Saniyede 1 atama esnasında hata ile karşılaşıldı " + exdepqueuefunction.ToString());
            }
            catch (Exception exdepqueuefunction)
            {
                Log4Net.log4galtezo.Error("Bağlı olunan kuyrukları Her 5 Saniyede 1 atama esnasında hata ile karşılaşıldı " + exdepqueuefunction.ToString());
            }
        }



        //SOCKET + POST + GET

        public void afterConnection()
        {
            // Runs after a successful socket connection. Token, break check, both tables and both
            // selection lists are refreshed in separate tasks with no ordering between them.
            _ = Task.Run(async () =>
             {
                 await santralintegrators.createToken();
             });
            _ = Task.Run(async () =>
            {
                // Same 11-character agent-id rule as the constructor's startup break check.
                if (Settings.Default.RegisterName.Length > 11)
                {
                    string whetherbreakexistforuser = await santralintegrators.GetQueueSituationOfAgent4OperationsAsync("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName.Substring(0, Settings.Default.RegisterName.Length - 11));
                    if (!string.IsNullOrEmpty(whetherbreakexistforuser))
                    {
                        Callbreak4screen = "Aktif Molanız Bulunmaktadır.";
                        breakCheck = true;
                        Log4Net.log4galtezo.Info("Breakcheck true yapıdlı");
                    }
                }
                else
                {
                    string whetherbreakexistforuser = await santralintegrators.GetQueueSituationOfAgent4OperationsAsync("https://portal.callcenter.example/napi/departman", Settings.Default.RegisterName);
                    if (!string.IsNullOrEmpty(whetherbreakexistforuser))
                    {
                        Callbreak4screen = "Aktif Molanız Bulunmaktadır.";
                        breakCheck = true;
                        Log4Net.log4galtezo.Info("Breakcheck true yapıdlı");
                    }
                }
            });
            // Each table rebuild runs on its own pool thread, and the setters notify from there.
            Task.Run(() =>
            {
                QueuewaitersDataTable = QueueWaiters2Datatable(SantralIntegrators.ListOfQueueWithQueueStatusSocket);
            });
            Task.Run(() =>
            {
                depQueuewaitersDataTable = depQueueWaiters2Datatable(SantralIntegrators.Queuesforextension);
            });
            Task.Run(async () =>
            {
                try
                {
                    // QueueTypes and the buffer are cleared through the dispatcher before the
                    // fetch, so the list stays empty while the request is outstanding.
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => QueueTypes.Clear()));
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        _queuetypesconstructor.Clear();
                    }));
                    // The awaited list replaces the buffer object and is cleared again after
                    // copying.
                    _queuetypesconstructor = await santralintegrators.GetQueueList4OperationsAsync("https://portal.callcenter.example/napi/departman");

                    if (_queuetypesconstructor is not null && _queuetypesconstructor.Count > 0)
                    {
                        foreach (var item in _queuetypesconstructor)
                        {
                            // Logging, adding and mapping happen together in one dispatcher call
                            // per item.
                            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                            {
                                Log4Net.log4galtezo.Info("queue item:" + item);
                                QueueTypes.Add(item);
                                // The portal names a queue by its number, which the transfer dials.
                                QueueTypes4queuenum[item] = item;
                            }));
                        }
                        _queuetypesconstructor.Clear();
                    }
                    else
                    {
                        Log4Net.log4galtezo.Error("Sisteme kaydedilecek yenileme kuyruk listesi boş geldi");
                    }
                }
                catch (Exception srex)
                {
                    Log4Net.log4galtezo.Error("Sisteme kaydedilecek yenileme kuyruk listesinde hata: " + srex);
                }
            });
            // Break types follow the same before-the-comma rule as SubmitSantralBreakListRefresh.
            // An entry without a comma throws and ends this task.
            Task.Run(async () =>
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => BreakTypesOfCrm.Clear()));
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => _breakypesconstructorofcrm.Clear()));
                _breakypesconstructorofcrm = await santralintegrators.GetBreakList4OperationsAsync("https://portal.callcenter.example/napi/mola/bilgiler");

                if (_breakypesconstructorofcrm is not null && _breakypesconstructorofcrm.Count > 0)
                {
                    foreach (var item in _breakypesconstructorofcrm)
                    {
                        int index = item.IndexOf(",");
                        var mola = item.Substring(0, index);
                        Log4Net.log4galtezo.Debug("Sisteme kaydedilecek yenileme mola tipi " + item.ToString());
                        Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => BreakTypesOfCrm.Add(mola)));
                    }

                }
                else
                {
                    Log4Net.log4galtezo.Error("Sisteme kaydedilecek yenileme mola listesi boş geldi");
                }
            });

        }

        /// <summary>
        /// Rebuilds only depQueuewaitersDataTable, on a pool thread. It is called five seconds
        /// after queue entry or exit.
        /// </summary>
        public void SantralBreakStatusRefresh()
        {
            try
            {
                Task.Run(() =>
                {
                    Log4Net.log4galtezo.Info("Queue durumları yenileniyor.");
                    depQueuewaitersDataTable = depQueueWaiters2Datatable(SantralIntegrators.Queuesforextension);

                });
            }
            catch (Exception exbreakrefresh)
            {
                Log4Net.log4galtezo.Error("Dahilinin mola durumu yenilenirken hata ile karşılaşıldı " + exbreakrefresh.ToString());
            }
        }

        /// <summary>
        /// Raised by the property setters, sometimes from pool threads, as in the timer callbacks.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling member's name when the argument is
        /// omitted. The setters here pass it explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


    }

}
