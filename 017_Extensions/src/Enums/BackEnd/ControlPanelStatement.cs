/*
 * Numeric codes for control-panel actions, plus statement states, sort-error bit flags and a
 * file-server state. Members of the first three enums carry a Russian display label in
 * DescriptionAttribute, which can only be read through reflection. Each member is identified by
 * its number, so a code already stored or sent keeps its meaning only while that number stays
 * fixed. In EControlPanelFunctionality the declaration order doesn't follow the numbers and some
 * numbers are unused, so free codes must be found by value, not by counting lines.
 */
using System;
using System.ComponentModel;

namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Serializable lets fields of this type pass through runtime serialization along with the
    /// object that holds them.
    /// </summary>
    [Serializable]
    public enum EControlPanelFunctionality
    {
        /// <summary>
        /// None = 0 is also what an unset field or default(EControlPanelFunctionality) holds, so an
        /// uninitialized value reads as None rather than as a real action.
        /// </summary>
        [Description("Пусто")]
        None = 0,
        /// <summary>
        /// From here the codes mostly come in add, remove and list-all groups of three for one
        /// permission group, e.g. 1, 2, 3 for cancel-sorting rights and 4, 5, 6 for pivot-table
        /// viewing.
        /// </summary>
        [Description("Добавить пользователя в группу прав отмены сортировки")]
        AddUserToCancelSorterGroup = 1,
        [Description("Удалить пользователя из группы прав отмены сортировки")]
        DeleteUserFromCancelSorterGroup = 2,
        [Description("Получить всех пользователей входящих в группу отмены сортировки")]
        GetAllUserFromCancelSorterGroup = 3,
        [Description("Добавить пользователя в группу прав просмотр сводной таблицы")]
        AddUserToProfilePivotTableUserGroup = 4,
        [Description("Удалить пользователя из группы прав просмотр сводной таблицы")]
        DeleteUserFromProfilePivotTableUserGroup = 5,
        [Description("Получить всех пользователей входящих в группу просмотр сводной таблицы")]
        GetAllUserFromProfilePivotTableUserGroup = 6,
        /// <summary>
        /// Codes 7 to 9 (console, remote client restart, clearing the server cache) break the
        /// triples and name no user group.
        /// </summary>
        [Description("Консоль СДП")]
        Console = 7,
        [Description("Перезагрузка клиента СДП удаленно")]
        ClientRestart = 8,
        [Description("Очистить серверный кэш")]
        ClearCache = 9,
        [Description("Добавить пользователя в группу прав кадровик")]
        AddUserToPersonnelOfficerGroup = 10,
        [Description("Удалить пользователя из группы прав кадровик")]
        DeleteUserFromPersonnelOfficerGroup = 11,
        [Description("Получить всех пользователей входящих в группу кадровик")]
        GetAllUserFromPersonnelOfficerGroup = 12,
        /// <summary>
        /// Project-creation rights keep the triple pattern under Set/Delete/GetAll names, as do
        /// SetCustomer and SetAdminRights at 26 and 29, so search by number or description rather
        /// than by an Add prefix.
        /// </summary>
        [Description("Добавить пользователя в группу прав на создание проектов")]
        SetCreateProjectRights = 13,
        [Description("Удалить пользователя из группы прав на создание проектов")]
        DeleteCreateProjectRights = 14,
        [Description("Получить всех пользователей входящих в группу на создание проектов")]
        GetAllCreateProjectRights = 15,
        /// <summary>
        /// The project-head group takes four codes, 16 to 19: removal comes both with a replacement
        /// (17) and plain (18), so a caller must pick one.
        /// </summary>
        [Description("Добавить пользователя ГИПом в проект")]
        AddUserToProjectCreatorGroup = 16,
        [Description("Удалить пользователя из группы прав ГИП проекта с заменой")]
        DeleteProjectCreatorWithReplacement = 17,
        [Description("Удалить пользователя из группы прав ГИП проекта")]
        DeleteProjectCreator = 18,
        [Description("Получить всех ГИПов в проекте")]
        GetAllProjectCreator = 19,
        [Description("Добавить пользователя начальником отдела")]
        AddUserToDepartmentHeadGroup = 20,
        [Description("Удалить права начальника отдела")]
        DeleteUserFromDepartmentHeadGroup = 21,
        [Description("Получить всех начальников отдела")]
        GetAllUserFromDepartmentHeadGroup = 22,
        [Description("Добавить пользователя в группу прав менеджер писем")]
        AddUserToLetterManagersGroup = 23,
        [Description("Удалить пользователя из группы прав менеджер писем")]
        DeleteUserFromLetterManagersGroup = 24,
        [Description("Получить всех пользователей входящих в группу прав менеджер писем")]
        GetAllUserFromLetterManagersGroup = 25,
        [Description("Добавить пользователя в группу прав заказчик")]
        SetCustomer = 26,
        [Description("Удалить пользователя из группы прав заказчик")]
        DeleteUserFromCustomerGroup = 27,
        [Description("Получить всех пользователей входящих в группу прав заказчик")]
        GetAllUserFromCustomerGroup = 28,
        [Description("Добавить пользователя в группу прав администратор")]
        SetAdminRights = 29,
        [Description("Удалить пользователя из группы прав администратор")]
        DeleteUserFromAdministratorsGroup = 30,
        [Description("Получить всех пользователей входящих в группу прав администратор")]
        GetAllUserFromAdministratorsGroup = 31,
        [Description("Добавить пользователя в группу прав модератор")]
        AddUserToModeratorGroup = 32,
        [Description("Удалить пользователя из группы прав модератор")]
        DeleteUserFromModeratorGroup = 33,
        [Description("Получить всех пользователей входящих в группу прав модератор")]
        GetAllUserFromModeratorGroup = 34,
        /// <summary>
        /// Blocking (35 to 37) and the black list (38 to 40) are separate triples with separate
        /// codes.
        /// </summary>
        [Description("Заблокировать пользователя")]
        BlockedUsers = 35,
        [Description("Разблокировать пользователя")]
        UnblockUser = 36,
        [Description("Получить всех заблокированных пользователей")]
        GetAllBlockedUsers = 37,
        [Description("Добавить пользователя в черный список")]
        AddUserToBlackList = 38,
        [Description("Удалить пользователя из черного списка")]
        DeleteUserFromBlackList = 39,
        [Description("Получить всех пользователей входящих в черный список")]
        GetBlackList = 40,
        [Description("Поменять у пользователя время начала работы")]
        SetUserWorkSchedule = 41,
        [Description("Поменять у отдела время начала работы")]
        SetDepartmentWorkSchedule = 42,
        [Description("Добавить пользователя в группу прав архивариус")]
        AddUserToArchivistGroup = 43,
        [Description("Удалить пользователя из группы прав архивариус")]
        DeleteUserFromArchivistGroup = 44,
        [Description("Получить всех пользователей входящих в группу архивариус")]
        GetAllUserFromArchivistGroup = 45,
        [Description("Системное сообщение в канал проекта")]
        SystemMessageToChannel = 46,
        [Description("Удаление пользователя из всех проектов")]
        DeleteUserFromAllProjects = 47,
        /// <summary>
        /// Codes 60 and 61 appear here, before 48 to 50 below.
        /// </summary>
        [Description("Добавить пользователю непосредственного начальника")]
        AddDirectSupervisor = 60,
        [Description("Удалить у пользователя непосредственного начальника")]
        DeleteDirectSupervisor = 61,
        [Description("Выдать права подрядчика")]
        CreateContractor = 48,
        [Description("Удалить пользователя из группы подрядчики")]
        DeleteUserFromContractorsGroup = 49,
        [Description("Получить всех пользователей входящих в группу подрядчик")]
        GetAllUserFromContractorsGroup = 50,
        /// <summary>
        /// Codes 51 to 59 are single-user account actions: mail confirmation, failed-login reset,
        /// two-factor removal, password reset, renaming and a system notification.
        /// </summary>
        [Description("Получить всех пользователей без подтвержденной регистрации")]
        GetUsersWithUnconfirmedMail = 51,
        [Description("Подтверждение почты")]
        ConfirmMail = 52,
        [Description("Получить всех пользователей с превышенным числом неправильных попыток входа")]
        GetUsersWithMaxLoginAttempts = 53,
        [Description("Сбросить счетчик неудачных попыток входа")]
        ResetLoginAttempts = 54,
        [Description("Получить всех пользователей с двухфакторной авторизацией")]
        GetUserWith2FA = 55,
        [Description("Удалить двухфакторную авторизацию")]
        Remove2FA = 56,
        [Description("Сбросить пароль")]
        ResetPassword = 57,
        [Description("Переименовать пользователя")]
        RenameUser = 58,
        [Description("Системное сообщение в колокольчик")]
        SendSystemMessage = 59,
        [Description("Отвязать доменную авторизацию")]
        UnbindDomainAccount = 62,
        [Description("Получить всех с привязкой к доменной авторизации")]
        GetUsersWithDomainAccount = 63,
        /// <summary>
        /// Codes 64 to 66 act on statements whose states are listed in StatementStatus; 84 and 85
        /// below add creating a statement for someone and rejecting one.
        /// </summary>
        [Description("Подтверждение заявления от кадровика")]
        ConfirmOfStatement = 64,
        [Description("Подтверждение заявления от согласующих")]
        ApprovalOfStatement = 65,
        [Description("Получение заявлений")]
        GetStatementsForDecisionMaking = 66,
        /// <summary>
        /// Codes 67 to 69 manage reasons for the Bill25 kind in StatementType.
        /// </summary>
        [Description("Добавить основание для счет 25")]
        AddBill25 = 67,
        [Description("Удалить основание для счет 25")]
        DeleteBill25 = 68,
        [Description("Получить все основания для счет 25")]
        GetAllBill25Reasons = 69,
        [Description("Удалить опоздание по id")]
        DeleteTardinessById = 70,
        [Description("Получить опоздания по id пользователя")]
        GetTardinessByIdUser = 71,
        [Description("Удалить развлечения по id")]
        DeleteTimeForFunById = 72,
        [Description("Получить развлечения по id пользователя")]
        GetTimeForFunByIdUser = 73,
        /// <summary>
        /// Code 83 sits between 73 and 75, while 74 and 80 to 82 are unused, so a new code must be
        /// checked against every value, not just the last one listed.
        /// </summary>
        [Description("Получить непосредственных руководителей по пользователю")]
        GetDirectSupervisorsByIdUser = 83,
        [Description("Получить трудозатраты по пользователю за период")]
        GetLaborCostsByIdUser = 75,
        [Description("Редактировать запись о трудозатратах")]
        EditLaborCosts = 76,
        [Description("Создать запись о трудозатратах")]
        CreateLaborCost = 77,
        [Description("Удалить запись о трудозатратах")]
        DeleteLaborCost = 78,
        [Description("Получить логи файлов из таблицы s_WorkingWithFiles")]
        GetWorkingWithFile = 79,
        [Description("Создать заявления за человека")]
        CreateStatementForPerson = 84,
        [Description("Отклонить заявление")]
        RejectStatement = 85,
        /// <summary>
        /// Code 88 leaves 86 and 87 unused, and 89 to 91 are skipped before 92; 95 is the highest
        /// code.
        /// </summary>
        [Description("Получить проекты в которых Я являюсь ГИПом")]
        GetAllProjectsWhereUserGip = 88,
        /// <summary>
        /// Codes 92 to 95 form a file-cache group: set a user's size, clear the cache, read the
        /// size the user has configured, and get a recommended maximum.
        /// </summary>
        [Description("Установить размер файлового кэша у пользователя")]
        SetFileCacheSize = 92,
        [Description("Очистить файловый кэш пользователя")]
        ClearFileCache = 93,
        [Description("Запросить у пользователя максимальный размер кэша из настроек")]
        GetFileCacheSize = 94,
        [Description("Получить рекомендуемое максимальное значение для файлового кэша пользователя")]
        GetRecommendedCacheSize = 95,
    }

    /// <summary>
    /// States of a statement, numbered 0 to 4 explicitly; None = 0 is what an unset field holds.
    /// </summary>
    [Serializable]
    public enum StatementStatus
    {
        [Description("Пусто")]
        None = 0,
        [Description("Создано")]
        Created = 1,
        [Description("На рассмотрении")]
        InTheProcessOfApproval = 2,
        [Description("Отклонено")]
        Rejected = 3,
        [Description("Принято")]
        Accepted = 4
    }

    /// <summary>
    /// Flags: each error is one bit, so one result can report several at once, e.g. EmptyName |
    /// NameTooLong = 16 + 8 = 24. Test a bit with (value &amp; flag) != 0 or HasFlag.
    /// </summary>
    [Flags]
    public enum SorterError
    {
        /// <summary>
        /// None has no bits set, so it means no error. HasFlag(None) is true for every value, so it
        /// cannot be used as a test.
        /// </summary>
        [Description("Пусто")]
        None = 0,

        /// <summary>
        /// Bits 0 to 7 give 1, 2, 4 … 128, so a new error needs the next shift, 1 &lt;&lt; 8, not
        /// the next integer.
        /// </summary>
        [Description("Место расположения для файла не определено либо файл не подлежит загрузке")]
        DestinationNotDetermined = 1 << 0,

        [Description("Папка должна быть заполнена")]
        EmptyDirectory = 1 << 1,

        [Description("Файл не найден")]
        FileNotFound = 1 << 2,

        [Description("Не допустимая длина имени файла")]
        NameTooLong = 1 << 3,

        [Description("Имя файла не определено")]
        EmptyName = 1 << 4,

        [Description("Имеются файлы с одинаковым именем")]
        MultipleName = 1 << 5,

        [Description("Файл был удалён")]
        FileDeleted = 1 << 6,

        /// <summary>
        /// All eight errors together make 255. A combined value matches no single member, so its
        /// descriptions have to be read bit by bit.
        /// </summary>
        [Description("Файлы из других проектов не принимаются")]
        FileFromOtherProject = 1 << 7,
    }

    /// <summary>
    /// No explicit numbers here: ReadyToLoad is 0 and AlreadyUploaded is 1, so inserting a member
    /// above them shifts both.
    /// </summary>
    [Serializable]
    public enum FileServerStatus
    {
        /// <summary>
        /// Being 0, ReadyToLoad is also what an unset field holds, so a status that was never
        /// assigned reads as ready.
        /// </summary>
        ReadyToLoad,
        AlreadyUploaded
    }
}
