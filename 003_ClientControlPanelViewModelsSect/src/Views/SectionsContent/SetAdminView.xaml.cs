using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел прав администратора.
    /// </summary>
    public partial class SetAdminView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public SetAdminView()
        {
            InitializeComponent();
        }
    }
}
