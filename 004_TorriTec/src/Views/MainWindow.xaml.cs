using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TorriTec.ViewModel;

namespace TorriTec.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            var viewModel = new ViewModelLocator().MainViewModel;
            MirrorSelection(QueueList, viewModel.Selectedqueuetype);
            MirrorSelection(BreakList, viewModel.Selectedbreaktypeofcrm);

            // The program lives in the tray (the view model shuts it down explicitly): closing only hides the window.
            Closing += (s, e) => { e.Cancel = true; Hide(); };
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => DragMove();

        /// <summary>
        /// WPF cannot bind SelectedItems: the user's selection replaces the view model's collection, and the items
        /// already in it (the queues restored from the settings) are selected as the list receives them.
        /// </summary>
        private static void MirrorSelection(ListBox list, ObservableCollection<string> selected)
        {
            bool restoring = false;
            list.SelectionChanged += (s, e) =>
            {
                if (restoring) return;
                selected.Clear();
                foreach (string item in list.SelectedItems) selected.Add(item);
            };
            ((INotifyCollectionChanged)list.Items).CollectionChanged += (s, e) =>
            {
                if (e.NewItems == null) return;
                restoring = true;
                foreach (string item in e.NewItems)
                    if (selected.Contains(item)) list.SelectedItems.Add(item);
                restoring = false;
            };
        }
    }
}
