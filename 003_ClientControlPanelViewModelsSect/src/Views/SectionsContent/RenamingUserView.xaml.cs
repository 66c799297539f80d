using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел переименования пользователей.
    /// </summary>
    public partial class RenamingUserView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public RenamingUserView()
        {
            InitializeComponent();
        }
    }
}
