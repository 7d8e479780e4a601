using Ozeki.VoIP;

namespace Galtezo.Model.BLF
{
    /// <summary>
    /// Pairs a phone line with SIP event notification arguments; both are set by the constructor
    /// with private setters, and unlike BLFMessageSummary it does not derive from EventArgs.
    /// </summary>
    public class BLFPresenceMessageSummary
    {
        public IPhoneLine PhoneLinePresence { get; private set; }
        public SIPEventNotificationArgs BLFMessageSummaryPresenceArg { get; private set; }
        [System.Security.SecurityCritical]
        public BLFPresenceMessageSummary(IPhoneLine phoneLine, SIPEventNotificationArgs messageSummary)
        {
            PhoneLinePresence = phoneLine;
            BLFMessageSummaryPresenceArg = messageSummary;

        }
    }
}
