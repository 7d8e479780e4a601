/*
 * Builds a new ToastNotificationService on every call, handed out as INotificationService.
 */
namespace Galtezo.Model.NotificationService
{
    public static class NotificationServiceFactory
    {
        public static INotificationService CreateNotificationService()
        {
            return new ToastNotificationService();
        }
    }
}
