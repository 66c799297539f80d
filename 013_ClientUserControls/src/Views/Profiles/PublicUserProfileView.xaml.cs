/*
 * Code-behind that switches between the profile grid and the embedded edit view. The edit button
 * hides the grid, shows the editor and asks the editor's view model to load the current user's id.
 * The editor's ActionButtonClicked event switches the two back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ClientUserControls.ViewModels.Profiles;

namespace ClientUserControls.Views.Profiles
{
	public partial class PublicUserProfileView : UserControl
	{
		public PublicUserProfileView()
		{
			InitializeComponent();
		}

		private void EditPublicUserOnActionButtonClicked(object sender, EventArgs e)
		{
			PublicUserProfileGrid.Visibility = Visibility.Visible;
			EditPublicUserProfileView.Visibility = Visibility.Collapsed;
		}

		private void EditProfileButton_OnClick(object sender, RoutedEventArgs e)
		{
			PublicUserProfileGrid.Visibility = Visibility.Collapsed;
			EditPublicUserProfileView.Visibility = Visibility.Visible;
			(EditPublicUserProfileView.DataContext as PublicUserProfileSecondViewModel)?.InitializeAsync(
				((PublicUserProfileViewModel)DataContext).User.Id);
		}
	}
}
