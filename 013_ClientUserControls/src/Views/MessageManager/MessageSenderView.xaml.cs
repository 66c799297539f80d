/*
 * Hosts two message editors, a code editor and a formatted editor, and sends every insertion to
 * the one chosen by the bound IMessageSender's IsCodeMessageEditor. It exposes three commands to
 * the XAML: reverse the text, insert an emoji and insert a quick image. The constructor also
 * subscribes to three aggregator events: mention text, reply quote and message edit. Each handler
 * acts only when the event's chat id and channel flag match this sender's IdOwner and
 * IsChannelMessage, so among several sender views only the matching one reacts.
 */
using ClientExtensions.Contracts.Chats;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.MessageConverter;
using ClientExtensions.Models;
using ClientExtensions.Types.Records.Chat;
using ClientUserControls.Events.Chat;
using ClientUserControls.Events.Chat.ClassesForEvents;
using Prism.Events;
using Prism.Ioc;
using System;
using System.Windows.Controls;
using ClientCommand;


namespace ClientUserControls.Views.MessageManager
{
    /// <summary>
    /// Логика взаимодействия для MessageSenderView.xaml
    /// </summary>
    public partial class MessageSenderView : UserControl
    {
        #region [Props]
        public SyncCommand ReverseTextMessageCommand { get; }

        public SyncCommand<string> InsertEmojiCommand { get; }

        public SyncCommand<ImagePreviewItem> InsertQuickImageCommand { get; }
        #endregion 

        #region [Ctor's]
        public MessageSenderView()
        {
            InitializeComponent();

            // The commands exist as soon as the control is built but do nothing until the
            // DataContext implements IMessageSender.
            ReverseTextMessageCommand = new SyncCommand(() =>
            {
                if (DataContext is IMessageSender messageSender)
                {
                    if (messageSender.IsCodeMessageEditor)
                    {
                        CodeMessage.ReverseTextMessage();
                    }
                    else
                    {
                        FormattedMessage.ReverseTextMessage();
                    }
                }
            });


            InsertEmojiCommand = new SyncCommand<string>((s) =>
            {
                if (DataContext is IMessageSender messageSender)
                {
                    if (messageSender.IsCodeMessageEditor)
                    {
                        // The code editor takes a raw paste at the caret, while the formatted
                        // editor inserts the same string as text.
                        CodeMessage.Paste(s);
                    }
                    else
                    {
                        FormattedMessage.InsertText(s);
                    }
                }
            });


            InsertQuickImageCommand = new SyncCommand<ImagePreviewItem>((s) =>
            {
                // AddImage registers the preview with the sender, and a null result skips the
                // insertion entirely.
                if (DataContext is IMessageSender messageSender &&
                    messageSender.AddImage(s) is {} modelImage)
                {
                    if (messageSender.IsCodeMessageEditor)
                    {
                        // The markup refers to the image only by its Id; for example, Id 7 gives
                        // <img>7</img>.
                        CodeMessage.Paste($"<img>{modelImage.Id}</img>");
                    }
                    else
                    {
                        // The formatted editor receives the same markup, wrapped as an
                        // MsgInlineUiContainer object instead of plain text.
                        FormattedMessage.InsertObject<MsgInlineUiContainer>($"<img>{modelImage.Id}</img>");
                    }
                }
            });


            // Подписка для того, чтобы обрабатывать Event Клика мыши по ссылке 
            // с Id пользователя и вставлять Id как ссылку в messageSenderView области
            ContainerLocator.Current.Resolve<IEventAggregator>().GetEvent<SendTextToMessageSenderEvent>().Subscribe((data) =>
            {
                // The id in the event payload is inserted only when both the chat id and the
                // channel flag match this sender.
                if (DataContext is IMessageSender messageSender &&
                messageSender.IdOwner == data.id_chat &&
                messageSender.IsChannelMessage == data.is_channel)
                {
                    if (messageSender.IsCodeMessageEditor)
                    {
                        // A trailing ", " separates the inserted id from what follows, and focus
                        // moves to the editor so typing continues there.
                        CodeMessage.Paste(data.text + ", ");
                        CodeMessage.Focus();
                    }
                    else
                    {
                        FormattedMessage.InsertText(data.text + ", ");
                        FormattedMessage.Focus();
                    }
                }
            });

            // Сообщение о резльтатах ответа на сообщение для нужного получателя
            // Данные передаются в UI через ValueType -> RReplyMessagePayload
            ContainerLocator.Current.Resolve<IEventAggregator>().GetEvent<ReplyMessageSentEvent>().Subscribe(
            (RReplyMessagePayload payload) =>
            {
                // The payload's Sender, not its receiver, is compared with IdOwner.
                if (DataContext is IMessageSender messageSender &&
                    messageSender.IdOwner == payload.Sender &&
                    messageSender.IsChannelMessage == payload.IsChannel)
                {
                    // The quote's link packs the message id, channel flag, sender and receiver,
                    // each followed by a slash. The header is the owner name, escaped because it
                    // sits inside an attribute value, followed by the formatted date. The body is
                    // the quoted message as given.
                    string message = $"<quote link=\"taldanex://reply/" +
                                     $"{payload.IdMessage}/{payload.IsChannel}/" +
                                     $"{payload.Sender}/{payload.Reciever}/\" " +
                                     $"header=\"{payload.MessageOwnerName.Escape()} {payload.Date:dd.MM.yyy HH:mm}\">" +
                                     $"{payload.Message}</quote>";

                    if (messageSender.IsCodeMessageEditor)
                    {
                        CodeMessage.Paste(message);
                        CodeMessage.Focus();
                    }
                    else
                    {
                        // In formatted mode the quote becomes an MsgQuote object; the code editor
                        // gets the raw markup.
                        FormattedMessage.InsertObject<MsgQuote>(message);
                        FormattedMessage.Focus();
                    }
                }
            });

            ContainerLocator.Current.Resolve<IEventAggregator>().GetEvent<MessageEditEvent>()
                .Subscribe(data =>
            {
                // Edit events with a null Message are ignored even when the ids match.
                if (DataContext is IMessageSender sender
                && sender.IdOwner == data.IdOwner
                && sender.IsChannelMessage == data.IsChannelMessage
                && data.Message != null)
                {
                    // Only view model properties are set here, to the edited message's id and its
                    // text, and the editors are not written to directly. The active editor then
                    // gets focus.
                    sender.IdEditMessage = data.IdMessage;
                    sender.EditMessage = data.Message;
                    sender.Message = data.Message;

                    if (sender.IsCodeMessageEditor)
                    {
                        CodeMessage.Focus();
                    }
                    else
                    {
                        FormattedMessage.Focus();
                    }
                }
            });
        }

        #endregion

        /// <summary>
        /// The editors accept only text by themselves; files dragged over the sender are let in, so
        /// the drop reaches DropImagesCommand.
        /// </summary>
        private void OnPreviewDragOver(object sender, System.Windows.DragEventArgs e)
        {
            // Data without files returns unhandled and keeps the default drag behavior.
            if (!e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop)) return;
            e.Effects = System.Windows.DragDropEffects.Copy;
            e.Handled = true;
        }
    }
}
