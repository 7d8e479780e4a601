/*
 * Feeds raw SIP and SDP text through the message manipulators and checks both the returned text
 * and the side effects. For incoming SIP, the Remote-Party-ID header is parsed into the caller
 * shown for the call. That caller is stored on the shared singleton and raised through
 * SIPCallInfoChanged. Outgoing SIP and SDP get the built-in product name swapped for one made from
 * the assembly version. SUBSCRIBE requests get extra headers chosen by their Event header. The
 * tests reuse SIP_CustomMessageManipulator.Instance, so lastcallgroupcaller carries over between
 * tests, and the theory seeds it first.
 */
using System.Linq;
using Galtezo.Model.SIPAndSDP;
using Galtezo.Model.SoftphoneEngine;
using Ozeki.VoIP;
using Xunit;

namespace Galtezo.Tests
{
    public class SipSdpManipulatorTests
    {
        private static readonly string Version = "Galtezo-v" + typeof(SIP_CustomMessageManipulator).Assembly.GetName().Version;

        [Fact]
        public void RemotePartyIdOfAnIncomingInviteBecomesTheCallerOfTheCall()
        {
            var sip = SIP_CustomMessageManipulator.Instance;
            SIPCallInfoChangedEventArgs seen = null;
            sip.SIPCallInfoChanged += (s, e) => seen = e;
            string invite = "INVITE sip:1@pbx.test SIP/2.0\r\nCall-ID: abc123@pbx.test\r\nRemote-Party-ID: \"Ann\" <sip:201@pbx.test>;party=calling\r\n\r\n";

            // Incoming messages come back unchanged, and only the manipulator's state is updated.
            Assert.Equal(invite, sip.ModifyIncomingMessage(new MessageModifierInfo(invite)));
            Assert.Equal("201-Ann", sip.lastcallgroupcaller);
            Assert.Equal("201-Ann", seen.CallParty);
            Assert.Equal("abc123@pbx.test", seen.Callidremote);
        }

        [Theory]
        [InlineData("Remote-Party-ID: <sip:201@pbx.test>\r\n", "")]             // no display name: no caller
        [InlineData("Remote-Party-ID: \"Ann\" <tel:sip201>\r\n", null)]         // no "sip:": the error path
        public void RemotePartyIdWithoutNameOrUriLeavesTheMessageAlone(string header, string caller)
        {
            var sip = SIP_CustomMessageManipulator.Instance;
            sip.lastcallgroupcaller = "old";
            string message = "INVITE sip:1@pbx.test SIP/2.0\r\n" + header;

            Assert.Equal(message, sip.ModifyIncomingMessage(new MessageModifierInfo(message)));
            // Without a display name the caller becomes empty. Without a sip: URI the error path
            // keeps the earlier value, so null in the data means "old" is expected.
            Assert.Equal(caller ?? "old", sip.lastcallgroupcaller);
        }

        [Theory]
        [InlineData("REGISTER sip:pbx.test SIP/2.0\r\nUser-Agent: Linksys/SPA941-10.4.13\r\n", true)]
        [InlineData("REGISTER sip:pbx.test SIP/2.0\r\nUser-Agent: Other\r\n", false)]
        public void OutgoingSipCarriesGaltezosUserAgentAndOtherMessagesGoOutUnchanged(string message, bool rebranded)
        {
            string sent = SIP_CustomMessageManipulator.Instance.ModifyOutgoingMessage(new MessageModifierInfo(message));

            // Only the exact built-in User-Agent value is replaced, and any other agent string
            // passes through as sent.
            Assert.Equal(rebranded ? message.Replace("Linksys/SPA941-10.4.13", Version) : message, sent);
        }

        [Fact]
        public void SdpIsRebrandedOnTheWayOutAndKeptOnTheWayIn()
        {
            var sdp = new SDP_CustomMessageManipulator();
            string offer = "v=0\r\no=Ozeki 1 1 IN IP4 10.0.0.1\r\ns=Ozeki\r\n";

            // Both the o= origin name and the s= session name are replaced, while the version,
            // session ids and address keep their places.
            Assert.Equal("v=0\r\no=" + Version + " 1 1 IN IP4 10.0.0.1\r\ns=" + Version + "\r\n", sdp.ModifyOutgoingMessage(new MessageModifierInfo(offer)));
            // An SDP without those fields goes out exactly as it came in.
            Assert.Equal("v=0\r\n", sdp.ModifyOutgoingMessage(new MessageModifierInfo("v=0\r\n")));
            Assert.Equal(offer, sdp.ModifyIncomingMessage(new MessageModifierInfo(offer)));
            // getSdpMessage gives back the offer, the SDP just passed through
            // ModifyIncomingMessage.
            Assert.Equal(offer, sdp.getSdpMessage());
        }

        [Theory]
        [InlineData("SUBSCRIBE sip:201@pbx.test SIP/2.0\r\nEvent: dialog\r\n", "Accept: application/dialog-info+xml")]
        [InlineData("SUBSCRIBE sip:201@pbx.test SIP/2.0\r\nEvent: presence\r\n", "Accept: multipart/related, application/rlmi+xml, application/pidf+xml|Allow: INVITE, ACK, CANCEL, OPTIONS, BYE, REFER, NOTIFY, MESSAGE, SUBSCRIBE, INFO")]
        [InlineData("INVITE sip:201@pbx.test SIP/2.0\r\n", "")]
        public void SubscriptionsAskForTheBodiesTheLampsRead(string message, string headers)
        {
            var added = SIP_CustomMessageManipulator.Instance.PrepareAdditionalHeaders(new MessageModifierInfo(message));

            // Added headers are rendered as Name: Value and joined with |, so the INVITE, which
            // gets none, compares to the empty string.
            Assert.Equal(headers, string.Join("|", added.Select(h => h.Name + ": " + h.Value)));
        }
    }
}
