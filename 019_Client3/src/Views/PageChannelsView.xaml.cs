/*
 * Filters the channels view source, hiding ChannelItemViewModel entries whose IsVisible is false;
 * other items keep the default Accepted value of true.
 */
using System.Windows.Controls;
using System.Windows.Data;
using ClientUserControls.ViewModels.CommonItem;

namespace Client3.Views
{
    /// <summary>
    /// Логика взаимодействия для PageChannelsView.xaml
    /// </summary>
	public partial class PageChannelsView : UserControl
	{
		public PageChannelsView()
		{
			InitializeComponent();
		}

		private void ChannelsViewSource_OnFilter( object sender, FilterEventArgs e )
		{
			if (e.Item is ChannelItemViewModel item)
			{
				e.Accepted = item.IsVisible;
			}
		}
	}
}
