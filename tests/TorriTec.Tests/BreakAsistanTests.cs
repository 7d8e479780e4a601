using System.Collections.Generic;
using System.Threading.Tasks;
using TorriTec.Model.Santral;
using TorriTec.Properties;
using Xunit;

namespace TorriTec.Tests
{
    /// <summary>Breaks pushed over the socket: BreakAsistan raises the event MainViewModel starts or ends its break on.</summary>
    public class BreakAsistanTests
    {
        // Each event as the view model sees it: the state and the break name saved by then.
        private static async Task<List<string>> Push(string registerName, string regState, string message)
        {
            Settings.Default.RegisterName = registerName;
            Settings.Default.RegState = regState;
            Settings.Default.BreakName = "";
            var events = new List<string>();
            void Record(object sender, EventController.BreakStateChangedEventArgs e) => events.Add(e.State + " " + Settings.Default.BreakName);
            EventController.BreakStateChanged += Record;
            try
            {
                await new SantralIntegrators().BreakAsistan(message);
            }
            finally
            {
                EventController.BreakStateChanged -= Record;
            }
            return events;
        }

        [Fact]
        public async Task StartsAndEndsTheBreakOfThisExtension()
        {
            var events = await Push("1001", "Registered",
                @"[{""islem"":""mola_al"",""dahili"":""1001"",""reason"":""Yemek"",""tarih"":""2024-03-05 14:07""},
                   {""islem"":""mola_bitir"",""dahili"":""1001"",""tarih"":""2024-03-05 14:22""}]");

            Assert.Equal(new[] { "True Yemek", "False Yemek" }, events);
        }

        // Which messages act: only this extension's (an 11-character suffix on the name is dropped), only while registered.
        [Theory]
        [InlineData("1001", "Registered", "1002", 0)]
        [InlineData("1001", "NotRegistered", "1001", 0)]
        [InlineData("1001@abcdefghij", "Registered", "1001", 1)]
        [InlineData("1001@abcdefghij", "Registered", "1002", 0)]
        public async Task ActsOnlyForThisRegisteredExtension(string registerName, string regState, string dahili, int raised)
        {
            var events = await Push(registerName, regState, @"[{""islem"":""mola_al"",""dahili"":""" + dahili + @""",""reason"":""Yemek""}]");

            Assert.Equal(raised, events.Count);
        }
    }
}
