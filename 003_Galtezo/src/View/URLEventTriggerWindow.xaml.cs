/*
 * Shows a borderless-style WPF window that can be dragged by any point of its body, preselects a
 * combo box from a saved setting when loaded, and closes itself by looking up the open application
 * window named URLEventTrigger. Close failures are logged rather than thrown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.ExceptionServices;
using Galtezo.Logger;
using System.Net.Http;
using System.Net.Http.Headers;
using Galtezo.ViewModel;
using System.Security.Cryptography;


namespace Galtezo.View
{
    /// <summary>
    /// Interaction logic for URLEventTriggerWindow.xaml
    /// </summary>
    public partial class URLEventTriggerWindow : Window
    {
        public URLEventTriggerWindow()
        {
            InitializeComponent();
            MouseLeftButtonDown += Window_MouseLeftButtonDown;
        }

        private void URLEventTrigger_Loaded(object sender, RoutedEventArgs e)
        {
            // Mevcut değerleri ComboBox'a yükle
            if (!string.IsNullOrEmpty(Properties.Settings.Default.Event2OpenBrowser.ToString()) && defaultEventToOpenBrowser != null)
            {
                defaultEventToOpenBrowser.SelectedValue = Properties.Settings.Default.Event2OpenBrowser.ToString();
            }
        }

        void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is held, so the check avoids the exception
            // it raises otherwise.
            if (e.LeftButton == MouseButtonState.Pressed) DragMove();
        }

        /// <summary>
        /// On .NET Framework, this lets the catch block also receive corrupted-state exceptions.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void CloseIntegrationPanelClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // SingleOrDefault throws when several open windows share this name; the catch
                // below logs that case.
                Window browser = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.Name == "URLEventTrigger");
                if (browser != null)
                {
                    browser.Visibility = Visibility.Hidden;
                    browser.Close();
                    browser = null;
                }
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Entegrasyon Paneli Kapatılırken Hata Verdi " + ex);
            }
        }
    }
}
