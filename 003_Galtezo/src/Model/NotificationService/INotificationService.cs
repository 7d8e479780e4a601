namespace Galtezo.Model.NotificationService
{
    /// <summary>
    /// Shows a short notice to the agent: the message text with the icon at iconPath (a PNG under
    /// netgsmresources\toastIcons).
    /// </summary>
    public interface INotificationService
    {
        void ShowToast(string message, string iconPath);
    }
}
