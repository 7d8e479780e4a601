/*
 * A dialog window that can be dragged by pressing the left mouse button anywhere on it, and whose
 * three button handlers each do nothing but close it.
 */
using System.Windows;
using System.Windows.Input;

namespace Galtezo.View
{
    /// <summary>
    /// Interaction logic for Changelog.xaml
    /// </summary>
    public partial class Changelog : Window
    {
        public Changelog()
        {
            InitializeComponent();
            // Subscribing here lets a left press anywhere on the window start a drag move.
            this.MouseLeftButtonDown += Window_MouseLeftButtonDown;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws an InvalidOperationException unless the left button is down, so the
            // button state is checked first.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void Updateapp_Click(object sender, RoutedEventArgs e)
        {
           this.Close();

        }

        private void ShowlaterUpdate_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DelayUpdate_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
