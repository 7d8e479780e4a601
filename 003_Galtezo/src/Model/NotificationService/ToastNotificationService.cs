using System;
using Microsoft.Toolkit.Uwp.Notifications;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.Model.NotificationService
{
    /// <summary>
    /// Shows the notice as a Windows toast with the icon as its logo.
    /// </summary>
    public class ToastNotificationService : INotificationService
    {
        public void ShowToast(string message, string iconPath)
        {
            try
            {
                new ToastContentBuilder()
                    .AddText(message)
                    .AddAppLogoOverride(new Uri(iconPath))
                    .Show();
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Bildirim gösterilirken hata oldu. " + ex);
            }
        }
    }
}
