using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел блокировки пользователей.
    /// </summary>
    public partial class BanUserInTaldanexView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public BanUserInTaldanexView()
        {
            InitializeComponent();
        }
    }
}
