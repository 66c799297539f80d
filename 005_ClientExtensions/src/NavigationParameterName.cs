/*
 * Holds the keys for navigation parameters; the item keys equal their constant names, while the
 * nested Project class prefixes its key, giving "Project.Id".
 */
namespace ClientExtensions
{
    public static class NavigationParameterName
    {
        public const string UserItem = "UserItem";
        public const string ChannelItem = "ChannelItem";
        public const string ProjectItem = "ProjectItem";
        public const string Email = "Email";
        public const string FileManagerTabItem = "FileManagerTabItem";


        public static class Project
        {
            public const string Id = "Project.Id";
        }
    }
}
