using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using Galtezo.Model.IPC.Pipes.AutoAnswerPipe;
using Galtezo.Model.SoftphoneEngine;
using Xunit;

namespace Galtezo.Tests
{
    public class AutoAnswerPipeTests
    {
        [Fact]
        public void BreakMessagesFromCalveTecTurnAutoAnswerOffAndOn()
        {
            var states = new BlockingCollection<bool>();
            EventController.BreakStatusChanged += (sender, e) => states.Add(e.Breakstatus);
            _ = Task.Run(() => new IPCServer().StartAltavelPipeAsync());

            using (var client = new NamedPipeClientStream(".", "AutoAnswerPipe", PipeDirection.Out))
            {
                client.Connect(10000);
                using (var writer = new StreamWriter(client) { AutoFlush = true })
                {
                    writer.WriteLine("BreakStarted");
                    Assert.True(states.TryTake(out bool onBreak, 10000));
                    Assert.True(onBreak);

                    writer.WriteLine("BreakFinished");
                    Assert.True(states.TryTake(out onBreak, 10000));
                    Assert.False(onBreak);
                }
            }
        }
    }
}
