/*
 * Resets a user's password from the two-collection user section. After a yes in the confirmation
 * dialog, the server reset runs through the exception wrapper, and the value it returns is stored
 * on the user item for display.
 */
namespace ClientControlPanel.ViewModels.SectionsContent
{
    using System.Threading.Tasks;
    using BaseClasses;
    using ClientCommand;
    using ClientLogic;
    using ClientLogic.PublicLogic;
    using CommonItems;
    using Extensions.CommonTypes.GeneralType;
    using Model;

    public class ResetPasswordViewModel : TwoUserCollectionsSectionBase
    {
        public IAsyncCommand<UserEx> ResetTaldanexPasswordCommand { get; }

        public ResetPasswordViewModel()
        {
            // No can-execute predicate is given, so this command is not gated on rights or on the
            // item's state.
            ResetTaldanexPasswordCommand = new AsyncCommand<UserEx>(ResetTaldanexPasswordAsync);
        }


        /// <summary>
        /// The empty override does not call the base, so this section loads no list of its own when
        /// it is initialized.
        /// </summary>
        internal override async Task InitializeAsync()
        {
        }

        private async Task ResetTaldanexPasswordAsync(UserEx user)
        {
            bool? dialog_answer = await LANROTODialog.Instace.PrismDialogLogic
                                                 .ShowConfirmationBlackDialog($"Сбросить пароль для пользователя \"{user.User.FullNameLong}\"?");

            if (dialog_answer == null || dialog_answer == false)
                return;


            user.NewPasswordTaldanex = await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.ResetPasswordAsync(user.User.Id));
        }
    }
}
