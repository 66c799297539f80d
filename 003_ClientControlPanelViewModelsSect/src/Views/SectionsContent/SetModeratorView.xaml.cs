using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел прав модераторов.
    /// </summary>
    public partial class SetModeratorView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public SetModeratorView()
        {
            InitializeComponent();
        }
    }
}
