using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел подтверждения почты.
    /// </summary>
    public partial class ConfirmEmailView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public ConfirmEmailView()
        {
            InitializeComponent();
        }
    }
}
