using System.Windows.Controls;

namespace ClientUserControls.Views.Letters
{
    /// <summary>
    /// Interaction logic for LettersListView.xaml
    /// </summary>
    public partial class LettersListView : UserControl
    {
        public LettersListView()
        {
            // No code-behind logic here; the view is defined by its XAML.
            InitializeComponent();
        }
    }
}
