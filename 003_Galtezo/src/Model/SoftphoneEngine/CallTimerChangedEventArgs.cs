/*
 * Carries the display text for each of the four line call timers, set once and read-only
 * afterwards.
 */
using System;

namespace Galtezo.Model.SoftphoneEngine
{
    public class CallTimerChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Texts are stored as given, with no format check, so empty strings are accepted.
        /// </summary>
        public string TimerTextFirst { get; }
        public string TimerTextSecond { get; }
        public string TimerTextThird { get; }
        public string TimerTextFourth { get; }


        public CallTimerChangedEventArgs(string timerTextFirst, string timerTextSecond, string timerTextThird, string timerTextFourth)
        {
            TimerTextFirst = timerTextFirst;
            TimerTextSecond = timerTextSecond;
            TimerTextThird = timerTextThird;
            TimerTextFourth = timerTextFourth;
        }
    }
}
