/*
 * Code-behind that passes clicks handled by ActionButtonsClicked on as the public
 * ActionButtonClicked event, with this control as the sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Views.Profiles
{
	public partial class EditPublicUserProfileView : UserControl
	{
		public event EventHandler ActionButtonClicked;

		public EditPublicUserProfileView()
		{
			InitializeComponent();
		}

		private void ActionButtonsClicked(object sender, RoutedEventArgs e)
		{
			ActionButtonClicked?.Invoke(this, e);
		}
	}
}
