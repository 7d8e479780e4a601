/*
 * Checks that a failed initial provisioning returns false and rewrites the encrypted Startup
 * setting from Full to License. Network access is made to fail by sending all requests through a
 * proxy that cannot be reached.
 */
using System.Net;
using Galtezo.CryptoGraphy;
using Galtezo.Model.Licensing;
using Galtezo.Properties;
using Xunit;

namespace Galtezo.Tests
{
    [Collection("Galtezo")]
    public class LicenseControlTests
    {
        [Fact]
        public void LoginWithNoReachableServerLeavesTheProgramInLicenceMode()
        {
            // Every web request goes through a proxy on this machine where nothing listens.
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // Port 1 on the loopback address has no listener, so every request fails to connect.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
            try
            {
                // Starting from Full makes the switch to License visible.
                Settings.Default.Startup = Chipher.Encrypt("Full");

                // Result blocks until the asynchronous provisioning finishes.
                bool licensed = new LicenseControl().initialProvisiningAsync("guid", "user", "pass").Result;

                Assert.False(licensed);
                Assert.Equal("License", Chipher.Decrypt(Settings.Default.Startup));
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
                // The proxy and all settings go back to their defaults so later tests do not
                // inherit them.
                Settings.Default.Reset();
            }
        }
    }
}
