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
        /// Enables the accept button once the bottom of the text is visible. Nothing
        /// here disables it again.
        /// </summary>
        private void MainTextScrollViewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight - 1.0)
            {
                PART_DefaultFocusButton.IsEnabled = true;
            }
        }
    }
}
