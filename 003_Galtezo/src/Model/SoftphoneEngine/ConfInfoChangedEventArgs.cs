/*
 * Carries the conference display state: a brush name as a string, the conference timer text, and a
 * nullable flag for showing the timer.
 */
using System;

namespace Galtezo.Model.SoftphoneEngine
{
    public class ConfInfoChangedEventArgs : EventArgs
    {
        public string ConfColorBrush { get; }
        public string timerTextConf { get;  }
        public bool? ShowConfTimer { get; }

        public ConfInfoChangedEventArgs(string confColorBrush, string timerTextConf, bool? showConfTimer)
        {
            ConfColorBrush = confColorBrush;
            this.timerTextConf = timerTextConf;
            ShowConfTimer = showConfTimer;
        }
    }
}
