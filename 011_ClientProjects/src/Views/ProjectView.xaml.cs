using System.Windows.Controls;

namespace ClientProjects.Views
{
    /// <summary>
    /// Страница проекта (registered as "ProjectView"); its view model is ViewModels.ProjectViewModel.
    /// </summary>
    public partial class ProjectView : UserControl
    {
        public ProjectView()
        {
            InitializeComponent();
        }
    }
}
