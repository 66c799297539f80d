using System.Windows;
using System.Windows.Controls;
using ClientDialogControl.ViewModels;
using ClientExtensions.Types;

namespace ClientDialogControl.Views
{
    /// <summary>
    /// Text input shown by PrismDialogLogic under the name "DialogInputEditTextView"; its view
    /// model is ViewModels.DialogInputEditTextViewModel.
    /// </summary>
    public partial class DialogInputEditTextView : UserControl
    {
        public DialogInputEditTextView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Focuses the box and applies the view model's SelectionType to the text it was opened with.
        /// </summary>
        private void DialogInputEditTextView_OnLoaded(object sender, RoutedEventArgs e)
        {
            string text = InputTextBox.Text ?? string.Empty;
            InputTextBox.Focus();
            switch ((DataContext as DialogInputEditTextViewModel)?.SelectionType)
            {
                case TextSelectionType.All:
                    InputTextBox.SelectAll();
                    break;
                case TextSelectionType.NameFile:
                    int dot = text.LastIndexOf('.');
                    InputTextBox.Select(0, dot > 0 ? dot : text.Length);
                    break;
                case TextSelectionType.Word:
                    int space = text.IndexOf(' ');
                    InputTextBox.Select(0, space > 0 ? space : text.Length);
                    break;
                default:
                    InputTextBox.CaretIndex = text.Length;
                    break;
            }
        }
    }
}
