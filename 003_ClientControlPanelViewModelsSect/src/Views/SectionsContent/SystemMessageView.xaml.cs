using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел системных сообщений.
    /// </summary>
    public partial class SystemMessageView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public SystemMessageView()
        {
            InitializeComponent();
        }
    }
}
