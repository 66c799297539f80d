using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел сброса пароля.
    /// </summary>
    public partial class ResetPasswordView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public ResetPasswordView()
        {
            InitializeComponent();
        }
    }
}
