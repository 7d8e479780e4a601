/*
 * Calls the SantralIntegrators PBX operations against PbxServer, which the class shares, and
 * checks both the parsed results and the request URLs sent. xUnit builds a new test class instance
 * for each test, so the constructor runs before every test. It points Domain at loopback, restores
 * the default queue stats and empties the request log. Most calls pass empty strings for their
 * extra arguments and depend only on the URL and the extension.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TorriTec.Model.Santral;
using TorriTec.Properties;
using Xunit;

namespace TorriTec.Tests
{
    /// <summary>The PBX calls MainViewModel makes, with its arguments, against the in-test PBX that Domain points at.</summary>
    public class PbxTests : IClassFixture<PbxServer>
    {
        private readonly PbxServer pbx;
        private readonly SantralIntegrators santral = new SantralIntegrators();

        public PbxTests(PbxServer pbx)
        {
            this.pbx = pbx;
            Settings.Default.Domain = "127.0.0.1";
            pbx.QueueStats = PbxServer.QueueStatsJson;
            // The log is cleared under the same lock the server thread takes when adding to it.
            lock (pbx.Requests) pbx.Requests.Clear();
        }

        [Fact]
        public async Task LoadsTheQueueNames()
        {
            // Queue names come back without the queue- prefix, in the order the JSON lists them.
            Assert.Equal(new[] { "sales", "support" }, await santral.GetQueueList4OperationsAsync(pbx.Url, "", "", ""));
        }

        [Fact]
        public async Task LoadsTheBreakTypes()
        {
            var breaks = await santral.GetBreakList4OperationsAsync(pbx.Url, "", "", "");

            Assert.Equal(new Dictionary<string, string> { ["1"] = "Yemek", ["2"] = "Çay" }, breaks);
        }

        [Fact]
        public async Task CountsTheWaitingCallersOfEachQueue()
        {
            var waiters = await santral.GetQueueListAndWaiters4OperationsAsync(pbx.Url, "", "", "");

            // Waiting callers are counted from the keys of each callers object: two in sales and
            // none in support.
            Assert.Equal(new Dictionary<string, string> { ["sales"] = "2", ["support"] = "0" }, waiters);
        }

        [Fact]
        public async Task MapsQueueNamesToTheirNumbersForTheTransfer()
        {
            var numbers = await santral.GetQueueListWithQueueNum4OperationsAsync(pbx.Url, "", "", "");

            // Here the full queue names are kept and mapped to their queuenum.
            Assert.Equal(new Dictionary<string, string> { ["queue-sales"] = "500", ["queue-support"] = "501" }, numbers);
        }

        /// <summary>
        /// Membership shows as Statik or Dinamik, then -- and a cup when paused or a phone when
        /// not. 1003 belongs to no queue and gets no entries.
        /// </summary>
        [Theory]
        [InlineData("1001", "sales=Statik--☕,support=Dinamik--☕")]
        [InlineData("1002", "sales=Dinamik--☎")]
        [InlineData("1003", "")]
        public async Task ListsTheAgentsQueuesWithMembershipAndPause(string exten, string expected)
        {
            var queues = await santral.AgentBelongsToQueueWithQueueStatus(pbx.Url, "", "", "", "", exten);

            Assert.Equal(expected, string.Join(",", queues.Select(q => q.Key + "=" + q.Value)));
        }

        [Fact]
        public async Task StartsAndStopsABreak()
        {
            string queues = await santral.AgentBelongsToQueue(pbx.Url, "", "", "", "", "1001");

            // Paused 1 with reason 2 starts a break. Paused 0 with an empty reason ends it, and
            // the expected requests show that the reason is then left out of the URL.
            Assert.Equal("Success", await santral.AgentPauseOrContinue(pbx.Url, "", "", "", "1001", "1", queues, "2"));
            Assert.Equal("Success", await santral.AgentPauseOrContinue(pbx.Url, "", "", "", "1001", "0", queues, ""));
            // The queue string from AgentBelongsToQueue, sales,support, is sent as one queue
            // parameter.
            Assert.Equal(new[] { "/agentpause?&exten=1001&queue=sales,support&paused=1&reason=2", "/agentpause?&exten=1001&queue=sales,support&paused=0" },
                pbx.Requests.Where(r => r.StartsWith("/agentpause")));
        }

        [Fact]
        public async Task JoinsAndLeavesAQueue()
        {
            Assert.Equal("Success", await santral.AgentLoginOrLogoff(pbx.Url, "agentlogin", "", "", "", "1001", "0", "sales", "1"));
            Assert.Equal("Success", await santral.AgentLoginOrLogoff(pbx.Url, "agentlogoff", "", "", "", "1001", "1", "sales", "1"));
            // The constructor cleared the log, so these two requests are the only ones expected.
            Assert.Equal(new[] { "/agentlogin?&exten=1001&queue=sales&paused=0&penalty=1", "/agentlogoff?&exten=1001&queue=sales&paused=1&penalty=1" }, pbx.Requests);
        }

        // What the break and queue commands decide on: the agent's queues, the queue it is paused in, its last break.
        [Theory]
        [InlineData("1001", "sales,support", "queue-sales", "Yemek")]
        [InlineData("1002", "sales", "", "")]
        [InlineData("1003", "", "", "")]
        public async Task LooksUpTheAgentsQueuesAndBreak(string exten, string queues, string pausedIn, string lastBreak)
        {
            Assert.Equal(queues, await santral.AgentBelongsToQueue(pbx.Url, "", "", "", "", exten));
            // Agent 1001 is paused in both queues, and queue-sales is reported with its full name.
            // Agent 1002 is in sales but not paused, so it gets no queue and no break.
            Assert.Equal(pausedIn, await santral.GetQueueSituationOfAgent4OperationsAsync(pbx.Url, "", "", "", "", exten));
            Assert.Equal(lastBreak, await santral.GetLastBreakTypeofAgent4OperationsAsync(pbx.Url, "", "", "", "", exten));
        }

        [Fact]
        public async Task AnAnswerThatIsNotJsonGivesEmptyResults()
        {
            // A body that is not JSON makes the list lookups empty and the joined queue string
            // empty, while the status lookup returns null instead of throwing.
            pbx.QueueStats = "<html>Bad Gateway</html>";

            Assert.Empty(await santral.GetQueueList4OperationsAsync(pbx.Url, "", "", ""));
            Assert.Empty(await santral.GetQueueListAndWaiters4OperationsAsync(pbx.Url, "", "", ""));
            Assert.Equal("", await santral.AgentBelongsToQueue(pbx.Url, "", "", "", "", "1001"));
            Assert.Null(await santral.AgentBelongsToQueueWithQueueStatus(pbx.Url, "", "", "", "", "1001"));
        }
    }
}
