using System;
using System.Collections.Concurrent;
using Galtezo.CryptoGraphy;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Model.WinCommands;
using Galtezo.Properties;
using Microsoft.Win32;
using Ozeki.VoIP;
using Xunit;

namespace Galtezo.Tests
{
    /// <summary>
    /// Commands another program (or a second Galtezo started with a link) leaves under
    /// HKCU\galtezo, read by the command handler's poll and carried out. TorriTec writes its break
    /// and transfer under the netsipp* keys, CalveTec under the galtezo* keys; both write them from
    /// view models that need WPF, so the tests write the values they write.
    /// </summary>
    [Collection("Galtezo")]
    public class CommandHandlerTests : StandInPhoneTests
    {
        private readonly CommandHandler handler;

        public CommandHandlerTests()
        {
            Line(remote, "301");
            Line(remote, "302");
            // Created after both remote lines exist, so any command it carries out finds them
            // registered.
            handler = new CommandHandler();
        }

        public override void Dispose()
        {
            // Passing false means a missing key is ignored instead of throwing.
            Registry.CurrentUser.DeleteSubKeyTree("galtezo", false);
            base.Dispose();
        }

        /// <summary>Leaves the command where it is read, lets the poll run once, returns what is left of it.</summary>
        private string Poll(string subkey, string name, string command)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(@"galtezo\" + subkey))
            {
                key.SetValue(name, command);
            }
            // Calls the handler's event method directly with a null sender and empty args, so the
            // poll happens on the test's own thread before the value is read back.
            handler.SendMessageToShowMainWindow(null, EventArgs.Empty);
            using (var key = Registry.CurrentUser.OpenSubKey(@"galtezo\" + subkey))
            {
                // A deleted value would come back as null; the tests expect an empty string, which
                // shows the handler empties the value rather than removing it.
                return key.GetValue(name)?.ToString();
            }
        }

        [Theory]
        [InlineData("galtezotelparameter", "galtezotel", "tel:301")]
        [InlineData("teltoparameter", "telto", "galtezo:telto=<line><called>301</called></line>")]
        public void TelLinkDialsTheNumber(string subkey, string name, string command)
        {
            // One row uses a plain tel: URI and the other a galtezo:telto XML body; both must
            // reach the same dial.
            Assert.Equal("", Poll(subkey, name, command));

            // Both the far end's offered call and MediaHandler's first call show 301 as dialled.
            Assert.Equal("301", Offered().DialInfo.Dialed);
            Assert.Equal("301", media.call.DialInfo.Dialed);
        }

        [Theory]
        [InlineData("registergaltezoparameter", "registergaltezo", "galtezo:registergaltezo=<line><username>205</username><displayname>Ece</displayname><password>pw5</password><domain>pbx.test</domain><Dnd>false</Dnd><AutoAnswer>true</AutoAnswer><callerid>-</callerid></line>", "Galtezo")]
        [InlineData("netsipptekparameter", "galtezotek", "galtezo:galtezotek=<line><username>205</username><displayname>Ece</displayname><password>pw5</password><domain>pbx.test</domain><Dnd>false</Dnd><AutoAnswer>true</AutoAnswer><callerid>-</callerid></line>", "Renravel")]
        [InlineData("registergaltezoparameter", "registergaltezo", "galtezo:registergaltezo=<line><username>205</username><displayname>Ece</displayname><password>pw5</password><domain>pbx.test</domain><Dnd>false</Dnd><AutoAnswer>true</AutoAnswer></line>", "Galtezo")]
        [InlineData("netsippatbparameter", "galtezoatb", "galtezo:galtezoatb=<line><username>205</username><displayname>Ece</displayname><password>pw5</password><domain>pbx.test</domain><Dnd>false</Dnd><AutoAnswer>true</AutoAnswer><callerid>-</callerid><socketaddrhost>pbx.test</socketaddrhost><socketaddrport>9111</socketaddrport><socketkey1>k1</socketkey1><socketkey2>k2</socketkey2></line>", "ATB")]
        public void AccountCommandSavesTheAccountAndItsMode(string subkey, string name, string command, string mode)
        {
            // Clearing the user name first means the later check on 205 can only pass if the
            // command wrote it.
            Settings.Default.UserName = "";
            Assert.Equal("", Poll(subkey, name, command));

            Assert.Equal("205", Settings.Default.UserName);
            Assert.Equal("Ece", Settings.Default.DisplayName);
            Assert.Equal("pw5", Chipher.Decrypt(Settings.Default.Password));
            Assert.Equal("pbx.test", Settings.Default.Domain);
            // The subkey decides the mode: registergaltezo gives Galtezo, netsipptek gives
            // Renravel and netsippatb gives ATB, stored encrypted in PowerMode. The third row has
            // no callerid element and must still be accepted.
            Assert.Equal(mode, Chipher.Decrypt(Settings.Default.PowerMode));
            Assert.False(Settings.Default.Dnd);
            Assert.True(Settings.Default.IsAutoAnswerOn);
            if (mode == "ATB")
            {
                // TorriTec connects its Socket.IO client to this address, which needs the scheme.
                Assert.Equal("https://pbx.test:9111", Settings.Default.SocketAddr);
                // The two socket keys are joined with a colon into the room name.
                Assert.Equal("k1:k2", Settings.Default.SocketRoom);
            }
        }

        [Theory]
        [InlineData("netsippbreakparameter", "true", true)]
        [InlineData("galtezobreakparameter", "false", false)]
        public void BreakCommandTurnsAutoAnswerOffAndOn(string subkey, string onBreak, bool raised)
        {
            // A blocking collection lets the test wait up to 1000 ms for the event, in case it is
            // raised on another thread.
            var states = new BlockingCollection<bool>();
            EventHandler<EventController.BreakStatusEventArgs> listener = (sender, e) => states.Add(e.Breakstatus);
            EventController.BreakStatusChanged += listener;
            try
            {
                // The spaces around the break element check that whitespace inside the line
                // element is tolerated.
                Assert.Equal("", Poll(subkey, "galtezobreak", "galtezo:galtezobreak=<line> <break>" + onBreak + "</break> </line>"));
                Assert.True(states.TryTake(out bool state, 1000));
                Assert.Equal(raised, state);
            }
            finally
            {
                // The event is static, so the listener is removed even when an assertion fails, or
                // later tests would still feed it.
                EventController.BreakStatusChanged -= listener;
            }
        }

        [Theory]
        [InlineData("netsipptransferparameter")]
        [InlineData("galtezotransferparameter")]
        public void TransferCommandSendsTheCallerOfLineOneOn(string subkey)
        {
            // Line one has to be in a call with 301 before the transfer, since the transfer acts
            // on that call.
            media.CreateCall("301", "301");
            var caller = Offered();
            caller.Answer();
            Eventually(() => media.call.CallState == CallState.InCall);

            Assert.Equal("", Poll(subkey, "galtezotransfer", "galtezo:galtezotransfer=<line> <username>302</username><transfertype>0</transfertype> </line>"));

            var transferred = Offered();
            Assert.Equal("302", transferred.DialInfo.Dialed);
            // The transferred call reaches 302 carrying the original party, 301, as its caller ID.
            Assert.Equal("301", transferred.DialInfo.CallerID);
        }

        [Fact]
        public void MalformedCommandIsClearedSoItIsNotReadAgain()
        {
            // The break element is never closed, so the XML cannot be parsed; the value must still
            // be emptied.
            Assert.Equal("", Poll("netsippbreakparameter", "galtezobreak", "galtezo:galtezobreak=<line><break>true</line>"));
        }
    }
}
