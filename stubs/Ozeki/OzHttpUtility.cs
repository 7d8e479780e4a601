// Stand-in for the Ozeki VoIP SDK's Ozeki.OzHttpUtility (the SDK is not served): HTML-decodes the
// command text Galtezo reads from the registry.
using System.Net;

namespace Ozeki
{
    public static class OzHttpUtility
    {
        public static string HtmlDecode(string text) => WebUtility.HtmlDecode(text);
    }
}
