/*
 * Drives the search box and search button of a private-messages view, forwarding to a data context
 * that implements ISearchableMassagesViewModel. The button's icon doubles as search state: Close
 * means results are open, so the next click or Escape runs CloseSearchMessagesResultPanel, clears
 * the text and restores the Search icon.
 */
namespace ClientUserControls.Views.MessageManager
{
    using System.Windows.Controls;
    using System.Windows.Input;

    using ClientExtensions.Contracts.Chats;
    using ClientExtensions.Types;
    using ClientUserControls.Controls;

    public partial class PrivateMessagesView : UserControl
    {
        public PrivateMessagesView()
        {
            InitializeComponent();
        }

        private void SearchButtonEx_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A Close icon means a search is active, so this click ends it instead of searching
            // again.
            if (SearchButtonEx.Icon == IconType.Close && DataContext is ISearchableMassagesViewModel searchableMassagesViewModel)
            {
                searchableMassagesViewModel.CloseSearchMessagesResultPanel.Execute(null);
                SearchTextBoxEx.Text = string.Empty;
                SearchButtonEx.Icon = IconType.Search;
            }
            else if (DataContext is ISearchableMassagesViewModel searchableMassagesViewModels && !string.IsNullOrWhiteSpace(SearchTextBoxEx.Text))
            {
                // The typed text is the command parameter; blank text or a non-searchable
                // DataContext makes the click do nothing.
                searchableMassagesViewModels.SendSearchTextAsyncCommand.ExecuteAsync(SearchTextBoxEx.Text);
                SearchButtonEx.Icon = IconType.Close;
            }
        }

        private void SearchTextBoxEx_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Blank text leaves the icon unchanged.
                case Key.Return when string.IsNullOrWhiteSpace(SearchTextBoxEx.Text):
                    {
                        return;
                    }

                case Key.Return:
                    {
                        // Only the icon changes here; this handler runs no search command.
                        SearchButtonEx.Icon = IconType.Close;
                        break;
                    }

                // The cast assumes the sender is a TextBoxEx.
                case Key.Escape when ((TextBoxEx)sender).DataContext is ISearchableMassagesViewModel searchableMassagesViewModel:
                    {
                        searchableMassagesViewModel.CloseSearchMessagesResultPanel.Execute(null);
                        SearchTextBoxEx.Text = string.Empty;
                        SearchButtonEx.Icon = IconType.Search;
                        break;
                    }
            }
        }
    }
}
