using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CalveTec.ViewModel;

namespace CalveTec.Views
{
    public partial class MainWindow : Window
    {
        private bool presetting;

        public MainWindow()
        {
            InitializeComponent();
        }

        private MainViewModel ViewModel => (MainViewModel)DataContext;

        /// <summary>
        /// Pencere kapatılınca uygulama kapanmaz, tepsiye gizlenir; çıkış tepsi menüsünden yapılır
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            ViewModel.CmdClose.Execute(null);
        }

        /// <summary>
        /// Kuyruk ve mola listesinde işaretli olanlar view model'deki seçim listesinde tutulur
        /// </summary>
        private (ObservableCollection<string> items, ObservableCollection<string> selected) ListOf(CheckBox box) =>
            (string)box.Tag == "queue"
                ? (ViewModel.QueueTypes, ViewModel.Selectedqueuetype)
                : (ViewModel.BreakTypesOfCrm, ViewModel.Selectedbreaktypeofcrm);

        /// <summary>
        /// Listeye gelen kuyruk, kayıtlı seçimde (QueueName) varsa işaretli gösterilir
        /// </summary>
        private void Item_Loaded(object sender, RoutedEventArgs e)
        {
            var box = (CheckBox)sender;
            presetting = true;
            box.IsChecked = ListOf(box).selected.Contains((string)box.Content);
            presetting = false;
        }

        /// <summary>
        /// Kullanıcı işaretlediğinde seçim listesi ekrandaki işaretlerle aynı yapılır
        /// </summary>
        private void Item_Changed(object sender, RoutedEventArgs e)
        {
            if (presetting)
                return;
            var box = (CheckBox)sender;
            var (items, selected) = ListOf(box);
            var item = (string)box.Content;
            foreach (var stale in selected.Where(s => !items.Contains(s)).ToList())
                selected.Remove(stale);
            if (box.IsChecked == true && !selected.Contains(item))
                selected.Add(item);
            else if (box.IsChecked != true)
                selected.Remove(item);
        }
    }
}
