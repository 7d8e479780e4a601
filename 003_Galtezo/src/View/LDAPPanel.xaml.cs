/*
 * A draggable window for LDAP contact lookups. It copies the typed password into a
 * ContactBookViewModel and enables the name or number filter input to match the chosen search
 * mode. The constructor starts with both filters disabled, and SearchFilter_SelectionChanged turns
 * on at most one of them. The search button is held disabled for five seconds after each click.
 * The window is found by the name LDAPConnectionPanel, both here when closing and in ContactBook
 * when checking whether it is already open.
 */
using System;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Galtezo.View
{
    /// <summary>
    /// Interaction logic for LDAPPanel.xaml
    /// </summary>
    public partial class LDAPPanel : Window
    {
        public LDAPPanel()
        {
            InitializeComponent();
            NameFilter.IsEnabled = false;
            NumberFilter.IsEnabled = false;
            this.MouseLeftButtonDown += Window_MouseLeftButtonDown;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void CloseLDAPPanelClick(object sender, RoutedEventArgs e)
        {
            Window? integrationpanel = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.Name == "LDAPConnectionPanel");
            if (integrationpanel != null)
            {
                integrationpanel.Visibility = Visibility.Collapsed;
                integrationpanel.Close();
                integrationpanel = null;
            }
        }
        private async void ldapsearch_Click(object sender, RoutedEventArgs e)
        {
            ldapsearch.IsEnabled = false;
           
            // The delay runs on a pool thread, and the await resumes on the UI thread's context,
            // so the button is re-enabled on the UI thread. Clicks during the five seconds are
            // blocked.
            await Task.Run(async () =>
            {

                await Task.Delay(5000);
            });
            ldapsearch.IsEnabled = true;
        }

        /// <summary>
        /// PasswordBox.Password is not a dependency property and cannot be bound, so each change is
        /// copied into the view model by hand. The DataContext must be a ContactBookViewModel.
        /// </summary>
        private void tbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((ViewModel.ContactBookViewModel)DataContext).Ldappassword = tbPassword.Password;
        }

        private void SearchFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selections are matched by exact string value. A selection that matches none of the
            // three texts leaves both filters as they were.
            if (Equals(SearchFilterCombobox.SelectedValue, "Tüm kayıtlar"))
            {
                NameFilter.IsEnabled = false;
                NumberFilter.IsEnabled = false;
            }
            else if (Equals(SearchFilterCombobox.SelectedValue, "İsme göre filtrele"))
            {
                NameFilter.IsEnabled = true;
                NumberFilter.IsEnabled = false;
            }
            else if (Equals(SearchFilterCombobox.SelectedValue, "Telefon numarasına göre filtrele"))
            {
                NameFilter.IsEnabled = false;
                NumberFilter.IsEnabled = true;
            }
        }

        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // This follows the same pattern as ContactBook: a left press opens the button's
                // menu above it and consumes the event.
                Button? button = sender as Button;
                ContextMenu? contextMenu = button.ContextMenu;
               contextMenu.PlacementTarget = button;
                contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
                contextMenu.IsOpen = true;
                e.Handled = true;
            }
        }
    }
}
