using System.Windows.Controls;
using ClientControlPanel.ViewModels.SectionsContent;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел чёрных списков приватных чатов; смена вкладки и ввод в полях поиска передаются
    /// командам модели представления.
    /// </summary>
    public partial class PrivateChannelBlackListView : UserControl
    {
        public PrivateChannelBlackListView()
        {
            InitializeComponent();
        }

        private PrivateChannelBlackListViewModel ViewModel => DataContext as PrivateChannelBlackListViewModel;

        private void TabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes of the lists inside the tabs bubble up here as well.
            if (e.OriginalSource == sender)
                ViewModel?.BlackListSelectedTabChangedCommand.Execute(((TabControl)sender).SelectedItem);
        }

        /// <summary>Only typing searches; the view model clearing a search text on a tab change does not.</summary>
        private static void Search(object text_box, System.Windows.Input.ICommand command)
        {
            if (((TextBox)text_box).IsKeyboardFocused)
                command?.Execute(null);
        }

        private void OwnerSearch_OnTextChanged(object sender, TextChangedEventArgs e) => Search(sender, ViewModel?.SearchOwnerCommand);

        private void BlockedSearch_OnTextChanged(object sender, TextChangedEventArgs e) => Search(sender, ViewModel?.SearchBlockedCommand);

        private void ServerOwnerSearch_OnTextChanged(object sender, TextChangedEventArgs e) => Search(sender, ViewModel?.ServerSearchCommand);

        private void ServerBlockedSearch_OnTextChanged(object sender, TextChangedEventArgs e) => Search(sender, ViewModel?.BlockedServerSearchCommand);
    }
}
