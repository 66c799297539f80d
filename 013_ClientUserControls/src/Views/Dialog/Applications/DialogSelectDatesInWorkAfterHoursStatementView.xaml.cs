/*
 * Code-behind for the date-selection dialog that, when the left mouse button is released over a
 * TextBox, passes the click position to SetCaretUnderCursorPositionClick.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.DataGrid;
using ClientExtensions.Helpers.TextBoxHelper;

namespace ClientUserControls.Views.Dialog.Applications
{
    /// <summary>
    /// Логика взаимодействия для DialogSelectDatesInWorkAfterHoursStatementView.xaml
    /// </summary>
    public partial class DialogSelectDatesInWorkAfterHoursStatementView : UserControl
    {
        public DialogSelectDatesInWorkAfterHoursStatementView()
        {
            InitializeComponent();
        }

        private void UIElement_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Senders that are not a TextBox are ignored. The position is taken relative to the
            // TextBox itself, not the dialog.
            if (sender is TextBox textBoxSender)
            {
                Point clickPoint = e.GetPosition(textBoxSender);
                textBoxSender.SetCaretUnderCursorPositionClick(clickPoint);
            }
        }
    }
}
