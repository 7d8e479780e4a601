/*
 * Drives SoftphoneHandler's registration against a softphone created for each test and follows the
 * outcome through EventController's static events. The constructor subscribes to those events and
 * Dispose unsubscribes. Each state change and each resend notice is queued in a
 * BlockingCollection, and Next waits for the next one, so the tests can assert the order of
 * events. Dispose also releases the static phone line and closes the static softphone, because
 * SoftphoneHandler keeps both in static fields shared across the collection.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Properties;
using Ozeki.VoIP;
using Xunit;

namespace Galtezo.Tests
{
    /// <summary>The SIP account registered through SoftphoneHandler on the Ozeki stand-in.</summary>
    [Collection("Galtezo")]
    public class RegistrationTests : IDisposable
    {
        private readonly SoftphoneHandler handler = new SoftphoneHandler();
        private readonly BlockingCollection<bool> states = new BlockingCollection<bool>();
        private readonly BlockingCollection<bool> resends = new BlockingCollection<bool>();

        public RegistrationTests()
        {
            SoftphoneHandler.softphone = SoftPhoneFactory.CreateSoftPhone(10000, 20000);
            EventController.RegistrationStateChanged += OnState;
            EventController.RegistrationSend += OnResend;
        }

        public void Dispose()
        {
            EventController.RegistrationStateChanged -= OnState;
            EventController.RegistrationSend -= OnResend;
            SoftphoneHandler.phoneLine?.Dispose();
            SoftphoneHandler.phoneLine = null;
            SoftphoneHandler.softphone.Close();
        }

        private void OnState(object sender, EventController.RegistrationStateChangedEventArgs e) => states.Add(e.State);

        private void OnResend(object sender, EventController.RegistrationSendEventArgs e) => resends.Add(e.RegisterError);

        /// <summary>
        /// Throws TimeoutException after five seconds instead of returning a default, so a missing
        /// event fails the test rather than reading as false.
        /// </summary>
        private bool Next(BlockingCollection<bool> events, int milliseconds = 5000) => events.TryTake(out bool value, milliseconds) ? value : throw new TimeoutException();

        [Fact]
        public void AccountIsRegisteredAtStartRegisteredAgainAndUnregistered()
        {
            handler.makeInitialRegistration("201", "Ali", "secret", "pbx.test");
            Assert.True(Next(states));
            // The saved RegState is polled for up to five seconds rather than read once right
            // after the event.
            StandInPhoneTests.Eventually(() => Settings.Default.RegState == "Registered");

            // Registering again replaces the line; the old line's "not registered" must not take the new one.
            var first = SoftphoneHandler.phoneLine;
            handler.makeInitialRegistration("201", "Ali", "secret", "pbx.test");
            Assert.True(Next(states));
            // A 300 ms wait with no further event shows that the second registration produced
            // exactly one state change.
            Assert.False(states.TryTake(out _, 300));
            Assert.NotSame(first, SoftphoneHandler.phoneLine);
            Assert.True(SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered);

            // Registration takes the display name before the user, the reverse of
            // makeInitialRegistration. Called with false, it unregisters, so the next state is
            // false and the static line ends up null.
            handler.Registration("Ali", "201", "secret", "pbx.test", false, "PCMA,PCMU");
            Assert.False(Next(states));
            StandInPhoneTests.Eventually(() => Settings.Default.RegState == "NotRegistered");
            Assert.Null(SoftphoneHandler.phoneLine);
        }

        [Fact]
        public void ATimedOutRegistrationIsSentAgainFourTimesAndASuccessStartsTheCountOver()
        {
            var timedOut = new RegistrationStateChangedArgs(RegState.NotRegistered, RegistrationError.RequestTimedOut);
            // count is a non-public static property reached by reflection. Setting it to 4 makes
            // the next timeout find the four resends already used, so no RegistrationSend arrives
            // within four seconds.
            var count = typeof(EventController).GetProperty("count", BindingFlags.NonPublic | BindingFlags.Static);
            count.SetValue(null, 4);
            EventController.sipAccount_RegStateChanged(null, timedOut);
            Assert.False(resends.TryTake(out _, 4000));

            // A successful registration starts the count over, so the following timeout raises a
            // resend again and the saved state reads NotRegistered.
            EventController.sipAccount_RegStateChanged(null, new RegistrationStateChangedArgs(RegState.RegistrationSucceeded, RegistrationError.NoError));
            EventController.sipAccount_RegStateChanged(null, timedOut);
            Assert.True(Next(resends));
            Assert.Equal("NotRegistered", Settings.Default.RegState);
        }
    }
}
