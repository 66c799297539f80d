using System.Windows.Controls;

namespace ClientUserControls.Views.Letters
{
    /// <summary>
    /// Interaction logic for PageLettersView.xaml
    /// </summary>
    public partial class PageLettersView : UserControl
    {
        public PageLettersView()
        {
            // No code-behind logic here; the view is defined by its XAML.
            InitializeComponent();
        }
    }
}
