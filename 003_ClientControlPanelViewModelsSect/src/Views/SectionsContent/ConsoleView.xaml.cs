using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел консоли сервера.
    /// </summary>
    public partial class ConsoleView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public ConsoleView()
        {
            InitializeComponent();
        }
    }
}
