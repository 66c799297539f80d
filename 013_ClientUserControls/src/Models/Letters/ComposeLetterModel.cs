/*
 * View model for the compose-letter screen. It keeps the sender mailbox, the recipients, mailbox
 * search results and attachments in private collections and exposes each to the UI through a
 * read-only wrapper. Mailbox search is delayed by a one-second `DispatcherTimer`: `SearchMailbox`
 * stores the query and starts the timer, and the tick runs the server search. Attachments live in
 * an `AttachmentsModel`, and a collection-changed handler copies its adds and removes into the
 * local list. `SendLetterAsync` rechecks the sender's rights, converts the `FlowDocument` to HTML,
 * validates and uploads the attachments, then creates one letter per recipient.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Documents;
using System.Windows.Markup;
using ClientUserControls.Models.Letters.Data;
using ClientWebConverter;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LetterType;
using Extensions.Enums.Communication;
using Extensions.Interfaces.Logic.MainServer;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;

namespace ClientUserControls.Models.Letters
{
    public sealed class ComposeLetterModel : BindableBase
    {
        /// <summary>
        /// Used to fetch the current user's profile, whose mailbox is the fallback sender wherever
        /// sending rights are missing.
        /// </summary>
        private readonly IGeneralInfoLogic general_info_logic;

        private readonly int selected_mailbox_id;
        /// <summary>
        /// Started by `SearchMailbox`; `Timer_Tick` stops it, so each start produces at most one
        /// search.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer timer;

        /// <summary>
        /// Written by `SearchMailbox` and read later by `SearchingAsync` when the timer fires, so
        /// the search uses the most recently entered values.
        /// </summary>
        private string search_text;
        private bool is_searching_in_senders;
        /// <summary>
        /// A new source is created for every non-blank query and is cancelled when a new query
        /// arrives while a search is running.
        /// </summary>
        private CancellationTokenSource cancel_search;

        private ObservableCollection<CommonMailbox> recipients;
        private ObservableCollection<CommonMailbox> available_mailboxes;
        private ObservableCollection<AttachToSend> attachments;

        private bool is_searching;
        /// <summary>
        /// Callers read `Sender.First()` as the sending mailbox, so it must hold an entry before
        /// sending, adding recipients or uploading. Methods that change the sender clear it first.
        /// </summary>
        private ObservableCollection<CommonMailbox> sender;

        private string search_result_answer;
        private bool can_set_sender;

        /// <summary>
        /// Owns the attachment files and their validation and upload state. `attachments` only
        /// mirrors its collection.
        /// </summary>
        private AttachmentsModel attachments_model;

        public ReadOnlyObservableCollection<CommonMailbox> Sender { get; }
        public ReadOnlyObservableCollection<CommonMailbox> Recipients { get; }
        public ReadOnlyObservableCollection<CommonMailbox> AvailableMailboxes { get; }
        public ReadOnlyObservableCollection<AttachToSend> Attachments { get; }

        /// <summary>
        /// True while the server search awaits. `SearchMailbox` checks it to decide whether a
        /// running search must be cancelled.
        /// </summary>
        public bool IsSearching
        {
            get => is_searching;

            private set
            {
                if (is_searching == value) return;
                is_searching = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Holds the no-results message after a search that found nothing, and is empty otherwise.
        /// </summary>
        public string SearchResultAnswer
        {
            get => search_result_answer;

            private set
            {
                if (search_result_answer == value) return;
                search_result_answer = value;
                RaisePropertyChanged();
            }
        }

        public bool CanSetSender
        {
            get => can_set_sender;

            private set
            {
                if (can_set_sender == value) return;
                can_set_sender = value;
                RaisePropertyChanged();
            }
        }

        public ComposeLetterModel(int selected_mailbox_id)
        {

            general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;

            // Sets a one-second pause between starting the timer and running the search.
            timer = new System.Windows.Threading.DispatcherTimer { Interval = new TimeSpan(0, 0, 1) };
            timer.Tick += Timer_Tick;

            this.selected_mailbox_id = selected_mailbox_id;

            sender = new ObservableCollection<CommonMailbox>();
            Sender = new ReadOnlyObservableCollection<CommonMailbox>(sender);

            recipients = new ObservableCollection<CommonMailbox>();
            Recipients = new ReadOnlyObservableCollection<CommonMailbox>(recipients);

            available_mailboxes = new ObservableCollection<CommonMailbox>();
            AvailableMailboxes = new ReadOnlyObservableCollection<CommonMailbox>(available_mailboxes);

            available_mailboxes = new ObservableCollection<CommonMailbox>();
            AvailableMailboxes = new ReadOnlyObservableCollection<CommonMailbox>(available_mailboxes);

            attachments = new ObservableCollection<AttachToSend>();
            Attachments = new ReadOnlyObservableCollection<AttachToSend>(attachments);

#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            // Not awaited, so `Sender` can still be empty for a short time after construction.
            SetSenderAsync(selected_mailbox_id).ForgetSafely();
#pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            attachments_model = new AttachmentsModel();

            ((System.Collections.Specialized.INotifyCollectionChanged)attachments_model.Attachments).CollectionChanged += (sender, args) =>
            {
                switch (args.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        foreach (var attach in args.NewItems)
                        {
                            if (attach is AttachToSend attach_to_send)
                                attachments.Add(attach_to_send);
                            else
                                throw new ArgumentException("Ошибка при заполнении коллекции Attachments ");
                        }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        foreach (var attach in args.OldItems)
                        {
                            if (attach is AttachToSend attach_to_send)
                            {
                                attachments.Remove(attach_to_send);
                            }
                            else
                            {
                                throw new ArgumentException("Ошибка при удалении из коллекции Attachments ");
                            }
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("Ошибка во взаимодействии с коллекцией args");
                }
            };

        }

        /// <summary>
        /// Clears the previous results before searching and stops the timer so the tick does not
        /// repeat. The search itself is started without awaiting.
        /// </summary>
        private void Timer_Tick(object timer_sender, EventArgs e)
        {
            available_mailboxes.Clear();
            timer.Stop();
#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            SearchingAsync().ForgetSafely();
#pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
        }

        /// <summary>
        /// Id 0 means no mailbox was chosen, so the user's own profile mailbox is used instead. If
        /// the user may not create letters from the resolved mailbox, the own mailbox becomes the
        /// sender. Example: id 7 without rights ends with the profile's mailbox in `sender`.
        /// </summary>
        private async Task SetSenderAsync(int selected_mailbox)
        {
            ILettersLogic letters_logic = CoreLogicFactory.Instance.LettersLogic;

            var mailbox_id = selected_mailbox;

            if (mailbox_id == 0)
            {
                CommonUser my_profile = await general_info_logic.GetMyProfileAsync(CancellationToken.None, true);
                mailbox_id = my_profile.IdMailbox;
            }
            bool can_create_letter = await letters_logic.CanCreateLetterAsync(mailbox_id, CancellationToken.None);

            CommonMailbox common_mailbox;

            if (can_create_letter)
            {
                common_mailbox = await letters_logic.GetMailboxByIdAsync(mailbox_id, CancellationToken.None);
            }
            else
            {
                CommonUser my_profile = await general_info_logic.GetMyProfileAsync(CancellationToken.None, true);
                common_mailbox = await letters_logic.GetMailboxByIdAsync(my_profile.IdMailbox, CancellationToken.None);
            };

            // Adds without clearing, so this relies on running once, from the constructor, while
            // `sender` is still empty.
            sender.Add(common_mailbox);
        }
        /// <summary>
        /// Adds the user's own mailbox. Callers clear `sender` before calling it.
        /// </summary>
        private async Task SetUserMailboxAsSenderAsync()
        {
            CommonUser my_profile = await general_info_logic.GetMyProfileAsync(CancellationToken.None, true);

            CommonMailbox common_mailbox = await CoreLogicFactory.Instance.LettersLogic.GetMailboxByIdAsync(my_profile.IdMailbox, CancellationToken.None);

            sender.Add(common_mailbox);
        }

        /// <summary>
        /// A blank query does nothing. `is_searching_in_senders` chooses between searching only the
        /// user's own mailboxes and searching all mailboxes. Both searches ask for at most 10
        /// results and use the token of the latest query.
        /// </summary>
        private async Task SearchingAsync()
        {
            if (!string.IsNullOrWhiteSpace(search_text))
            {
                var letters_logic = CoreLogicFactory.Instance.LettersLogic;

                IsSearching = true;

                CommonMailbox[] search_result;

                if (is_searching_in_senders)
                    search_result = await letters_logic.SearchMyMailboxByNameAsync(search_text, 10, cancel_search.Token);
                else
                    search_result = await letters_logic.SearchMailboxByNameAsync(search_text, 10, cancel_search.Token);

                // Results are added to a list that `Timer_Tick` has already cleared.
                available_mailboxes.AddRange(search_result);

                IsSearching = false;

                SearchResultAnswer = available_mailboxes.Count < 1 ? "Не найден ни один почтовый ящик" : string.Empty;
            }
        }

        /// <summary>
        /// Uploads each attachment body under the current sender's id and returns the server ids in
        /// list order. With no attachments it returns an empty array and makes no calls.
        /// </summary>
        private async Task<int[]> SendAttachmentsAsync()
        {
            if (attachments.Count == 0) return new int[0];

            var attachments_id_list = new System.Collections.Generic.List<int>();

            ILettersLogic letters_logic = CoreLogicFactory.Instance.LettersLogic;


            foreach (AttachToSend attach in Attachments)
            {
                int? attachment_id = await letters_logic.SendBodyAttachmentAsync(attach.FileBody, attach.FileName, Sender.First().Id, CancellationToken.None);

                attachments_id_list.Add(attachment_id.Value);
            }

            return attachments_id_list.ToArray();

        }
        public async Task SendLetterAsync(FlowDocument text, string theme)
        {
            // Rights are checked again because the sender may have changed since it was chosen.
            var can_create_letter = await CoreLogicFactory.Instance.LettersLogic.CanCreateLetterAsync(Sender.First().Id, CancellationToken.None);

            // Without rights nothing is sent: the user is warned and the sender is reset to the
            // own mailbox, so the user can try again.
            if (!can_create_letter)
            {
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Нет прав на отправку писем с этого почтового ящика", CancellationToken.None, "Предупреждение");

                CommonUser my_profile = await general_info_logic.GetMyProfileAsync(CancellationToken.None, true);
                CommonMailbox common_mailbox = await CoreLogicFactory.Instance.LettersLogic.GetMailboxByIdAsync(my_profile.IdMailbox, CancellationToken.None);

                sender.Clear();
                sender.Add(common_mailbox);

                return;
            }
            // A blank theme is replaced by a fixed placeholder text.
            string letter_theme = string.IsNullOrWhiteSpace(theme) ? "(без темы)" : theme;

            // The rich text is serialized to XAML first, because the converter takes XAML and
            // produces the HTML body.
            string xaml_text = XamlWriter.Save(text);

            var html_text = HtmlFromXamlConverter.ConvertXamlToHtml(xaml_text);

            // Must finish before the `HasError` check, which reads the flags this step sets.
            await attachments_model.UploadAndValidateAttachmentsAsync();

            // Any failing file stops the whole send. The dialog quotes the allowed size, formatted
            // with two decimals.
            if (attachments_model.Attachments.Any(attach => attach.HasError))
            {
                var dialog_message_error = $"Не удалось отправить письмо из-за прикрепленных файлов, возможные причины: \r\n - Ошибка доступа к файлу \r\n - Размер файла превышает допустимый({IOClass.ConvertSizeToString(attachments_model.AllowedAttachmentSize, 2)}) " +
                    $"\r\n - Возможно файл открыт или занят";

                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(dialog_message_error, CancellationToken.None, "Предупреждение");
                return;
            }

            var attachments_id = await SendAttachmentsAsync();

            // Creates a separate letter for each recipient with the same theme, body and
            // attachment ids. With no recipients, no letter is created, although the attachments
            // have already been uploaded.
            foreach (CommonMailbox recipient in Recipients)
                await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(CoreLogicFactory.Instance.LettersLogic.CreateLetterAsync((CommonLetter.LType)LetterType.Внутренний, letter_theme, html_text, attachments_id, Sender.First().Id, recipient.Id, CancellationToken.None));
        }
        /// <summary>
        /// A null attachment is ignored. Otherwise the file path is started as a process on a
        /// thread-pool thread, which opens it through the system.
        /// </summary>
        public async Task OpenAttachToSendAsync(AttachToSend attach_to_send)
        {
            if (attach_to_send == null) return;

            await Task.Run(() =>
            {
                var process = new System.Diagnostics.Process()
                {
                    StartInfo = new System.Diagnostics.ProcessStartInfo(attach_to_send.FilePath)
                };
                process.Start();
            });
        }
        /// <summary>
        /// Saves the query for the timer. If a search is running, it is cancelled and its results
        /// are cleared. A blank query clears the results and stops the timer. Any other query gets
        /// a new cancellation source and starts the timer.
        /// </summary>
        public void SearchMailbox(string search_text, bool is_searching_in_senders)
        {
            this.is_searching_in_senders = is_searching_in_senders;
            this.search_text = search_text;

            if (IsSearching)
            {
                cancel_search.Cancel();
                timer.Stop();

                available_mailboxes.Clear();
                IsSearching = false;
            }

            if (string.IsNullOrWhiteSpace(this.search_text))
            {
                IsSearching = false;
                timer.Stop();

                available_mailboxes.Clear();
            }
            else
            {
                // A new source is needed because a cancelled one cannot be reused for the next
                // search.
                cancel_search = new CancellationTokenSource();

                timer.Start();
            }
        }
        /// <summary>
        /// The sender's own mailbox is rejected with a warning. A mailbox already in the list is
        /// removed and added again, so ids stay unique and the re-added entry moves to the end.
        /// </summary>
        public async Task AddRecipientAsync(CommonMailbox mailbox)
        {
            if (mailbox == null) return;

            if (sender.First().Id == mailbox.Id)
            {
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Невозможно отправить письмо на свой почтовый ящик", CancellationToken.None, "Предупреждение");
                return;
            }

            var mailbox_exist = recipients.FirstOrDefault(m => m.Id == mailbox.Id);

            if (mailbox_exist != null)
                recipients.Remove(mailbox_exist);

            recipients.Add(mailbox);
        }

        /// <summary>
        /// The new sender replaces the old one only if the user may create letters from it.
        /// Otherwise the user is warned, and if a sender was set, it is reset to the own mailbox;
        /// an empty sender stays empty.
        /// </summary>
        public async Task AddSenderAsync(CommonMailbox mailbox)
        {
            if (mailbox == null) return;

            var can_create_letter = await CoreLogicFactory.Instance.LettersLogic.CanCreateLetterAsync(mailbox.Id, CancellationToken.None);

            if (!can_create_letter)
            {
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Недостаточно прав на отправку писем с этого почтового ящика", CancellationToken.None, "Предупреждение");

                if (sender.Count > 0)
                {
                    sender.Clear();
                    await SetUserMailboxAsSenderAsync();
                }
                return;
            }

            if (sender.Count > 0)
            {
                sender.Clear();
            }
            sender.Add(mailbox);

        }
        /// <summary>
        /// Removes by id and does nothing if no recipient has that id.
        /// </summary>
        public void RemoveRecipient(int mailbox_id)
        {
            var mailbox = recipients.FirstOrDefault(m => m.Id == mailbox_id);
            if (mailbox != null) recipients.Remove(mailbox);
        }
        /// <summary>
        /// Opens a multi-select file dialog; if it is cancelled, nothing changes. The chosen paths
        /// are passed to `AttachmentsModel`, whose collection change then reaches `attachments`
        /// through the constructor's handler.
        /// </summary>
        public async Task AddAttachmentAsync()
        {
            var dialog = new OpenFileDialog
            {
                Multiselect = true,
                Filter = "All files (*.*)|*.*",
                CheckFileExists = true,
                CheckPathExists = true
            };
            if (dialog.ShowDialog() != true) return;


            if (attachments_model == null)
            {
                attachments_model = new AttachmentsModel();
            }

            await attachments_model.AddAttachmentsAsync(dialog.FileNames);
        }
        /// <summary>
        /// Removing from `AttachmentsModel` also removes the entry from `attachments`, through the
        /// mirror handler.
        /// </summary>
        public void RemoveAttachment(AttachToSend attach_to_send)
        {
            attachments_model.RemoveAttachment(attach_to_send);
        }


    }
}
