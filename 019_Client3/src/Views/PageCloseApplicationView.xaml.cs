/*
 * Code-behind for the close-application page; it only loads its markup.
 */
using System.Windows.Controls;

namespace Client3.Views
{
	public partial class PageCloseApplicationView : UserControl
	{
		public PageCloseApplicationView()
		{
			InitializeComponent();
		}
	}
}
