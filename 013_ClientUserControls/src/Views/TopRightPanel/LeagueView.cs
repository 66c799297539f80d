using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ClientUserControls.ViewModels.TopRightPanel;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League;

namespace ClientUserControls.Views.TopRightPanel
{
    /// <summary>
    /// The user's current league in the top right panel: league name and place. It is hidden
    /// while no league is loaded and when leagues are off on the server. Built in code; its view
    /// model (<see cref="LeagueViewModel"/>) comes by name from the view model locator.
    /// </summary>
    public class LeagueView : UserControl
    {
        public LeagueView()
        {
            var name = new TextBlock { Margin = new Thickness(4, 0, 4, 0), VerticalAlignment = VerticalAlignment.Center };
            name.SetBinding(TextBlock.TextProperty, "MyCurrentLeague.LeaguePosition.Name");
            var place = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            place.SetBinding(TextBlock.TextProperty, "MyCurrentLeague.LeaguePosition.CurrentPosition.DisplayPosition");

            var panel = new StackPanel { Orientation = Orientation.Horizontal, ToolTip = "Лига и место в ней" };
            panel.Children.Add(name);
            panel.Children.Add(place);

            var style = new Style(typeof(StackPanel));
            var no_league = new DataTrigger { Binding = new Binding(nameof(LeagueViewModel.MyCurrentLeague)), Value = null };
            no_league.Setters.Add(new Setter(VisibilityProperty, Visibility.Collapsed));
            style.Triggers.Add(no_league);
            var leagues_off = new DataTrigger
            {
                Binding = new Binding { Path = new PropertyPath("(0)", typeof(LeagueInfo).GetProperty(nameof(LeagueInfo.IsLeagueVisible))) },
                Value = false
            };
            leagues_off.Setters.Add(new Setter(VisibilityProperty, Visibility.Collapsed));
            style.Triggers.Add(leagues_off);
            panel.Style = style;

            Content = panel;
        }
    }
}
