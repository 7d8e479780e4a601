/*
 * Window for the BLF editor; its contents come from XAML, and it can be dragged by holding the
 * left mouse button anywhere on it.
 */
using System.Windows;
using System.Windows.Input;

namespace Galtezo.View
{
    public partial class BLFEditor : Window
    {
        public BLFEditor()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += Window_MouseLeftButtonDown;
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
    }
}
