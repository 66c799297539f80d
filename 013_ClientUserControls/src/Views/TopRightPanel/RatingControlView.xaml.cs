/*
 * Code-behind for a rating view that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.TopRightPanel
{
	public partial class RatingControlView : UserControl
	{
		public RatingControlView()
		{
			InitializeComponent();
		}
	}
}
