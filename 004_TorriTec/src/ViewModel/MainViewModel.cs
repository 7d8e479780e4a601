/*
 * Backs the main window of an agent softphone client. It keeps registration, queue and break state
 * as bindable properties and sends queue and break requests through one SantralIntegrators
 * instance, whose calls all get a URL built from Settings.Default.Domain and a fixed port. The
 * constructor repairs an unreadable per-user config, then fills the queue, break-type and
 * queue-number lists with parallel background loads that hand items to the UI thread. It then
 * starts a one-second DispatcherTimer that re-reads settings and a ten-second pool timer that
 * reloads the waiter table. Break starts and stops go through SubmitRenraVelBreakEventsAsync,
 * which runs a one-second counter timer, writes a current-user registry flag and schedules
 * SantralBreakStatusRefresh five seconds later. BreakDurationTime reading "00:00:00" is the shared
 * no-break marker that break starts and app exit test.
 */
using Hardcodet.Wpf.TaskbarNotification;
using Microsoft.Toolkit.Uwp.Notifications;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using TorriTec.Commands;
using TorriTec.Logger;
using TorriTec.Model.Config;
using TorriTec.Model.Santral;
using TorriTec.Properties;
using Configuration = System.Configuration.Configuration;
using ConfigurationManager = System.Configuration.ConfigurationManager;
using ConfigurationSaveMode = System.Configuration.ConfigurationSaveMode;
using ConfigurationUserLevel = System.Configuration.ConfigurationUserLevel;
using ConfigurationErrorsException = System.Configuration.ConfigurationErrorsException;
using ConfigurationException = System.Configuration.ConfigurationException;

namespace TorriTec.ViewModel
{
    /// <summary>
    /// The lists and dictionaries below are replaced or filled by background tasks and read by the
    /// commands. The bound collections are changed through Application.Current.Dispatcher.Invoke.
    /// Several scalar properties, and the DataTable properties, are also assigned directly from
    /// pool threads.
    /// </summary>
    public class MainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the most recent toast. Each notification builds a new one and calls Show on it, so
        /// the field keeps only the last.
        /// </summary>
        private ToastContentBuilder builder;

        /// <summary>
        /// The one client used for every exchange request here and for the socket connection that
        /// startServer opens.
        /// </summary>
        public SantralIntegrators santralintegrators { get; set; }
        public Dictionary<string, string> _agentsinbreakconstructor { get; set; }
        /// <summary>
        /// Queue name mapped to the text shown in the Bekleyen column. The startup load and
        /// DependedQueueCallback replace it, then turn it into QueuewaitersDataTable.
        /// </summary>
        public Dictionary<string, string> _queuewaitersconstructor { get; set; }
        /// <summary>
        /// Queue mapped to status text for the queues the registered extension is in. The startup
        /// load and SantralBreakStatusRefresh replace it and rebuild depQueuewaitersDataTable from
        /// it.
        /// </summary>
        public Dictionary<string, string> _depqueuewaitersconstructor { get; set; }
        /// <summary>
        /// Break key mapped to display name, as GetBreakList4OperationsAsync returns it. Its values
        /// fill _breaktypesofcrm. A break start maps the chosen name back to its key, and both
        /// break branches refuse to go on while the map is empty.
        /// </summary>
        public Dictionary<string, string> _breakypesconstructorofcrm { get; set; }

        // Yazı ile listeli break tipleri
        public ObservableCollection<string> _breaktypesofcrm { get; set; }


        /// <summary>
        /// Seconds counted in the running break. BreakTimerCallBack adds one per tick, and every
        /// start and stop path sets it back to 0.
        /// </summary>
        public int durationofbreak { get; set; } = 0;
        public bool molakontrol { get; set; }

        /// <summary>
        /// Ticks on the UI thread once a second and calls get, which keeps the registration
        /// properties in step with Settings.Default.
        /// </summary>
        public DispatcherTimer dispatcherTimerOtherProtocolsWithoutFreeze { get; set; }
        public Dictionary<string, string> agentsinbreak { get; set; }
        /// <summary>
        /// Counter timer of the running break, null while no break runs. Before a new one is made,
        /// the old one is stopped with Change(Infinite, Infinite), disposed and cleared, so only
        /// one counter adds to durationofbreak.
        /// </summary>
        public System.Threading.Timer dispatcherTimerBreakWithoutFreeze { get; set; }
        public System.Threading.TimerCallback dependedqueueCallback { get; set; }
        /// <summary>
        /// Calls DependedQueueCallback on a thread-pool thread, first after one second and then
        /// every ten seconds, for the life of the view model.
        /// </summary>
        public System.Threading.Timer dispatcherTimerDependedQueuesWithoutFreeze { get; set; }
        /// <summary>
        /// Reads the registration settings into Settings.Default through getConfigSettings.
        /// refreshReg, get, SubmitRefreshRegistration and the RegisterStatus setter all depend on
        /// it being set.
        /// </summary>
        private UpdateConfig updateConfig { get; set; }
        /// <summary>
        /// A folder under the roaming application-data directory. Every toast takes its logo from
        /// the toastIcons subfolder here, by file name.
        /// </summary>
        private string iconFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\netgsmresources\\");


        /// <summary>
        /// Order matters here. The config repair runs before any Settings.Default read, and
        /// updateConfig and santralintegrators must exist before the delayed calls, the background
        /// loads and refreshReg use them. The constructor returns while the loads are still
        /// running, so the bound lists fill in later and in no fixed order.
        /// </summary>
        public MainViewModel()
        {
            Log4Net.log4galtezo.Info("TorriTec uygulaması startup başlatıldı");

            try
            {
                // Loads the log4net setup from the application config before the per-user config
                // is opened.
                log4net.Config.XmlConfigurator.Configure();
                Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal);
                string appPath = config.FilePath + ".bak";
                config.SaveAs(appPath, ConfigurationSaveMode.Full, true);
            }
            catch (ConfigurationErrorsException configurationException)
            {
                try
                {
                    string filename = configurationException.Filename;
                    string appPath = filename + ".bak";
                    Log4Net.log4galtezo.Info("Config dosyası hata tespit edildi.");
                    // The broken file is deleted first, so even with no backup the next load finds
                    // no file and Settings falls back to its defaults.
                    if (System.IO.File.Exists(filename))
                    {
                        Log4Net.log4galtezo.Info("Hatalı dosya bulundu");
                        System.IO.File.Delete(filename);
                        Log4Net.log4galtezo.Info("Hatalı dosya silindi");
                        if (!string.IsNullOrEmpty(appPath) && System.IO.File.Exists(appPath))
                        {
                            Log4Net.log4galtezo.Info("hatalı dosya düzeltildi.");
                            // Overwrites the just-deleted path with the last readable copy. The
                            // third argument allows the overwrite.
                            System.IO.File.Copy(appPath, filename, true);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log4Net.log4galtezo.Error("config file okunurken hata: " + e);
                }

                // Makes Settings.Default read the repaired or missing file again, so the values
                // used below come from it and not from the failed load.
                Settings.Default.Reload();
            }

            // Uygulamanın önceliğini en üste yükseltme
            Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.RealTime;
            Process.GetCurrentProcess().PriorityBoostEnabled = true;
            // Closing or minimizing windows does not end the process. onTrayIconExit calls
            // Application.Current.Shutdown, and the close command only minimizes.
            Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
            Log4Net.log4galtezo.Info("TorriTec çalışmaya hazırlanıyor.");
            // Break state pushed from the exchange side arrives through this event and is handled
            // by the "StartRenraVel"/"StopRenraVel" branches of
            // SubmitRenraVelBreakEventsAsync.
            EventController.BreakStateChanged += EventController_BreakStateChanged;

            // QueueName is stored comma-joined by the enter-queue branch, so "A,B" gives items A
            // and B. An empty saved value gives one empty item, and the enter-queue branch skips
            // its logins when that item comes first.
            if (Selectedqueuetype == null)
            {
                Selectedqueuetype = new ObservableCollection<string>();

                foreach (var item in Settings.Default.QueueName.Split(','))
                {
                    Selectedqueuetype.Add(item);
                }
            }


            if (Selectedbreaktypeofcrm == null)
            {
                Selectedbreaktypeofcrm = new ObservableCollection<string>();
            }


            IsSelectedAutoAnswer = false;
            // "00:00:00" is the no-break marker. The button break start and onTrayIconExit both
            // require it, and the first counter tick changes it.
            BreakDurationTime = "00:00:00";
            LastBreakDate = string.Empty;
            DependedQueues = string.Empty;



            // Any RegState other than "Registered" shows the unregistered text. The null case adds
            // a trailing period, so the first refresh sets a different text and fires the setter's
            // delayed follow-up once.
            if (Settings.Default.RegState is not null)
            {
                if (Settings.Default.RegState == "Registered")
                {
                    // The setter schedules getConfigSettings and refreshReg a second later. Their
                    // lambdas read updateConfig when they run, so they find the instance created
                    // further down.
                    RegisterStatus = "Kayıtlı";
                }
                else
                {
                    RegisterStatus = "Kayıt Yok";
                }
            }
            else
            {
                RegisterStatus = "Kayıt Yok.";
            }

            if (updateConfig is null)
            {
                updateConfig = new UpdateConfig();
            }
            
            // Both branches leave IsSelectedAutoAnswer equal to the saved flag.
            if (Settings.Default.IsAutoAnswerOn == true)
            {
                IsSelectedAutoAnswer = Settings.Default.IsAutoAnswerOn;
            }
            else
            {
                IsSelectedAutoAnswer = false;
            }

            if (santralintegrators is null)
            {
                santralintegrators = new SantralIntegrators();
            }

            if (_queuetypes is null)
            {
                _queuetypes = new ObservableCollection<string>();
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

            // BreakTypesOfCrm is backed by _breaktypesofcrm, so the collection created here is the
            // one the next check finds. QueueTypes and _queuetypes are linked the same way, so the
            // QueueTypes check further down finds the collection made for _queuetypes.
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
                _breakypesconstructorofcrm = new Dictionary<string, string>();
            }

            if (QueueTypes is null)
            {
                QueueTypes = new ObservableCollection<string>();
            }

            // Backed by _queuetypes4queuenum, the queue-name-to-number map that
            // TransferFromQueuesListFrameExecute reads.
            if (QueueTypes4queuenum is null)
            {
                QueueTypes4queuenum = new Dictionary<string, string>();
            }

            // Empty placeholders until the loads below replace them. The conversions return null
            // for an empty answer, so the tables can become null later.
            if (queuewaitersDataTable is null)
            {
                queuewaitersDataTable = new DataTable();
            }

            if (depqueuewaitersDataTable is null)
            {
                depqueuewaitersDataTable = new DataTable();
            }

            // Galtezo's copy is imported now, so the loads below ask the imported domain for this
            // extension. The continuation runs on a thread-pool thread about one second after
            // construction, not in order with the constructor.
            updateConfig.getConfigSettings();
            Task.Delay(1000).ContinueWith(x => refreshReg());

            CurrentWindowState = WindowState.Normal;

            if (Settings.Default.RegisterName is not null)
            {
                RegisterName = Settings.Default.RegisterName;
            }
            else
            {
                RegisterName = "";
            }

            if (Settings.Default.Domain is not null)
            {
                Domain = Settings.Default.Domain;
            }
            else
            {
                Domain = "";
            }

            // A second settings read and registration refresh, also about one second after
            // construction. It can run at the same time as the round scheduled above.
            Task.Delay(1000).ContinueWith(x => updateConfig.getConfigSettings());
            Task.Delay(1000).ContinueWith(x => refreshReg());


            // The loads below start together on the thread pool and finish in any order. Each
            // assigns its own field from its task, and items meant for bound lists are added one
            // dispatcher call at a time.
            Task.Run(async () =>
            {
                _queuetypesconstructor = await santralintegrators.GetQueueList4OperationsAsync("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "");

                if (_queuetypesconstructor is not null && _queuetypesconstructor.Count > 0)
                {
                    foreach (var item in _queuetypesconstructor)
                    {
                        Log4Net.log4galtezo.Debug("Sisteme kaydedilecek kuyruk " + item.ToString());
                        // Strips the "queue-" prefix before display, so "queue-X" becomes "X". The
                        // raw names stay in _queuetypesconstructor.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => _queuetypes.Add(item.Replace("queue-", ""))));
                    }
                }
                else
                {
                    Log4Net.log4galtezo.Error("Sisteme kaydedilecek kuyruk listesi boş geldi");
                }
            });

            Task.Run(async () =>
            {
                _breakypesconstructorofcrm = await santralintegrators.GetBreakList4OperationsAsync("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "");

                if (_breakypesconstructorofcrm is not null && _breakypesconstructorofcrm.Count > 0)
                {
                    foreach (var breakitems in _breakypesconstructorofcrm.Values)
                    {
                        Log4Net.log4galtezo.Debug("Sisteme kaydedilecek mola tipi " + breakitems.ToString());
                        // Only the display names go to the bound list. The keys stay in
                        // _breakypesconstructorofcrm for the reverse lookup a break start does.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => _breaktypesofcrm.Add(breakitems)));
                    }
                }
                else
                {
                    Log4Net.log4galtezo.Error("Sisteme kaydedilecek mola listesi boş geldi");
                }
            });

            Task.Run(async () =>
            {
                // The same query the button start uses, but with an empty fourth argument where
                // that one passes "1".
                string queueRefreshSituationResponse = await santralintegrators.GetQueueSituationOfAgent4OperationsAsync("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "", "", Settings.Default.RegisterName.ToString());

                // A non-empty answer is treated as the extension already being on break. Only the
                // message is set; breakCheck, the counter timer and BreakDurationTime keep their
                // start values.
                if (!string.IsNullOrEmpty(queueRefreshSituationResponse))
                {
                    Callbreak4screen = "Dahili Aktif olarak moladadır,Çağrı alabilmek için molayı durdurunuz";
                }
            });

            Task.Run(async () =>
            {
                // Agent'ın login olduğu kuyruklar
                string ekliOlduguKuyruk =  await santralintegrators.AgentBelongsToQueue("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "", "", Settings.Default.RegisterName.ToString());

                // The answer is only logged here. The break and queue commands ask for it again
                // when they run.
                if (!string.IsNullOrEmpty(ekliOlduguKuyruk))
                {
                    Log4Net.log4galtezo.Debug("Dahilinin Ekli Olduğu Kuyruklar : " + ekliOlduguKuyruk);
                }
            });
            
            Task.Run(async () =>
            {
                _queuewaitersconstructor = await santralintegrators.GetQueueListAndWaiters4OperationsAsync("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "");

                // A null answer leaves the previous table. An empty one makes
                // QueueWaiters2Datatable return null, which clears the table.
                if (_queuewaitersconstructor is not null)
                {
                    QueuewaitersDataTable = QueueWaiters2Datatable(_queuewaitersconstructor);
                }
            });

            Task.Run(async () =>
            {
                _depqueuewaitersconstructor = await santralintegrators.AgentBelongsToQueueWithQueueStatus("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "", "", Settings.Default.RegisterName.ToString());

                // Same rule: a null answer keeps the old table, and an empty one sets it to null.
                if (_depqueuewaitersconstructor is not null)
                {
                    depQueuewaitersDataTable = depQueueWaiters2Datatable(_depqueuewaitersconstructor);
                }
            });

            Task.Run(async () =>
            {
                // Queue name mapped to number. The transfer command writes that number into the
                // registry for the selected queue.
                _queuetypesconstructor4queuenum = await santralintegrators.GetQueueListWithQueueNum4OperationsAsync("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "");

                if (_queuetypesconstructor4queuenum is not null && _queuetypesconstructor4queuenum.Count > 0)
                {
                    foreach (var item in _queuetypesconstructor4queuenum)
                    {
                        Log4Net.log4galtezo.Debug("Sisteme kaydedilecek kuyruk ve numarası " + item.Key.ToString() + " --- " + item.Value.ToString());
                        // Keys lose the "queue-" prefix, the same way QueueTypes items do. Add
                        // expects each trimmed key to be new in the map, unlike the indexer used
                        // by the refresh command.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => _queuetypes4queuenum.Add(item.Key.ToString().Replace("queue-", ""), item.Value.ToString())));
                    }
                }
                else
                {
                    Log4Net.log4galtezo.Error("Sisteme kaydedilecek kuyruk listesi ve numaralar boş geldi");
                }
            });
            
            // Also called synchronously, so a settings read and a status update happen before the
            // constructor returns instead of waiting for the delayed calls.
            refreshReg();
            #region SetIntervals
            // Not awaited. startServer returns at its first await and opens the socket connection
            // about two seconds later.
            startServer();


            dependedqueueCallback = new System.Threading.TimerCallback(DependedQueueCallback);
            // Due 1000 ms, period 10000 ms, so ticks come at about 1 s, 11 s, 21 s and so on after
            // construction. The callback only starts a task and returns, so a slow answer does not
            // hold up the next tick.
            dispatcherTimerDependedQueuesWithoutFreeze = new System.Threading.Timer(new System.Threading.TimerCallback(DependedQueueCallback), null, 1000, 10000);


            dispatcherTimerOtherProtocolsWithoutFreeze = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimerOtherProtocolsWithoutFreeze.Tick += new EventHandler(get);
            dispatcherTimerOtherProtocolsWithoutFreeze.Interval = new TimeSpan(0, 0, 1);
            // The DispatcherTimer starts here and ticks until the process ends, because nothing
            // here stops it.
            dispatcherTimerOtherProtocolsWithoutFreeze.Start();


            #endregion

            VersionOfApp = "©Evbenex A.Ş. - v" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Async void tick handler. The settings read runs on the pool and the properties are set
        /// back on the dispatcher, so a slow read does not hold the UI thread. Exceptions from the
        /// awaited task come back here and are logged, because nothing else observes them.
        /// </summary>
        private async void get(object sender, EventArgs e)
        {
            try
            {
                await Task.Run(() =>
                {
                    updateConfig.getConfigSettings();

                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                    {
                        // A changed status text also fires the setter's delayed refresh. When
                        // RegState has not changed, the setter returns early and nothing more is
                        // scheduled.
                        if (Settings.Default.RegState == "Registered")
                        {
                            RegisterStatus = "Kayıtlı";
                        }
                        else
                        {
                            RegisterStatus = "Kayıt Yok";
                        }

                        RegisterName = Settings.Default.RegisterName;
                        Domain = Settings.Default.Domain;
                        // Copied from Settings.Default each second, so the bound properties follow
                        // the saved values within about a second.
                        IsSelectedAutoAnswer = Settings.Default.IsAutoAnswerOn;
                    }));
                });
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Configden bilgiler alınırken hata oldu. " + ex.ToString());
            }
        }

        /// <summary>
        /// Set by a successful button break start or a RenraVel start, and cleared by a successful
        /// stop or a RenraVel stop. SubmitEnterQueueEvents refuses queue changes while it is true.
        /// </summary>
        public bool breakCheck
        {
            get;
            private set;
        }


        private string breakColor;
        /// <summary>
        /// Hex colour text: "#FF000D" while a break runs and "#ffffff" after a stop.
        /// </summary>
        public string BreakColor
        {
            get { return breakColor; }
            set
            {
                if (breakColor == value)
                    return;

                breakColor = value;
                OnPropertyChanged("BreakColor");
            }
        }

        private string showbreak;
        public string Showbreak
        {
            get { return showbreak; }
            set
            {
                if (showbreak == value)
                    return;

                showbreak = value;
                OnPropertyChanged("Showbreak");
            }
        }

        private string callbreak4screen;
        /// <summary>
        /// Status line of the break panel. It is written from pool threads as well as the UI
        /// thread, and the button stop clears it three seconds after its request.
        /// </summary>
        public string Callbreak4screen
        {
            get { return callbreak4screen; }
            set
            {
                if (callbreak4screen == value)
                    return;

                callbreak4screen = value;
                OnPropertyChanged("Callbreak4screen");
            }
        }

        private string breakDurationTime;
        /// <summary>
        /// Break counter text in hh:mm:ss. Its "00:00:00" value doubles as the no-break marker, and
        /// a start leaves it there until the first tick a second later.
        /// </summary>
        public string BreakDurationTime
        {
            get { return breakDurationTime; }
            set
            {
                if (breakDurationTime == value)
                    return;

                breakDurationTime = value;
                OnPropertyChanged("BreakDurationTime");

            }
        }

        /// <summary>
        /// Raises a change only when a different instance is assigned. Adding or clearing items
        /// relies on the collection's own notifications.
        /// </summary>
        public ObservableCollection<string> BreakTypesOfCrm
        {
            get => _breaktypesofcrm;
            set
            {
                if (_breaktypesofcrm != value)
                {
                    _breaktypesofcrm = value;
                    if (PropertyChanged is not null)
                    {
                        OnPropertyChanged(nameof(BreakTypesOfCrm));
                    }
                }
            }
        }

        private string lastBreakDate;
        /// <summary>
        /// Start time of the latest break, as day and time joined by " - ". The "/" in the date
        /// format is replaced by the current culture's date separator, and stops do not clear this
        /// value.
        /// </summary>
        public string LastBreakDate
        {
            get { return lastBreakDate; }
            set
            {
                if (lastBreakDate == value)
                    return;

                lastBreakDate = value;
                OnPropertyChanged("LastBreakDate");
            }
        }

        private string showbreakDurationTime;
        /// <summary>
        /// Gets the same text as BreakDurationTime on each tick, but no stop resets it, so after a
        /// stop it keeps the last counted value.
        /// </summary>
        public string showBreakDurationTime
        {
            get { return showbreakDurationTime; }
            set
            {
                if (showbreakDurationTime == value)
                    return;

                showbreakDurationTime = value;
                OnPropertyChanged("showBreakDurationTime");
            }
        }

        /// <summary>
        /// Last non-null selection from the queue grid. Clearing the grid selection leaves it set,
        /// so a transfer can still use a row chosen earlier.
        /// </summary>
        public DataRowView LastSelectedQueue4Transfer { get; set; }
        public DataRowView selectedQueue4Transfer { get; set; }
        public DataRowView SelectedQueue4Transfer
        {

            get { return selectedQueue4Transfer; }
            set
            {
                if (selectedQueue4Transfer == value)
                    return;
                selectedQueue4Transfer = value;
                OnPropertyChanged("SelectedQueue4Transfer");
                if (selectedQueue4Transfer is not null)
                {
                    LastSelectedQueue4Transfer = SelectedQueue4Transfer;
                }
            }
        }

        public bool isBreakPanelActive { get; set; }
        /// <summary>
        /// Raises a change on every set, even when the value is unchanged.
        /// </summary>
        public bool IsBreakPanelActive
        {
            get { return isBreakPanelActive; }
            set
            {
                isBreakPanelActive = value;
                OnPropertyChanged("IsBreakPanelActive");
            }
        }

        private bool _isSelectedAutoAnswer { get; set; }
        public bool IsSelectedAutoAnswer
        {
            get { return _isSelectedAutoAnswer; }
            set
            {
                if (_isSelectedAutoAnswer == value)
                    return;

                _isSelectedAutoAnswer = value;
                OnPropertyChanged("IsSelectedAutoAnswer");
            }
        }

        private string connectionStatus;
        public string ConnectionStatus
        {
            get { return connectionStatus; }
            set
            {
                if (connectionStatus == value)
                    return;

                connectionStatus = value;
                OnPropertyChanged("ConnectionStatus");
            }
        }

        private string registerStatus { get; set; }

        /// <summary>
        /// On a real change, schedules another settings read and refreshReg a second later.
        /// refreshReg sets this property again, and with RegState unchanged the text is equal, so
        /// the setter returns early and the chain stops. For example, "Kayıtlı" to "Kayıt Yok"
        /// schedules one refresh, which sets "Kayıt Yok" again and ends there.
        /// </summary>
        public string RegisterStatus
        {
            get { return registerStatus; }
            set
            {
                if (registerStatus == value)
                    return;
                registerStatus = value;

                OnPropertyChanged("RegisterStatus");

                Task.Delay(1000).ContinueWith(x => updateConfig.getConfigSettings());
                Task.Delay(1000).ContinueWith(x => refreshReg());
            }
        }


        private string registerName;
        public string RegisterName
        {
            get { return registerName; }
            set
            {
                if (registerName == value)
                    return;

                registerName = value;

                OnPropertyChanged("RegisterName");
            }
        }

        private string domain;
        public string Domain
        {
            get { return domain; }
            set
            {
                if (domain == value)
                    return;

                domain = value;

                OnPropertyChanged("Domain");
            }
        }


        private string versionOfApp { get; set; }
        public string VersionOfApp
        {
            get { return versionOfApp; }
            set
            {
                if (versionOfApp == value)
                    return;
                versionOfApp = value;

                OnPropertyChanged("VersionOfApp");
            }
        }

        
        private string dependedQueues;
        public string DependedQueues
        {
            get { return dependedQueues; }
            set
            {
                if (dependedQueues == value)
                    return;
                dependedQueues = value;

                OnPropertyChanged("DependedQueues");
            }
        }

        private WindowState _curWindowState;
        /// <summary>
        /// Raises a change on every set, so assigning the current state still notifies listeners.
        /// </summary>
        public WindowState CurrentWindowState
        {
            get => _curWindowState;
            set
            {
                _curWindowState = value;

                OnPropertyChanged(nameof(CurrentWindowState));
            }
        }


        /// <summary>
        /// Break names picked in the UI. The button start requires exactly one, and uses item 0
        /// both for the key lookup and for Settings.Default.BreakName.
        /// </summary>
        public ObservableCollection<string> Selectedbreaktypeofcrm { get; set; }




        
        /// <summary>
        /// Raw answer of GetQueueListWithQueueNum4OperationsAsync, with keys still carrying any
        /// "queue-" prefix.
        /// </summary>
        public Dictionary<string, string> _queuetypesconstructor4queuenum { get; set; }

        public Dictionary<string, string> _queuetypes4queuenum { get; set; }
        
        public Dictionary<string, string> QueueTypes4queuenum
        {
            get => _queuetypes4queuenum;
            set
            {
                if (_queuetypes4queuenum != value)
                {
                    _queuetypes4queuenum = value;
                    if (PropertyChanged is not null)
                    {
                        OnPropertyChanged(nameof(QueueTypes4queuenum));
                    }
                }
            }
        }

        //Yalnızca kuyruk gosterilen

        public ObservableCollection<string> _queuetypes { get; set; }
        /// <summary>
        /// Raw queue names from the service, before any prefix is stripped.
        /// </summary>
        public List<string> _queuetypesconstructor { get; set; }


        public ObservableCollection<string> QueueTypes
        {
            get => _queuetypes;
            set
            {
                if (_queuetypes != value)
                {
                    _queuetypes = value;
                    if (PropertyChanged is not null)
                    {
                        OnPropertyChanged(nameof(QueueTypes));
                    }
                }
            }
        }

        /// <summary>
        /// Queues ticked for entering or leaving. It is seeded from Settings.Default.QueueName and
        /// saved back there on each enter request.
        /// </summary>
        public ObservableCollection<string> Selectedqueuetype { get; set; }

        #region queuewaiters
        private DataTable queuewaitersDataTable;

        /// <summary>
        /// Rebuilt from pool threads by the startup load and by DependedQueueCallback. An empty or
        /// null answer sets it to null.
        /// </summary>
        public DataTable QueuewaitersDataTable
        {
            get => queuewaitersDataTable;
            set
            {
                if (queuewaitersDataTable != value)
                {
                    queuewaitersDataTable = value;
                    if (PropertyChanged is not null)
                    {
                        OnPropertyChanged(nameof(QueuewaitersDataTable));
                    }
                }
            }
        }

        private DataTable depqueuewaitersDataTable;
        /// <summary>
        /// Kuyruk/Durum table of the extension's queues. SantralBreakStatusRefresh rebuilds it five
        /// seconds after break and queue changes.
        /// </summary>
        public DataTable depQueuewaitersDataTable
        {
            get => depqueuewaitersDataTable;
            set
            {
                if (depqueuewaitersDataTable != value)
                {
                    depqueuewaitersDataTable = value;
                    if (PropertyChanged is not null)
                    {
                        OnPropertyChanged(nameof(depQueuewaitersDataTable));
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Builds a new command object on each read, unlike the cached commands further down.
        /// </summary>
        public ICommand CmdMin
        {
            get
            {
                return new RelayCommandSwitch(
                    param => onCmdMin());
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void onCmdMin()
        {

            try
            {
                CurrentWindowState = WindowState.Minimized;
                Application.Current.MainWindow.WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Galtezo Ana Ekran aşağıya indirilirken hata ile karşılaşıldı " + ex.ToString());
            }
        }


        public ICommand _TriggerBreakCommand;
        /// <summary>
        /// Created once and cached. The parameter string picks the branch in
        /// SubmitRenraVelBreakEventsAsync, and CanSubmitRenraVelBreakEvents enables the command
        /// only while registered.
        /// </summary>
        public ICommand TriggerBreakCommand
        {
            get
            {
                if (_TriggerBreakCommand == null)
                {
                    _TriggerBreakCommand = new RelayCommandGeneral
                        (SubmitRenraVelBreakEventsAsync, CanSubmitRenraVelBreakEvents);
                }
                return _TriggerBreakCommand;
            }
        }


        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void SubmitRenraVelBreakEventsAsync(object sender)
        {
            try
            {
                if (((string)sender).Equals("StartBreakParameter"))
                {
                    #region molaya_girme_oncesi

                    // Zero selections or two or more stop here with a warning. A null collection
                    // skips this check and is stopped by the null test below.
                    if (Selectedbreaktypeofcrm is not null)
                    {
                        if(Selectedbreaktypeofcrm.Count != 1)
                        {
                            Xceed.Wpf.Toolkit.MessageBox.Show("Lütfen yalnızca bir mola tipi seçiniz", "EVBENEX Uyarı", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                    }

                    Log4Net.log4galtezo.Info("Molaya girme isteği gönderildi");
                    // BreakDurationTime must still read "00:00:00", so a break whose counter has
                    // ticked cannot be started again. The queue list must also be loaded; if it is
                    // not, nothing happens and no message is shown.
                    if (Settings.Default.RegState == "Registered" && BreakDurationTime.Equals("00:00:00") && Selectedbreaktypeofcrm is not null)
                    {
                        if (Selectedbreaktypeofcrm.Count == 1)
                        {
                            Log4Net.log4galtezo.Info("Molaya girme isteği için kurallar uygun");

                            if (_queuetypes is not null && _queuetypes.Count > 0)
                            {
                                string SelectedItemsToString = string.Join(",", _queuetypes);
                                Task.Run(async () =>
                                {

                                    // Agent'ın login olduğu kuyruklar
                                    string belongs2queueresponse = await santralintegrators.AgentBelongsToQueue("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "", "", Settings.Default.RegisterName.ToString());
                                    // The agent's queue text is passed unchanged to
                                    // AgentPauseOrContinue. An empty answer or an empty break map
                                    // ends the task without any message.
                                    if (!string.IsNullOrEmpty(belongs2queueresponse) && _breakypesconstructorofcrm.Count > 0)
                                    {
                                        string queueRefreshSituationResponse = await santralintegrators.GetQueueSituationOfAgent4OperationsAsync("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "1", "", Settings.Default.RegisterName.ToString());

                                        // An empty answer lets the request go on. Any text is
                                        // taken as an active break and leads to the toast in the
                                        // else branch.
                                        if (string.IsNullOrEmpty(queueRefreshSituationResponse))
                                        {
                                            // Reverse lookup from display name to key. For
                                            // example, the map {"k1":"X"} with selection "X" gives
                                            // "k1". If two keys share a name, the first one
                                            // enumerated wins; with no match the key is null and
                                            // is still sent.
                                            string breakTypeAction = _breakypesconstructorofcrm.FirstOrDefault(x => x.Value == Selectedbreaktypeofcrm[0]).Key;

                                            string breakRequestResponse = await santralintegrators.AgentPauseOrContinue("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "", Settings.Default.RegisterName.ToString(), "1", belongs2queueresponse.ToString(), breakTypeAction);
                                            Log4Net.log4galtezo.Info("Molaya girme isteği durumu " + breakRequestResponse.ToString());


                                            // Saved before the answer is checked, so the name is
                                            // stored even when the request fails.
                                            Settings.Default.BreakName = Selectedbreaktypeofcrm[0];
                                            Settings.Default.Save();

                                            // Only the exact texts "Success" and "Error" are acted
                                            // on. Any other answer is only logged.
                                            if (!string.IsNullOrEmpty(breakRequestResponse) && breakRequestResponse.ToString().Equals("Success"))
                                            {
                                                durationofbreak = 0;
                                                BreakDurationTime = "00:00:00";


                                                // Stops and releases a leftover counter first, so
                                                // only the new timer adds to durationofbreak.
                                                if (dispatcherTimerBreakWithoutFreeze is not null)
                                                {
                                                    dispatcherTimerBreakWithoutFreeze.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                                                    dispatcherTimerBreakWithoutFreeze.Dispose();
                                                    dispatcherTimerBreakWithoutFreeze = null;
                                                }


                                                // First tick after 1 s, then one tick each second.
                                                // Each tick adds one second to durationofbreak.
                                                dispatcherTimerBreakWithoutFreeze = new System.Threading.Timer(new System.Threading.TimerCallback(BreakTimerCallBack), null, 1000, 1000);


                                                Callbreak4screen = "Mola Durumu Aktif";
                                                breakCheck = true;
                                                Showbreak = "☕";
                                                BreakColor = "#FF000D";
                                                string time = DateTime.Now.ToString("HH:mm:ss");
                                                string day = DateTime.Now.ToString("dd/MM/yyyy");
                                                LastBreakDate = day + " - " + time;

                                                builder = new ToastContentBuilder()
                                                    .AddText("Galtezo Mola Başlatma")
                                                    .AddAttributionText("Galtezo Softphone " + Selectedbreaktypeofcrm[0] + " Molasına Başlama İsteği Başarılı.")
                                                    .AddAppLogoOverride(new Uri(iconFilePath + "toastIcons\\green.png"));
                                                builder.Show();

                                                Log4Net.log4galtezo.Info("Oto answer molaya girişte otomatik kapatıldı.");
                                                // The softphone reads its break state from this
                                                // current-user registry value. The key is created
                                                // if it is missing.
                                                using (Microsoft.Win32.RegistryKey keyynet = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("galtezo\\netsippbreakparameter"))
                                                {
                                                    // If the key comes back null, the task ends here and
                                                    // the five-second status refresh below is not
                                                    // scheduled.
                                                    if (keyynet is not null)
                                                    {
                                                        keyynet.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>true</break> </line>");
                                                    }
                                                    else
                                                    { return; }
                                                }
                                                // Reloads the queue status table five seconds later
                                                // on a pool thread, without waiting on the break
                                                // request.
                                                Task.Delay(5000).ContinueWith(x => SantralBreakStatusRefresh());
                                            }
                                            else if (!string.IsNullOrEmpty(breakRequestResponse) && breakRequestResponse.ToString().Equals("Error"))
                                            {
                                                Log4Net.log4galtezo.Error("Molaya girme isteği hata verdi");
                                                builder = new ToastContentBuilder()
                                                    .AddText("Galtezo Mola Başlatma")
                                                    .AddAttributionText("Galtezo Softphone " + Selectedbreaktypeofcrm[0] + " Molasına Başlama İsteği Başarılı Olmadı,Lütfen Tekrar Deneyiniz")
                                                    .AddAppLogoOverride(new Uri(iconFilePath + "toastIcons\\redwhite.png"));
                                                builder.Show();

                                                // Half a second after a refused start, the stop
                                                // branch runs. It clears the registry flag and sends
                                                // a stop if the exchange reports a break for the
                                                // extension.
                                                Task.Delay(500).ContinueWith(t =>
                                                {
                                                    SubmitRenraVelBreakEventsAsync("StopBreakParameter");

                                                });
                                            }
                                            else
                                            {
                                                Log4Net.log4galtezo.Error("Molaya girme isteği durumundan cevap alınamadı ");
                                            }
                                        }
                                        else
                                        {
                                            Log4Net.log4galtezo.Error("Dahili başka molada bulunmaktadır");
                                            builder = new ToastContentBuilder()
                                                   .AddText("Galtezo Mola Başlatma")
                                                   .AddAttributionText("Galtezo Softphone başka bir mola içerisinde bulunmaktadır,Lütfen mevcut molanızı durdurup işlem sağlayınız")
                                                   .AddAppLogoOverride(new Uri(iconFilePath + "toastIcons\\redwhite.png"));
                                            builder.Show();

                                        }
                                    }
                                });
                            }
                        }

                    }

                    #endregion   
                }
                else if (((string)sender).Equals("StopBreakParameter"))
                {
                    // The registry flag is cleared before the exchange is asked. The key is
                    // created if it is missing.
                    using (Microsoft.Win32.RegistryKey keyynet = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("galtezo\\netsippbreakparameter"))
                    {
                        if (keyynet is not null)
                        {
                            keyynet.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>false</break> </line>");
                        }
                        else
                        { return; }
                    }
                    Log4Net.log4galtezo.Info("Oto answer moladan çıkışta tekrar otomatik açıldı.");

                    #region moladan_cikma_oncesi


                    string ozelmolaadi = string.Empty;
                    string moladurumu = BreakDurationTime;
                    Log4Net.log4galtezo.Info("Moladan çıkma isteği gönderildi");

                    // There is no BreakDurationTime or breakCheck test here, so a stop can be sent
                    // while no local counter runs. A missing queue list skips the exchange part,
                    // but the registry flag above is already cleared.
                    if (Settings.Default.RegState == "Registered" && _queuetypes is not null && _queuetypes.Count > 0)
                    {
                        Task.Run(async () =>
                        {

                            // Agent'ın login olduğu kuyruklar
                            string belongs2queueresponse = await santralintegrators.AgentBelongsToQueue("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "", "", Settings.Default.RegisterName.ToString());
                            if (!string.IsNullOrEmpty(belongs2queueresponse) && _breakypesconstructorofcrm.Count > 0)
                            {
                                // A non-empty answer is treated as an active break and unlocks the
                                // stop request. The last break type is only logged.
                                string whetherbreakexistforuser = await santralintegrators.GetQueueSituationOfAgent4OperationsAsync("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "", "", Settings.Default.RegisterName.ToString());
                                Log4Net.log4galtezo.Debug("Agent'ın en son hangi kuyrukta molada olduğu tespit edildi " + whetherbreakexistforuser.ToString());
                                string whetherbreakexist = await santralintegrators.GetLastBreakTypeofAgent4OperationsAsync("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "", "", Settings.Default.RegisterName.ToString());
                                Log4Net.log4galtezo.Debug("Agent'ın en son hangi mola tipinde olduğu tespit edildi " + whetherbreakexist.ToString());

                                if (!string.IsNullOrEmpty(whetherbreakexistforuser))
                                {
                                    // Sent with the same agent queue text as a start, but with an
                                    // empty break key.
                                    string breakRequestResponse = await santralintegrators.AgentPauseOrContinue("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "", Settings.Default.RegisterName.ToString(), "0", belongs2queueresponse.ToString(),"");



                                    Log4Net.log4galtezo.Info("Moladan çıkma isteği durumu " + breakRequestResponse.ToString());

                                    // On success the local state is reset as in the RenraVel stop,
                                    // and the counter timer is stopped and disposed.
                                    if (!string.IsNullOrEmpty(breakRequestResponse) && breakRequestResponse.ToString().Equals("Success"))
                                    {

                                        durationofbreak = 0;
                                        BreakDurationTime = "00:00:00";
                                        Callbreak4screen = "Mola Durumu Pasif";
                                        breakCheck = false;
                                        Showbreak = "";
                                        BreakColor = "#ffffff";

                                        if (dispatcherTimerBreakWithoutFreeze is not null)
                                        {
                                            dispatcherTimerBreakWithoutFreeze.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                                            dispatcherTimerBreakWithoutFreeze.Dispose();
                                            dispatcherTimerBreakWithoutFreeze = null;
                                        }

                                        Log4Net.log4galtezo.Info("Moladan çıkma isteği kurallar uygun");

                                        Task.Delay(5000).ContinueWith(x => SantralBreakStatusRefresh());
                                    }
                                    else if (!string.IsNullOrEmpty(breakRequestResponse) && breakRequestResponse.ToString().Equals("Error"))
                                    {
                                        Log4Net.log4galtezo.Error("Moladan çıkma isteği hata verdi");
                                        builder = new ToastContentBuilder()
                                            .AddText("Galtezo Mola Durdurma")
                                            .AddAttributionText("Galtezo Softphone Moladan Çıkma İsteği Başarılı Olmadı,Lütfen Tekrar Mola Durdurmayı Deneyiniz.")
                                            .AddAppLogoOverride(new Uri(iconFilePath+"toastIcons\\green.png"));
                                        builder.Show();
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

                                // Clears the status line three seconds after the request,
                                // whichever branch above ran. The wait blocks this pool thread.
                                System.Threading.Thread.Sleep(3000);

                                Callbreak4screen = "";
                            }
                        });
                    }

                    #endregion

                }
                else if (((string)sender).Equals("StartRenraVelBreakParameter"))
                {
                    #region molaya_girme_oncesi
                    Log4Net.log4galtezo.Info("Renravel Molaya girme isteği gönderildi");
                    // The RenraVel start needs only registration and a zero counter, with no
                    // break-type selection and no queue list. No pause request is sent: the
                    // situation query is awaited but its answer is not used, and the local
                    // counter, flags, registry value and refresh follow.
                    if (Settings.Default.RegState == "Registered" && BreakDurationTime.Equals("00:00:00"))
                    {
                        Log4Net.log4galtezo.Info("Renravel Molaya girme isteği için kurallar uygun");
                        Task.Run(async () =>
                        {
                            Log4Net.log4galtezo.Info("Renravel dahili molaya alındımı kontrol ediliyor.");

                            await santralintegrators.GetQueueSituationOfAgent4OperationsAsync("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "1", "", Settings.Default.RegisterName.ToString());

                            Log4Net.log4galtezo.Info("Renravel dahili mola alınmış. Sorun yok devam ediliyor.");

                            durationofbreak = 0;
                            BreakDurationTime = "00:00:00";


                            if (dispatcherTimerBreakWithoutFreeze is not null)
                            {
                                dispatcherTimerBreakWithoutFreeze.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                                dispatcherTimerBreakWithoutFreeze.Dispose();
                                dispatcherTimerBreakWithoutFreeze = null;
                            }


                            dispatcherTimerBreakWithoutFreeze = new System.Threading.Timer(new System.Threading.TimerCallback(BreakTimerCallBack), null, 1000, 1000);


                            Callbreak4screen = "Mola Durumu Aktif";
                            breakCheck = true;
                            Showbreak = "☕";
                            BreakColor = "#FF000D";
                            string time = DateTime.Now.ToString("HH:mm:ss");
                            string day = DateTime.Now.ToString("dd/MM/yyyy");
                            LastBreakDate = day + " - " + time;

                            Log4Net.log4galtezo.Info("Oto answer molaya girişte otomatik kapatıldı.");
                            using (Microsoft.Win32.RegistryKey keyynet = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("galtezo\\netsippbreakparameter"))
                            {
                                if (keyynet is not null)
                                {
                                    keyynet.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>true</break> </line>");
                                }
                                else
                                { return; }
                            }
                            // As with the button start, a null registry key ends the task before
                            // this refresh is scheduled.
                            Task.Delay(5000).ContinueWith(x => SantralBreakStatusRefresh());
                        });
                    }

                    #endregion
                }
                else if (((string)sender).Equals("StopRenraVelBreakParameter"))
                {
                    #region moladan_cikma_oncesi
                    // Runs synchronously on the thread that raised the event. Nothing is sent to
                    // the exchange: the local state is reset, the registry flag is cleared and a
                    // status refresh is scheduled.
                    durationofbreak = 0;
                    BreakDurationTime = "00:00:00";
                    Callbreak4screen = "Mola Durumu Pasif";
                    breakCheck = false;
                    Showbreak = "";
                    BreakColor = "#ffffff";

                    if (dispatcherTimerBreakWithoutFreeze is not null)
                    {
                        dispatcherTimerBreakWithoutFreeze.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                        dispatcherTimerBreakWithoutFreeze.Dispose();
                        dispatcherTimerBreakWithoutFreeze = null;
                    }

                    Log4Net.log4galtezo.Info("Moladan çıkma isteği kurallar uygun");

                    // The key is created if it is missing.
                    using (Microsoft.Win32.RegistryKey keyynet = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("galtezo\\netsippbreakparameter"))
                    {
                        if (keyynet is not null)
                        {
                            keyynet.SetValue("galtezobreak", "galtezo:galtezobreak=<line> <break>false</break> </line>");
                        }
                        else
                        { return; }
                    }
                    Log4Net.log4galtezo.Info("Oto answer moladan çıkışta tekrar otomatik açıldı.");

                    Task.Delay(5000).ContinueWith(x => SantralBreakStatusRefresh());
                    #endregion
                }

            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Mola başlatma olayı tetiklenirken hata ile karşılaşıldı " + ex.ToString());
            }
        }

        /// <summary>
        /// Registration gate: RegState must equal "Registered". The queue, list-refresh and
        /// transfer commands use the same test.
        /// </summary>
        public bool CanSubmitRenraVelBreakEvents(object parameter)
        {
            if (Settings.Default.RegState == "Registered")
            { return true; }

            return false;
        }



        public ICommand _EnterQueueCommand;
        public ICommand EnterQueueCommand
        {
            get
            {
                if (_EnterQueueCommand == null)
                {
                    // Created once and cached. The parameter string chooses between entering and
                    // leaving queues.
                    _EnterQueueCommand = new RelayCommandGeneral
                        (SubmitEnterQueueEvents, CanSubmitEnterQueueEvents);
                }
                return _EnterQueueCommand;
            }
        }

        /// <summary>
        /// Async void, so after each await it continues on the caller's captured context. Both
        /// branches need at least one selected queue and no active break. Each branch compares the
        /// selection with the agent's current queues, so requests go only to queues whose state
        /// would change.
        /// </summary>
        public async void SubmitEnterQueueEvents(object sender)
        {
            try
            {
                if (Selectedqueuetype.Count == 0)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show("Kuyruğa giriş ve çıkış işlemlerinde en az 1 kuyruk seçilmelidir", "EVBENEX Uyarı", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                // breakCheck is set by break starts, so queue changes are refused until a stop
                // succeeds or the event-driven stop runs.
                if (breakCheck)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show("Kuyruğa giriş ve çıkış işlemlerinde molada olmamalısınız,Lütfen Geçerli molanızı iptal ediniz", "EVBENEX Uyarı", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                if (((string)sender).Equals("EnterQueueParameter"))
                {

                    #region Kuyruga_Girme_Oncesi

                    if (Selectedqueuetype.Count != 0 && Settings.Default.RegState == "Registered")
                    {
                        builder = new ToastContentBuilder()
                             .AddText("Galtezo Kuyruk Girişi")
                             .AddAttributionText("Galtezo Softphone Seçili Kuyruklara Girme İsteği Gönderildi.")
                             .AddAppLogoOverride(new Uri(iconFilePath + "toastIcons\\green.png"));
                        builder.Show();

                        Log4Net.log4galtezo.Info("Kuyruk girişi yapılıyor.... ");

                        // Comma-separated list of the queues the agent is in. An empty answer
                        // leaves the list empty, so every selected queue gets a login.
                        string siparebekleyenlistesi4enterqueue = await santralintegrators.AgentBelongsToQueue("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "1", "", Settings.Default.RegisterName.ToString());


                        List<string> agentinkuyrukesitlisti = new();
                        if (!string.IsNullOrEmpty(siparebekleyenlistesi4enterqueue))
                        {
                            agentinkuyrukesitlisti = siparebekleyenlistesi4enterqueue.Split(',').ToList();
                        }

                        // The set difference keeps selection order and drops duplicates. For
                        // example, selected {A,B,C} with the agent in "A,C" gives [B].
                        List<string> lastinsertqueuelist = Selectedqueuetype.Except(agentinkuyrukesitlisti).ToList();
                        // The whole selection is saved, not only the new queues, so the
                        // constructor restores the same ticks next time.
                        string finalqueuenames = string.Join(",", Selectedqueuetype);
                        Settings.Default.QueueName = finalqueuenames;
                        Settings.Default.Save();




                        // An empty first item skips every login. This happens when an empty saved
                        // QueueName was split into [""].
                        if (lastinsertqueuelist.Count > 0 && !string.IsNullOrEmpty(lastinsertqueuelist[0]))
                        {
                            for (int i = 0; i < lastinsertqueuelist.Count; i++)
                            {
                                // Waits 750 ms before each login request, so three new queues take
                                // at least 2.25 s before the refresh is scheduled.
                                Thread.Sleep(750);
                                await santralintegrators.AgentLoginOrLogoff("http://" + Settings.Default.Domain.ToString() + ":9111", "agentlogin", "", "", "", Settings.Default.RegisterName.ToString(), "0", lastinsertqueuelist[i],"1");
                                Log4Net.log4galtezo.Info("Kuyruk girişi yapılan kuyruklar: " + lastinsertqueuelist[i]);
                            }
                        }
                        Task.Delay(5000).ContinueWith(x => SantralBreakStatusRefresh());
                        Log4Net.log4galtezo.Info("Kuyruk giriş işlemi tamamlandı. ");
                    }




                    #endregion   
                }
                else if (((string)sender).Equals("ExitQueueParameter"))
                {

                    #region Kuyruktan_Cikma_Oncesi


                    if (Selectedqueuetype.Count != 0 && Settings.Default.RegState == "Registered")
                    {
                        builder = new ToastContentBuilder()
                            .AddText("Galtezo Kuyruk Çıkışı")
                            .AddAttributionText("Galtezo Softphone Seçili Kuyruklardan Çıkma İsteği Gönderildi.")
                            .AddAppLogoOverride(new Uri(iconFilePath + "toastIcons\\green.png"));
                        builder.Show();

                        Log4Net.log4galtezo.Info("Kuyruk çıkışı yapılıyor.... ");

                        string dahilinninbulunduguKuyruklar = await santralintegrators.AgentBelongsToQueue("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "", "", Settings.Default.RegisterName.ToString());


                        List<string> agentinkuyrukesitlisti = new();
                        if (!string.IsNullOrEmpty(dahilinninbulunduguKuyruklar))
                        {
                            agentinkuyrukesitlisti = dahilinninbulunduguKuyruklar.Split(',').ToList();
                        }

                        // Intersect keeps selection order. For example, selected {A,B} with the
                        // agent in "B,C" gives [B], and the logoff requests go out back to back
                        // with no wait.
                        List<string> selectedandexistqueue = Selectedqueuetype.Intersect(agentinkuyrukesitlisti).ToList();
                        // Only the selected queues the agent is in get a logoff request.
                        List<string> lastinsertqueuelist = selectedandexistqueue;


                        for (int i = 0; i < lastinsertqueuelist.Count; i++)
                        {
                            await santralintegrators.AgentLoginOrLogoff("http://" + Settings.Default.Domain.ToString() + ":9111", "agentlogoff", "", "", "", Settings.Default.RegisterName.ToString(), "1", lastinsertqueuelist[i],"1");
                            Log4Net.log4galtezo.Info("Kuyruk çıkışı yapılan kuyruklar: " + lastinsertqueuelist[i]);
                        }

                        Task.Delay(5000).ContinueWith(x => SantralBreakStatusRefresh());
                        Log4Net.log4galtezo.Info("Kuyruk çıkış işlemi tamamlandı.");
                    }


                    #endregion
                }
                else
                { return; }
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Kuyruğa girme veya çıkma olayı tetiklenirken hata ile karşılaşıldı " + ex.ToString());
            }

        }

        public bool CanSubmitEnterQueueEvents(object parameter)
        {
            if (Settings.Default.RegState == "Registered")
            { return true; }

            return false;
        }



        public ICommand _RefreshQueueListCommand;
        public ICommand RefreshQueueListCommand
        {
            get
            {
                if (_RefreshQueueListCommand == null)
                {
                    _RefreshQueueListCommand = new RelayCommandGeneral
                        (SubmitRenraVelQueueListRefreshAsync, CanSubmitRenraVelQueueListRefreshAsync);
                }
                return _RefreshQueueListCommand;
            }
        }


        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void SubmitRenraVelQueueListRefreshAsync(object sender)
        {
            try
            {
                // Not awaited, so the command returns at once and the catch below only sees a
                // failure to start the task.
                Task.Run(async () =>
                {
                    // Both lists are emptied on the UI thread before the request, so the displayed
                    // list stays empty if the request fails or returns nothing.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { _queuetypes.Clear(); _queuetypesconstructor.Clear(); }));
                    _queuetypesconstructor = await santralintegrators.GetQueueList4OperationsAsync("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "");


                    if (_queuetypesconstructor is not null && _queuetypesconstructor.Count > 0)
                    {
                        foreach (var item in _queuetypesconstructor)
                        {
                            Log4Net.log4galtezo.Debug("Sisteme kaydedilecek yenileme kuyruk " + item.ToString());
                            // Each item waits for its own dispatcher call at Background priority.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => _queuetypes.Add(item)));
                        }
                    }
                    else
                    {
                        Log4Net.log4galtezo.Error("Sisteme kaydedilecek yenileme kuyruk listesi boş geldi");
                    }

                    // The queue-number map the transfer reads is reloaded with the list; a queue
                    // already in it gets its number again.
                    _queuetypesconstructor4queuenum = await santralintegrators.GetQueueListWithQueueNum4OperationsAsync("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "");
                    foreach (var item in _queuetypesconstructor4queuenum)
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => _queuetypes4queuenum[item.Key.ToString().Replace("queue-", "")] = item.Value.ToString()));
                    }
                });
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Seçilebilir kuyruk listesi yenilenirken hata ile karşılaşıldı " + ex.ToString());
            }
        }

        public bool CanSubmitRenraVelQueueListRefreshAsync(object parameter)
        {
            if (Settings.Default.RegState == "Registered")
            { return true; }

            return false;
        }




        public ICommand _RefreshQueueStatusListCommand;
        public ICommand RefreshQueueStatusListCommand
        {
            get
            {
                if (_RefreshQueueStatusListCommand == null)
                {
                    _RefreshQueueStatusListCommand = new RelayCommandGeneral
                        (SubmitQueueStatusListCommand, CanSubmitQueueStatusListCommand);
                }
                return _RefreshQueueStatusListCommand;
            }
        }



        private bool CanSubmitQueueStatusListCommand(object obj)
        {
            if (Settings.Default.RegState == "Registered")
            { return true; }

            return false;
        }

        /// <summary>
        /// SantralBreakStatusRefresh only starts a task and returns, so this catch covers little
        /// beyond that start.
        /// </summary>
        private void SubmitQueueStatusListCommand(object obj)
        {
            try
            {
                SantralBreakStatusRefresh();
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Info("Agentların bulunduğu kuyruklar çekilirken hata oldu. " + ex.Message);
                return;
            }
        }


        private ICommand _RefreshRegistration;
        public ICommand RefreshRegistration
        {
            get
            {
                if (_RefreshRegistration == null)
                {
                    _RefreshRegistration = new RelayCommandGeneral
                        (SubmitRefreshRegistration, CanSubmitRefreshRegistration);
                }
                return _RefreshRegistration;
            }
        }



        /// <summary>
        /// Always enabled, so registration can be re-read while RegState is not "Registered".
        /// </summary>
        private bool CanSubmitRefreshRegistration(object obj)
        {
            return true;
        }

        /// <summary>
        /// Works like refreshReg without the second direct RegisterStatus assignment. Run from a
        /// command on the UI thread, the dispatched block finishes before the log lines.
        /// </summary>
        private void SubmitRefreshRegistration(object obj)
        {
            try
            {
                updateConfig.getConfigSettings();

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    if (Settings.Default.RegState == "Registered")
                    {
                        RegisterStatus = "Kayıtlı";
                    }
                    else
                    {
                        RegisterStatus = "Kayıt Yok";
                    }

                    RegisterName = Settings.Default.RegisterName;
                    Domain = Settings.Default.Domain;
                }));

                Log4Net.log4galtezo.Info("Register yenileniyor. Register durumu: " + Settings.Default.RegState);
                Log4Net.log4galtezo.Info("Register yenileniyor. Registername: " + Settings.Default.RegisterName);
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Register yenilerken hata oldu. " + ex?.ToString());
            }
        }


        public ICommand _TransferFromQueuesListFrameCommand;
        public ICommand TransferFromQueuesListFrameCommand
        {
            get
            {
                if (_TransferFromQueuesListFrameCommand == null)
                {
                    _TransferFromQueuesListFrameCommand = new RelayCommandGeneral
                        (TransferFromQueuesListFrameExecute, CanTransferFromQueuesListFrameExecute);
                }
                return _TransferFromQueuesListFrameCommand;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void TransferFromQueuesListFrameExecute(object sender)
        {
            try
            {
                Log4Net.log4galtezo.Info("Kuyruk Panelinden Transfer Fonksiyonalitesine Girdi ");
                if (((string)sender).Equals("Table1Line1") && LastSelectedQueue4Transfer is not null && LastSelectedQueue4Transfer["Kuyruk"] is not null && !string.IsNullOrEmpty(LastSelectedQueue4Transfer["Kuyruk"].ToString()))
                {
                    Log4Net.log4galtezo.Error("HAT 1 deki çağrı kuyruk gosterme paneli vasıtasıyla kuyruğa transfer edilecektir " + _queuetypes4queuenum[LastSelectedQueue4Transfer["Kuyruk"].ToString()]);
                    using (Microsoft.Win32.RegistryKey keyynet = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("galtezo\\netsipptransferparameter"))
                    {
                        if (keyynet is not null)
                        {
                            // The number sits inside the username element, so number N gives
                            // "<username>N</username>" with transfertype 0.
                            keyynet.SetValue("galtezotransfer", "galtezo:galtezotransfer=<line> <username>" + _queuetypes4queuenum[LastSelectedQueue4Transfer["Kuyruk"].ToString()] + "</username><transfertype>0</transfertype> </line>");
                        }
                        else
                        { return; }
                    }


                }
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Kuyruk Listesinin olduğu yerden çağrıyı transfer ederken hata ile karşılaşıldı " + ex.ToString());
            }

        }

        public bool CanTransferFromQueuesListFrameExecute(object parameter)
        {
            if (Settings.Default.RegState == "Registered")
            { return true; }

            return false;
        }



        public ICommand CmdClose
        {
            get
            {
                return new RelayCommandSwitch(
                    param => onCmdClose());
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void onCmdClose()
        {
            try
            {
                CurrentWindowState = WindowState.Minimized;
                Application.Current.MainWindow.WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Santral Uygulaması kapatma işlemi yapılırken hata ile karşılaşıldı " + ex.ToString());
            }
        }




        /// <summary>
        /// Reads the settings through updateConfig, sets the bound fields on the UI thread, then
        /// assigns RegisterStatus again on the calling thread. After the dispatched block the
        /// second assignment usually finds the same text and returns early. It is called from the
        /// constructor, from delayed continuations and from the RegisterStatus setter, so it also
        /// runs on pool threads.
        /// </summary>
        public void refreshReg()
        {
            try
            {
                updateConfig.getConfigSettings();

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    if (Settings.Default.RegState == "Registered")
                    {
                        RegisterStatus = "Kayıtlı";
                    }
                    else
                    {
                        RegisterStatus = "Kayıt Yok";
                    }
                    RegisterName = Settings.Default.RegisterName;
                    Domain = Settings.Default.Domain;
                }));

                if (Settings.Default.RegState == "Registered")
                {
                    RegisterStatus = "Kayıtlı";
                }
                else
                {
                    RegisterStatus = "Kayıt Yok";
                }

                Log4Net.log4galtezo.Info("Register yenileniyor. Register durumu: " + Settings.Default.RegState);
                Log4Net.log4galtezo.Info("Register yenileniyor. Registername: " + Settings.Default.RegisterName);
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Register yenilerken hata oldu. " + ex?.ToString());
            }
        }


        #region Santral_API_Methods

        /// <summary>
        /// Waits two seconds, then opens the socket connection. The constructor does not await this
        /// task, so a failure shows up only in this log.
        /// </summary>
        public async Task startServer()
        {
            try
            {
                await Task.Delay(2000);
                santralintegrators.socketConnection();
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Info("Socket bağlantısı başlatılamadı. " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// True maps to the RenraVel start branch and false to the RenraVel stop. Both skip the
        /// single-break-type check of the button path.
        /// </summary>
        private void EventController_BreakStateChanged(object? sender, EventController.BreakStateChangedEventArgs e)
        {
            if (e.State)
            {
                //butonlara_basmaksızın_molaya_girme

                SubmitRenraVelBreakEventsAsync("StartRenraVelBreakParameter");


                return;
            }
            else
            {
                SubmitRenraVelBreakEventsAsync("StopRenraVelBreakParameter");
            }
        }


        /// <summary>
        /// Runs on a pool thread once a second. The count is shown as a TimeSpan, so 3725 s gives
        /// "01:02:05". The hh field is the hours part only, so past one day the days drop out:
        /// 90000 s shows "01:00:00".
        /// </summary>
        public void BreakTimerCallBack(object State)
        {
            try
            {
                durationofbreak = durationofbreak + 1;
                BreakDurationTime = (string.Format("{0:hh\\:mm\\:ss}", TimeSpan.FromSeconds(durationofbreak).Duration()));
                showBreakDurationTime = (string.Format("{0:hh\\:mm\\:ss}", TimeSpan.FromSeconds(durationofbreak).Duration()));
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("BreakTimer atama esnasında hata ile karşılaşıldı " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Fire-and-forget reload of the extension's queue status table. The inner catch logs
        /// request errors, and the outer one only a failure to start the task. Break and queue
        /// changes call it five seconds later, and the status command calls it directly.
        /// </summary>
        public void SantralBreakStatusRefresh()
        {
            try
            {
                Task.Run(async () =>
                {
                    try
                    {
                        _depqueuewaitersconstructor = await santralintegrators.AgentBelongsToQueueWithQueueStatus("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "", "", Settings.Default.RegisterName.ToString());

                        if (_depqueuewaitersconstructor is not null)
                        {
                            depQueuewaitersDataTable = depQueueWaiters2Datatable(_depqueuewaitersconstructor);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log4Net.log4galtezo.Error("Dahilinin mola durumu yenilenirken hata ile karşılaşıldı " + ex.ToString());
                    }
                });
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Dahilinin mola durumu yenilenirken hata ile karşılaşıldı " + ex.ToString());
            }
        }


        /// <summary>
        /// Two string columns, Kuyruk and Durum, with one row per entry in enumeration order. An
        /// empty dictionary gives null, and a null one throws into the catch and also gives null.
        /// TransferFromQueuesListFrameExecute reads the Kuyruk column by name from the selected
        /// row.
        /// </summary>
        public DataTable depQueueWaiters2Datatable(Dictionary<string, string> list)
        {
            try
            {
                if (list.Count > 0)
                {
                    using (DataTable dt = new DataTable())
                    {
                        dt.Columns.Add("Kuyruk", typeof(string));
                        dt.Columns.Add("Durum", typeof(string));

                        foreach (KeyValuePair<string, string> kvp in list)
                        {
                            DataRow dr = dt.NewRow();
                            dr["Kuyruk"] = kvp.Key;
                            dr["Durum"] = kvp.Value;
                            dt.Rows.Add(dr);
                        }
                        return dt;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Kuyruktaki bekleyen sayısını dönüştürürken hata ile karşılaşıldı " + ex.ToString());
                return null;
            }


        }

        /// <summary>
        /// Same layout with a Bekleyen column. Rows are ordered by the value text in descending
        /// order, compared as strings, so "7" comes before "3".
        /// </summary>
        public DataTable QueueWaiters2Datatable(Dictionary<string, string> dictionary)
        {
            try
            {
                if (dictionary.Count > 0)
                {
                    using (DataTable dt = new DataTable())
                    {
                        dt.Columns.Add("Kuyruk", typeof(string));
                        dt.Columns.Add("Bekleyen", typeof(string));

                        foreach (KeyValuePair<string, string> kvp in dictionary.OrderByDescending(entry => entry.Value))
                        {
                            DataRow dr = dt.NewRow();
                            dr["Kuyruk"] = kvp.Key;
                            dr["Bekleyen"] = kvp.Value;
                            dt.Rows.Add(dr);
                        }
                        return dt;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Kuyruktaki bekleyen sayısını dönüştürürken hata ile karşılaşıldı " + ex.ToString());
                return null;
            }
        }

        #endregion


        #region Santral_Break_Refresh

        public ICommand _RefreshBreakListCommand;
        public ICommand RefreshBreakListCommand
        {
            get
            {
                if (_RefreshBreakListCommand == null)
                {
                    _RefreshBreakListCommand = new RelayCommandGeneral
                        (SubmitSantralBreakListRefresh, CanSubmitSantralBreakListRefresh);
                }
                return _RefreshBreakListCommand;
            }
        }
        /// <summary>
        /// Clears the bound break names before reloading, so a failed request leaves the list
        /// empty. Names already in Selectedbreaktypeofcrm are left as they are.
        /// </summary>
        public void SubmitSantralBreakListRefresh(object sender)
        {
            try
            {
                Task.Run(async () =>
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { _breaktypesofcrm.Clear(); }));
                    _breakypesconstructorofcrm = await santralintegrators.GetBreakList4OperationsAsync("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "");


                    if (_breakypesconstructorofcrm is not null && _breakypesconstructorofcrm.Count > 0)
                    {
                        foreach (var breakitems in _breakypesconstructorofcrm.Values)
                        {
                            Log4Net.log4galtezo.Debug("Sisteme kaydedilecek yenileme mola tipi " + breakitems.ToString());
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => _breaktypesofcrm.Add(breakitems)));
                        }
                    }
                    else
                    {
                        Log4Net.log4galtezo.Error("Sisteme kaydedilecek yenileme mola listesi boş geldi");
                    }

                });
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Seçilebilir mola listesi yenilenirken hata ile karşılaşıldı " + ex.ToString());
            }
        }

        public bool CanSubmitSantralBreakListRefresh(object sender)
        {
            if (Settings.Default.RegState == "Registered")
            { return true; }

            return false;
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void DependedQueueCallback(object State)
        {
            try
            {
                if (Settings.Default.RegState == "Registered")
                {
                    Task.Run(async () =>
                    {
                        try
                        {
                            _queuewaitersconstructor = await santralintegrators.GetQueueListAndWaiters4OperationsAsync("http://" + Settings.Default.Domain.ToString() + ":9111", "", "", "");

                            QueuewaitersDataTable = QueueWaiters2Datatable(_queuewaitersconstructor);
                        }
                        catch (NullReferenceException ex)
                        {
                            Log4Net.log4galtezo.Error("Bağlı olunan kuyrukları Her 5 Saniyede 1 atama esnasında hata ile karşılaşıldı " + ex.ToString());
                        }
                        catch (AggregateException exe)
                        {
                            Log4Net.log4galtezo.Error("Bağlı olunan kuyrukları Her 5 Saniyede 1 atama esnasında hata ile karşılaşıldı " + exe.ToString());
                        }
                        catch (Exception ex)
                        {
                            Log4Net.log4galtezo.Error("Bağlı olunan kuyrukları Her 5 Saniyede 1 atama esnasında hata ile karşılaşıldı " + ex.ToString());
                        }
                    });
                }
            }
            catch (NullReferenceException ex)
            {
                Log4Net.log4galtezo.Error("Bağlı olunan kuyrukları Her 5 Saniyede 1 atama esnasında hata ile karşılaşıldı " + ex.ToString());
            }
            catch (AggregateException exe)
            {
                Log4Net.log4galtezo.Error("Bağlı olunan kuyrukları Her 5 Saniyede 1 atama esnasında hata ile karşılaşıldı " + exe.ToString());
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Bağlı olunan kuyrukları Her 5 Saniyede 1 atama esnasında hata ile karşılaşıldı " + ex.ToString());
            }

        }


        #endregion

        #region TaskBarClosingArea

        public ICommand TrayIconOpenWindow
        {
            get
            {
                return new RelayCommandSwitch(
                    param => onTrayIconOpenWindow());
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void onTrayIconOpenWindow()
        {
            try
            {
                if (Application.Current.MainWindow is not null)
                {
                    Application.Current.MainWindow.Activate();
                    Application.Current.MainWindow.Show();
                }

                if (CurrentWindowState == WindowState.Minimized)
                {
                    CurrentWindowState = WindowState.Normal;
                }
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Netspp Ana Ekran açılırken hata ile karşılaşıldı " + ex.ToString());
            }
        }


        public ICommand TrayIconOpenURL
        {
            get
            {
                return new RelayCommandSwitch(
                    param => onTrayIconOpenURL());
            }
        }

        public void onTrayIconOpenURL()
        {
            Process.Start("https://www.vendor.example");
        }

        public ICommand TrayIconExit
        {
            get
            {
                return new RelayCommandSwitch(
                    param => onTrayIconExit());
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void onTrayIconExit()
        {
            try
            {
                Log4Net.log4galtezo.Error("Renravel Uygulama sonlandırılıyor.");
                if (BreakDurationTime.Equals("00:00:00"))
                {
                    Application.Current.Shutdown();
                }
                else
                {
                    builder = new ToastContentBuilder()
                        .AddText("Galtezo Uyarı")
                        .AddAttributionText("Lütfen Geçerli Mola İşleminizi Sonlandırıp Ardından Galtezo Uygulamanızı Kapatınız")
                        .AddAppLogoOverride(new Uri(iconFilePath + "toastIcons\\green.png"));
                    builder.Show();
                }
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Uygulama tamamen sonlandırılırken hata ile karşılaşıldı " + ex.ToString());
            }
        }
        #endregion


        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the delegate to a local before the null test, so a handler removed on another
        /// thread between the test and the call cannot cause a null call. CallerMemberName fills in
        /// the name when none is passed, though the setters here pass it explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
