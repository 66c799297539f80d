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

        /// <summary>The letter body is the view model's document, edited in place.</summary>
        private void LetterText_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is ViewModels.CreateKitLetterViewModel view_model)
                LetterText.Document = view_model.Text;
        }
    }
}
