/*
 * Code-behind that closes the MainButton popup when ControlPanelButton or ProgramAboutButton is
 * clicked, since both share one handler.
 */
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Views.TopRightPanel
{
	public partial class UserMenuView : UserControl
	{
		public UserMenuView()
		{
			InitializeComponent();

			ControlPanelButton.Click += ControlPanelButton_Click;
			ProgramAboutButton.Click += ControlPanelButton_Click;
		}

		private void ControlPanelButton_Click(object sender, RoutedEventArgs e)
		{
			MainButton.IsOpened = false;
		}
	}
}
