/*
 * Checks the rules the socket handlers, the config import and the pipe client keep on edge cases:
 * which break messages count, input that is not valid, agents that are in no queue, a message that
 * lists no queues, a missing settings file and a pipe nobody listens on. It reuses the JobTests
 * helpers and the Izleme sample through the static import.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CalveTec.Model.Config;
using CalveTec.Model.IPC.Pipes.AutoAnswerPipe;
using CalveTec.Model.Santral;
using CalveTec.Properties;
using Xunit;
using static CalveTec.Tests.JobTests;

namespace CalveTec.Tests
{
    public class RuleTests
    {
        [Theory]
        [InlineData("1001-5551234567", "Registered", "mola-n", "mola_bitir", "1001", false)]
        [InlineData("1001", "Registered", "mola-n", "mola_al", "1001", true)]
        [InlineData("1001-5551234567", "Registered", "mola-n", "mola_al", "1002", null)]
        [InlineData("1001", "Unregistered", "mola-n", "mola_al", "1001", null)]
        [InlineData("1001", "Registered", "kuyruk", "mola_al", "1001", null)]
        public async Task Break_messages_count_only_for_this_registered_agent(string registerName, string regState, string type, string islem, string dahili, bool? expected)
        {
            Agent(registerName, regState);

            var state = await BreakStateFrom($"[{{\"type\":\"{type}\",\"islem\":\"{islem}\",\"dahili\":\"{dahili}\",\"reason\":\"Yemek\"}}]");

            Assert.Equal(expected, state);
        }

        [Theory]
        [InlineData("not json")]
        [InlineData("{\"type\":\"agent\"}")]
        [InlineData(null)]
        public async Task Socket_handlers_log_a_bad_message_instead_of_throwing(string message)
        {
            Agent("1001");
            // Each of the five handlers gets the same bad message, null included.
            // Record.ExceptionAsync returns null when nothing was thrown.
            var handlers = new List<Func<string, Task>>
            {
                Integrator.BreakAsistan, Integrator.GetQueueInfo, Integrator.GetExtensionInfo,
                Integrator.ReadStatusAnnouncedFromSocket, Integrator.ReadQueueStatusFromSocket
            };

            foreach (var handler in handlers)
                Assert.Null(await Record.ExceptionAsync(() => handler(message)));
        }

        [Theory]
        [InlineData("1001-5551234567", "600=Molada - 0|601=Molada - 1")]
        [InlineData("1002", "700=Müsait - 0")]
        [InlineData("1003", "")]
        public async Task Agents_queue_table_shows_its_queues_with_break_state(string registerName, string expected)
        {
            Agent(registerName);

            await Integrator.ReadStatusAnnouncedFromSocket(Izleme);

            var rows = new List<string>();
            foreach (var q in SantralIntegrators.Queuesforextension)
                rows.Add(q.Key + "=" + q.Value);
            Assert.Equal(expected, string.Join("|", rows));
        }

        [Fact]
        public async Task Waiting_callers_table_keeps_its_rows_when_a_message_lists_no_queues()
        {
            await Integrator.ReadQueueStatusFromSocket(Izleme);
            var before = SantralIntegrators.ListOfQueueWithQueueStatusSocket;

            await Integrator.ReadQueueStatusFromSocket("[{\"type\":\"izleme\",\"data\":{\"dahililer\":[],\"kuyruklar\":[]}}]");

            // Same compares references, so the handler must not swap in a new table when kuyruklar
            // is empty.
            Assert.Same(before, SantralIntegrators.ListOfQueueWithQueueStatusSocket);
        }

        [Fact]
        public void Config_import_without_Galtezos_file_keeps_the_settings()
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\AltavelConfig\\user.config");
            // File.Delete does not throw when the file is absent, so this makes sure no file from
            // an earlier run is there.
            File.Delete(file);
            Agent("1001", "Registered");

            new UpdateConfig().getConfigSettings();

            Assert.Equal("Registered", Settings.Default.RegState);
            Assert.Equal("1001", Settings.Default.RegisterName);
        }

        [Fact]
        public void Pipe_message_without_Galtezo_listening_is_dropped()
        {
            // With no server on the pipe, the call must return without throwing.
            Assert.Null(Record.Exception(() => new IPCClient().startAltavelPipe("BreakFinished")));
        }
    }
}
