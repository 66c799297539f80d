using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;
using Extensions.Logger;

namespace Client3.Views
{
	/// <summary>
	/// Логика взаимодействия для PageAuthorizationView.xaml
	/// </summary>
	public partial class PageAuthorizationView : UserControl
	{
		public PageAuthorizationView()
		{
			try
			{
				InitializeComponent();
			}
			catch (System.InvalidOperationException e)
			{
				// InvalidOperationException from PresentationFramework is logged at Debug level
				// and construction continues. Any other exception is rethrown.
				if (e.Source == "PresentationFramework")
					Log.Instance.ForMethod().Debug(e.Message);
				else
					throw;
			}
		}

		private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Process.Start(e.Uri.ToString());
		}
	}
}
