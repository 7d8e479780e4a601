using System;

namespace TorriTec.Model.Santral
{
    /// <summary>
    /// Static hub that carries the break state pushed over the socket (BreakAsistan) to the main
    /// view model. Raised with a null sender.
    /// </summary>
    public class EventController
    {
        public static event EventHandler<BreakStateChangedEventArgs> BreakStateChanged;

        public static void BoolBreakStateChanged(bool state)
        {
            BreakStateChanged?.Invoke(null, new BreakStateChangedEventArgs { State = state });
        }

        public class BreakStateChangedEventArgs : EventArgs
        {
            public bool State { get; set; }
        }
    }
}
