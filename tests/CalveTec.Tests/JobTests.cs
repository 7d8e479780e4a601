/*
 * Exercises the handlers of the SantralIntegrators returned by Instance() on hand-written socket
 * messages, the import of another program's user.config into Settings.Default, and the ConfigPipe
 * server. Agent writes the registered name and state that the break and queue handlers compare
 * each message against. BreakStateFrom turns the static BreakStateChanged event into a return
 * value. Settings.Default and the Integrator's static tables carry over from one test to the next,
 * so each test first sets the values its assertions depend on.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalveTec.Model.Config;
using CalveTec.Model.IPC.Pipes.ConfigPipe;
using CalveTec.Model.Santral;
using CalveTec.Properties;
using Xunit;

// The jobs share static state (Settings.Default, the socket maps, the pipe names): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalveTec.Tests
{
    public class JobTests
    {
        /// <summary>
        /// Calls Instance() on every use, so each test acts on whatever object that returns,
        /// together with anything an earlier test left in it.
        /// </summary>
        internal static SantralIntegrators Integrator => SantralIntegrators.Instance();

        /// <summary>
        /// The default "Registered" fits most tests; RuleTests passes "Unregistered" to check that
        /// break messages are then ignored.
        /// </summary>
        internal static void Agent(string registerName, string regState = "Registered")
        {
            Settings.Default.RegisterName = registerName;
            Settings.Default.RegState = regState;
        }

        /// <summary>Runs BreakAsistan on one break message and returns the break state it raised, if any.</summary>
        internal static async Task<bool?> BreakStateFrom(string message)
        {
            // raised stays null if no event fires, so null means the message changed no break
            // state.
            bool? raised = null;
            EventHandler<EventController.BreakStateChangedEventArgs> handler = (s, e) => raised = e.State;
            EventController.BreakStateChanged += handler;
            try
            {
                await Integrator.BreakAsistan(message);
            }
            finally
            {
                // Unsubscribing in finally keeps a throwing handler from leaving this closure on
                // the static event for later calls.
                EventController.BreakStateChanged -= handler;
            }
            return raised;
        }

        /// <summary>
        /// Extension 1001 is paused, with break name "Yemek", in queues 600 and 601, whose
        /// membership values are 0 and 1. Extension 1002 is idle in 700. Queues 600, 601 and 602
        /// have 3, 1 and 2 waiting. Both this file and RuleTests read it.
        /// </summary>
        internal const string Izleme =
            "[{\"type\":\"izleme\",\"data\":{" +
            "\"dahililer\":[{\"dahilino\":\"1001\",\"durum\":\"paused\",\"departman\":[\"600\",\"601\"],\"membership\":[{\"600\":\"0\"},{\"601\":\"1\"}],\"molaad\":\"Yemek\",\"mola_bas\":\"12:00\"}," +
            "{\"dahilino\":\"1002\",\"durum\":\"idle\",\"departman\":[\"700\"],\"membership\":[{\"700\":\"0\"}]}]," +
            "\"kuyruklar\":[{\"ad\":\"600\",\"bekleyen\":3,\"callers\":{\"a\":1}},{\"ad\":\"601\",\"bekleyen\":1},{\"ad\":\"602\",\"bekleyen\":2}]}}]";

        [Fact]
        public void Imports_Galtezos_copied_user_config()
        {
            // The file that the import reads. It is deleted in finally so the test below that
            // expects no file does not find this one.
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\AltavelConfig\\user.config");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><userSettings><Galtezo.Properties.Settings>" +
                Setting("RegState", "Registered") + Setting("UserName", "1001-5551234567") +
                Setting("keystring", "app-key") + Setting("keystring2", "user-key") +
                Setting("QueueActive", "True") + Setting("BreakActive", "True") +
                Setting("IsAutoAnswerOn", "True") + Setting("IsAutoAnswerFromAltavel", "True") + Setting("Domain", "ignored") +
                "</Galtezo.Properties.Settings></userSettings></configuration>");
            // Blanking every target first means each assertion can pass only if the import wrote
            // that value.
            Agent("", "");
            Settings.Default.keystring = Settings.Default.keystring2 = "";
            Settings.Default.QueueActive = Settings.Default.BreakActive = Settings.Default.IsAutoAnswerOn = Settings.Default.IsAutoAnswerFromAltavel = false;
            try
            {
                new UpdateConfig().getConfigSettings();
            }
            finally
            {
                File.Delete(file);
            }

            Assert.Equal("Registered", Settings.Default.RegState);
            // Galtezo's UserName setting is expected to arrive as RegisterName.
            Assert.Equal("1001-5551234567", Settings.Default.RegisterName);
            Assert.Equal("app-key", Settings.Default.keystring);
            Assert.Equal("user-key", Settings.Default.keystring2);
            Assert.True(Settings.Default.QueueActive && Settings.Default.BreakActive);
            Assert.True(Settings.Default.IsAutoAnswerOn && Settings.Default.IsAutoAnswerFromAltavel);
        }

        /// <summary>
        /// Builds one setting element in the String-serialized form that .NET user settings files
        /// use.
        /// </summary>
        private static string Setting(string name, string value) =>
            $"<setting name=\"{name}\" serializeAs=\"String\"><value>{value}</value></setting>";

        [Fact]
        public async Task Break_pushed_for_this_agent_starts_the_break_with_its_name()
        {
            // The message below names extension 1001 only, yet it still counts for the agent
            // registered as 1001-5551234567.
            Agent("1001-5551234567");
            // Cleared so that "Yemek" can only come from the message's reason field.
            Settings.Default.BreakName = "";

            var state = await BreakStateFrom("[{\"type\":\"mola-n\",\"islem\":\"mola_al\",\"dahili\":\"1001\",\"reason\":\"Yemek\",\"tarih\":\"2024-01-01 12:00\"}]");

            Assert.True(state);
            Assert.Equal("Yemek", Settings.Default.BreakName);
        }

        [Fact]
        public async Task Permissions_pushed_by_the_portal_are_kept()
        {
            await Integrator.GetExtensionInfo("[{\"type\":\"agent\",\"agent\":{\"ext\":[{\"inq\":1,\"inbc\":0,\"chat\":1,\"out\":1,\"outn\":0,\"incall\":1,\"number\":\"5551234567\"}]}}]");

            // The six ext fields inq, inbc, chat, out, outn and incall, in that order, each land
            // as a string in the CallCheck field at the same position.
            Assert.Equal(new[] { "1", "0", "1", "1", "0", "1" },
                new[] { CallCheck.inqueue, CallCheck.inboundChatBot, CallCheck.chat, CallCheck.outgoingcall, CallCheck.outgoingcall1, CallCheck.letinbound });
        }

        [Fact]
        public async Task Queue_counters_are_matched_to_the_room_ids()
        {
            // These room ids decide which queue entry feeds which counter: q1 gives 3, c1 gives 2
            // and i1 gives 1.
            Integrator.s = "q1";
            Integrator.ct = "c1";
            Integrator.iv = "i1";

            await Integrator.GetQueueInfo("[{\"type\":\"kuyruk\",\"queue\":[{\"id\":\"q1\",\"count\":3},{\"id\":\"c1\",\"count\":2},{\"id\":\"i1\",\"count\":1}]}]");

            Assert.Equal("3", CallCheck.queueFromSocket);
            Assert.Equal("2", CallCheck.chatFromSocket);
            // Both chat counters take c1's count.
            Assert.Equal("2", CallCheck.chatIncomingFromSocket);
            Assert.Equal("1", CallCheck.inboundChatBotFromSocket);
        }

        [Fact]
        public async Task Monitoring_message_fills_both_queue_tables_and_other_messages_keep_them()
        {
            Agent("1001-5551234567");

            await Integrator.ReadStatusAnnouncedFromSocket(Izleme);
            await Integrator.ReadQueueStatusFromSocket(Izleme);
            // A kuyruk message sent to the status handler must leave the agent's queue table and
            // break name as the izleme message set them.
            await Integrator.ReadStatusAnnouncedFromSocket("[{\"type\":\"kuyruk\",\"queue\":[]}]");

            Assert.Equal(new[] { "600=Molada - 0", "601=Molada - 1" },
                SantralIntegrators.Queuesforextension.Select(q => q.Key + "=" + q.Value));
            Assert.Equal("Yemek", SantralIntegrators.breakname);
            // The rows come out ordered by waiting count (601=1, 602=2, 600=3), not in the order
            // the message lists them.
            Assert.Equal(new[] { "601=1", "602=2", "600=3" },
                SantralIntegrators.ListOfQueueWithQueueStatusSocket.Select(q => q.Key + "=" + q.Value));
        }

        [Fact]
        public async Task ConfigPipe_server_saves_the_auto_answer_setting()
        {
            Settings.Default.IsAutoAnswerOn = false;
            // The server task is not awaited, so the test carries on while the server listens.
            _ = new IPCServer().StartConfigPipeAsync();
            // A client that leaves without a line does not stop the server.
            using (var client = new NamedPipeClientStream("ConfigPipe"))
                client.Connect(5000);

            Assert.True(await SendConfig("true", expected: true));
            // Sending "true" and then "FALSE" checks that case does not matter and that the server
            // takes a new client after each one.
            Assert.True(await SendConfig("FALSE", expected: false));
        }

        private static async Task<bool> SendConfig(string text, bool expected)
        {
            // Under Mono a client can still reach the server instance that is closing: let it open the next one.
            await Task.Delay(500);
            using (var client = new NamedPipeClientStream("ConfigPipe"))
            {
                client.Connect(5000);
                // The writer is disposed before the client, which flushes the line onto the pipe
                // before the connection closes.
                using (var writer = new StreamWriter(client, Encoding.UTF8))
                    writer.WriteLine(text);
            }
            // Polls for up to 100 × 50 ms = 5 s for the server to store the value, and returns
            // whether it arrived.
            for (int i = 0; i < 100 && Settings.Default.IsAutoAnswerOn != expected; i++)
                await Task.Delay(50);
            return Settings.Default.IsAutoAnswerOn == expected;
        }
    }
}
