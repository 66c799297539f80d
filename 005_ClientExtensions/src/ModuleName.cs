/*
 * Holds the string names of the client's modules; each value is the constant's name followed by
 * Module, for example PageMain is "PageMainModule" and PageAnalytics is "PageAnalyticsModule".
 */
using System.ComponentModel.DataAnnotations;

namespace ClientExtensions
{
    public static class ModuleName
    {
        /// <summary>
        /// The only name here without the Page prefix.
        /// </summary>
        public const string DialogManager = "DialogManagerModule";
        public const string PageAuthorization = "PageAuthorizationModule";
        public const string PageRegistration = "PageRegistrationModule";
        public const string PageMain = "PageMainModule";
        /// <summary>
        /// PageMainPrivats, PageMainProjects, PageMainFiles and PageMainChannels all start with
        /// "PageMain", yet each is a separate full string.
        /// </summary>
        public const string PageMainPrivats = "PageMainPrivatsModule";
        public const string PageMainProjects = "PageMainProjectsModule";
        public const string PageAnalytics = "PageAnalyticsModule";
        public const string PageMainFiles = "PageMainFilesModule";
        public const string PageMainChannels = "PageMainChannelsModule";
        public const string PageCloseApplication = "PageCloseApplicationModule";
        public const string PageLetters = "PageLettersModule";
        public const string PageProfiles = "PageProfilesModule";
        public const string PageControlPanel = "PageControlPanelModule";
        public const string PageSettingsControl = "PageSettingsControlModule";
    }
}
