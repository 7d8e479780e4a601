/*
 * Carries one nullable visibility flag for each of the four line call timers, set once by the
 * constructor.
 */
using System;

namespace Galtezo.Model.SoftphoneEngine
{
    public class CallShowTimerChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Each flag has three possible values (true, false or null), so a sender can pass null for
        /// a slot.
        /// </summary>
        public bool? ShowFirstTimer { get; }
        public bool? ShowSecondTimer { get; }
        public bool? ShowThirdTimer { get; }
        public bool? ShowFourthTimer { get; }


        public CallShowTimerChangedEventArgs(bool? showFirstTimer, bool? showSecondTimer, bool? showThirdTimer, bool? showFourthTimer)
        {
            ShowFirstTimer = showFirstTimer;
            ShowSecondTimer = showSecondTimer;
            ShowThirdTimer = showThirdTimer;
            ShowFourthTimer = showFourthTimer;
        }
    }
}
