/*
 * Code-behind for the private items page; its view-source filter hides private items marked not
 * visible.
 */
using System.Windows.Controls;
using System.Windows.Data;
using ClientUserControls.ViewModels.CommonItem;

namespace Client3.Views
{
    /// <summary>
    /// Логика взаимодействия для PagePrivatsView.xaml
    /// </summary>
    public partial class PagePrivatsView : UserControl
    {
        public PagePrivatsView()
        {
            this.InitializeComponent();
        }

        private void PrivatesViewSource_OnFilter(object sender, FilterEventArgs e)
        {
            // Items of other types keep the default Accepted value of true, so only
            // PrivatItemViewModel items with IsVisible false are filtered out.
            if (e.Item is PrivatItemViewModel elem)
                e.Accepted = elem.IsVisible;
        }
    }
}
