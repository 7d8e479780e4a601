using System;
using System.Collections.Concurrent;
using System.Threading;
using Galtezo.Model.SoftphoneEngine;
using Ozeki.VoIP;
using Xunit;

namespace Galtezo.Tests
{
    /// <summary>
    /// Galtezo's own line "201" and a second stand-in softphone on the same in-process exchange,
    /// whose incoming calls are collected in <see cref="offered"/>.
    /// </summary>
    public abstract class StandInPhoneTests : IDisposable
    {
        protected readonly MediaHandler media = MediaHandler.Instance;
        protected readonly ISoftPhone remote = SoftPhoneFactory.CreateSoftPhone(10000, 20000);
        protected readonly BlockingCollection<IPhoneCall> offered = new BlockingCollection<IPhoneCall>();

        protected StandInPhoneTests()
        {
            media.call = media.call2 = media.call3 = media.call4 = null;
            SoftphoneHandler.softphone = SoftPhoneFactory.CreateSoftPhone(10000, 20000);
            SoftphoneHandler.phoneLine = Line(SoftphoneHandler.softphone, "201");
            remote.IncomingCall += (sender, e) => offered.Add(e.Item);
        }

        public virtual void Dispose()
        {
            media.call = media.call2 = media.call3 = media.call4 = null;
            SoftphoneHandler.phoneLine = null;
            SoftphoneHandler.softphone.Close();
            remote.Close();
        }

        internal static IPhoneLine Line(ISoftPhone phone, string user)
        {
            // The user name, the auth id and the display name suffix all come from user, with
            // password secret on pbx.test port 5060.
            var line = phone.CreatePhoneLine(new PhoneLineConfiguration(new SIPAccount(true, "Agent " + user, user, user, "secret", "pbx.test", 5060)));
            phone.RegisterPhoneLine(line);
            return line;
        }

        /// <summary>
        /// Polls condition until it holds or five seconds pass, and fails the assertion on timeout.
        /// </summary>
        internal static void Eventually(Func<bool> condition) => Assert.True(SpinWait.SpinUntil(condition, 5000));

        /// <summary>
        /// Waits up to five seconds for the remote phone to be offered a call and throws
        /// TimeoutException otherwise.
        /// </summary>
        protected IPhoneCall Offered() => offered.TryTake(out var call, 5000) ? call : throw new TimeoutException();
    }
}
