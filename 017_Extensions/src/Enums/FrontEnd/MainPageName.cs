using Extensions.Enums.FrontEnd;

namespace Extensions.Enums.FrontEnd
{
    /// <summary>
    /// Перечень страниц основного окна и их названия
    /// </summary>
    public enum MainPageName
    {
        /// <summary>
        /// Пустое значение
        /// </summary>
        None = 0,

        /// <summary>
        /// Чат
        /// </summary>
        PageChannelsView = 1,

        /// <summary>
        /// Аналитика
        /// </summary>
        PageAnalyticsView = 2,

        /// <summary>
        /// Заявки
        /// </summary>
        ApplicationsAcceptListView = 3,

        /// <summary>
        /// Рейтинг
        /// </summary>
        PagePrivatsView = 4,

        /// <summary>
        /// Проекты
        /// </summary>
        PageProjectsView = 5,

        /// <summary>
        /// Файлы
        /// </summary>
        PageFilesView = 6,

        /// <summary>
        /// Профиль
        /// </summary>
        PageProfilesView = 7,

        /// <summary>
        /// Письма
        /// </summary>
        PageLettersView = 8,

        /// <summary>
        /// Панель управления
        /// </summary>
        PageControlPanelView = 9,

        /// <summary>
        /// Настройки
        /// </summary>
        PageSettingsControlView = 10
    }
}
