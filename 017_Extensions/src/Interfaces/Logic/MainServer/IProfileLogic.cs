using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// Client contract for the current user's profile. It is disposable because it raises
    /// OnBonusChange.
    /// </summary>
    public interface IProfileLogic : IDisposable
    {
        #region Events
        /// <summary>
        /// Pushes the same boolean value that GetMyBonusAsync returns, so a client can fetch it
        /// once and then keep it current from this event.
        /// </summary>
        event EventHandler<CommonEventArgs<bool>> OnBonusChange;
        #endregion

        /// <summary>
        /// Identifies the user this profile object works for. Calls that take no user identifier
        /// act on this user.
        /// </summary>
        int IdUser { get; }
        /// <summary>
        /// Получить таймер ожидания для пользователя по идентификатору на сводной таблице
        /// </summary>
        Task<(DateTime? end_time, CommonStatement common_statement_s)> GetPendingStatusAsync(int id_user_p, CancellationToken local_cancel_token = default);
        /// <summary>Получить все филиалы</summary>
        Task<CommonDepartment[]> GetAllDepartmentsAsync(CancellationToken local_cancel_token);
        /// <summary>Изменить личные данные</summary>
        /// <param name="id_department">Идентификатор филиала</param>
        /// <param name="personnel_number">Табельный номер</param>
        /// <param name="phone">Телефон</param>
        Task EditProfileAsync(int? id_department, string phone, string vk, string skype, string telegram, string viber,
                              string whats_app, string facebook, DateTime? birthdate, string town,
                              string fl_courses, string fl_education, string fl_experience, string fl_software, string fl_speciality,
                              string fl_works, string discord, string job_title, string personnel_number,
                              string name, string surname, string patronymic, CancellationToken local_cancel_token);
        /// <summary>Изменить email</summary>
        /// <param name="new_email">Новый email</param>
        Task EditEmailAsync(string new_email, CancellationToken local_cancel_token);
        /// <summary>Подтвердить email</summary>
        /// <param name="email">Email</param>
        /// <param name="pin_code">Пин-код</param>
        Task ConfirmationEmailAsync(string email, int pin_code, CancellationToken local_cancel_token);
        /// <summary>Изменить пароль пользователя</summary>
        Task EditPasswordAsync(string new_open_password, CancellationToken local_cancel_token);
        /// <summary>
        /// Привязать авторизацию к домену
        /// </summary>
        Task BindDomainAuthorizationAsync(CancellationToken local_cancel_token);
        /// <summary>
        /// Проверка привязан ли к пользователю домен
        /// </summary>
        /// <returns>Привязан пользователь к домену?</returns>
        Task<bool> LinkedDomainAsync(CancellationToken local_cancel_token = default);
        /// <summary>
        /// Получить статус почты пользователя
        /// </summary>
        /// <returns><see cref="MailStatus"/></returns>
        Task<MailStatus> GetMailStatusAsync(CancellationToken local_cancel_token);
        /// <summary>Получить пользователя</summary>
        Task<CommonUser> GetUserAsync(CancellationToken local_cancel_token = default);
        /// <summary>Получить аватар пользователя</summary>
        Task<CommonAvatar> GetAvatarAsync(CancellationToken local_cancel_token);
        /// <summary>Установить аватар пользователя</summary>
        /// <param name="body">Файл аватара</param>
        Task<CommonAvatar> SetUserAvatarAsync(byte[] body, CancellationToken local_cancel_token = default);
        /// <summary>
        /// Call this before offering profile editing to the user.
        /// </summary>
        Task<bool> CanEditProfileAsync(CancellationToken local_cancel_token = default);
        /// <summary>
        /// Запросить разрешение открыть страницу "приватного профиля"
        /// </summary>
        Task<bool> CanLoadPrivateProfileAsync(CancellationToken local_cancel_token = default);
        /// <summary>
        /// Получить всю информацию о приватном профиле пользователя (выполняется проверка id_user при запросе <see cref="CanLoadPrivateProfileAsync"/>)
        /// </summary>
        Task<CommonPrivateProfileInfo> GetPrivateProfileAsync(CancellationToken local_cancel_token = default);
        /// <summary>
        /// Сокращённое получение информации о <see cref="CommonPrivateProfileInfo"/>
        /// </summary>
        Task<CommonPrivateProfileInfoSlim> GetPrivateProfileSlimAsync(CancellationToken local_cancel_token = default);
        /// <summary>
        /// Получить ранговую информацию.
        /// </summary>
        Task<CommonLeagueInfo> GetCommonLeagueInfoAsync(CancellationToken local_cancel_token);
        /// <summary>
        /// Получить значение внутренних часов пользователя. Связана с событиями <see cref="OnBonusChange"/>
        /// </summary>
        Task<bool> GetMyBonusAsync(CancellationToken local_cancel_token = default);
    }
}
