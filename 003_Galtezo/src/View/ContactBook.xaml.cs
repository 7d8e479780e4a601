/*
 * Code-behind for a contact list view that opens context menus and opens the LDAP connection
 * window. Right-clicking the grid opens its menu at the pointer, and a left press on a button
 * opens that button's menu above it. LDAPpanelpen uses IsWindowOpen to avoid opening a second LDAP
 * window, matching the window by the name LDAPConnectionPanel.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Galtezo.View
{
    /// <summary>
    /// Interaction logic for ContactBook.xaml
    /// </summary>
    public partial class ContactBook : UserControl
    {
        public ContactBook()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This runs in the preview phase and marks the event handled, so the grid's own
        /// right-click processing does not run; the menu opens at the mouse point with the grid as
        /// its target.
        /// </summary>
        private void DataGrid_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                DataGrid? dataGrid = sender as DataGrid;
                ContextMenu? contextMenu = dataGrid.ContextMenu;
                contextMenu.PlacementTarget = dataGrid;
                contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                contextMenu.IsOpen = true;
                e.Handled = true;
            }

        }
        /// <summary>
        /// On a left press the button's ContextMenu opens above the button, and marking the event
        /// handled stops the press from reaching the button's normal handling.
        /// </summary>
        private void Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                Button? button = sender as Button;
                ContextMenu? contextMenu = button.ContextMenu;
                contextMenu.PlacementTarget = button;
                contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
                contextMenu.IsOpen = true;
                e.Handled = true;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public static bool IsWindowOpen<T>(string name = "") where T : Window
        {
            // With no name, any open window of type T counts. With a name, a window counts only if
            // its Name equals it exactly, so IsWindowOpen<Window>("X") finds a window of any type
            // named X.
            return string.IsNullOrEmpty(name)
               ? Application.Current.Windows.OfType<T>().Any()
              : Application.Current.Windows.OfType<T>().Any(w => w.Name.Equals(name));
        }

        private void LDAPpanelpen(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsWindowOpen<Window>("LDAPConnectionPanel"))
                {
                    // The new panel opens at the main window's top-left position.
                    LDAPPanel LDAPpanel = new LDAPPanel()
                    {
                        Left = System.Windows.Application.Current.MainWindow.Left,
                        Top = System.Windows.Application.Current.MainWindow.Top
                    };
                    LDAPpanel.Show();
                    // The state is set back to Normal and the panel is activated so it shows
                    // restored and in front.
                    LDAPpanel.WindowState = WindowState.Normal;
                    LDAPpanel.Activate();
                }

            }

            catch (Exception)
            {
                throw;
            }
        }
    }
}
