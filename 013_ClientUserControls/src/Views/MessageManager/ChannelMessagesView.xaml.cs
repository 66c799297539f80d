/*
 * Drives the channel message search from code-behind, using the search button's icon as the only
 * record of whether results are open. A click on the close icon runs the view model's close
 * command, clears the text and restores the disabled search icon. Any other click with non-blank
 * text starts the async search command with that text and switches to the close icon. Keys in the
 * text box follow the same pattern: Return only changes the icon, and Escape closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClientExtensions.Contracts.Chats;
using ClientExtensions.Types;


namespace ClientUserControls.Views.MessageManager
{
    /// <summary>
    /// Логика взаимодействия для ChannelMessagesView.xaml
    /// </summary>
    public partial class ChannelMessagesView : UserControl
    {
        public ChannelMessagesView()
        {
            InitializeComponent();
        }
        private void SearchButtonEx_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // TimesCircle marks results as showing, so this click closes them instead of searching
            // again.
            if (SearchButtonEx.Icon == IconType.TimesCircle && DataContext is ISearchableMassagesViewModel searchableViewModel)
            {
                searchableViewModel.CloseSearchMessagesResultPanel.Execute(null);

                SearchTextBoxEx.Text = string.Empty;
                SearchButtonEx.Icon = IconType.SearchDisabled;
            }
            else
            {
                // Blank or whitespace-only text starts no search and leaves the icon as it was.
                if (DataContext is ISearchableMassagesViewModel searchPanelViewModel &&
                    !string.IsNullOrWhiteSpace(SearchTextBoxEx.Text))
                {
                    searchPanelViewModel.SendSearchTextAsyncCommand.ExecuteAsync(SearchTextBoxEx.Text);
                    SearchButtonEx.Icon = IconType.TimesCircle;
                }
            }
        }

        private void SearchTextBoxEx_OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Return with non-blank text only switches the icon to the close state; this
                // handler runs no search command itself.
                case Key.Return when !string.IsNullOrWhiteSpace(SearchTextBoxEx.Text):
                    SearchButtonEx.Icon = IconType.TimesCircle;
                    break;
                // Escape takes the view model from the sender's own DataContext, and the cast
                // needs the sender to be a TextBoxEx.
                case Key.Escape when ((Controls.TextBoxEx)sender).DataContext is ISearchableMassagesViewModel searchableViewModel:
                    searchableViewModel.CloseSearchMessagesResultPanel.Execute(null);

                    SearchTextBoxEx.Text = string.Empty;
                    SearchButtonEx.Icon = IconType.SearchDisabled;
                    break;
            }
        }
    }
}
