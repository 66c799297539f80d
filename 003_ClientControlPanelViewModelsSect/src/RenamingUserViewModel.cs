/*
 * Lets an administrator give a user a new surname, name and patronymic. The command's can-execute
 * check keeps the button disabled until rights are present and the fields are filled in. When it
 * runs, unchanged input is rejected, the user is asked to confirm, the server rename runs through
 * the exception wrapper, and the item is then flagged to show its result.
 */
namespace ClientControlPanel.ViewModels.SectionsContent
{
    using System;
    using System.Threading.Tasks;
    using BaseClasses;
    using ClientCommand;
    using ClientLogic;
    using ClientLogic.PublicLogic;
    using CommonItems;
    using Model;

    public class RenamingUserViewModel : TwoUserCollectionsSectionBase
    {
        public IAsyncCommand<UserEx> RenameUserCommand { get; }

        public RenamingUserViewModel()
        {
            // Binding CanRename as the can-execute predicate keeps the command disabled until the
            // user item validates and every new name part is non-blank.
            RenameUserCommand = new AsyncCommand<UserEx>(RenamingUsersAsync, CanRename);
        }

        private bool CanRename(UserEx user) =>
            CurrentUserRights.ServerUserAccess.RenameUserAsync
            && user != null
            && !user.HasErrors
            && !string.IsNullOrWhiteSpace(user.NewUserName)
            && !string.IsNullOrWhiteSpace(user.NewUserPatronymic)
            && !string.IsNullOrWhiteSpace(user.NewUserSurName);

        private async Task RenamingUsersAsync(UserEx user)
        {
            // Parts are compared with exact string equality, so a change in letter case alone,
            // such as "ivanov" for "Ivanov", counts as a new name and passes this check.
            var same_fio = user.NewUserName == user.User.Name
                           && user.NewUserSurName == user.User.Surname
                           && user.NewUserPatronymic == user.User.Patronymic;

            var empty_fio = string.IsNullOrWhiteSpace(user.NewUserSurName) &&
                            string.IsNullOrWhiteSpace(user.NewUserName) &&
                            string.IsNullOrWhiteSpace(user.NewUserPatronymic);

            if (same_fio || empty_fio)
            {
                await LANROTODialog
                    .Instace
                    .PrismDialogLogic
                    .ShowInfoBlackDialog("Новые ФИО должны отличаться от старых.");
                return;
            }

            bool? dialog_answer = await LANROTODialog
                                        .Instace
                                        .PrismDialogLogic
                                        .ShowConfirmationBlackDialog($"Переименовать пользователя \"{user.User.FullNameLong}\"?{Environment.NewLine} Новые данные: \"{user.NewUserSurName} {user.NewUserName} {user.NewUserPatronymic}\"?");

            // A dismissed dialog yields null and is treated the same as an explicit no.
            if (dialog_answer == null || dialog_answer == false)
                return;

            // The server call takes name, surname and patronymic in that order, unlike the
            // surname-first order shown in the confirmation dialog.
            await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic
                .RenameUserAsync(user.User.Id, user.NewUserName, user.NewUserSurName, user.NewUserPatronymic));

            user.ResultStringVisible = true;
        }

    }
}
