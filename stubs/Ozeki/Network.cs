// Stand-in for the Ozeki VoIP SDK's Ozeki.Network namespace (the SDK is not served): the NAT
// settings a phone line is configured with. The stand-in keeps them; it opens no sockets.
namespace Ozeki.Network
{
    public enum NatTraversalMethod
    {
        DirectConnection,
        STUN,
        TURN,
        StaticAddress
    }

    public class NatConfiguration
    {
        public bool AutoDetect { get; set; }
        public NatTraversalMethod TraversalMethodType { get; set; }
        public string StaticPublicAddress { get; set; }
    }
}
