using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using GalaSoft.MvvmLight.Ioc;
using Galtezo.Model.CallEventBrowserOpen;
using Galtezo.Model.CallEventPoster;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Properties;
using Galtezo.ViewModel;
using Ozeki.VoIP;
using Xunit;

namespace Galtezo.Tests
{
    /// <summary>
    /// Call events handed to the CRM as the integration settings name them: posted or sent as a
    /// query to a listener on 127.0.0.1, and opened as a browser URL.
    /// </summary>
    [Collection("Galtezo")]
    public class IntegrationTests : IDisposable
    {
        private readonly IntegrationViewModel integration = new ViewModelLocator().IntegrationViewModel;
        private readonly HttpListener crm = new HttpListener();
        private readonly string crmUrl;

        public IntegrationTests()
        {
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            crmUrl = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/crm/";
            port.Stop();
            crm.Prefixes.Add(crmUrl);
            crm.Start();

            SoftphoneHandler.softphone = SoftPhoneFactory.CreateSoftPhone(10000, 20000);
            SoftphoneHandler.phoneLine = SoftphoneHandler.softphone.CreatePhoneLine(new PhoneLineConfiguration(new SIPAccount(true, "Agent", "201", "201", "secret", "pbx.test", 5060)));
        }

        public void Dispose()
        {
            crm.Close();
            SoftphoneHandler.phoneLine = null;
            SoftphoneHandler.softphone.Close();
        }

        [Theory]
        [InlineData(true, "POST", "1001")]
        [InlineData(false, "GET", "1001")]
        [InlineData(false, "GET", "+901001")]
        public async Task IncomingCallEventReachesTheCrmUnderTheConfiguredNames(bool post, string method, string caller)
        {
            // As the event sender window saves them.
            integration.PostURL = crmUrl;
            integration.IsSelectedPostOrGetMethod = post;
            integration.Callid2send = "id";
            integration.Caller2send = "from";
            integration.Called2send = "to";
            integration.Direction2send = "dir";
            integration.Calldate2send = "at";
            integration.Scenario2send = "flow";
            integration.Duration2send = "";
            integration.ExtraEventParameterKey1 = "source";
            integration.ExtraEventParameter1 = "ali@desk";
            integration.SubmitCheckPostAddress(null);
            // As after a restart: the window's names are read back from the saved settings.
            SimpleIoc.Default.Unregister<IntegrationViewModel>();
            SimpleIoc.Default.Register<IntegrationViewModel>();

            Task<HttpListenerContext> request = crm.GetContextAsync();
            Task send = new CallEventsPoster().SendcalleventaspostAsync(Settings.Default.PostURL, "abc@pbx", caller, "201", "gelencagri", "queue", null, null, "12");
            Assert.Same(request, await Task.WhenAny(request, Task.Delay(5000)));
            HttpListenerContext context = request.Result;
            NameValueCollection fields = post
                ? HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd())
                : context.Request.QueryString;
            context.Response.Close();
            await send;

            Assert.Equal(method, context.Request.HttpMethod);
            Assert.Equal("abc@pbx|" + caller + "|201|gelencagri|queue|ali@desk|12", string.Join("|", fields["id"], fields["from"], fields["to"], fields["dir"], fields["flow"], fields["source"], fields["sure"]));
            Assert.Equal("ali@desk", new ViewModelLocator().IntegrationViewModel.ExtraEventParameter1);
            Assert.Matches(@"^\d{4}-\d\d-\d\d - \d\d:\d\d:\d\d$", fields["at"]);
        }

        [Fact]
        public void IncomingCallOpensTheUrlTheBrowserSettingsBuild()
        {
            // As the URL trigger window saves them; the call date is left unnamed, so it is not sent.
            string folder = Path.Combine(AppDataFixture.AppData, "browser");
            Directory.CreateDirectory(folder);
            integration.OpenBrowserURL = folder + "/crm";
            integration.Caller2openbrowser = "caller";
            integration.CallerName2openbrowser = "name";
            integration.Called2openbrowser = "agent";
            integration.Callid2openbrowser = "id";
            integration.Calldate2openbrowser = "";
            integration.Scenario2openbrowser = "flow";
            integration.ExtraParameterKey1 = "source";
            integration.ExtraParameter1 = "ali@desk";
            integration.SubmitCheckBrowserAddress(null);
            Settings.Default.UserName = "201";
            // As after a restart: the window's names are read back from the saved settings.
            SimpleIoc.Default.Unregister<IntegrationViewModel>();
            SimpleIoc.Default.Register<IntegrationViewModel>();

            // Mono starts a URL without a scheme as a file: a script at the expected URL notes that it was opened.
            string expected = folder + "/crm?caller=1001&name=Ali+Veli&agent=201&id=abc&flow=queue&source=ali%40desk";
            File.WriteAllText(expected, "#!/bin/sh\ntouch \"$0.opened\"\n");
            Process.Start("chmod", "+x \"" + expected + "\"").WaitForExit();

            new CallEventsBrowserOpener().OpenCallEventsInBrowser(Settings.Default.OpenBrowserURL, "abc@pbx", "1001", "Ali Veli", "2002", "gelencagri", "queue").Wait();

            Assert.True(SpinWait.SpinUntil(() => File.Exists(expected + ".opened"), 5000), "not opened: " + expected);

            // Names cleared in the window and saved stay cleared.
            integration.Caller2openbrowser = integration.CallerName2openbrowser = integration.Called2openbrowser = integration.Callid2openbrowser = integration.Scenario2openbrowser = "";
            integration.SubmitCheckBrowserAddress(null);
            Assert.Equal("", Settings.Default.Parameters2OpenBrowser);
        }
    }
}
