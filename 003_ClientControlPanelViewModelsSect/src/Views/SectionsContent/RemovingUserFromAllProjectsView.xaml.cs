using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел удаления пользователя из всех проектов.
    /// </summary>
    public partial class RemovingUserFromAllProjectsView : UserControl
    {
        public RemovingUserFromAllProjectsView()
        {
            InitializeComponent();
        }
    }
}
