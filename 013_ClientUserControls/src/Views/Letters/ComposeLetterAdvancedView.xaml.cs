/*
 * Code-behind for the advanced letter composition control; the constructor only loads the layout
 * defined in XAML.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.Letters
{
    /// <summary>
    /// Interaction logic for ComposeLetterAdvancedView.xaml
    /// </summary>
    public partial class ComposeLetterAdvancedView : UserControl
    {
        public ComposeLetterAdvancedView()
        {
            InitializeComponent();
        }
    }
}
