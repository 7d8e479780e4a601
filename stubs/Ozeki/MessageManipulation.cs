// Stand-in for the Ozeki VoIP SDK's SIP/SDP message manipulation hooks (Ozeki.VoIP; the SDK is
// not served): the interfaces Galtezo implements, the message they are handed and the extra
// headers they return.
using System.Collections.Generic;

namespace Ozeki.VoIP
{
    public class MessageModifierInfo
    {
        public string Message { get; }

        public MessageModifierInfo(string message)
        {
            Message = message;
        }
    }

    public class PreparedExtensionHeader
    {
        public string Name { get; }
        public string Value { get; }

        public PreparedExtensionHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    public interface ISIPMessageManipulator
    {
        string ModifyIncomingMessage(MessageModifierInfo incomingMessageInfo);
        string ModifyOutgoingMessage(MessageModifierInfo outgoingMessageInfo);
        IEnumerable<PreparedExtensionHeader> PrepareAdditionalHeaders(MessageModifierInfo outgoingMessageInfo);
    }

    public interface ISDPMessageManipulator
    {
        string ModifyIncomingMessage(MessageModifierInfo incomingMessageInfo);
        string ModifyOutgoingMessage(MessageModifierInfo outgoingMessageInfo);
    }
}
