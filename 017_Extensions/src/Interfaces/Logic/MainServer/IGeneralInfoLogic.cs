using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Extensions.CommonTypes;
using Extensions.CommonTypes.ProjectType;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ChatType;
using Extensions.Enums.BackEnd;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// General session logic: presence, messages, projects, notifications and the profile cache.
    /// The events are raised by this logic, and subscribers should unsubscribe before Dispose.
    /// </summary>
    public interface IGeneralInfoLogic : IDisposable
    {
        /// <summary>
        /// Событие информирующее о том, 
        /// что пользователь зашел в програму и подкючился к серверу
        /// </summary>
        event EventHandler<CommonEventArgs<CommonUser>> OnUserConnected;
        /// <summary>
        /// Событие информирующее о том, 
        /// что пользователь закрыл програму или отключился от сервера
        /// </summary>
        event EventHandler<CommonEventArgs<CommonUser>> OnUserDisconnected;
        /// <summary>
        /// Событие информирующее о том, 
        /// что для пользователя поступили новые приватные сообщения
        /// </summary>
        event EventHandler<CommonEventArgs<CommonPrivateMessage[], int>> OnNewPrivateMessages;
        /// <summary>
        /// Событие информирующее о том, 
        /// что для пользователя поступили новые сообщения проекта, 
        /// в котором он состоит
        /// </summary>
        event EventHandler<CommonEventArgs<CommonProjectMessage[], int>> OnNewProjectMessages;
        /// <summary>
        /// Событие информирующее о том, 
        /// что администратор запросил необходимость выйти из программы
        /// </summary>
        event EventHandler<CommonEventArgs<LogOffReason>> OnRequestLogOff;
        /// <summary>
        /// Событие информирующее о том, 
        /// что статус пользователя изменился
        /// </summary>
        event EventHandler<CommonEventArgs<int, bool>> OnUserStatusChanged;
        /// <summary>
        /// Событие информирующее о том, 
        /// что статус проекта изменился
        /// </summary>
        event EventHandler<CommonEventArgs<int, CommonProjectStatus>> OnProjectStatusChanged;
        /// <summary>
        /// Событие информирующее о том, 
        /// что пользователь был добавлен в проект
        /// </summary>
        event EventHandler<CommonEventArgs<CommonProject>> OnAddedToProject;
        /// <summary>
        /// Событие информирующее о том, 
        /// что пользователь был удалён с проекта
        /// </summary>
        event EventHandler<CommonEventArgs<int>> OnDeletedFromProject;
        /// <summary>
        /// Событие информирующее о том, 
        /// что у пользователя появилось новое системное сообщение
        /// </summary>
        event EventHandler<CommonEventArgs<CommonSystemNotification>> OnNewSystemNotification;
        /// <summary>
        /// Событие может генерировать только администратор 
        /// и только для пользователя. Информирует его о том, 
        /// что сервер будет перезапущен в ближайшее время
        /// </summary>
        event EventHandler<CommonEventArgs<TimeSpan, string>> OnClientRestart;

        /// <summary>
        /// Создает виртуальный проект, 
        /// проект, который создается пользователем и хранится в локальной бд
        /// </summary>
        /// <param name="name">Название проекта</param>
        /// <param name="info">Информация о проекте</param>
        /// <param name="ch_pass">Пароль, если указан, то при входе в чат
        /// необходимо будет указать этот пароль</param>
        /// <param name="ch_show_offline">Будут ли видны все пользователи проекта
        /// в чате проекта</param>
        /// <param name="is_default">Является ли проект проектом по умолчанию</param>
        /// <param name="local_cancel_token"></param>
        /// <returns>Созданный проект</returns>
        Task<CommonProject> CreateVirtualProjectAsync(string name, string info, string ch_pass,
            bool ch_show_offline, bool is_default,
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Создает общий проект
        /// </summary>
        /// <param name="short_name">Короткое имя, 
        /// которое будн отображаться во всей программе</param>
        /// <param name="full_name">Длинное имя, которое будет отображаться 
        /// только в письмах</param>
        /// <param name="info">Информация о проекте</param>
        /// <param name="is_default">Является ли проект проектом по умолчанию</param>
        /// <param name="code">код 1с</param>
        /// <param name="man_hours">нормативный трудозатраты</param>
        /// <param name="order">код заказчика</param>
        /// <param name="suborder">код проекта заказчика</param>
        /// <param name="local_cancel_token"></param>
        /// <returns>Созданный проект</returns>
        Task<CommonProject> CreateProjectAsync(string short_name, string full_name, 
            string info, bool is_default, string code, int man_hours, string order, string suborder,
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Получает свой профиль
        /// </summary>
        /// <param name="local_cancel_token"></param>
        /// <param name="using_cache">Загрузка данных из кэша</param>
        /// <returns>Свой профиль</returns>
        Task<CommonUser> GetMyProfileAsync(
            System.Threading.CancellationToken local_cancel_token = default, bool using_cache = true);
        /// <summary>
        /// Получает свои проекты
        /// </summary>
        /// <param name="local_cancel_token"></param>
        /// <returns>Свои проекты</returns>
        Task<CommonProject[]> GetMyProjectAsync(
            System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Получает всех людей, 
        /// которые находятся в тех же проектах, что и тот пользователь, 
        /// который делает запрос
        /// </summary>
        /// <param name="local_cancel_token"></param>
        /// <returns>люди, которые находятся в тех же проектах, 
        /// что и тот пользователь, который запрашивает информацию</returns>
        Task<CommonUser[]> GetOnlineUsersAsync(
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Получает пользователя по id
        /// </summary>
        /// <param name="id">id пользователя, данные по которому нужно получить</param>
        /// <param name="local_cancel_token"></param>
        /// <returns>пользователь</returns>
        Task<CommonUser> GetUserByIdAsync(
            int id, System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Получает проект по id
        /// </summary>
        /// <param name="id">id проекта</param>
        /// <param name="local_cancel_token"></param>
        /// <returns>проект</returns>
        Task<CommonProject> GetProjectByIdAsync(
            int id, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Получает проекты, содержащие новые сообщения
        /// </summary>
        /// <param name="local_cancel_token"></param>
        /// <returns>проекты, содержащие новые сообщения</returns>
        Task<int[]> GetProjectWithUnreadMessagesAsync(
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Получает чаты, содержащие новые сообщения
        /// </summary>
        /// <param name="local_cancel_token"></param>
        /// <returns>приватные чаты, содержащие новые сообщения</returns>
        Task<int[]> GetPrivatesWithUnreadMessagesAsync(
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Получает все каналы, которые может видеть пользователь
        /// </summary>
        /// <param name="local_cancel_token"></param>
        /// <returns>Видимые каналы</returns>
        Task<CommonProject[]> GetAllChannelAsync(
            System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Очищает весь кэш
        /// </summary>
        Task ClearCacheAsync();
        /// <summary>
        /// Заново инициализирует кэш, содержащий данные профиля
        /// </summary>
        /// <param name="local_cancel_token"></param>
        Task ReInitCacheProfileAsync(System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Поиск пользователей, соответсвующих строке поиска (имя, фамилия)
        /// </summary>
        /// <param name="search_word">Строка для поиска</param>
        /// <param name="local_cancel_token"></param>
        /// <returns>Пользователи</returns>
        Task<CommonUser[]> SearchUsersAsync(string search_word, 
            System.Threading.CancellationToken local_cancel_token = default);
        /// <summary>
        /// Получает смайлы
        /// </summary>
        /// <returns>смайлы</returns>
        IEnumerable<string> GetSmilesPack();
        /// <summary>
        /// получает список уведомлений
        /// </summary>
        /// <param name="local_cancel_token"></param>
        /// <returns>список уведомлений</returns>
        Task<CommonSystemNotification[]> GetSystemNotificationsAsync(
            System.Threading.CancellationToken local_cancel_token);

        /// <summary>
        /// Проверяем принял ли пользователь соглашение
        /// </summary>
        /// <param name="local_cancel_token"></param>
        Task<bool?> IsAcceptedLicenseAgreementAsync(
            System.Threading.CancellationToken local_cancel_token);

        /// <summary>
        /// Устанавливает, что пользователь принял соглашение
        /// </summary>
        /// <param name="local_cancel_token"></param>
        Task SetAcceptedLicenseAgreementAsync(
            System.Threading.CancellationToken local_cancel_token);

        /// <summary>
        /// Returns one (day, is_Holiday) pair for each requested day, so each result carries its
        /// own date and callers do not need to rely on order.
        /// </summary>
        Task<(DateTime day, bool is_Holiday)[]> IsHolidayAsync(
            DateTime[] days, System.Threading.CancellationToken local_cancel_token);

        /// <summary>
        /// Returns the users of one department by id.
        /// </summary>
        Task<CommonUser[]> GetUsersByIdDepartmentAsync(int id_department, 
            System.Threading.CancellationToken local_cancel_token);

        /// <summary>
        /// право пользователя на создание проектов
        /// </summary>
    	///<param name="local_cancel_token"></param>
        Task<bool> CanCreateProjectAsync(
            System.Threading.CancellationToken local_cancel_token);

        /// <summary>
        /// право пользователя на создание проектов по умолчанию
        /// </summary>
        ///<param name="local_cancel_token"></param>
        Task<bool> CanCreateDefProjectAsync(
            System.Threading.CancellationToken local_cancel_token);
    }
}
