/*
 * Code-behind for a draggable advanced-settings window. The constructor first copies stored
 * Settings.Default values into the controls through UpdateAdvancedSettingsUI. It then decides
 * which controls are enabled from feature flags, the NAT mode and a decrypted power mode. After
 * that, the event handlers keep the redirect and NAT controls consistent, limit the gain box to
 * digits, and write a chosen recording folder to both settings and the view model. Other handlers
 * open folders in Explorer, ping a fixed host off the UI thread, and open or close companion
 * windows. Most handlers catch exceptions and either log them or show them rather than let them
 * reach the dispatcher.
 */
using Galtezo.CryptoGraphy;
using Galtezo.Logger;
using Galtezo.Properties;
using Galtezo.Properties.Languages;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Net.NetworkInformation;
using Xceed.Wpf.Toolkit;
using System.Net.Http;
using Hardcodet.Wpf.TaskbarNotification;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace Galtezo.View
{
    public partial class AdvancedSettings : Window
    {
        public AdvancedSettings()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += Window_MouseLeftButtonDown;
            UpdateAdvancedSettingsUI();
            // The three timing controls are usable only for this one exact redirect type string;
            // any other item, or no selection at all, disables them.
            if (RedirectType.SelectedItem as string == "Dahili Cevap Vermediğinde")
            {
                bas.IsEnabled = true;
                son.IsEnabled = true;
                secondsforredirect.IsEnabled = true;
            }
            else
            {
                bas.IsEnabled = false;
                son.IsEnabled = false;
                secondsforredirect.IsEnabled = false;
            }

            bool isRedirectSettingsOn = Settings.Default.RedirectSettings;
            Redirect.IsEnabled = isRedirectSettingsOn;
            RedirectType.IsEnabled = isRedirectSettingsOn;
            RedirectNumber.IsEnabled = isRedirectSettingsOn;
            // This overrides the state set just above for secondsforredirect, so after
            // construction that box follows RedirectSettings alone, whatever the redirect type.
            secondsforredirect.IsEnabled = isRedirectSettingsOn;

            // Starts from the AutoNat setting. The "Galtezo" power mode below can still force it
            // on.
            autonatbox.IsEnabled = Settings.Default.AutoNat;

            // AutoNat Active ise:
            if (Settings.Default.AutoNatActive == true)
            {
                // AutoNatActive takes precedence over ManualNat: when both are true only this
                // branch runs, and when neither is true the NAT controls keep their XAML state.
                manualnatbox.IsChecked = false;
                autonatcombobox.IsEnabled = true;
                manualnattextbox.IsEnabled = false;
            }
            else if (Settings.Default.ManualNat == true)
            {
                // Eğer ManualNat ise:
                autonatbox.IsChecked = false;
                autonatcombobox.IsEnabled = false;
                manualnattextbox.IsEnabled = true;
            }
            // Each feature section is enabled only when its settings flag is set; the values
            // inside were already filled in by UpdateAdvancedSettingsUI.
            defaultCodecs.IsEnabled = Settings.Default.CodecSettings;

            AutoRecordingBox.IsEnabled = Settings.Default.RecordingSettings;

            // The stored power mode is passed through Chipher.Decrypt and matched against four
            // exact names; any other result leaves the states set above. For example, "ATB" with
            // IsAutoAnswerOn true disables AutoAnswerBox and gives AutoRecordingBox the Recording
            // flag instead of RecordingSettings.
            var deciperText = Chipher.Decrypt(Settings.Default.PowerMode);
            switch (deciperText)
            {
                case "Altavel":
                    AutoAnswerBox.IsEnabled = false;
                    break;
                case "Renravel":
                    AutoAnswerBox.IsEnabled = !Settings.Default.IsAutoAnswerOn;
                    break;
                case "Galtezo":
                    // This overrides the AutoNat flag applied earlier, so in this mode autonatbox
                    // is enabled whatever that flag holds.
                    autonatbox.IsEnabled = true;
                    AutoAnswerBox.IsEnabled = true;
                    break;
                case "ATB":
                    AutoAnswerBox.IsEnabled = !Settings.Default.IsAutoAnswerOn;
                    AutoRecordingBox.IsEnabled = Settings.Default.Recording;
                    break;
            }


        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is valid only while the left button is down, and this check keeps it from
            // throwing InvalidOperationException.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        /// <summary>
        /// Fills controls from stored values without touching enabled state. String settings that
        /// are null leave the XAML text as it is, and a null log level falls back to ERROR.
        /// </summary>
        private void UpdateAdvancedSettingsUI()
        {
            // RedirectSettings
            bool redirect = Settings.Default.Redirect;
            // Redirect Checkbox Status
            Redirect.IsChecked = Settings.Default.Redirect;

            if (Settings.Default.RedirectType != null)
            {
                RedirectType.Text = Settings.Default.RedirectType;
            }

            // Redirect Number
            if (Settings.Default.RedirectNumber != null)
            {
                RedirectNumber.Text = Settings.Default.RedirectNumber;
            }

            int secondsRedirect = Settings.Default.SecondsRedirect;
            secondsforredirect.Text = Settings.Default.SecondsRedirect.ToString();

            // Auto Record Settings
            bool isAutoRecordOn = Settings.Default.IsAutoRecordOn;
            AutoRecordingBox.IsChecked = Settings.Default.IsAutoRecordOn;

            // Record Location:

            if (Settings.Default.RecordLocation != null)
            {
                recordlocationbox.Text = Settings.Default.RecordLocation;
            }

            if (Settings.Default.SelectedLogLevel != null)
            {
                // SelectedValue shows a selection only if logcombobox holds an item whose value
                // equals the stored string exactly.
                logcombobox.SelectedValue = Settings.Default.SelectedLogLevel;
            }
            else
            {
                logcombobox.SelectedValue = "ERROR";
            }

            // Language
            Language.SelectedValue = Settings.Default.Language;

            // License Info

            licenseinfo.Text = Lang.Licenseinfo;

            if (Settings.Default.CloudUsername != null)
            {
                licenseusername.Text = Settings.Default.CloudUsername;
            }

            if (Settings.Default.StartDate != null)
            {
                // Both license dates pass through Chipher.Decrypt before display, as PowerMode
                // does in the constructor, while the user name is shown as stored.
                licensestart.Text = Chipher.Decrypt(Settings.Default.StartDate);
            }

            if (Settings.Default.ExpireDate != null)
            {
                licenseend.Text = Chipher.Decrypt(Settings.Default.ExpireDate);
            }
        }

        /// <summary>
        /// Chooses the codec selection once the window has loaded: the stored Codecs string when it
        /// is non-empty, otherwise the fixed list "PCMA,PCMU,G722,G729". Either value selects
        /// something only if defaultCodecs holds an item with exactly that value.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Codec Settings
            if (!string.IsNullOrEmpty(Settings.Default.Codecs.ToString()))
            {
                // The box is reached through the AdvancedSettingsWindow field, and both that field
                // and the box are checked for null first.
                if (AdvancedSettingsWindow != null && AdvancedSettingsWindow.defaultCodecs != null)
                {
                    AdvancedSettingsWindow.defaultCodecs.SelectedValue = Settings.Default.Codecs.ToString();
                }
            }
            else
            {
                if (AdvancedSettingsWindow != null && AdvancedSettingsWindow.defaultCodecs != null)
                {
                    AdvancedSettingsWindow.defaultCodecs.SelectedValue = "PCMA,PCMU,G722,G729";
                }
            }
        }


        private void RedirectType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged can fire while values are still being set during construction.
                // Before Loaded, the constructor's own check decides these states.
                if (!this.IsLoaded)
                {
                    return;
                }
                // This mirrors the constructor's check but does not reapply RedirectSettings, so
                // after load the three controls follow the redirect type alone.
                if (RedirectType.SelectedItem as string == "Dahili Cevap Vermediğinde")
                {
                    bas.IsEnabled = true;
                    son.IsEnabled = true;
                    secondsforredirect.IsEnabled = true;
                }
                else
                {
                    bas.IsEnabled = false;
                    son.IsEnabled = false;
                    secondsforredirect.IsEnabled = false;
                }
            }
            catch (Exception)
            {
                Log4Net.log4galtezo.Error("Mola tipleri seçimleri değişimi işlemi yapıldığı esnada hata ile karşılaşıldı : ");
            }
        }
        private void recordLocationChangeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog savefiledialog = new System.Windows.Forms.FolderBrowserDialog();
                savefiledialog.SelectedPath = "Desktop";
                savefiledialog.ShowNewFolderButton = true;
                if (savefiledialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var folderPath = savefiledialog.SelectedPath;
                    Log4Net.log4galtezo.Debug("Seçilen dosya adı:" + folderPath);
                    // A trailing backslash is appended so the stored location always ends in a
                    // separator; for example, C:\Rec becomes C:\Rec\.
                    Settings.Default.RecordLocation = folderPath + "\\";
                    ((Galtezo.ViewModel.AdvancedSettingsViewModel)DataContext).RecordLocation = Settings.Default.RecordLocation;
                    // The settings are saved only after the view model has the same value. If
                    // DataContext is not an AdvancedSettingsViewModel, the cast throws and the
                    // catch logs it before anything is saved.
                    Settings.Default.Save();
                }
            }
            catch (Exception)
            {
                Log4Net.log4galtezo.Error("Ses kaydı lokasyonu değişirken hata oldu.");
            }
        }
        private void browseLocation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The folder is passed as Explorer's argument. A failure to start the process is
                // only logged, so the user sees nothing.
                System.Diagnostics.Process.Start("explorer.exe", Settings.Default.RecordLocation);
            }
            catch (Exception)
            {
                Log4Net.log4galtezo.Error("Klasör açmada hata oldu. Dosya mı yok kontrol et.");
            }
        }
        private void browseLogLocation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("explorer.exe", Settings.Default.LogLocation);
            }
            catch (Exception)
            {
                Log4Net.log4galtezo.Error("Klasör açmada hata oldu. Dosya mı yok kontrol et.");
            }
        }
        private void maxgainbox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Any typed text containing a non-digit is blocked. For example, "7" passes, while
                // Shift+7 gets through PreviewKeyDown as Key.D7 but its symbol is rejected here.
                Regex regex = new Regex("[^0-9]+");
                e.Handled = regex.IsMatch(e.Text);
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error(ex.Message);
            }
        }

        private void maxgainbox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            try
            {
                // A paste goes through only as a string made entirely of digits. "120" passes,
                // while "12a" or non-text data is cancelled; an empty string contains no non-digit
                // and also passes.
                if (e.DataObject.GetDataPresent(typeof(String)))
                {
                    String text = (String)e.DataObject.GetData(typeof(String));
                    Regex regex = new Regex("[^0-9]+");
                    if (regex.IsMatch(text))
                    {
                        e.CancelCommand();
                    }
                }
                else
                {
                    e.CancelCommand();
                }
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error(ex.Message);
            }
        }

        private void maxgainbox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only top-row digits, keypad digits and Backspace get through. Delete, the arrow
                // keys and Tab are all swallowed, and PreviewTextInput still checks the characters
                // these keys produce.
                if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Back)
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error(ex.Message);
            }
        }

        private void CloseAdvanceSettings(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window is found by Name rather than through this. SingleOrDefault throws if
                // two windows share that name, and the catch logs it; the window is hidden before
                // Close.
                var Closewindowname = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.Name == "AdvancedSettingsWindow");
                if (Closewindowname != null)
                {
                    Closewindowname.Visibility = Visibility.Hidden;
                    Closewindowname.Close();
                    Closewindowname = null;
                }
            }
            catch (Exception)
            {
                Log4Net.log4galtezo.Error("Entegrasyon Paneli Kapatılırken Hata Verdi ");
            }
        }

        private async void PingButton_ClickAsync(object sender, RoutedEventArgs e)
        {
            string target = "203.0.113.10";

            try
            {
                // Async olarak PingHost fonksiyonunu çağır
                PingReply reply = await Task.Run(() => PingHost(target));

                // Ping.Send blocks, so it runs on a pool thread, and the await resumes on the UI
                // thread so the TextBlock can be set directly. A null reply comes only from
                // PingHost's PingException path and is shown as a timeout.
                if (reply != null)
                {
                    if (reply.Status == IPStatus.Success)
                    {
                        pingResultTextBlock.Text = $"Ping successful. Roundtrip time: {reply.RoundtripTime} ms";
                    }
                    else
                    {
                        pingResultTextBlock.Text = $"Ping failed. Reason: {reply.Status}";
                    }
                }
                else
                {
                    pingResultTextBlock.Text = "Error while pinging: Timeout";
                }
            }
            catch (Exception ex)
            {
                // Exceptions other than PingException thrown by PingHost arrive here and are shown
                // in the text block, not logged.
                pingResultTextBlock.Text = "Error while pinging: " + ex.Message;
            }
        }

        /// <summary>
        /// Returns the reply for any completed attempt, where timeouts and unreachable hosts come
        /// back with a non-success Status. It returns null only when Send throws PingException, and
        /// the Ping is disposed on every path.
        /// </summary>
        private PingReply PingHost(string target)
        {
            using (Ping pingSender = new Ping())
            {
                try
                {
                    return pingSender.Send(target);
                }
                catch (PingException)
                {
                    // PingException alırsak, null döndürüyoruz.
                    return null;
                }
            }
        }
        /// <summary>
        /// Opens the call-event sender settings (URL, POST/GET, events, parameter names) beside
        /// this window, once.
        /// </summary>
        private void OpenEventSender(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!MainWindow.IsWindowOpen<Window>("EventSender"))
                {
                    // The new window opens 5 px right of this window's right edge, aligned to its
                    // top and kept topmost. While a window named EventSender exists, further
                    // clicks do nothing.
                    new EventSenderWindow { Left = this.Left + this.ActualWidth + 5, Top = this.Top, Topmost = true }.Show();
                }
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Entegrasyon Paneli açılırken hata oldu. " + ex);
            }
        }

        /// <summary>
        /// Opens the settings for opening call events in the browser beside this window, once.
        /// </summary>
        private void OpenURLEventTrigger(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!MainWindow.IsWindowOpen<Window>("URLEventTrigger"))
                {
                    // Same placement and name check as OpenEventSender, keyed on the name
                    // URLEventTrigger.
                    new URLEventTriggerWindow { Left = this.Left + this.ActualWidth + 5, Top = this.Top, Topmost = true }.Show();
                }
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Entegrasyon Paneli açılırken hata oldu. " + ex);
            }
        }

        /// <summary>
        /// Keeps the NAT modes mutually exclusive: checking auto unchecks manual and swaps which
        /// input is enabled. Unchecking raises no Checked event, so the two handlers cannot trigger
        /// each other in a loop, and unchecking auto on its own leaves the enabled states as they
        /// were.
        /// </summary>
        private void autonatbox_Checked(object sender, RoutedEventArgs e)
        {
            if (manualnatbox == null || manualnattextbox == null || autonatcombobox == null || autonatbox == null)
            {
                // Bileşenlerden biri henüz oluşturulmamış
                return;
            }

            if (autonatbox.IsChecked == true)
            {
                manualnatbox.IsChecked = false;
                autonatcombobox.IsEnabled = true;
                manualnattextbox.IsEnabled = false;
            }
        }

        /// <summary>
        /// Mirror of autonatbox_Checked for manual mode: checking it unchecks auto, disables the
        /// combo box and enables the text box.
        /// </summary>
        private void manualnatbox_Checked(object sender, RoutedEventArgs e)
        {
            if (manualnatbox == null || manualnattextbox == null || autonatcombobox == null || autonatbox == null)
            {
                // Bileşenlerden biri henüz oluşturulmamış
                return;
            }

            if (manualnatbox.IsChecked == true)
            {
                autonatbox.IsChecked = false;
                autonatcombobox.IsEnabled = false;
                manualnattextbox.IsEnabled = true;
            }
        }
    }
}
