/*
 * Code-behind for a history view whose only behaviour is letting a DataGrid row show or hide its
 * details panel.
 */
using Galtezo.Logger;
using Galtezo.Properties;
using System.Data.SQLite;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace Galtezo.View
{
    /// <summary>
    /// Interaction logic for History.xaml
    /// </summary>
    public partial class History : UserControl
    {

        public History()
        {
            InitializeComponent();
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        private void RowDetailClick(object sender, RoutedEventArgs e)
        {
            // Each call flips the row's details, so the first click on a collapsed row shows them
            // and the next click hides them. Any state other than Collapsed, such as Hidden,
            // becomes Collapsed.
            var row = (DataGridRow)sender;
            if (row != null)
                if (row.DetailsVisibility == Visibility.Collapsed)
                    row.DetailsVisibility = Visibility.Visible;
                else
                    row.DetailsVisibility = Visibility.Collapsed;
        }
    }
}
