using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел принудительной перезагрузки пользователей.
    /// </summary>
    public partial class ForceUserResetView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public ForceUserResetView()
        {
            InitializeComponent();
        }
    }
}
