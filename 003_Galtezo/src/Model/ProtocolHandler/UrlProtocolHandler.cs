using System;
using System.Threading.Tasks;
using Galtezo.Model.WinCommands;
using Galtezo.ViewModel;

namespace Galtezo.Model.ProtocolHandler
{
    /// <summary>
    /// Hands the tel: and galtezo: commands that CommandHandlerViewModel reads to the command
    /// handler that the engine runs (CommandHandler, the fullest handling of them). It dials tel:
    /// numbers and applies the galtezo: account commands, and it starts restarter.bat itself
    /// where a command changes the settings, so the handling here never asks for a restart.
    /// </summary>
    public class UrlProtocolHandler
    {
        private CommandHandler commandHandler => new ViewModelLocator().SettingsViewModel.commandHandler;

        public Task HandleTelProtocolAsync(string[] parts)
        {
            commandHandler.CheckForOtherProtocolMessages(string.Join(":", parts));
            return Task.CompletedTask;
        }

        public Task<bool> HandleGaltezoProtocolAsync(string action, string rawXml)
        {
            commandHandler.CheckForOtherProtocolMessages("galtezo:" + action + "=" + Uri.EscapeDataString(rawXml));
            return Task.FromResult(false);
        }
    }
}
