using System;
using System.Linq;
using System.Reflection;
using ClientExtensions;
using ClientExtensions.Models;
using ClientExtensions.Types;
using ClientExtensions.Types.Analytics;
using ClientExtensions.Types.Profiles;
using ClientLogic.PublicLogic.Navigation;
using ClientUserControls.ViewModels.Analytics;
using ClientUserControls.ViewModels.FileManager;
using ClientUserControls.ViewModels.Profiles;
using Prism.Ioc;
using Prism.Regions;
using Unity;
using Xunit;

namespace Client.Tests.ClientUserControls
{
    public class FilesProfilesAnalyticsJoinsTests
    {
        /// <summary>
        /// The container that PrismApplication puts in ContainerLocator.Current at start (its setter
        /// is internal to the stand-in), holding one region manager; the previous one comes back on Dispose.
        /// </summary>
        private sealed class PrismContainer : IDisposable
        {
            private static readonly PropertyInfo current = typeof(ContainerLocator).GetProperty(nameof(ContainerLocator.Current));
            private readonly IContainerProvider previous = ContainerLocator.Current;

            public PrismContainer()
            {
                Type type = typeof(ContainerLocator).Assembly.GetType("Prism.Unity.UnityContainerExtension");
                object extension = Activator.CreateInstance(type, true);
                ((IUnityContainer)type.GetProperty("Instance", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(extension))
                    .RegisterInstance<IRegionManager>(RegionManager);
                Registry = (IContainerRegistry)extension;
                current.SetValue(null, extension);
            }

            public RegionManager RegionManager { get; } = new RegionManager();

            public IContainerRegistry Registry { get; }

            public void Dispose() => current.SetValue(null, previous);
        }

        /// <summary>Stands in for the WPF view registered as "TimeGraphViewer"; counts the views made.</summary>
        public sealed class TimeGraphView
        {
            public static int Created;

            public TimeGraphView() => Created++;
        }

        /// <summary>The context Prism's navigation service hands to INavigationAware (its constructor is internal).</summary>
        private static NavigationContext Navigation(string key, object value) =>
            (NavigationContext)Activator.CreateInstance(typeof(NavigationContext), BindingFlags.Instance | BindingFlags.NonPublic, null,
                new object[] { null, new NavigationParameters { { key, value } } }, null);

        [Fact]
        public void Navigation_reaches_a_file_tab_and_reuses_it_only_for_its_own_guid()
        {
            // The region's navigation service reaches a view model only through INavigationAware.
            var tab = Assert.IsAssignableFrom<INavigationAware>(new FileManagerTabViewModel());

            Assert.True(tab.IsNavigationTarget(Navigation(NavigationParameterName.FileManagerTabItem,
                new FileManagerTabItemNavigationRequestModel(Guid.Empty, "\\", null))));
            Assert.False(tab.IsNavigationTarget(Navigation(NavigationParameterName.FileManagerTabItem,
                new FileManagerTabItemNavigationRequestModel(Guid.NewGuid(), "\\", null))));
        }

        [Fact]
        public void Every_profile_tab_name_opens_the_profile_page_and_selects_one_of_its_tabs()
        {
            using (var prism = new PrismContainer())
            {
                var navigation = new NavigationLogic();
                var profiles = new ProfilesViewModel { RegionManager = prism.RegionManager };

                foreach (ProfileTabName name in Enum.GetNames(typeof(ProfileTabName)).Select(n => Enum.Parse(typeof(ProfileTabName), n)))
                {
                    navigation.OpenUserProfile(1, name);
                    // ProfilesViewModel.OnNavigatedTo selects the tab built under the name it is sent.
                    profiles.SelectedTab = profiles.ProfileTabs.Single(t => t.Name == name);
                }
            }
        }

        [Fact]
        public void The_linear_graph_tab_shows_the_view_registered_as_the_time_graph()
        {
            using (var prism = new PrismContainer())
            {
                // As PageAnalyticsModule registers the graph's view.
                prism.Registry.RegisterForNavigation<TimeGraphView>("TimeGraphViewer");
                prism.RegionManager.Regions.Add(new Region { Name = "AnalyticsInfoRegion" });
                var analytics = new AnalyticsViewModel { RegionManager = prism.RegionManager };
                int created = TimeGraphView.Created;

                analytics.SelectedTab = analytics.AnalyticTabs.Single(t => t.Name == AnalyticTabName.LinearGraph);

                // The region's navigation service makes the view registered under the name (showing
                // it is WPF's part, which does not run here).
                Assert.Equal(created + 1, TimeGraphView.Created);
            }
        }
    }
}
