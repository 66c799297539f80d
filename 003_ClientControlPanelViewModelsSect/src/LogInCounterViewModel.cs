/*
 * Shows the users whose failed-login count has reached its maximum and lets an administrator reset
 * one user's counter. InitializeAsync reloads the list from the admin logic into the base class's
 * WithRightsUserCollection, sorted by surname, and then sets HaveUsersWithMaxLoginAttempts from
 * its count. A reset asks for confirmation, calls the server, and then drops that user from the
 * list.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientDialogControl;
using ClientLogic;
using ClientLogic.PublicLogic;
using Extensions.CommonTypes.GeneralType;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    public class LogInCounterViewModel : TwoUserCollectionsSectionBase
    {
        /// <summary>
        /// Backs HaveUsersWithMaxLoginAttempts. The constructor sets it to true, so the flag reads
        /// true until a load finishes with an empty list.
        /// </summary>
        private bool have_users_with_max_login_attempts;

        #region Properties

        public bool HaveUsersWithMaxLoginAttempts
        {
            get => have_users_with_max_login_attempts;
            set
            {
                // Assigning the same value raises no PropertyChanged.
                if (value == have_users_with_max_login_attempts) return;

                have_users_with_max_login_attempts = value;

                base.RaisePropertyChanged();
            }
        }

        #endregion

        #region Commands

        public IAsyncCommand<UserEx> ResetLogInCounterCommand { get; }

        #endregion

        #region Constructor

        public LogInCounterViewModel()
        {
            HaveUsersWithMaxLoginAttempts = true;
            ResetLogInCounterCommand = new AsyncCommand<UserEx>(ResetLogInCounterAsync);
        }

        #endregion

        #region Initialize

        internal override async Task InitializeAsync() 
            => await GetUsersWithMaxLoginAttempts();

        #endregion

        private async Task ResetLogInCounterAsync(UserEx user)
        {
            var result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                $"Сбросить счётчик неудачных попыток входа для пользователя \"{user.User.FullNameLong}\"?",
                CancellationToken.None, cancel_button: "Нет", close_on_outside_click: true);

            // A null result and a false result both end the method before the server is called.
            if (result == null || !result.Value)
                return;

            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.ResetLoginAttemptsAsync(user.User.Id, CancellationToken.None));

            // The list changes only after the awaited reset call has returned.
            WithRightsUserCollection.Remove(user);
        }

        private async Task GetUsersWithMaxLoginAttempts()
        {
            WithRightsUserCollection.Clear();

            var users_max_login_attempts = await ClientExceptionHandler.HandleMethodExceptions<CommonUser[]>(Model.admin_control_panel_logic.GetUsersWithMaxLoginAttemptsAsync(CancellationToken.None));
            
            // A null array leaves the list empty and returns before the flag is recomputed, so the
            // flag keeps its previous value.
            if (users_max_login_attempts == null)
                return;

            // Users are added in surname order: surnames B, A, C are added as A, B, C.
            foreach (var user in users_max_login_attempts.OrderBy(user => user.Surname))
            {
                WithRightsUserCollection.Add(new UserEx(user));
            }

            HaveUsersWithMaxLoginAttempts = WithRightsUserCollection.Count > 0;
        }
    }
}
