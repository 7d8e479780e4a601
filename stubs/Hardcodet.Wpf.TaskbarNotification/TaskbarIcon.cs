// Stand-in for Hardcodet.Wpf.TaskbarNotification.TaskbarIcon: a tray icon declared in XAML, shown
// through Windows Forms' NotifyIcon. Double click runs DoubleClickCommand; right click opens the
// element's ContextMenu with the element's DataContext. The toast stand-in shows its toasts as this
// icon's balloons; the icon leaves the notification area when the program's dispatcher shuts down.
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Input;
using Microsoft.Toolkit.Uwp.Notifications;
using Forms = System.Windows.Forms;

[assembly: XmlnsDefinition("http://www.hardcodet.net/taskbar", "Hardcodet.Wpf.TaskbarNotification")]

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.Register(nameof(ToolTipText), typeof(string), typeof(TaskbarIcon),
                new PropertyMetadata("", (d, e) => ((TaskbarIcon)d)._icon.Text = (string)e.NewValue ?? ""));

        public static readonly DependencyProperty DoubleClickCommandProperty =
            DependencyProperty.Register(nameof(DoubleClickCommand), typeof(ICommand), typeof(TaskbarIcon));

        private readonly Forms.NotifyIcon _icon = new Forms.NotifyIcon { Icon = SystemIcons.Application, Visible = true };

        public TaskbarIcon()
        {
            Visibility = Visibility.Collapsed;
            _icon.DoubleClick += (s, e) => DoubleClickCommand?.Execute(null);
            _icon.MouseUp += (s, e) =>
            {
                if (e.Button == Forms.MouseButtons.Right && ContextMenu != null)
                {
                    ContextMenu.DataContext = DataContext;
                    ContextMenu.IsOpen = true;
                }
            };
            ToastNotificationManagerCompat.ShowBalloon = text =>
                Dispatcher.BeginInvoke(new Action(() => _icon.ShowBalloonTip(5000, _icon.Text, text, Forms.ToolTipIcon.None)));
            Dispatcher.ShutdownStarted += (s, e) => Dispose();
        }

        public string ToolTipText
        {
            get => (string)GetValue(ToolTipTextProperty);
            set => SetValue(ToolTipTextProperty, value);
        }

        public ICommand DoubleClickCommand
        {
            get => (ICommand)GetValue(DoubleClickCommandProperty);
            set => SetValue(DoubleClickCommandProperty, value);
        }

        public void Dispose() => _icon.Dispose();
    }
}
