/*
 * Carries a single call button state string to event handlers.
 */
using System;

namespace Galtezo.Model.SoftphoneEngine
{
    public class CallButtonEventArgs : EventArgs
    {
        public string State { get; }

        public CallButtonEventArgs(string state)
        {
            State = state;
        }
    }
}
