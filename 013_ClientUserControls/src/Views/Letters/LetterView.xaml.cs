using System.Windows.Controls;

namespace ClientUserControls.Views.Letters
{
    /// <summary>
    /// Interaction logic for LetterView.xaml
    /// </summary>
    public partial class LetterView : UserControl
    {
        public LetterView()
        {
            // No code-behind logic here; the view is defined by its XAML.
            InitializeComponent();
        }
    }
}
