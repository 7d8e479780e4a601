/*
 * Event arguments pairing a phone line with a dialog event info object; both are set once by the
 * constructor and have private setters.
 */
using System;
using Ozeki.VoIP;

namespace Galtezo.Model.BLF
{
    public class BLFMessageSummary : EventArgs
    {
        public IPhoneLine PhoneLine { get; private set; }
        public DialogEventInfo BLFMessageSummaryArg { get; private set; }
        [System.Security.SecurityCritical]
        public BLFMessageSummary(IPhoneLine phoneLine, DialogEventInfo messageSummary)
        {
            PhoneLine = phoneLine;
            BLFMessageSummaryArg = messageSummary;
        }
    }
}
