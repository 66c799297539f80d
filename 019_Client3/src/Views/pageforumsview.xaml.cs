using System.Windows;
using System.Windows.Controls;

namespace Client3.Views
{
    /// <summary>
    /// Interaction logic for pageforumsview.xaml
    /// </summary>
    public partial class PageForumsView : UserControl
    {
        public PageForumsView()
        {
            // Builds the control from its XAML; named elements exist only after this call.
            InitializeComponent();
        }
    }

    
}
