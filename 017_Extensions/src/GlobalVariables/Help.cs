/*
 * Support contact details and documentation links, kept as constant strings for the client to show
 * or open. Because they are const, each value is compiled into every assembly that uses it, so a
 * change takes effect only after those callers are rebuilt.
 */
namespace Extensions.GlobalVariables
{
    /// <summary>
    /// Static class holding only constants, with no state and no setup.
    /// </summary>
    public static class Help
    {
        /// <summary>
        /// Ссылка на группу в telegram
        /// </summary>
        public const string HelpGroupTelegram = "https://t.me/example_support";

        /// <summary>
        /// Мобильный телефон службы поддержки
        /// </summary>
        public const string HelpMobileTelephone = "+70000000001";

        /// <summary>
        /// Почтовый ящик службы поддержки
        /// </summary>
        public const string HelpEmail = "support@portal.example";

        /// <summary>
        /// Ссылка на получение помощи с Anydesk
        /// </summary>
        public const string RemoteHelpLink = "https://anydesk.com/ru";

        /// <summary>
        /// Телефон техподдержки
        /// </summary>
        public const string SupportPhoneNumber = "+7 (000) 000-00-00 (доб. 111)";

        /// <summary>
        /// Телефон техподдержки
        /// </summary>
        public const string SupportPhoneUri = "tel:80000000000";

        /// <summary>
        /// These links are spelled out in full rather than built from the domain in Site, so
        /// changing the domain there leaves them unchanged.
        /// </summary>
        public const string Contacts = "https://portal.example/#contacts";
        /// <summary>
        /// Links that share a page differ only by the fragment after '#', which selects a section
        /// on that page; ProfilesDocumentationLink and PrivateProfileDocumentationLink are one such
        /// pair.
        /// </summary>
        public const string ProfilesDocumentationLink = "https://portal.example/Documentation/Profiles";
        public const string PrivateProfileDocumentationLink = "https://portal.example/Documentation/Profiles#privateprofile";
        public const string StatementsDocumentationLink = "https://portal.example/Documentation/Statements";
        /// <summary>
        /// The ProjectsInfo, ProjectsSection and ProjectsGipTable links below extend this project
        /// page with fragments.
        /// </summary>
        public const string ProjectsDocumentationLink = "https://portal.example/Documentation/Projects";
        public const string ProjectsInfoDocumentationLink = "https://portal.example/Documentation/Projects#ginfo";
        public const string ProjectsSectionDocumentationLink = "https://portal.example/Documentation/Projects#projsection";
        public const string ProjectsGipTableDocumentationLink = "https://portal.example/Documentation/Projects#table";
        public const string FileManagerDocumentationLink = "https://portal.example/Documentation/Files";
        /// <summary>
        /// The chat link opens the messages page, and the channels and letters links below add
        /// section fragments to it.
        /// </summary>
        public const string ChatDocumentationLink = "https://portal.example/Documentation/Messages";
        public const string ChannelsDocumentationLink = "https://portal.example/Documentation/Messages#chat";
        public const string LettersDocumentationLink = "https://portal.example/Documentation/Messages#letters";
        /// <summary>
        /// The analytics link is the base page, and each of the six analytics links after it adds
        /// one fragment to it.
        /// </summary>
        public const string AnalyticsDocumentationLink = "https://portal.example/Documentation/Analytics";
        public const string AnalyticsProjectsGipDocumentationLink = "https://portal.example/Documentation/Analytics#projectsg";
        public const string AnalyticsByMonthDocumentationLink = "https://portal.example/Documentation/Analytics#extradition";
        public const string AnalyticsSummaryTableDocumentationLink = "https://portal.example/Documentation/Analytics#summarytable";
        public const string AnalyticsWorkReportDocumentationLink = "https://portal.example/Documentation/Analytics#laborsummary";
        public const string AnalyticsProjectHoursDocumentationLink = "https://portal.example/Documentation/Analytics#labortotal";
        public const string AnalyticsLineGraphDocumentationLink = "https://portal.example/Documentation/Analytics#linechart";
    }
}
