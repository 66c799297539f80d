using System.Windows.Controls;

namespace ClientProjectControl.Dialogs.Views
{
    /// <summary>
    /// Interaction logic for CreateKitLetterView.xaml
    /// </summary>
    public partial class CreateKitLetterView : UserControl
    {
        /// <summary>
        /// This view has no code-behind logic beyond loading its XAML.
        /// </summary>
        public CreateKitLetterView()
        {
            InitializeComponent();
        }
    }
}
