using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел доменной авторизации.
    /// </summary>
    public partial class DomainAuthorizationView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public DomainAuthorizationView()
        {
            InitializeComponent();
        }
    }
}
