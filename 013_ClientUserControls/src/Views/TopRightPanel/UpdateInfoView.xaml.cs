/*
 * Code-behind for an update-info view that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.TopRightPanel
{
	public partial class UpdateInfoView : UserControl
	{
		public UpdateInfoView()
		{
			InitializeComponent();
		}
	}
}
