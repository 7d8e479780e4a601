using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.ViewModel;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.View
{
    /// <summary>
    /// The main window: the line keys and call buttons over the contact book, history, dial pad,
    /// BLF and settings tabs, with the tray icon. Making it starts the engine (the settings view
    /// model) after the view models that listen to its first registration, and it is the receiver
    /// of the messages the view models and the engine send to the screen. Closing it only hides it
    /// in the tray; the tray's exit ends the program.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            Application.Current.MainWindow = this;
            var locator = new ViewModelLocator();
            DataContext = locator.MainViewModel;
            _ = locator.BLFViewModel;
            _ = locator.SettingsViewModel;
            InitializeComponent();
            Topmost = Properties.Settings.Default.IsSelectedAlwaysontop;
            Messenger.Default.Register<NotificationMessage>(this, OnNotificationMessage);
            EventController.TopmostChanged += EventController_TopmostChanged;
            Loaded += (s, e) => locator.SettingsViewModel.SelectDefaultMediaElementsCommand.Execute(null);
            Closing += (s, e) => { e.Cancel = true; Hide(); };
        }

        public static bool IsWindowOpen<T>(string name = "") where T : Window
        {
            return string.IsNullOrEmpty(name) ? Application.Current.Windows.OfType<T>().Any() : Application.Current.Windows.OfType<T>().Any(w => w.Name.Equals(name));
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        /// <summary>
        /// The missed-calls button opens the history tab, which clears the count.
        /// </summary>
        private void UnansweredCalls_Click(object sender, RoutedEventArgs e)
        {
            ((MainViewModel)DataContext).SelectedIndex = 1;
        }

        private void EventController_TopmostChanged(object sender, EventController.TopmostChangedEventArgs e)
        {
            Dispatcher.Invoke(() => Topmost = e.IsSelectedAlwaysontop);
        }

        private void OnNotificationMessage(NotificationMessage msg)
        {
            Dispatcher.Invoke(() =>
            {
                try
                {
                    switch (msg.Notification)
                    {
                        case "FocusToTextBox":
                            numpadScreen.textBlockDialingNumber.Focus();
                            numpadScreen.textBlockDialingNumber.SelectionStart = numpadScreen.textBlockDialingNumber.Text.Length;
                            break;
                        case "OpenPopup":
                            if (!IsWindowOpen<Window>("PopUpPenceresi"))
                            {
                                new NotificationOfCall { DataContext = DataContext }.Show();
                            }
                            break;
                        case "ClosePopup":
                            foreach (var popup in Application.Current.Windows.OfType<NotificationOfCall>().ToList())
                            {
                                popup.Close();
                            }
                            break;
                        case "AssignDefaultMicrophoneNSpeaker":
                            SelectDevice(settingsView.cbSpeakerDevices, Properties.Settings.Default.SpeakerName);
                            SelectDevice(settingsView.cbMicrophoneDevices, Properties.Settings.Default.MicrophoneName);
                            SelectDevice(settingsView.cbSpeakerDevices4Ring, Properties.Settings.Default.SpeakerName4Ring);
                            break;
                        case "AssignSubsMicrophoneNSpeaker":
                            SelectDevice(settingsView.cbSpeakerDevices, null);
                            SelectDevice(settingsView.cbMicrophoneDevices, null);
                            SelectDevice(settingsView.cbSpeakerDevices4Ring, null);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Ana ekran mesajı işlenirken hata oldu (" + msg.Notification + "). " + ex);
                }
            });
        }

        /// <summary>
        /// Selects the device with the saved name, or the first one when it is gone or no name is given.
        /// </summary>
        private static void SelectDevice(ComboBox devices, string savedName)
        {
            object saved = devices.Items.Cast<object>().FirstOrDefault(d => d.ToString() == savedName);
            if (saved != null)
                devices.SelectedItem = saved;
            else if (devices.Items.Count > 0)
                devices.SelectedIndex = 0;
        }
    }
}
