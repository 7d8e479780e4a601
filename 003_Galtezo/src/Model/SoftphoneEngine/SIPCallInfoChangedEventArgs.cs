/*
 * Carries the call party and remote call id of a SIP call to handlers; both properties stay
 * settable after construction.
 */
using System;

namespace Galtezo.Model.SoftphoneEngine
{
    public class SIPCallInfoChangedEventArgs : EventArgs
    {
        public string CallParty { get; set; }
        public string Callidremote { get; set; }

        public SIPCallInfoChangedEventArgs(string newCallParty, string callidremote)
        {
            CallParty = newCallParty;
            Callidremote = callidremote;
        }


    }
}
