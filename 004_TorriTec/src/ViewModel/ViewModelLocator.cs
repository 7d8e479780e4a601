namespace TorriTec.ViewModel
{
    /// <summary>
    /// Hands out the one MainViewModel of the program: its constructor starts the timers, the
    /// socket and the break event subscription, so every locator shares the same instance.
    /// </summary>
    public class ViewModelLocator
    {
        private static MainViewModel mainViewModel;

        public MainViewModel MainViewModel => mainViewModel ??= new MainViewModel();
    }
}
