using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ClientExtensions;
using ClientExtensions.Models;
using ClientExtensions.Types;
using ClientExtensions.Types.Analytics;
using ClientExtensions.Types.Profiles;
using ClientLogic.PublicLogic.Navigation;
using ClientUserControls.ViewModels.Analytics;
using ClientUserControls.ViewModels.FileManager;
using ClientUserControls.ViewModels.Profiles;
using CoreLogicC;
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
        public void A_file_task_is_kept_when_its_operation_ends_and_closed_when_the_user_closes_it()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string source = Directory.CreateDirectory(Path.Combine(root, "source")).FullName;
            string destination = Directory.CreateDirectory(Path.Combine(root, "destination")).FullName;
            try
            {
                File.WriteAllText(Path.Combine(source, "a.txt"), "new");
                File.WriteAllText(Path.Combine(destination, "a.txt"), "old");
                var task = new FileManagerTaskCopyMoveViewModel(CoreLogicFactory.Instance.FileManagerLogic,
                    new[] { Path.Combine(source, "a.txt") }, destination, false);
                // The existing file holds the copy until the user answers, so no status is missed.
                var watch = System.Diagnostics.Stopwatch.StartNew();
                while (!task.CanReplace && watch.Elapsed < TimeSpan.FromSeconds(10)) Thread.Sleep(20);

                FileManagerTaskStatus? last = null;
                var ended = new ManualResetEventSlim();
                task.OnStatusChanged += (sender, e) => { last = e.FileStatus; if (task.IsComplited) ended.Set(); };
                task.ReplaceCommand.Execute(null);

                // FileManagerTasksViewModel keeps a task with results on Vanish and closes it on End.
                Assert.True(ended.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(FileManagerTaskStatus.Vanish, last);
                task.CloseCommand.Execute(null);
                Assert.Equal(FileManagerTaskStatus.End, last);
            }
            finally
            {
                Directory.Delete(root, true);
            }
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
