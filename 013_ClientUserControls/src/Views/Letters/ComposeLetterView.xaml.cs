using System.Windows.Controls;

namespace ClientUserControls.Views.Letters
{
    /// <summary>
    /// Interaction logic for ComposeLetterView.xaml
    /// </summary>
    public partial class ComposeLetterView : UserControl
    {
        public ComposeLetterView()
        {
            // No code-behind logic here; the view is defined by its XAML.
            InitializeComponent();
        }
    }
}
