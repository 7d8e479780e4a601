/*
 * A draggable window for sending events. On load it preselects the defaultEventsToSend control
 * from the saved Events2Send setting. Its close handler looks the window up by the name
 * EventSender and closes it, logging any failure instead of throwing.
 */
using Galtezo.Logger;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace Galtezo.View
{
    /// <summary>
    /// Interaction logic for EventSenderWindow.xaml
    /// </summary>
    public partial class EventSenderWindow : Window
    {
        public EventSenderWindow()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += Window_MouseLeftButtonDown;
        }

        private void EventSenderWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Nothing is preselected if the setting's text is empty or the control is missing.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.Events2Send.ToString()) 
                && defaultEventsToSend != null)
            {
                defaultEventsToSend.SelectedValue = Properties.Settings.Default.Events2Send.ToString();
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public void CloseIntegrationPanelClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // SingleOrDefault throws if more than one open window has the name EventSender;
                // that exception reaches the catch below and is only logged.
                Window? integrationpanel = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.Name == "EventSender");
                if (integrationpanel != null)
                {
                    integrationpanel.Visibility = Visibility.Collapsed;
                    integrationpanel.Close();
                    integrationpanel = null;
                }

            }
            catch (Exception exc)
            {
                Log4Net.log4galtezo.Error($"Entegrasyon Paneli Kapatılırken Hata Verdi {exc}");
            }
        }
    }
}
