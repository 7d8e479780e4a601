/*
 * Carries the unanswered-call indicator state: whether it blinks, whether its text box is shown,
 * and the unanswered call counter. The values are public mutable fields, not properties.
 */
using System;

namespace Galtezo.Model.SoftphoneEngine
{
    public class UpdateBlinkerChangedEventArgs : EventArgs
    {
        public bool UnansweredBlinker;
        public bool UnansweredCallTextBoxVisibility;
        public int UnansweredcallCounter;

        public UpdateBlinkerChangedEventArgs(bool UnansweredBlinker, bool UnansweredCallTextBoxVisibility, int UnansweredcallCounter)
        {
            this.UnansweredBlinker = UnansweredBlinker;
            this.UnansweredCallTextBoxVisibility = UnansweredCallTextBoxVisibility;
            this.UnansweredcallCounter = UnansweredcallCounter;

        }

    }
}
