using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел прав архивариуса.
    /// </summary>
    public partial class SetArchivistView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public SetArchivistView()
        {
            InitializeComponent();
        }
    }
}
