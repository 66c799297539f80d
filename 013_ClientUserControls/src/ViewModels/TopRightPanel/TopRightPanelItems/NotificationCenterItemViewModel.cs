/*
 * Holds one notification-center entry for binding: a title, an icon, a timestamp, a caption with
 * the time of day, a read flag and the message body rendered as a FlowDocument. All values except
 * MessageTime and IsRead are set once in the constructor through private setters. Links inside the
 * rendered message go through HandleUrlRequestNavigateEventCommand. That command routes in-app
 * links to the navigation logic, hands other links to the operating system, and shows a dialog
 * when the system cannot open them.
 */
using ClientCommand;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.MessageConverter;
using ClientExtensions.Types;
using ClientLogic;
using System;
using System.Windows.Documents;
using Prism.Mvvm;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems
{
    public sealed class NotificationCenterItemViewModel : BindableBase
    {
        private IconType icon;

        private string title;

        private DateTime date_time_message;

        private string message_time;

        private FlowDocument message;

        private bool is_read;

        /// <summary>
        /// Each setter here returns early when the value is unchanged, so PropertyChanged fires
        /// only on a real change.
        /// </summary>
        public IconType Icon {
            get => icon;
            private set
            {
                if (icon == value) return;
                icon = value;
                RaisePropertyChanged();
            }
        }

        public string Title
        {
            get => title;
            private set
            {
                if (title == value) return;
                title = value;
                RaisePropertyChanged();
            }
        }

        public DateTime DateTimeMessage
        {
            get => date_time_message;
            private set
            {
                if (date_time_message == value) return;
                date_time_message = value;
                RaisePropertyChanged();
            }
        }

        public string MessageTime
        {
            get => message_time;
            // Unlike the constructor-only properties, MessageTime and IsRead have public setters,
            // so the view or owning code can overwrite them later.
            set
            {
                if (message_time == value) return;
                message_time = value;
                RaisePropertyChanged();
            }
        }

        public FlowDocument Message
        {
            get => message;
            private set
            {
                if (message == value) return;
                message = value;
                RaisePropertyChanged();
            }
        }

        public bool IsRead
        {
            get => is_read;
            set
            {
                if (is_read == value) return;
                is_read = value;
                RaisePropertyChanged();
            }
        }
        public IAsyncCommand<Uri> HandleUrlRequestNavigateEventCommand { get; }

        public NotificationCenterItemViewModel(string title, string message, IconType icon_type, DateTime date_time)
        {
            Title = title;
            // The raw text is cleaned by CleanStringToUserSyntaxString first, and only the cleaned
            // string is parsed into the FlowDocument.
            Message = MessageConverter.TALDANEXSyntaxToFlowDocument(MessageConverter.CleanStringToUserSyntaxString(message, true, false));
            Icon = icon_type;
            DateTimeMessage = date_time;
            // Only the time of day from date_time is used. For 14:05 the caption becomes "[
            // Сегодня в 14:05 ]", with the exact time format taken from the current culture.
            MessageTime = "[ Сегодня в " + date_time.ToShortTimeString() + " ]";
            HandleUrlRequestNavigateEventCommand = new AsyncCommand<Uri>(async uri =>
            {
                // Links recognised by TaldanexUrlFormat are opened inside the application, and the
                // handler returns so they never reach Process.Start.
                if (TaldanexUrlFormat.IsTaldanexUrl(uri.OriginalString))
                {
                    LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl(uri.OriginalString);
                    return;
                }

                try
                {
                    // Other links are started through the shell in their absolute form. A
                    // Win32Exception, raised when no program can open the link, becomes an
                    // information dialog; any other exception is not caught here.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri.AbsoluteUri));
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Ссылка не действительна либо не удалось запустить связанное со ссылкой приложение, приложение не найдено или оно отсутствует в списке программ по умолчанию.", title: "Ошибка перехода по ссылке");
                }
            });
        }
    }
}
