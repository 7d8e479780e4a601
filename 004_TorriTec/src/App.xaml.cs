using System.Windows;

namespace TorriTec
{
    public partial class App : Application
    {
    }
}
