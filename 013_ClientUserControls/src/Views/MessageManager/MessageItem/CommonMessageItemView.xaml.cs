/*
 * Code-behind for a message item that shows a navigation button on hover and turns the selected
 * text in its message document into reply text. Both reply handlers build the same quoted string
 * from the current selection. Each then passes that string to a command on the data context, which
 * is cast to IMessageReply.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClientExtensions.Helpers.MessageConverter;
using ClientLogic;
using ClientUserControls.Controls.MessageBoxes;

namespace ClientUserControls.Views.MessageManager.MessageItem
{
    /// <summary>
    /// Defines default message view for announces, contacts and chats.
    /// </summary>
    public partial class CommonMessageItemView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommonMessageItemView"/> class.
        /// </summary>
        public CommonMessageItemView()
        {
            InitializeComponent();

            // Hooked on the whole control, so hovering anywhere over the item toggles the
            // navigation button.
            MouseEnter += UserTopSectionStackPanel_MouseEnter;
            MouseLeave += UserTopSectionStackPanelOnMouseLeave;
        }

        private void UserTopSectionStackPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            // With the flag false, the handler leaves the button's visibility as set in XAML.
            if (IsShowHistoryNavigationButton)
            {
                NavigateToMessageButton.Visibility = Visibility.Visible;
            }
        }

        private void UserTopSectionStackPanelOnMouseLeave(object sender, MouseEventArgs e)
        {
            if (IsShowHistoryNavigationButton)
            {
                // Hidden rather than Collapsed keeps the button's layout space, so the item does
                // not reflow on hover.
                NavigateToMessageButton.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Sets the visibility of a panel with buttons.
        /// </summary>
        public bool IsButtonsPanelVisible
        {
            get => (bool)GetValue(IsButtonsPanelVisibleProperty);
            set => SetValue(IsButtonsPanelVisibleProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show direct navigation button
        /// </summary>
        public bool IsShowHistoryNavigationButton
        {
            get => (bool)GetValue(IsShowHistoryNavigationButtonProperty);
            set => SetValue(IsShowHistoryNavigationButtonProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether [hide status for privates].
        /// </summary>
        /// <value><c>true</c> if [hide status for privates]; otherwise, <c>false</c>.</value>
        public bool HideStatusForPrivates
        {
            get => (bool)GetValue(HideStatusForPrivatesProperty);
            set => SetValue(HideStatusForPrivatesProperty, value);
        }


        /// <summary>
        /// Defaults: the buttons panel is shown, while the navigation button and private-status
        /// hiding are off.
        /// </summary>
        public static readonly DependencyProperty IsButtonsPanelVisibleProperty =
            DependencyProperty.Register("IsButtonsPanelVisible", typeof(bool), typeof(CommonMessageItemView),
                new PropertyMetadata(true));

        public static readonly DependencyProperty IsShowHistoryNavigationButtonProperty =
            DependencyProperty.Register("IsShowHistoryNavigationButton", typeof(bool), typeof(CommonMessageItemView),
                new PropertyMetadata(false));

        public static readonly DependencyProperty HideStatusForPrivatesProperty =
            DependencyProperty.Register("HideStatusForPrivates", typeof(bool), typeof(CommonMessageItemView),
                new PropertyMetadata(false));

        private void OnReply(object sender, MouseButtonEventArgs e)
        {
            var selection = FlowDocumentMessage.Selection;
            // An empty or absent selection gives a null reply. Otherwise the selection is
            // serialized, escaped, converted with the drive label and wrapped, so it becomes "...
            // " + converted text + " ...".
            var reply = selection is null || selection.IsEmpty
                ? null
                : "... " +
                  MessageViewerBox.SelectionToString(FlowDocumentMessage.Document, selection).EscapeInsideTag()
                  .CleanStringToUserSyntaxString(driveLabel:LANROTOGeneral.Instace.DriveLable) + " ...";
            // A direct cast: a null DataContext yields null and no command runs, but a non-null
            // one that is not IMessageReply throws InvalidCastException.
            var model = (ClientExtensions.Contracts.IMessageReply)DataContext;
            model?.ReplyAsyncCommand.Execute(reply);
        }

        private void OnCopyReply(object sender, MouseButtonEventArgs e)
        {
            var selection = FlowDocumentMessage.Selection;
            // Same quoting as OnReply; only the target command differs.
            var reply = selection is null || selection.IsEmpty
                ? null
                : "... " +
                  MessageViewerBox.SelectionToString(FlowDocumentMessage.Document, selection).EscapeInsideTag()
                  .CleanStringToUserSyntaxString(driveLabel: LANROTOGeneral.Instace.DriveLable) + " ...";
            var model = (ClientExtensions.Contracts.IMessageReply)DataContext;
            // The command receives null when nothing is selected.
            model?.CopyReplyAsyncCommand.Execute(reply);
        }
    }
}
