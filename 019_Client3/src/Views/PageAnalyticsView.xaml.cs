using System.Windows;
using System.Windows.Controls;

namespace Client3.Views
{
	/// <summary>
	/// Логика взаимодействия для PageAnalyticsView.xaml
	/// </summary>
	public partial class PageAnalyticsView : UserControl
	{
		/// <summary>
		/// No logic beyond loading its XAML.
		/// </summary>
		public PageAnalyticsView()
		{
			InitializeComponent();
		}
	}
}
