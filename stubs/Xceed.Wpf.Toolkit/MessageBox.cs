// Stand-in for Xceed.Wpf.Toolkit.MessageBox: the same call as WPF's own message box, which it hands on to.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, MessageBoxImage icon) =>
            System.Windows.MessageBox.Show(messageText, caption, button, icon);
    }
}
