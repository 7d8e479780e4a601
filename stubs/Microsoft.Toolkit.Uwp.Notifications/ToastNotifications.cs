// Stand-in for the toast notification calls of Microsoft.Toolkit.Uwp.Notifications (Windows
// toasts need the WinRT SDK contracts, which are not served): only the members the programs call.
// A toast is written to the trace listeners instead of being shown by Windows.
using System;
using System.Collections.Generic;
using System.Diagnostics;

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
        }
    }

    public static class ToastNotificationManagerCompat
    {
        public static ToastNotificationHistoryCompat History { get; } = new ToastNotificationHistoryCompat();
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
