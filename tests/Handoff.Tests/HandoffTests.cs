using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Galtezo.Model.Altavel;
using Galtezo.Model.Renravel;
using Galtezo.Model.SoftphoneEngine;
using Xunit;

namespace Handoff.Tests
{
    /// <summary>
    /// What Galtezo and its companion programs hand each other through a pipe or a file, from the
    /// writing program's code to what the reading program does with it. (The registry commands are
    /// in Galtezo.Tests' CommandHandlerTests: their writers in CalveTec and TorriTec sit in view
    /// models that need WPF.)
    /// </summary>
    [Collection("Galtezo")]
    public class HandoffTests
    {
        [Fact]
        public void CalveTecsBreakMessagesTurnGaltezosAutoAnswerOffAndOn()
        {
            var states = new BlockingCollection<bool>();
            EventController.BreakStatusChanged += (sender, e) => states.Add(e.Breakstatus);
            _ = Task.Run(() => new Galtezo.Model.IPC.Pipes.AutoAnswerPipe.IPCServer().StartAltavelPipeAsync());
            var calveTec = new CalveTec.Model.IPC.Pipes.AutoAnswerPipe.IPCClient();

            // CalveTec waits 30 ms for the pipe and drops the message while Galtezo's server is not listening.
            Assert.True(SpinWait.SpinUntil(() => { calveTec.startAltavelPipe("BreakStarted"); return states.TryTake(out bool onBreak, 200) && onBreak; }, 10000));
            Assert.True(SpinWait.SpinUntil(() => { calveTec.startAltavelPipe("BreakFinished"); return states.TryTake(out bool onBreak, 200) && !onBreak; }, 10000));
        }

        [Fact]
        public void GaltezosSettingsGiveCalveTecAndTorriTecTheirIdentity()
        {
            // Galtezo's per-user settings file, where Windows' settings provider keeps it (Mono's
            // provider saves under another name, so the test writes it there itself).
            string userConfig = TorriTecConfig.staticconfigfileLocation();
            Directory.CreateDirectory(Path.GetDirectoryName(userConfig));
            File.WriteAllText(userConfig, "<configuration><configSections><sectionGroup name=\"userSettings\" type=\"System.Configuration.UserSettingsGroup, System\">" +
                "<section name=\"Galtezo.Properties.Settings\" type=\"System.Configuration.ClientSettingsSection, System\" allowExeDefinition=\"MachineToLocalUser\" /></sectionGroup></configSections>" +
                "<userSettings><Galtezo.Properties.Settings>" +
                "<setting name=\"UserName\" serializeAs=\"String\"><value>1001</value></setting>" +
                "<setting name=\"RegState\" serializeAs=\"String\"><value>Registered</value></setting>" +
                "</Galtezo.Properties.Settings></userSettings></configuration>");
            try
            {
                // What Galtezo's 30 s timer sends in its companion modes (the timer sits in its WPF main view model).
                new CalveTecConfig().Send();
                new TorriTecConfig().Send();

                new CalveTec.Model.Config.UpdateConfig().getConfigSettings();
                new TorriTec.Model.Config.UpdateConfig().getConfigSettings();
            }
            finally
            {
                File.Delete(userConfig);
            }

            Assert.Equal(("1001", "Registered"), (CalveTec.Properties.Settings.Default.RegisterName, CalveTec.Properties.Settings.Default.RegState));
            Assert.Equal(("1001", "Registered"), (TorriTec.Properties.Settings.Default.RegisterName, TorriTec.Properties.Settings.Default.RegState));
        }
    }
}
