using System;
using System.Threading.Tasks;
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientLogic;
using ClientLogic.PublicLogic;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    /// <summary>
    /// Sets a found user's work start and end, typed as "hh:mm" on the user's row.
    /// </summary>
    public class UserScheduleViewModel : TwoUserCollectionsSectionBase
    {
        public IAsyncCommand<UserEx> ChangeUserScheduleCommand { get; }

        public UserScheduleViewModel()
        {
            ChangeUserScheduleCommand = new AsyncCommand<UserEx>(ChangeUserScheduleAsync);
        }

        private async Task ChangeUserScheduleAsync(UserEx user)
        {
            // Start must be strictly before end. An equal pair is refused, and so is a shift over
            // midnight such as 22:00–06:00.
            if (!TimeSpan.TryParse(user.ScheduleStartWork, out TimeSpan start_work) || !TimeSpan.TryParse(user.ScheduleEndWork, out TimeSpan end_work)
                || start_work >= end_work)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Укажите начало и конец рабочего дня в виде чч:мм, начало раньше конца.");
                return;
            }

            bool? answer = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                $"Изменить график работы пользователя \"{user.User.FullNameLong}\" на {start_work:hh\\:mm}–{end_work:hh\\:mm}?");
            // A refused confirmation changes nothing and shows no message.
            if (answer == true)
                await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.SetUserWorkScheduleAsync(user.User.Id, start_work, end_work, default));
        }
    }
}
