/*
 * A draggable license dialog. Its OK handler closes only this window, while Exit shuts down the
 * whole application. A password box feeds its value into a LicenseViewModel.
 */
using Galtezo.Logger;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Galtezo.View
{
    /// <summary>
    /// Interaction logic for LicenseWindow.xaml
    /// </summary>
    public partial class LicenseWindow : Window
    {
        public LicenseWindow()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += Window_MouseLeftButtonDown;
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Log4Net.log4galtezo.Info("Uygulama sonladırılıyor.");
                // Shutdown ends the whole application, not just this window; an exception here is
                // logged rather than passed on.
                Application.Current.Shutdown();
            }
            catch (Exception)
            {
                Log4Net.log4galtezo.Error("Uygulama tamamen sonlandırılırken hata ile karşılaşıldı ");
            }
        }
        private void Tamam_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The password is copied into CloudPassword on every change because PasswordBox has no
        /// bindable password. The DataContext must be a LicenseViewModel.
        /// </summary>
        private void PasswordHidden_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((ViewModel.LicenseViewModel)DataContext).CloudPassword = PasswordHidden.Password;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void InfoButton_Click(object sender, RoutedEventArgs e)
        {
            // This works only when the button's ToolTip is a ToolTip object; otherwise the as cast
            // gives null and the click does nothing. Each click toggles the tooltip open or
            // closed.
            var tooltip = (sender as Button).ToolTip as ToolTip;
            if (tooltip != null)
            {
                tooltip.IsOpen = !tooltip.IsOpen;
            }
        }
    }
}
