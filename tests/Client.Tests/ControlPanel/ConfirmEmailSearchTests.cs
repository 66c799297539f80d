using System;
using System.Diagnostics;
using System.Windows.Threading;
using Client.Tests.Analytics;
using ClientControlPanel.CommonItems;
using ClientControlPanel.ViewModels.SectionsContent;
using Xunit;

namespace Client.Tests.ControlPanel
{
    public class ConfirmEmailSearchTests
    {
        [Fact]
        public void Search_command_hides_the_users_whose_name_lacks_the_text()
        {
            var view_model = new ConfirmEmailViewModel();
            try
            {
                var ivanov = new UserEx(AnalyticsData.User(1, "Иванов"));
                var petrov = new UserEx(AnalyticsData.User(2, "Петров"));
                view_model.WithRightsUserCollection.Add(ivanov);
                view_model.WithRightsUserCollection.Add(petrov);
                // The search text is lower case while the names are not, so a match must ignore
                // case.
                view_model.SearchUser = "петр";

                view_model.SearchUserOrEmailCommand.Execute(null);
                // The search runs on the section's dispatcher timer, so the test pumps the dispatcher until it has run.
                var clock = Stopwatch.StartNew();
                // Stops as soon as the search has hidden the user, or after 5 seconds, so a broken
                // search fails the assertion instead of hanging.
                while (ivanov.IsVisible && clock.Elapsed < TimeSpan.FromSeconds(5))
                {
                    var frame = new DispatcherFrame();
                    // A Background-priority callback ends the frame only after the queued
                    // higher-priority work has run, the timer tick included.
                    Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                    Dispatcher.PushFrame(frame);
                }

                Assert.False(ivanov.IsVisible);
                Assert.True(petrov.IsVisible);
            }
            finally
            {
                // Disposed in finally, so the view model is released even when an assertion
                // throws.
                view_model.Dispose();
            }
        }
    }
}
