using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел двухфакторной аутентификации.
    /// </summary>
    public partial class TwoFAuthenticationView : UserControl
    {
        public TwoFAuthenticationView()
        {
            // Loads the XAML markup of this section; without the call the control shows nothing.
            InitializeComponent();
        }
    }
}
