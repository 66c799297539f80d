/*
 * Code-behind for a profile view that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.Profiles
{
	public partial class PublicUserProfileSecondView : UserControl
	{
		public PublicUserProfileSecondView()
		{
			InitializeComponent();
		}
	}
}
