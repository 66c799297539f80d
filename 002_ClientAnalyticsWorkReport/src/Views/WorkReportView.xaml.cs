using System.Windows.Data;
using ClientAnalyticsWorkReport.CommonItems;

namespace ClientAnalyticsWorkReport.Views
{
    /// <summary>
    /// Логика взаимодействия для WorkReportView.xaml
    /// </summary>
    public partial class WorkReportView
    {
        public WorkReportView()
        {
            InitializeComponent();
        }

        private void ViewSource_OnFilter(object sender, FilterEventArgs e)
        {
            // Items that are not a WorkReport keep the default Accepted value and stay in the
            // grid.
            if (e.Item is WorkReport workReport)
                e.Accepted = workReport.IsVisible;
        }
    }
}
