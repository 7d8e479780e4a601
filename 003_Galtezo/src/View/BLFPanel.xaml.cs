/*
 * Builds a panel of 34 dial buttons whose labels, colours, tooltips and menus are bound by
 * property name to the DataContext. It also opens or closes the BLF editor window when messenger
 * notifications arrive. The buttons are created once in the constructor. The two message handlers
 * are registered for the same message type and each acts only on its own notification string.
 */
using GalaSoft.MvvmLight.Messaging;
using Galtezo.Logger;
using System;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Galtezo.View
{
    public partial class BLFPanel : UserControl
    {
        public BLFPanel()
        {
            InitializeComponent();
            AddSlots();
            // Both handlers receive every NotificationMessage sent to this recipient, so each one
            // must check the Notification text itself.
            Messenger.Default.Register<NotificationMessage>(this, OpenBLFEditor);
            Messenger.Default.Register<NotificationMessage>(this, CloseBLFEditor);
        }

        /// <summary>
        /// One button per lamp n (1..34): its name, number and state from BLFn, BLFnToolTip,
        /// BLFnColorToolTip and BLFnColor; a click dials it, the menu edits or deletes it.
        /// </summary>
        private void AddSlots()
        {
            // The converter is resolved once and shared by all 34 background bindings;
            // FindResource throws if the resource key is missing, which would fail the
            // constructor.
            var colour = (IValueConverter)FindResource("BLFToColorBrushConverter");
            // Slot numbers run from 1 to 34, and each slot's bindings are built from its number;
            // for slot 7 the paths are BLF7, BLF7ToolTip, BLF7ColorToolTip, BLF7Header and
            // BLF7Color.
            for (int i = 1; i <= 34; i++)
            {
                string n = i.ToString();
                var tip = new StackPanel();
                tip.Children.Add(Bound(new TextBlock(), TextBlock.TextProperty, "BLF" + n + "ToolTip"));
                tip.Children.Add(Bound(new TextBlock(), TextBlock.TextProperty, "BLF" + n + "ColorToolTip"));
                var menu = new ContextMenu();
                // The edit item binds both its header and its command. Its CommandParameter is the
                // slot number as a string, so OpenEditBLFCommand, DeleteBLFCommand and
                // DialFromBLFCommand all receive, for example, "7" for slot 7.
                menu.Items.Add(Bound(Bound(new MenuItem { CommandParameter = n }, HeaderedItemsControl.HeaderProperty, "BLF" + n + "Header"), MenuItem.CommandProperty, "OpenEditBLFCommand"));
                menu.Items.Add(Bound(new MenuItem { Header = Properties.Languages.Lang.Deletecontact, CommandParameter = n }, MenuItem.CommandProperty, "DeleteBLFCommand"));
                var slot = new Button { Margin = new Thickness(2), MinHeight = 24, CommandParameter = n, ToolTip = tip, ContextMenu = menu };
                Bound(slot, ContentControl.ContentProperty, "BLF" + n);
                Bound(slot, Button.CommandProperty, "DialFromBLFCommand");
                // The background needs an explicit Binding object because it carries the
                // converter, unlike the plain path bindings made through Bound.
                slot.SetBinding(Control.BackgroundProperty, new Binding("BLF" + n + "Color") { Converter = colour });
                blfSlots.Children.Add(slot);
            }
        }

        /// <summary>
        /// Binds the given property to a path on the inherited DataContext and returns the same
        /// element, which lets the calls nest inside object initialisers.
        /// </summary>
        private static T Bound<T>(T element, DependencyProperty property, string path) where T : FrameworkElement
        {
            element.SetBinding(property, path);
            return element;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public static bool IsWindowOpen<T>(string name = "") where T : Window
        {
            // With an empty name, any open window of type T counts. Otherwise the Name must match
            // exactly, with case-sensitive comparison.
            return string.IsNullOrEmpty(name) ? Application.Current.Windows.OfType<T>().Any() : Application.Current.Windows.OfType<T>().Any(w => w.Name.Equals(name));
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void OpenBLFEditor(NotificationMessage msg)
        {
            if (msg.Notification.Equals("OpenBLFEditor"))
            {
                try
                {
                    // A new editor is created only while no window named BLFEditorPenceresi is
                    // open, so repeated messages do not stack copies.
                    if (!IsWindowOpen<Window>("BLFEditorPenceresi"))
                    {
                        // The editor opens 5 px right of the main window's right edge, aligned to
                        // its top.
                        var win = new BLFEditor
                        {
                            Left = Application.Current.MainWindow.Left + Application.Current.MainWindow.ActualWidth + 5,
                            Top = Application.Current.MainWindow.Top
                        };
                        win.Show();
                        // Setting Normal and then calling Activate brings the new editor forward
                        // un-minimised and gives it focus.
                        win.WindowState = WindowState.Normal;
                        win.Activate();
                    }
                }
                catch (Exception ex)
                {
                    Log4Net.log4galtezo.Error("BLF Editor Açılırken Hata Verildi " + ex);
                }
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void CloseBLFEditor(NotificationMessage msg)
        {
            if (msg.Notification.Equals("CloseBLFEditor"))
            {
                try
                {
                    // Same lookup as the settings window's close: SingleOrDefault throws if the
                    // name is shared, and the catch logs it. The window is hidden before Close.
                    var Closewindowname = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.Name == "BLFEditorPenceresi");
                    if (Closewindowname != null)
                    {
                        Closewindowname.Visibility = Visibility.Hidden;
                        Closewindowname.Close();
                        Closewindowname = null;
                    }
                }
                catch (Exception ex)
                {
                    Log4Net.log4galtezo.Error("BLF Editor Kapatılırken Hata Verdi " + ex);
                }
            }
        }
    }
}
