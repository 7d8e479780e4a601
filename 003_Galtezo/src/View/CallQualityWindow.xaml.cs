using Galtezo.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using log4net;

namespace Galtezo.View
{
    public partial class CallQualityWindow : UserControl
    {
        private DispatcherTimer statsTimer;
        private CallQualityViewModel viewModel;
        public CallQualityWindow()
        {
            InitializeComponent();

            // DataContext'i ViewModel'e bağla
            viewModel = this.DataContext as CallQualityViewModel;
            if (viewModel == null)
            {
                Logger.Log4Net.log4galtezo.Warn("CallQualityWindow: ViewModel bulunamadı.");
            }

            // Timer’ı başlat (örneğin, her 1 saniyede bir istatistikleri güncelle)
            statsTimer = new DispatcherTimer();
            // Not started here; it runs only while the control is visible. Ticks arrive on this
            // control's dispatcher thread, so getStats runs on the UI thread.
            statsTimer.Interval = TimeSpan.FromSeconds(1);
            statsTimer.Tick += StatsTimer_Tick;

            // Kontrolün görünürlük değiştiğinde timer’ı aç/kapat
            this.IsVisibleChanged += CallQualityWindow_IsVisibleChanged;
        }
        
        // Her 1 saniyede bir ViewModel üzerinden istatistikleri güncelle
        private void StatsTimer_Tick(object sender, EventArgs e)
        {
            // The view model is read again on each tick, so one set or inherited later is used.
            viewModel = this.DataContext as CallQualityViewModel;
            viewModel?.getStats();
        }

        // Kontrol görünür olduğunda timer’ı başlat, gizlendiğinde durdur
        private void CallQualityWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                statsTimer.Start();
                Logger.Log4Net.log4galtezo.Debug("CallQualityWindow timer başlatıldı.");
            }
            else
            {
                statsTimer.Stop();
                Logger.Log4Net.log4galtezo.Debug("CallQualityWindow timer durduruldu.");
            }
        }
    }
}
