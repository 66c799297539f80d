/*
 * Code-behind that clears the search box when the popup closes, and closes the popup found by
 * FindVisualElementHelper when a menu item is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ClientExtensions.Helpers;

namespace ClientUserControls.Views.TopRightPanel
{
	public partial class UsersOnlineView : UserControl
	{
		public UsersOnlineView()
		{
			InitializeComponent();
		}

		private void ButtonPopupControl_OnClosed(object sender, System.EventArgs e)
		{
			TextBoxExSearch.Clear();
		}

		private void MenuItem_OnClick(object sender, RoutedEventArgs e)
		{
			Popup popup = FindVisualElementHelper.GetPopup();
			// GetPopup may return no popup, and then nothing is closed.
			if (popup != null)
			{
				popup.IsOpen = false;
			}
		}
	}
}
