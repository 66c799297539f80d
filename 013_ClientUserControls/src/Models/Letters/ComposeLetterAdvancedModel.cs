/*
 * Backs a letter-composition view. It holds the chosen recipient mailbox, live recipient search
 * results, the reserved letter numbers and the attachments, each exposed as a read-only wrapper
 * over a private observable collection. Typing goes to SearchMailbox, which starts a short
 * DispatcherTimer whose tick clears old results and runs the server search. Attachments are added
 * and removed through an AttachmentsModel, and a handler set up in the constructor mirrors its
 * collection changes into the local attachments list. AddLetterAsync validates the input, uploads
 * attachments, creates the letter on the server and then drops the used number from the reserved
 * numbers kept in per-user local settings, which BookLetterNumberAsync fills and
 * SearchLetterNumberByName reads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using ClientExtensions.Contracts.Logic;
using ClientLogic;
using ClientUserControls.Models.Letters.Data;
using ClientWebConverter;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LetterType;
using Extensions.Exceptions.Net;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.LocalSettingsModels;
using Microsoft.Win32;
using Prism.Mvvm;
using static Extensions.LocalSettingsModels.LettersSettings;

namespace ClientUserControls.Models.Letters
{
    /// <summary> Модель данных для отображения в SendingLetterControl </summary>
    public sealed class ComposeLetterAdvancedModel : BindableBase
    {
        /// <summary>
        /// Search delay timer. Timer_Tick stops it before searching, so each Start call leads to at
        /// most one search.
        /// </summary>
        private readonly DispatcherTimer timer;
        private string search_text;
        /// <summary>
        /// Token source for the running search. SearchMailbox creates a fresh one before starting
        /// the timer, so SearchingAsync always reads a token from the latest call. It is cancelled
        /// when new text arrives while IsSearching is true.
        /// </summary>
        private CancellationTokenSource cancel_search;
        /// <summary>
        /// Owns the loading and validation of attachments. The local attachments collection only
        /// mirrors its Attachments.
        /// </summary>
        private AttachmentsModel attachments_model;
        private CommonUser my_profile;
        private readonly ILocalSettingsLogic local_settings;
        /// <summary>
        /// Holds at most one mailbox, because AddRecipientMailbox clears it before adding. Its
        /// first item supplies the recipient id for both attachment upload and letter creation.
        /// </summary>
        private readonly ObservableCollection<CommonMailbox> mailbox_to_add;
        private readonly ObservableCollection<CommonMailbox> available_mailboxes;
        private readonly ObservableCollection<BookedData> booked_letter_numbers;
        private readonly ObservableCollection<AttachToSend> attachments;
        private bool is_searching;
        private string search_result_answer;

        /// <summary> Возможные почтовые ящики для указания получателя </summary>
        public ReadOnlyObservableCollection<CommonMailbox> MailboxToAdd { get; }

        /// <summary> Подходящие почтовые ящики в данный момент </summary>
        public ReadOnlyObservableCollection<CommonMailbox> AvailableMailboxes { get; }

        /// <summary>Список забронированных номеров писем</summary>
        public ReadOnlyObservableCollection<BookedData> BookedLetterNumbers { get; }

        /// <summary> Коллекция прикрепленных вложений(Элементов) </summary>
        public ReadOnlyObservableCollection<AttachToSend> Attachments { get; }

        /// <summary> Поиск в процессе? </summary>
        public bool IsSearching
        {
            get => is_searching;
            private set
            {
                // Equal values return early, so bound views get no PropertyChanged event when
                // nothing changed.
                if (is_searching == value) return;
                is_searching = value;
                RaisePropertyChanged();
            }
        }

        /// <summary> Результат поиска получателя </summary>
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

        public ComposeLetterAdvancedModel(int id_selected_mailbox)
        {
            // Ticks run on the dispatcher of the creating thread, so the bound collections are
            // changed on that thread. The 3 ms interval starts the search almost immediately after
            // the timer is started.
            timer = new DispatcherTimer {Interval = TimeSpan.FromMilliseconds(3)};
            timer.Tick += Timer_Tick;
            attachments_model = new AttachmentsModel();

            mailbox_to_add = new ObservableCollection<CommonMailbox>();
            MailboxToAdd = new ReadOnlyObservableCollection<CommonMailbox>(mailbox_to_add);
            available_mailboxes = new ObservableCollection<CommonMailbox>();
            AvailableMailboxes = new ReadOnlyObservableCollection<CommonMailbox>(available_mailboxes);
            booked_letter_numbers = new ObservableCollection<BookedData>();
            BookedLetterNumbers = new ReadOnlyObservableCollection<BookedData>(booked_letter_numbers);
            attachments = new ObservableCollection<AttachToSend>();
            Attachments = new ReadOnlyObservableCollection<AttachToSend>(attachments);
            local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;

            // Only positive ids are looked up. The lookup is fire-and-forget, so the recipient
            // appears after the constructor returns, once the server answers.
            if (id_selected_mailbox > 0)
                SetSelectedMailboxToMailboxToAddAsync(id_selected_mailbox).ForgetSafely();

            ((INotifyCollectionChanged)attachments_model.Attachments).CollectionChanged += (_, args) =>
            {
                // Only Add and Remove are mirrored. Reset, Replace or Move throws, and so does an
                // item that is not an AttachToSend, so AttachmentsModel must change its collection
                // only by adding or removing items.
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (var item in args.NewItems)
                        {
                            if(item is AttachToSend to_send)
                                attachments.Add(to_send);
                            else
                                throw new ArgumentException("Ошибка при заполнении коллекции Attachments ");
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (var item in args.OldItems)
                        {
                            if (item is AttachToSend to_send)
                            {
                                attachments.Remove(to_send);
                            }
                            else
                            {
                                throw new ArgumentException("Ошибка при удалении из коллекции Attachments ");
                            }
                        }
                        break;
                    default: throw new ArgumentOutOfRangeException("Ошибка во взаимодействии с коллекцией args");
                }
            };
        }

        /// <summary> Указанный почтовый ящик добавить в адресаты </summary>
        private async Task SetSelectedMailboxToMailboxToAddAsync(int id_selected_mailbox)
        {
            // If the lookup yields null, AddRecipientMailbox ignores it and no recipient is
            // preset.
            CommonMailbox selected_mailbox = await CoreLogicFactory.Instance.LettersLogic
                     .GetMailboxByIdAsync(id_selected_mailbox, default);
            AddRecipientMailbox(selected_mailbox);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Results of the previous search are cleared before the new one starts. Stopping the
            // timer keeps the search from repeating on later ticks.
            available_mailboxes.Clear();
            timer.Stop();
            SearchingAsync().ForgetSafely();
        }

        private async Task SearchingAsync()
        {
            // Blank text returns at once, leaving IsSearching and the previous answer text
            // unchanged.
            if (!string.IsNullOrWhiteSpace(search_text))
            {
                ILettersLogic letters_logic = CoreLogicFactory.Instance.LettersLogic;
                IsSearching = true;
                CommonMailbox[] search_result = await letters_logic
                    .SearchMyMailboxByNameAsync(search_text, 10, cancel_search.Token);
                using (IGeneralInfoLogic general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic)
                {
                    CommonUser my_profile = await general_info_logic.GetMyProfileAsync(default, true);
                    // The user's own mailbox is filtered out. For example, 10 results with one
                    // whose Id equals the profile's IdMailbox add 9 items.
                    available_mailboxes.AddRange(search_result.Where(mailbox => mailbox.Id != my_profile.IdMailbox).ToArray());

                    IsSearching = false;
                    // The message is set only when nothing remains after filtering, and it is
                    // cleared otherwise.
                    SearchResultAnswer = available_mailboxes.Count < 1 ? "Не найден ни один почтовый ящик" : string.Empty;
                }
            }
        }

        /// <summary> Отправить файлы </summary>
        private async Task<int[]> SendAttachmentsAsync()
        {
            // With nothing attached, an empty array is returned, so CreateLetterAsync gets an
            // empty id list.
            if (attachments.Count == 0) return new int[0];

            var attachments_id_list = new List<int>();
            ILettersLogic letters_logic = CoreLogicFactory.Instance.LettersLogic;
            // Files are uploaded one after another, so the ids keep the order of Attachments. Each
            // upload uses the current recipient's id, and First throws if no recipient has been
            // chosen.
            foreach (AttachToSend attach in Attachments)
            {
                int? attachment_id = await letters_logic
                    .SendBodyAttachmentAsync(attach.FileBody, attach.FileName,
                        MailboxToAdd.First().Id, default);
                // A null id from the server makes this cast throw, which ends AddLetterAsync
                // before the letter is created.
                attachments_id_list.Add((int)attachment_id);
            }
            return attachments_id_list.ToArray();
        }

        /// <summary> Отправить письмо идущее </summary>
        public async Task<bool> AddLetterAsync(FlowDocument text, string theme,
            string sender_or_recipient, CommonLetter.LDirection direction,
            DateTime date_time, string external_number, string letter_number, bool notify_outgoing)
        {
            // Checks run in this order: number, date, then attachments. Each failure shows a
            // dialog and returns false before any upload or letter creation.
            if (string.IsNullOrWhiteSpace(letter_number))
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                    "Не присвоен внутренний номер, заполните все необходимые поля", default, "Предупреждение", "Ок", true);
                return false;
            }
            // The date is compared with the local current moment, so a time later today is
            // rejected as well.
            if (date_time > DateTime.Now)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                    "Нельзя устанавливать дату дальше сегодняшнего дня", default, "Предупреждение", "Ок", true);
                return false;
            }
            string letter_theme = string.IsNullOrWhiteSpace(theme) ? "(без темы)" : theme;
            string ext_number = string.IsNullOrWhiteSpace(external_number) ? string.Empty : external_number;
            string xaml_text = XamlWriter.Save(text);
            string html_text = HtmlFromXamlConverter.ConvertXamlToHtml(xaml_text);
            // sender_or_recipient fills only the field matching the direction, and the other stays
            // empty. For example, Outgoing with "X" gives sender "X" and an empty recipient.
            string sender = direction == CommonLetter.LDirection.Outgoing ? sender_or_recipient : string.Empty;
            string recipient = direction == CommonLetter.LDirection.Incoming ? sender_or_recipient : string.Empty;
            // Outgoing letters always request notification. For other directions the caller's flag
            // decides.
            bool is_notify = direction == CommonLetter.LDirection.Outgoing ? true : notify_outgoing;
            string trimmed_letter_number = letter_number.Trim();

            // Every attachment is validated first. One item with HasError stops the send before
            // any file is uploaded.
            await attachments_model.UploadAndValidateAttachmentsAsync();
            if (attachments_model.Attachments.Any(attach => attach.HasError))
            {
                string dialog_message_error = "Не удалось отправить письмо из-за прикрепленных файлов, возможные причины: \r\n - Ошибка доступа к файлу " +
                    $"\r\n - Размер файла превышает допустимый({Extensions.IOClass.ConvertSizeToString(attachments_model.AllowedAttachmentSize, 2)}) " +
                    "\r\n - Возможно файл открыт или занят";
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(dialog_message_error, default, "Предупреждение", "Ок", true);
                return false;
            }
            int[] attachments_id = await SendAttachmentsAsync();

            try
            {
                // A date with no time part gets one. Today's date becomes the current moment, and
                // an earlier day at 00:00 becomes 12:00 of that day. The result is then converted
                // to UTC.
                if (date_time.TimeOfDay == TimeSpan.Zero)
                    date_time = date_time.Date == DateTime.Now.Date ? DateTime.Now : date_time.AddHours(12);
                
                DateTime universal_time = date_time.ToUniversalTime();
                await CoreLogicFactory.Instance.LettersLogic
                    .CreateLetterAsync(CommonLetter.LType.Normal, ext_number,
                        direction, letter_theme, html_text, attachments_id,
                        MailboxToAdd.First().Id, sender, recipient, trimmed_letter_number,
                        universal_time, is_notify, default);

                // The letter number is removed from the reserved list only when it exists in
                // local settings and the visible list is not empty. Single below throws if a
                // number was saved twice.
                if (booked_letter_numbers.Count != 0 && booked_letter_numbers != null && GetState().BookedLetterData.Find(f => f.LetterNumber == letter_number) != null)
                {
                    LettersSettings letters_settings = GetState();
                    var booked_data = letters_settings.BookedLetterData.Single(d => d.LetterNumber == letter_number);
                    letters_settings.BookedLetterData.Remove(booked_data);
                    // The visible list holds only search results and may lack the number. In that
                    // case FirstOrDefault yields null and Remove does nothing.
                    var data_number = booked_letter_numbers.FirstOrDefault(data => data.LetterNumber == letter_number);
                    booked_letter_numbers.Remove(data_number);
                    // Saved only after the local copy is edited, so the used number is no longer
                    // offered after the letter is created.
                    SafeState(letters_settings);
                }
                                
                return true;
            }
            catch (FaultException<AccessDeniedException> ex)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(ex.Message, default, "Предупреждение", "Ок", true);
                return false;
            }
            catch (FaultException<DateOfLetterIncorrectException> ex)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(ex.Message, default, "Предупреждение", "Ок", true);
                return false;
            }
            catch (FaultException<LetterNotBookedException> ex)
            {
                // The server reports the number as not booked. It is purged from settings and the
                // list only when it is visible in the list. Single throws if the settings lack it
                // or hold it twice. Other fault types are not caught and reach the caller.
                if (booked_letter_numbers.Any(n => n.LetterNumber == letter_number))
                {
                    LettersSettings letters_settings = GetState();
                    var booked_data = letters_settings.BookedLetterData.Single(d => d.LetterNumber == letter_number);
                    letters_settings.BookedLetterData.Remove(booked_data);
                    var data_number = booked_letter_numbers.Single(data => data.LetterNumber == letter_number);
                    booked_letter_numbers.Remove(data_number);
                    SafeState(letters_settings);

                }
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(ex.Message, default, "Предупреждение", "Ок", true);
                return false;
            }
        }
        /// <summary> Открыть на проигрывания аттачемент </summary>
        public async Task OpenAttachToSendAsync(AttachToSend attach_to_send)
        {
            if (attach_to_send == null) return;

            // The process starts on a thread-pool thread so the UI thread is not held while it
            // launches. An exception from Start surfaces through the returned task.
            await Task.Run(() =>
            {
                var process = new Process { StartInfo = new ProcessStartInfo(attach_to_send.FilePath) };
                process.Start();
            }, default);
        }

        /// <summary> Запрос сервера для получения забронированного номера </summary>
        /// <param name="date_time">Дата бронирования</param>
        public async Task<string> BookLetterNumberAsync(DateTime date_time)
        {
            // Settings are re-read here rather than cached, so a reservation made elsewhere for
            // this user is kept when saving.
            LettersSettings letters_settings = GetState();

            if(letters_settings.BookedLetterData == null)
            {
                // GetState may return settings without a list, so one is created to allow the
                // first reservation.
                letters_settings.BookedLetterData = new List<BookedData>();
                
            }
            
            DateTime date_time_utc = date_time.ToUniversalTime();
            string booked_letter_number = await CoreLogicFactory.Instance.LettersLogic
                .BookLetterNumberAsync(date_time_utc, default);
            // The reserved number is stored with its UTC request time.
            letters_settings.BookedLetterData.Add(new BookedData 
            { 
                LetterNumber = booked_letter_number, 
                CreationDate = date_time_utc 
            });
            // Saved immediately, so the reservation stays in local settings even if the letter is
            // never sent.
            SafeState(letters_settings);          
            return booked_letter_number;
        }

        /// <summary> Поиск почтового ящика </summary>
        /// <param name="search_text">Поиск имени/фамилии</param>
        public void SearchMailbox(string search_text)
        {
            this.search_text = search_text;
            // A running search is cancelled and its results cleared before the new text is
            // handled.
            if (IsSearching)
            {
                cancel_search.Cancel();
                timer.Stop();
                available_mailboxes.Clear();
                IsSearching = false;
            }
            // Blank text only stops and clears. Other text starts the delayed search with a new
            // token.
            if (string.IsNullOrWhiteSpace(this.search_text))
            {
                IsSearching = false;
                timer.Stop();
                available_mailboxes.Clear();
            }
            else
            {
                cancel_search = new CancellationTokenSource();
                timer.Start();
            }
        }

        /// <summary> Добавить в поле Получателя/Ящики выбранный почтовый ящик  </summary>
        public void AddRecipientMailbox(CommonMailbox mailbox)
        {
            if (mailbox == null) return;
            // Replaces any earlier recipient, keeping the single-recipient rule that
            // MailboxToAdd.First relies on.
            if (MailboxToAdd.Count > 0)
            {
                mailbox_to_add.Clear();
            }
            mailbox_to_add.Add(mailbox);
        }


        /// <summary> Добавить вложение в письмо </summary>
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

            // Adding to attachments_model raises its CollectionChanged event, which puts the items
            // into Attachments through the constructor's handler.
            await attachments_model.AddAttachmentsAsync(dialog.FileNames);
        }

        /// <summary> Удалить вложение из письма </summary>
        public void RemoveAttachment(AttachToSend attach_to_send)
        {
            attachments_model.RemoveAttachment(attach_to_send);
        }

        /// <summary> Сохранение настроек данного пользователя, которые привязаны к данному приложению </summary>
        /// <param name="letters_settings">Настройки приложения для конкретного пользователя</param>
        public void SafeState(LettersSettings letters_settings)
        {
            // Stores under the "LettersSettings" key, the same key GetState reads.
            if (letters_settings == null) throw new ArgumentNullException(nameof(letters_settings));

            local_settings.AddOrUpdateForCurrentUser("LettersSettings", letters_settings);
        }

        /// <summary> Чтение текущих настроек писем для текущего пользователя </summary>
        public LettersSettings GetState()
        {
            // Per-user storage returns an array. Null or empty gives fresh settings, whose
            // BookedLetterData callers check for null. Single throws if more than one entry is
            // stored.
            LettersSettings[] letters_settings = local_settings.GetForCurrentUser<LettersSettings>("LettersSettings");
            if (letters_settings == null || letters_settings.Length == 0)
                return new LettersSettings();

            return letters_settings.Single();
        }

        /// <summary>
        /// Each GetState call re-reads the settings. A null list or null word returns without
        /// touching the view, and so does an empty stored list.
        /// </summary>
        public void SearchLetterNumberByName(string search_word, int count = 10)
        {
            if (GetState().BookedLetterData == null || search_word == null) { return; }
            if (GetState().BookedLetterData.Count != 0 && GetState().BookedLetterData != null)
            {
                // The match is a case-insensitive substring test done through ToUpper. For
                // example, "ab" matches "XAB-1". The first count matches in stored order replace
                // the visible list, and an empty word matches every number, up to count.
                var search_result = GetState().BookedLetterData.Where(
                        data => data.LetterNumber.ToUpper().Contains(search_word.ToUpper()))
                        .Take(count).Select(data => data).ToList();
                booked_letter_numbers.Clear();
                booked_letter_numbers.AddRange(search_result);
            }
        }

    }
}
