using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ClientCommand;
using ClientControlPanel.CommonItems;

namespace ClientControlPanel.BaseClasses
{
    /// <summary>
    /// Base of the sections that show two lists of users: those the section's right or state
    /// applies to, and the users a server search found who are not in the first list.
    /// </summary>
    public abstract class TwoUserCollectionsSectionBase : SectionContentBase
    {
        private string server_user_search;
        private string search_user;

        public ObservableCollection<UserEx> WithRightsUserCollection { get; } = new ObservableCollection<UserEx>();

        public ObservableCollection<UserEx> WithoutRightsUserCollection { get; } = new ObservableCollection<UserEx>();

        public string ServerUserSearch
        {
            get => server_user_search;
            set => SetProperty(ref server_user_search, value);
        }

        /// <summary>Text of a section's search within its own list.</summary>
        public string SearchUser
        {
            get => search_user;
            set => SetProperty(ref search_user, value);
        }

        public IAsyncCommand ServerSearchCommand { get; }

        protected TwoUserCollectionsSectionBase()
        {
            ServerSearchCommand = new AsyncCommand(_ => ServerSearchAsync());
        }

        /// <summary>
        /// Replaces the search results with the users matching ServerUserSearch that are not in
        /// WithRightsUserCollection; blank text leaves the results empty.
        /// </summary>
        private async Task ServerSearchAsync()
        {
            string search_text = ServerUserSearch;
            var found_users = await Task.Run(() => Model.SearchServerUsers(search_text).ToList());

            WithoutRightsUserCollection.Clear();
            foreach (UserEx user in found_users.Where(found => WithRightsUserCollection.All(ex => ex.User.Id != found.User.Id)))
                WithoutRightsUserCollection.Add(user);
        }
    }
}
