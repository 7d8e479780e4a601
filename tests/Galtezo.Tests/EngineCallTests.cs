using System;
using System.IO;
using System.Linq;
using System.Threading;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Properties;
using Ozeki.Media;
using Ozeki.VoIP;
using Xunit;

namespace Galtezo.Tests
{
    /// <summary>
    /// Calls made through MediaHandler on the Ozeki stand-in, to lines that a second stand-in
    /// softphone registers on the same exchange. The line-state handlers touch WPF and do not run
    /// here; what the engine asks of the SIP stack does.
    /// </summary>
    [Collection("Galtezo")]
    public class EngineCallTests : StandInPhoneTests
    {
        /// <summary>Dials <paramref name="user"/> and lets that line answer.</summary>
        private IPhoneCall Connect(string user)
        {
            media.CreateCall(user, user);
            var answered = Offered();
            answered.Answer();
            return answered;
        }

        /// <summary>
        /// Spaces are stripped from a plain number, while the star-and-hash service code and the
        /// number with a letter go out as typed.
        /// </summary>
        [Theory]
        [InlineData("0532 111 22 33", "05321112233")]
        [InlineData("*21#301", "*21#301")]
        [InlineData("A301", "A301")]
        public void DialledNumberReachesTheLineWithOnlyItsDigitsUnlessItIsAServiceCode(string typed, string dialled)
        {
            // The remote line is registered under the expected form, so the call only lands if the
            // cleaned number is what gets dialled.
            Line(remote, dialled);

            media.CreateCall(typed, typed);

            var call = Offered();
            Assert.Equal(dialled, call.DialInfo.Dialed);
            // The far side sees the engine's own account, 201, as caller.
            Assert.Equal("201", call.DialInfo.CallerID);
            Assert.Equal(dialled, media.call.DialInfo.Dialed);
        }

        [Fact]
        public void FurtherCallsTakeTheNextFreeLineAndATelLinkOnlyDialsWhenAllAreFree()
        {
            Line(remote, "301");
            Line(remote, "302");
            media.CreateCall("301", "301");
            media.CreateCall("302", "302");
            // The two offered calls may arrive in either order, so their numbers are sorted before
            // comparing.
            Assert.Equal(new[] { "301", "302" }, new[] { Offered(), Offered() }.Select(c => c.DialInfo.Dialed).OrderBy(n => n));
            // The second call goes on the second line.
            Assert.Equal("302", media.call2.DialInfo.Dialed);

            // With lines busy, a tel link starts no third call and nothing is offered within 300
            // ms.
            media.Createcallfromurlprotocol("301");
            Assert.Null(media.call3);
            Assert.False(offered.TryTake(out _, 300));
        }

        [Fact]
        public void HeldCallHearsHoldAndComesBack()
        {
            Line(remote, "301");
            var remoteLeg = Connect("301");
            Eventually(() => media.call.CallState == CallState.InCall);

            media.HoldTheCall(media.call);
            // Holding locally shows on the far leg as RemoteHeld, and unholding returns it to
            // InCall.
            Eventually(() => remoteLeg.CallState == CallState.RemoteHeld);

            media.UnholdTheCall(media.call);
            Eventually(() => remoteLeg.CallState == CallState.InCall);
        }

        [Fact]
        public void ConferenceJoinsTheLinesAndEndingItHoldsThem()
        {
            Line(remote, "301");
            Line(remote, "302");
            var first = Connect("301");
            var second = Connect("302");
            Eventually(() => media.call.CallState == CallState.InCall && media.call2.CallState == CallState.InCall);

            // startConferancing toggles: the first call joins both lines into a room of two and
            // returns true.
            Assert.True(media.startConferancing());
            Assert.Equal(2, media.conferenceRoom.ParticipantCount);

            // The second call ends the conference, clears the room and leaves both far legs held.
            Assert.False(media.startConferancing());
            Assert.Null(media.conferenceRoom);
            Eventually(() => first.CallState == CallState.RemoteHeld && second.CallState == CallState.RemoteHeld);
        }

        [Fact]
        public void AutoRecordedCallIsWrittenUnderItsCallIdCallerAndNumber()
        {
            Line(remote, "301");
            Connect("301");
            // A fresh folder per run guarantees the single wav file found is this test's.
            string folder = Path.Combine(AppDataFixture.AppData, Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            Settings.Default.RecordLocation = folder;
            Settings.Default.IsAutoRecordOn = true;
            // Clearing the recorder makes InitRecorder build a new one with the settings above.
            media.recorder = null;
            try
            {
                media.InitRecorder("Hat-1");
                media.StartRecording("Hat-1");

                // Uniqueid is the first 30 characters of the call ID. The file name is that
                // prefix, then the caller 201, the number 301 and the date with no leading zeros.
                string prefix = media.call.CallID.Substring(0, 30);
                Assert.Equal(prefix, media.Uniqueid);
                string file = Path.GetFileName(Assert.Single(Directory.GetFiles(folder, "*.wav")));
                Assert.StartsWith(prefix + "_201_301_" + DateTime.Now.ToString("yyyy-M-d"), file);
            }
            finally
            {
                Settings.Default.IsAutoRecordOn = false;
                // Disposing the recorder releases the file, and nulling it keeps later tests from
                // reusing it.
                media.recorder.Dispose();
                media.recorder = null;
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AfterANetworkChangeTheStackIsBuiltAgainWithItsCodecsAndTheAccountRegisters(bool callOnTheLine)
        {
            // The old stack is kept to prove a new one replaces it and to close it at the end.
            var before = SoftphoneHandler.softphone;
            if (callOnTheLine)
            {
                // A call object on the old line stands for a call still in progress during the
                // network change.
                media.call = before.CreateCallObject(SoftphoneHandler.phoneLine, "301");
            }
            // Clearing the line means a non-null line later can only come from the new
            // registration.
            SoftphoneHandler.phoneLine = null;
            Settings.Default.IsSelectedAutoRegister = true;
            Settings.Default.UserName = "202";
            Settings.Default.DisplayName = "Ayse";
            // The password is stored encrypted, the form the engine reads it in.
            Settings.Default.Password = Galtezo.CryptoGraphy.Chipher.Encrypt("secret");
            Settings.Default.Domain = "pbx.test";

            new ComputerStatusHandler().NetworkAddressChanged(null, EventArgs.Empty);
            if (callOnTheLine)
            {
                // The account registers again once the call has ended.
                Assert.False(SpinWait.SpinUntil(() => SoftphoneHandler.phoneLine != null, 1500));
                media.call = null;
            }

            Eventually(() => SoftphoneHandler.phoneLine != null && SoftphoneHandler.phoneLine.RegState == RegState.RegistrationSucceeded);
            Assert.NotSame(before, SoftphoneHandler.softphone);
            Assert.Equal("202", SoftphoneHandler.phoneLine.SIPAccount.RegisterName);
            // Exactly these five codecs are enabled; ordinal sorting puts the lowercase opus after
            // the uppercase names.
            Assert.Equal(new[] { "G722", "G729", "PCMA", "PCMU", "opus" },
                SoftphoneHandler.softphone.Codecs.Where(c => c.Enabled).Select(c => c.CodecName).OrderBy(n => n, StringComparer.Ordinal));
            before.Close();
        }
    }
}
