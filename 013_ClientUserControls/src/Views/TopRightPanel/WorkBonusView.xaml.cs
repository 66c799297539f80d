/*
 * Code-behind for a work-bonus view that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.TopRightPanel
{
	public partial class WorkBonusView : UserControl
	{
		public WorkBonusView()
		{
			InitializeComponent();
		}
	}
}
