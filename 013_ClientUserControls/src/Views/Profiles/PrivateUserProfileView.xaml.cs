/*
 * Code-behind that gives FullNameStackPanel a new width whenever the control's size changes, based
 * on half the grid width minus the avatar panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Views.Profiles
{
	public partial class PrivateUserProfileView : UserControl
	{
		public PrivateUserProfileView()
		{
			InitializeComponent();

			SizeChanged += OnSizeChanged;
		}

		private void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			var sizeWidth = Grid.ActualWidth / 2 - AvatarStackPanel.ActualWidth;
			// Widths under 651 lose another 100 and are clamped at zero: a grid of 1200 and an
			// avatar of 100 give 500, so the panel gets 400.
			FullNameStackPanel.Width = Math.Max(0, sizeWidth < 651 ? sizeWidth - 100 : sizeWidth);
		}
	}
}
