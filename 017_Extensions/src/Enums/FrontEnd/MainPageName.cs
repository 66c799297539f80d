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
        PageSettingsControlView = 10,

        /// <summary>
        /// Контакты: no page of its own; navigation accepts it and does nothing.
        /// </summary>
        Contacts = 11,

        // Other names the callers use for the same pages.
        PageChannels = PageChannelsView, Channel = PageChannelsView, Channels = PageChannelsView, ChannelPage = PageChannelsView,
        PageAnalytics = PageAnalyticsView, Analytic = PageAnalyticsView, Analytics = PageAnalyticsView, AnalyticPage = PageAnalyticsView,
        PagePrivats = PagePrivatsView, Private = PagePrivatsView, Privates = PagePrivatsView, MyDialogs = PagePrivatsView, MessengerPage = PagePrivatsView,
        PageProjects = PageProjectsView, Project = PageProjectsView, Projects = PageProjectsView, TaskPage = PageProjectsView,
        PageFiles = PageFilesView, Files = PageFilesView, FileManager = PageFilesView, FileStoragePage = PageFilesView, FilePlacementPage = PageFilesView,
        TabFileManagerPage = PageFilesView, PageMainFiles = PageFilesView, MainPage = PageFilesView,
        PageProfiles = PageProfilesView, Profile = PageProfilesView,
        PageLetters = PageLettersView, Mailbox = PageLettersView, Mailboxes = PageLettersView, MailboxPage = PageLettersView,
        MailboxListPage = PageLettersView, Letters = PageLettersView, LettersIM = PageLettersView,
        PageControl = PageControlPanelView, ControlPanel = PageControlPanelView,
        PageSettings = PageSettingsControlView, Settings = PageSettingsControlView
    }
}
