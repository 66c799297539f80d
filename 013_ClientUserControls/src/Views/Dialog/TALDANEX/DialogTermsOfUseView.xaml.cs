using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog.TALDANEX
{
    /// <summary>
    /// Логика взаимодействия для DialogTermsOfUseView.xaml
    /// </summary>
    public partial class DialogTermsOfUseView : UserControl
    {
        public DialogTermsOfUseView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Enables the accept button only after a downward scroll reaches the very bottom. Nothing
        /// here disables it again.
        /// </summary>
        private void MainTextScrollViewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0
                && e.VerticalOffset + e.ViewportHeight == e.ExtentHeight)
            {
                PART_DefaultFocusButton.IsEnabled = true;
            }
        }
    }
}
