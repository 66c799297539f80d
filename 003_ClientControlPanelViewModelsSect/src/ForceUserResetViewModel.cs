/*
 * Schedules a forced restart of a user's client after a delay typed as days, hours and minutes,
 * with an optional message. It then shows the target time and resets the input fields.
 */
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientLogic.PublicLogic;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    public class ForceUserResetViewModel : TwoUserCollectionsSectionBase
    {
        public IAsyncCommand<UserEx> ForceUserResetCommand { get; }

        public ForceUserResetViewModel()
        {
            ForceUserResetCommand = new AsyncCommand<UserEx>(ForceUserResetAsync);
        }

        private async Task ForceUserResetAsync(UserEx user)
        {
            TimeSpan calc_time_span;
            try
            {
                // Each part is converted separately and the parts are summed, so "1", "2" and "30"
                // give 1 day, 2 hours and 30 minutes.
                calc_time_span = TimeSpan.FromDays(Convert.ToDouble(user.TimeToRestartDays)) +
                    TimeSpan.FromHours(Convert.ToDouble(user.TimeToRestartHours)) + TimeSpan.FromMinutes(Convert.ToDouble(user.TimeToRestartMinutes));
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException)
            {
                // Input that cannot be parsed or is out of range returns silently, with no request
                // and no dialog.
                return;
            }

            bool is_eroor = false;
            await ClientExceptionHandler.HandleMethodExceptions(
                Model.admin_control_panel_logic.ClientRestartAsync(user.User.Id, calc_time_span, user.RestartMessage, CancellationToken.None),
                task_before_catch: async () =>
                {
                    is_eroor = true;
                });

            if (is_eroor)
                return;

            // The target time is now plus the delay, so 10:00 plus 1d 2h 30m gives 12:30 the next
            // day, and the slash in the format string is the culture's date separator.
            DateTime time = DateTime.Now.AddTicks(calc_time_span.Ticks);
            string formatted_time_span = time.ToString("HH:mm dd/MM/yy");
            string period = $"{calc_time_span.Days.ToString()}д. {calc_time_span.Hours.ToString()}ч. {calc_time_span.Minutes.ToString()}м. ";

            await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog($"Пользователь \"{user.User.FullNameLong}\" будет принудительно перезагружен \"{formatted_time_span}\" (через {period})", CancellationToken.None);

            user.RestartMessage = string.Empty;
            // The fields are reset only after a request without error, so a failed request keeps
            // the typed values for another attempt.
            user.TimeToRestartDays = "0";
            user.TimeToRestartHours = "0";
            user.TimeToRestartMinutes = "0";
        }
    }
}
