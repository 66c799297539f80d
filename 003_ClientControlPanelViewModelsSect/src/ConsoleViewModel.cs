/*
 * Sends free-text commands typed by the administrator to the server console and keeps a running,
 * timestamped transcript of each input and its response.
 */
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientLogic.PublicLogic;
using Prism.Services.Dialogs;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    public class ConsoleViewModel : SectionContentBase
    {
        private string console_input;
        private string console_output;

        public string ConsoleInput { get => console_input; set => SetProperty(ref console_input, value); }
        public string ConsoleOutput { get => console_output; set => SetProperty(ref console_output, value); }
        public IAsyncCommand SendConsoleInputCommand { get; }

        public ConsoleViewModel()
        {
            SendConsoleInputCommand = new AsyncCommand(async _ => await SendConsoleInputAsync());
        }

        private async Task SendConsoleInputAsync()
        {
            // Blank or whitespace-only input is rejected with a dialog and never reaches the
            // server.
            if (string.IsNullOrWhiteSpace(ConsoleInput))
            {
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Пустой запрос", CancellationToken.None);
                return;
            }

            string response = await ClientExceptionHandler.
                HandleMethodExceptions<string>(Model.admin_control_panel_logic.ConsoleAsync(ConsoleInput, CancellationToken.None));

            // The input "cls" is still sent to the server, but its response is dropped and both
            // the input and the transcript are cleared.
            if (ConsoleInput.Equals("cls"))
            {
                ConsoleOutput = string.Empty;
                ConsoleInput = string.Empty;
                return;
            }
            // Each exchange appends a line such as "<14:05:02> => status" with the response on the
            // next line, and the time text follows the current culture.
            ConsoleOutput += Environment.NewLine + $"<{DateTime.Now.ToLongTimeString()}> => " + ConsoleInput + Environment.NewLine + response;
            ConsoleInput = string.Empty;
        }
    }
}
