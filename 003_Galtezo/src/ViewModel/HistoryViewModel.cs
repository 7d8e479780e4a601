namespace Galtezo.ViewModel
{
    using Galtezo.Model.History;
    using Galtezo.Model.SoftphoneEngine;
    using Galtezo.Properties.Languages;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Runtime.ExceptionServices;
    using System.Text.RegularExpressions;
    using System.Windows.Input;

    public class HistoryViewModel : INotifyPropertyChanged
    {
        public MediaHandler mediaHandler;

        public Migrator.MigrateFiles migrateFiles;

        public MainViewModel mainvmhist
        {
            get
            {
                // Every read creates a new locator and returns its MainViewModel, so the
                // MainViewModel instance depends on how the locator is set up.
                return new ViewModelLocator().MainViewModel;
            }
        }

        public CallHistoryUtils historyUtils { get; set; }

        /// <summary>
        /// Gets the call state for XAML.
        /// </summary>
        /// <value>
        /// The call state for XAML.
        /// </value>
        public string CallStateForXAML { get; private set; }

        /// <summary>
        /// Gets or sets the call history.
        /// </summary>
        /// <value>
        /// The call history.
        /// </value>
        public CallHistoryToDatabase callHistory
        {
            get; set;
        }

        /// <summary>
        /// The filterlist
        /// </summary>
        private List<string> filterlist;

        /// <summary>
        /// Gets or sets the filterlist.
        /// </summary>
        /// <value>
        /// The filterlist.
        /// </value>
        public List<string> Filterlist
        {
            get { return filterlist; }
            set
            {
                if (filterlist == value)
                    return;

                filterlist = value;
                OnPropertyChanged(nameof(Filterlist));
            }
        }

        /// <summary>
        /// Gets or sets the selected filter.
        /// </summary>
        /// <value>
        /// The selected filter.
        /// </value>
        public string selectedFilter
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the selected filter.
        /// </summary>
        /// <value>
        /// The selected filter.
        /// </value>
        public string SelectedFilter
        {
            get
            {
                return selectedFilter;
            }

            set
            {
                if (selectedFilter != value)
                {
                    // Because the plain field selectedFilter is also public, code that writes to
                    // it directly skips this notification.
                    selectedFilter = value;
                    if (PropertyChanged != null)
                    {
                        OnPropertyChanged(nameof(SelectedFilter));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the history data table.
        /// </summary>
        /// <value>
        /// The history data table.
        /// </value>
        private DataTable historyDataTable
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the history data table.
        /// </summary>
        /// <value>
        /// The history data table.
        /// </value>
        public DataTable HistoryDataTable
        {
            get { return historyDataTable; }
            set
            {
                if (historyDataTable == value)
                    return;

                historyDataTable = value;
                OnPropertyChanged(nameof(HistoryDataTable));
            }
        }

        /// <summary>
        /// The call history list
        /// </summary>
        private List<CallHistory> _callHistoryList;

        /// <summary>
        /// Gets or sets the call history list.
        /// </summary>
        /// <value>
        /// The call history list.
        /// </value>
        public List<CallHistory> callHistoryList
        {
            get { return _callHistoryList; }
            set
            {
                if (_callHistoryList == value)
                    return;

                _callHistoryList = value;
                OnPropertyChanged(nameof(callHistoryList));
            }
        }

        /// <summary>
        /// The selected history
        /// </summary>
        private CallHistory selectedHistory;

        /// <summary>
        /// Gets or sets the selected history.
        /// </summary>
        /// <value>
        /// The selected history.
        /// </value>
        public CallHistory SelectedHistory
        {
            get { return selectedHistory; }
            set
            {
                if (selectedHistory == value)
                    return;
                selectedHistory = value;
                OnPropertyChanged(nameof(SelectedHistory));
            }
        }

        /// <summary>
        /// The search text history
        /// </summary>
        private string searchTextHistory;

        /// <summary>
        /// Gets or sets the search text history.
        /// </summary>
        /// <value>
        /// The search text history.
        /// </value>
        public string SearchTextHistory
        {
            get { return searchTextHistory; }
            set
            {
                if (searchTextHistory == value)
                    return;
                searchTextHistory = value;
                OnPropertyChanged(nameof(SearchTextHistory));
            }
        }

        /// <summary>
        /// Gets or sets the history filters.
        /// </summary>
        /// <value>
        /// The history filters.
        /// </value>
        private List<string> historyfilters { get; set; }

        /// <summary>
        /// Gets or sets the history filters.
        /// </summary>
        /// <value>
        /// The history filters.
        /// </value>
        public List<string> HistoryFilters
        {
            get { return historyfilters; }
            set
            {
                historyfilters = value;
                OnPropertyChanged(nameof(HistoryFilters));
            }
        }

        /// <summary>
        /// Gets or sets the selected history filters.
        /// </summary>
        /// <value>
        /// The selected history filters.
        /// </value>
        private string selectedHistoryFilters { get; set; }

        /// <summary>
        /// Gets or sets the selected history filters.
        /// </summary>
        /// <value>
        /// The selected history filters.
        /// </value>
        public string SelectedHistoryFilters
        {
            get { return selectedHistoryFilters; }
            set
            {
                if (selectedHistoryFilters != value)
                {
                    selectedHistoryFilters = value;
                    if (PropertyChanged != null)
                    {
                        OnPropertyChanged(nameof(SelectedHistoryFilters));
                        // The direction filter is reapplied only while something listens to
                        // PropertyChanged. When the value is set before any binding exists, the
                        // stored filter changes but the list is not refiltered.
                        try
                        {
                            // Filtering replaces the whole list, which raises callHistoryList's
                            // change notification so the bound view redraws. Any error is logged
                            // and the previous list stays in place.
                            callHistoryList = historyUtils.doFilterHistory(selectedHistoryFilters);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log4Net.log4galtezo.Error("Çağrı Geçmişinde yön filtrelemesi yapıldığı esnada hata ile karşılaşıldı " + ex.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The filter history command
        /// </summary>
        private ICommand _FilterHistoryCommand;

        /// <summary>
        /// Gets the filter history command.
        /// </summary>
        /// <value>
        /// The filter history command.
        /// </value>
        public ICommand FilterHistoryCommand
        {
            get
            {
                if (_FilterHistoryCommand == null)
                {
                    _FilterHistoryCommand = new Commands.RelayCommandGeneral(new Action<object>(FilterHistoryExecute), new Predicate<object>(CanFilterHistoryExecute), false);
                }
                return _FilterHistoryCommand;
            }
        }

        /// <summary>
        /// Filters the history execute.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void FilterHistoryExecute(object parameter)
        {
            try
            {
                // Search uses the plain field selectedFilter, which holds Lang.All, Lang.Caller or
                // Lang.Called, together with the current search text. The result replaces the
                // whole list, and failures are logged so the list keeps its earlier contents.
                callHistoryList = callHistory.SelectFromHistorySearch(selectedFilter, SearchTextHistory);
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Çağrı geçmişini filtreleme işlemi yapılırken hata ile karşılaşıldı " + ex.ToString());
            }
        }

        /// <summary>
        /// Determines whether this instance [can filter history execute] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can filter history execute] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool CanFilterHistoryExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// The fetch numto screen command
        /// </summary>
        private ICommand _FetchNumtoScreenCommand;

        /// <summary>
        /// Gets the fetch numto screen command.
        /// </summary>
        /// <value>
        /// The fetch numto screen command.
        /// </value>
        public ICommand FetchNumtoScreenCommand
        {
            get
            {
                if (_FetchNumtoScreenCommand == null)
                {
                    _FetchNumtoScreenCommand = new Commands.RelayCommandGeneral(new Action<object>(FetchNumtoScreenExecute), new Predicate<object>(CanFetchNumtoScreenExecute), false);
                }
                return _FetchNumtoScreenCommand;
            }
        }

        /// <summary>
        /// Fetches the numto screen execute.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void FetchNumtoScreenExecute(object parameter)
        {
            try
            {
                // Only entries that have a direction or a call state are acted on. Once that
                // holds, Direction is still converted with ToString, so a null Direction with a
                // non-null CallState throws here and is logged by the catch below.
                if (SelectedHistory.Direction != null || SelectedHistory.CallState != null)
                {
                    if (SelectedHistory.Direction.ToString().Equals(Lang.Outgoing))
                    {
                        // NumtoCall is cleared before the new value is assigned, so the property
                        // always changes and raises its notification even when the same number is
                        // picked twice in a row.
                        mainvmhist.NumtoCall = string.Empty;
                        // Only the first run of digits in the called party is kept. For example,
                        // "sip:1002@host" becomes "1002", and "Ann <5551234>" becomes "5551234".
                        // If there are no digits the dialler gets an empty string.
                        mainvmhist.NumtoCall = Regex.Match(SelectedHistory.Called.ToString(), @"\d+").Value;
                        // Setting SelectedIndex to 2 switches the main view to the dialler tab, so
                        // the picked number is on screen before any call is placed.
                        mainvmhist.SelectedIndex = 2;
                    }
                    else if (SelectedHistory.Direction.ToString().Equals(Lang.Incoming))
                    {
                        mainvmhist.NumtoCall = string.Empty;
                        mainvmhist.NumtoCall = Regex.Match(SelectedHistory.Caller.ToString(), @"\d+").Value;
                        mainvmhist.SelectedIndex = 2;
                    }
                    else if (SelectedHistory.Direction.ToString().Equals("Cancelled"))
                    {
                        mainvmhist.NumtoCall = string.Empty;
                        mainvmhist.NumtoCall = Regex.Match(SelectedHistory.Caller.ToString(), @"\d+").Value;
                        mainvmhist.SelectedIndex = 2;
                    }

                    // A new call is placed only when exactly one of the two call slots is in use.
                    // That call is put on hold first so the new call does not run alongside it.
                    // When both slots are empty or both are busy, the number is only put on the
                    // dialler and nothing is dialled.
                    if (mediaHandler.call != null && mediaHandler.call2 == null)
                    {
                        mediaHandler.call.Hold();
                        // The number passed on is the one just put on the dialler, so an entry
                        // with no digits leads to CreateCall with an empty string.
                        mediaHandler.CreateCall(mainvmhist.NumtoCall, "");
                    }
                    else if (mediaHandler.call2 != null && mediaHandler.call == null)
                    {
                        mediaHandler.call2.Hold();
                        mediaHandler.CreateCall(mainvmhist.NumtoCall, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Geçmişteki numarayı ana ekrana alınırken hata ile karşılaşıldı " + ex.ToString());
            }
        }

        /// <summary>
        /// Determines whether this instance [can fetch numto screen execute] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can fetch numto screen execute] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool CanFetchNumtoScreenExecute(object parameter)
        {
            // The command is enabled whenever a list exists, even when nothing is selected. A null
            // SelectedHistory then throws inside Execute, where the exception is caught and
            // logged.
            if (callHistoryList != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The clear history command
        /// </summary>
        private ICommand _ClearHistoryCommand;

        /// <summary>
        /// Gets the clear history command.
        /// </summary>
        /// <value>
        /// The clear history command.
        /// </value>
        public ICommand ClearHistoryCommand
        {
            get
            {
                if (_ClearHistoryCommand == null)
                {
                    _ClearHistoryCommand = new Commands.RelayCommandGeneral(new Action<object>(ClearHistoryExecute), new Predicate<object>(CanClearHistoryExecute), false);
                }
                return _ClearHistoryCommand;
            }
        }

        /// <summary>
        /// Determines whether the clear history command can execute.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        ///   Always <c>true</c>.
        /// </returns>
        private bool CanClearHistoryExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Clears the history execute.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void ClearHistoryExecute(object obj)
        {
            // Reset reloads the full history, then puts both filter choices back to Lang.All and
            // clears the search text. Setting SelectedHistoryFilters to All can also run
            // doFilterHistory once more.
            callHistoryList = callHistory.SelectFromHistory();
            SelectedFilter = Lang.All;
            SelectedHistoryFilters = Lang.All;
            SearchTextHistory = "";
        }

        /// <summary>
        /// Initializes a new instance of the HistoryViewModel class.
        /// </summary>
        public HistoryViewModel()
        {
            if (callHistory == null)
            {
                callHistory = new CallHistoryToDatabase();
            }

            if (historyUtils == null)
            {
                historyUtils = new CallHistoryUtils();
            }

            if (migrateFiles == null)
            {
                migrateFiles = new Migrator.MigrateFiles();
            }
            // Calls of the older XML history move into the database once.
            migrateFiles.MigrateHistory();
            
            mediaHandler = MediaHandler.Instance;
            
            // The list is loaded here, before the first filter value is set, so the view has data
            // even when no filtering takes place.
            callHistoryList = callHistory.SelectFromHistory();

            // From this point on, every history change reloads the whole list. The handler is
            // never removed, so this view model stays reachable from the MediaHandler singleton.
            mediaHandler.HistoryChanged += MediaHandler_HistoryChanged;

            if (Filterlist == null)
            {
                Filterlist = new List<string>
                {
                    Lang.All,
                    Lang.Caller,
                    Lang.Called
                };
            }

            // The default "All" selection is posted at Background priority on the UI thread. That
            // lets the bindings attach before the notification is raised. Invoke still blocks
            // until it runs, so the constructor must be called from a thread that is not waiting
            // on the dispatcher.
            App.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
            new Action(() =>
            {
                SelectedFilter = Lang.All;
            }));

            if (HistoryFilters == null)
            {
                HistoryFilters = new List<string>
                {
                    Lang.All,
                    Lang.Incoming,
                    Lang.Outgoing,
                    Lang.Unanswered
                };
            }

            // This is set after HistoryFilters, so the selected value is in the list when the
            // bindings read it. At this point there are usually no listeners yet, so no filtering
            // runs.
            SelectedHistoryFilters = Lang.All;
        }

        /// <summary>
        /// Handles the HistoryChanged event of the mediaHandler control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="HistroyChangedArgs"/> instance containing the event data.</param>
        private async void MediaHandler_HistoryChanged(object sender, HistroyChangedArgs e)
        {
            // This is async void, so a failure in SelectFromHistoryAsync is not caught here and
            // comes up on the synchronization context. The reload always brings back the
            // unfiltered list and drops any search or direction filter the user had applied.
            callHistoryList = await callHistory.SelectFromHistoryAsync();
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        [Ozeki.Common.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            // The handler is copied first, so a subscriber removed on another thread between the
            // check and the call cannot lead to a null invocation.
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
