// Stand-in for the toast notification calls of Microsoft.Toolkit.Uwp.Notifications (Windows
// toasts need the WinRT SDK contracts, which are not served): only the members the programs call.
// A toast's texts are shown as a balloon from the program's tray icon (the TaskbarIcon stand-in
// hands its balloon over here) and written to the trace listeners.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Hardcodet.Wpf.TaskbarNotification")]

namespace Microsoft.Toolkit.Uwp.Notifications
{
    public class ToastContentBuilder
    {
        private readonly List<string> _texts = new List<string>();

        public Uri AppLogo { get; private set; }

        public ToastContentBuilder AddText(string text)
        {
            _texts.Add(text);
            return this;
        }

        public ToastContentBuilder AddAttributionText(string text) => AddText(text);

        public ToastContentBuilder AddAppLogoOverride(Uri uri)
        {
            AppLogo = uri;
            return this;
        }

        public void Show()
        {
            ToastNotificationManagerCompat.History.Add(string.Join(" | ", _texts));
            string text = string.Join(Environment.NewLine, _texts);
            if (text.Length > 0)
                ToastNotificationManagerCompat.ShowBalloon?.Invoke(text);
        }
    }

    public static class ToastNotificationManagerCompat
    {
        public static ToastNotificationHistoryCompat History { get; } = new ToastNotificationHistoryCompat();

        /// <summary>Set by the tray icon stand-in: shows a text as a balloon from the program's tray icon.</summary>
        internal static Action<string> ShowBalloon;
    }

    public class ToastNotificationHistoryCompat
    {
        private readonly List<string> _shown = new List<string>();

        internal void Add(string toast)
        {
            lock (_shown) _shown.Add(toast);
            Trace.WriteLine("Toast: " + toast);
        }

        public void Clear()
        {
            lock (_shown) _shown.Clear();
        }
    }
}
