using System.Threading.Tasks;
using System.Windows;
using CalveTec.Model.IPC.Pipes.ConfigPipe;
using static CalveTec.Logger.Log4Net;

namespace CalveTec
{
    public partial class App : Application
    {
        /// <summary>
        /// Ana ekranı açar, ardından Galtezo'dan otomatik cevap bilgisini alan ConfigPipe sunucusunu başlatır
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            MainWindow = new Views.MainWindow();
            MainWindow.Show();
            // Sunucu hata ile durursa hata loglanır, uygulama çalışmaya devam eder
            _ = new IPCServer().StartConfigPipeAsync().ContinueWith(
                t => log4galtezo.Error("ConfigPipe sunucusu hata ile durdu. " + t.Exception),
                TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
