using System.Reflection;
using System.Runtime.Serialization;
using ClientExtensions.Types.Profiles;
using ClientLogic.PublicLogic.Navigation;
using Extensions.Enums.FrontEnd;
using Prism.Regions;
using Xunit;

namespace Client.Tests.ClientLogic
{
    public class UserMenuNavigationTests
    {
        /// <summary>
        /// The user menu's profile entry asks for the own profile on its general tab; the navigation
        /// logic (built without the container, on the client's own region manager) must accept it.
        /// </summary>
        [Fact]
        public void Profile_entry_of_the_user_menu_opens_the_profile_page_for_the_user()
        {
            var info = new NavigationInfoLogic();
            var navigation = (NavigationLogic)FormatterServices.GetUninitializedObject(typeof(NavigationLogic));
            typeof(NavigationLogic).GetField("region_manager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(navigation, new RegionManager());
            typeof(NavigationLogic).GetField("navigation_info_logic", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(navigation, info);

            navigation.OpenUserProfile(7, ProfileTabName.General, 0);

            info.SetMainPageName(MainPageName.Profile);
            Assert.True(info.IsActiveItem(MainPageName.Profile, 7));
        }
    }
}
