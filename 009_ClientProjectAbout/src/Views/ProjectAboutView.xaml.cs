using System.Windows.Documents;
using System.Windows.Navigation;
using ClientProjectAbout.ViewModels;

namespace ClientProjectAbout.Views
{
    /// <summary>
    /// The project's description, stages, GIP, members and recent history. Links inside the
    /// description go to the view model's link handler.
    /// </summary>
    public partial class ProjectAboutView
    {
        public ProjectAboutView()
        {
            InitializeComponent();
            InfoViewer.AddHandler(Hyperlink.RequestNavigateEvent, new RequestNavigateEventHandler(OnRequestNavigate));
        }

        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            (DataContext as ProjectAboutViewModel)?.HandleUrlRequestNavigateEventCommand.Execute(e.Uri);
            e.Handled = true;
        }
    }
}
