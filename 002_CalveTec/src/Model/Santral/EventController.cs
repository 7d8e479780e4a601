using System;

namespace CalveTec.Model.Santral
{
    /// <summary>
    /// Soketten gelen mola değişikliklerini ana ekrana ileten olay merkezi
    /// </summary>
    public static class EventController
    {
        public static event EventHandler<BreakStateChangedEventArgs> BreakStateChanged;

        /// <summary>
        /// true mola başladı, false mola bitti
        /// </summary>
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
