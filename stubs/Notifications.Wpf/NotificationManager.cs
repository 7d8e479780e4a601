// Stand-in for Notifications.Wpf.NotificationManager: CalveTec only creates one, and shows
// nothing through it.
namespace Notifications.Wpf
{
    public class NotificationManager
    {
    }
}
