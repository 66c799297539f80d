using System;
using System.Linq;
using System.Threading.Tasks;
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientLogic;
using ClientLogic.PublicLogic;
using Extensions.CommonTypes.GeneralType;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    /// <summary>
    /// Sends a system notification of the chosen kind to every user.
    /// </summary>
    public class SystemMessageViewModel : SectionContentBase
    {
        private string message;
        private CommonSystemNotification.TypeSN selected_type = CommonSystemNotification.TypeSN.Information;

        /// <summary>
        /// None is left out, so every message sent has a kind; Information is the default.
        /// </summary>
        public CommonSystemNotification.TypeSN[] Types { get; } =
            Enum.GetValues(typeof(CommonSystemNotification.TypeSN)).Cast<CommonSystemNotification.TypeSN>()
                .Where(type => type != CommonSystemNotification.TypeSN.None).ToArray();

        public CommonSystemNotification.TypeSN SelectedType { get => selected_type; set => SetProperty(ref selected_type, value); }

        public string Message { get => message; set => SetProperty(ref message, value); }

        public IAsyncCommand SendSystemMessageCommand { get; }

        public SystemMessageViewModel()
        {
            // Sending is enabled only for text with a non-whitespace character.
            SendSystemMessageCommand = new AsyncCommand(_ => SendSystemMessageAsync(), _ => !string.IsNullOrWhiteSpace(Message));
        }

        private async Task SendSystemMessageAsync()
        {
            bool? answer = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Отправить системное сообщение всем пользователям?");
            if (answer != true)
                return;

            // The handler's exception callback sets this to false, and only a message that was
            // sent clears the box.
            bool sent = true;
            await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.SendSystemMessageAsync(SelectedType, Message, default),
                task_before_catch: () => { sent = false; return Task.CompletedTask; });
            // The text is kept after a failure so that it can be sent again.
            if (sent)
                Message = string.Empty;
        }
    }
}
