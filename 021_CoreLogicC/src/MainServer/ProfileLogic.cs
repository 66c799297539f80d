using System;
using System.Threading;
using System.Threading.Tasks;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// The profile of one user (IdUser).
    /// </summary>
    public sealed class ProfileLogic : SafeMultiThreadDispose, IProfileLogic
    {
        /// <summary>
        /// Kept so SafeDispose can detach the same handler it attached.
        /// </summary>
        private readonly MainCallbackHub callbacks;

        public event EventHandler<CommonEventArgs<bool>> OnBonusChange;

        public int IdUser { get; }

        public ProfileLogic(MainCallbackHub callbacks, int id_user)
        {
            this.callbacks = callbacks;
            IdUser = id_user;
            // BonusChange carries no user id, so every live ProfileLogic receives each change
            // whatever its IdUser, until it is disposed.
            callbacks.BonusChange += DoBonusChange;
        }

        /// <summary>
        /// Removes exactly the handler added in the constructor; without this the hub keeps the
        /// instance reachable.
        /// </summary>
        protected override void SafeDispose() => callbacks.BonusChange -= DoBonusChange;

        private void DoBonusChange(bool bonus) => OnBonusChange?.Invoke(this, new CommonEventArgs<bool>(bonus));

        /// <summary>
        /// Takes its own user id, which need not be IdUser.
        /// </summary>
        public async Task<(DateTime? end_time, CommonStatement common_statement_s)> GetPendingStatusAsync(int id_user_p, CancellationToken local_cancel_token) =>
            await CoreLogicFactory.Main.GetPendingStatusAsync(id_user_p, local_cancel_token).ConfigureAwait(false);

        public Task<CommonDepartment[]> GetAllDepartmentsAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetAllDepartmentsAsync(local_cancel_token);

        /// <summary>
        /// Always edits IdUser and sends every field on each call, so a field passed as null is
        /// sent as null.
        /// </summary>
        public Task EditProfileAsync(int? id_department, string phone, string vk, string skype, string telegram, string viber, string whats_app,
            string facebook, DateTime? birthdate, string town, string fl_courses, string fl_education, string fl_experience, string fl_software,
            string fl_speciality, string fl_works, string discord, string job_title, string personnel_number, string name, string surname,
            string patronymic, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.EditProfileV2Async(IdUser, id_department, phone, vk, skype, telegram, viber, whats_app, facebook, birthdate, town,
                fl_courses, fl_education, fl_experience, fl_software, fl_speciality, fl_works, discord, job_title, personnel_number, name, surname,
                patronymic, local_cancel_token);

        public Task EditEmailAsync(string new_email, CancellationToken local_cancel_token) => CoreLogicFactory.Main.EditEmailAsync(IdUser, new_email, local_cancel_token);

        /// <summary>
        /// Not tied to IdUser: the server matches the pin to the email given.
        /// </summary>
        public Task ConfirmationEmailAsync(string email, int pin_code, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.ConfirmationEmailAsync(email, pin_code, local_cancel_token);

        /// <summary>
        /// Sends the password the way the server keeps it: SHA-512 of (SHA-512 of the password + the user's salt).
        /// </summary>
        public async Task EditPasswordAsync(string new_open_password, CancellationToken local_cancel_token)
        {
            // The salt is fetched fresh on each change and must be known before hashing, since the
            // stored value depends on it.
            string salt = await CoreLogicFactory.Main.GetSaltAsync(IdUser, local_cancel_token).ConfigureAwait(false);
            await CoreLogicFactory.Main.EditPasswordAsync(IdUser, SaltHash(new_open_password, salt), local_cancel_token).ConfigureAwait(false);
        }

        /// <summary>
        /// The first hash's text is followed directly by the salt with no separator, and that whole
        /// string is hashed again. It is internal so other code in the assembly can build the same
        /// value.
        /// </summary>
        internal static string SaltHash(string open_password, string salt) => $"{open_password.GetSHA512Hash()}{salt}".GetSHA512Hash();

        /// <summary>
        /// Goes through LoginLogic rather than the main proxy, with IdUser as the user to bind.
        /// </summary>
        public Task BindDomainAuthorizationAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Instance.LoginLogic.BindDomainAuthorizationAsync(IdUser, local_cancel_token);

        public Task<bool> LinkedDomainAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.LinkedDomainAsync(IdUser, local_cancel_token);

        /// <summary>
        /// The mail field is editable where the profile is, and visible when the user has a mail.
        /// </summary>
        public async Task<MailStatus> GetMailStatusAsync(CancellationToken local_cancel_token)
        {
            bool can_edit = await CanEditProfileAsync(local_cancel_token).ConfigureAwait(false);
            CommonUser user = await GetUserAsync(local_cancel_token).ConfigureAwait(false);
            // One flag from each pair is always set, e.g. an editable profile without an email
            // gives Edit | Hide. A null user counts as having no email. The two requests run one
            // after the other.
            return (can_edit ? MailStatus.Edit : MailStatus.ReadOnly)
                   | (string.IsNullOrEmpty(user?.Email) ? MailStatus.Hide : MailStatus.Visible);
        }

        public Task<CommonUser> GetUserAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetUserByIdAsync(IdUser, local_cancel_token);

        public Task<CommonAvatar> GetAvatarAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetUserAvatarAsync(IdUser, local_cancel_token);

        public Task<CommonAvatar> SetUserAvatarAsync(byte[] body, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SetUserAvatarAsync(IdUser, body, local_cancel_token);

        public Task<bool> CanEditProfileAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanEditProfileAsync(IdUser, local_cancel_token);

        public Task<bool> CanLoadPrivateProfileAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanLoadPrivateProfileAsync(IdUser, local_cancel_token);

        public Task<CommonPrivateProfileInfo> GetPrivateProfileAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetPrivateProfileAsync(IdUser, local_cancel_token);

        public Task<CommonPrivateProfileInfoSlim> GetPrivateProfileSlimAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetPrivateProfileSlimAsync(IdUser, local_cancel_token);

        public Task<CommonLeagueInfo> GetCommonLeagueInfoAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetCommonLeagueInfoAsync(IdUser, local_cancel_token);

        /// <summary>
        /// Not tied to IdUser: the server answers for the session's own user.
        /// </summary>
        public Task<bool> GetMyBonusAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetMyBonusAsync(local_cancel_token);
    }
}
