/*
 * Backs a dialog for registering a letter with extended details: sender or recipient text,
 * subject, body, date, external number, a booked or searched letter number, a target folder and
 * attachments. InitializeContent reads the integer dialog parameter "Int1" and builds a
 * ComposeLetterAdvancedModel from it. It copies the model's mailbox, booked-number and attachment
 * collections into this view model's own observable collections, then keeps them in step through
 * CollectionChanged handlers. The commands forward user actions to that model, so their bodies
 * expect InitializeContent to have run first. Saving goes through AddLetterAsync, which closes the
 * dialog only when the model reports success.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Documents;
using Prism.Ioc;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions.Contracts.Letters;
using ClientUserControls.Events.Letters;
using ClientUserControls.Models.Letters;
using ClientUserControls.Models.Letters.Data;
using Extensions;
using Extensions.CommonTypes.LetterType;
using Extensions.LocalSettingsModels;
using Prism.Events;
using BookedData = Extensions.LocalSettingsModels.LettersSettings.BookedData;

#endregion

#nullable enable

namespace ClientUserControls.ViewModels.Letters;

public sealed class ComposeLetterAdvancedViewModel : PrismValidableDialogBase
{
    /// <summary>
    /// Created in InitializeContent and null until then. That is why the computed properties fall
    /// back to false or a default answer, and why the command handlers use the null-forgiving
    /// operator.
    /// </summary>
    private ComposeLetterAdvancedModel? compose_letter_advanced_model;
    /// <summary>
    /// Starts at the moment of construction; the LocalDate setter keeps later values from going
    /// past the current time.
    /// </summary>
    private DateTime local_date = DateTime.Now;
    private string? sender_or_recipient;
    private string? compose_letter_theme;
    private FlowDocument? text;
    private string? external_number;
    private IFolder? selected_folder;
    private string? set_or_search_letter_number;
    private List<string> wait_message = ["Выполняется поиск..."];

    public ComposeLetterAdvancedViewModel()
    {
        DesiredSizePercentage = new(40.0, 80.0);
        // The collections are created here, before InitializeContent fills them, so bindings have
        // collections to attach to from the start.
        Attachments = [];
        AvailableMailboxes = [];
        Folders = [];
        MailboxToAdd = [];
        BookedLetterNumbers = [];
        // Only two commands have a condition: AddLetterAsyncCommand is guarded by
        // CanAddLetterAsync and AddAttachmentCommand by CanAddAttachment. The other commands can
        // always run.
        AddLetterAsyncCommand = new AsyncCommand(AddLetterAsync, CanAddLetterAsync);
        SetSendersSearchTextCommand = new SyncCommand<string>(SetSendersSearchText);
        AddRecipientCommand = new SyncCommand<CommonMailbox>(AddRecipientMailbox);
        AddAttachmentCommand = new SyncCommand(AddAttachment, CanAddAttachment);
        RemoveAttachmentCommand = new SyncCommand<AttachToSend>(RemoveAttachment);
        CloseWindowsCommand = new SyncCommand(CloseWindows);
        OpenAttachToSendAsyncCommand = new AsyncCommand<AttachToSend>(OpenAttachToSendAsync);
        BookLetterNumberAsyncCommand = new AsyncCommand(BookLetterNumberAsync);
    }

    /// <summary>
    /// Validation runs from the setter through ValidateAsync. Its errors feed HasValidationError,
    /// which CanAddLetterAsync checks.
    /// </summary>
    [Required(ErrorMessage = "Обязательное поле")]
    [StringLength(499, ErrorMessage = "Предельное значение - 250 символов")]
    public string? SenderOrRecipient
    {
        get => sender_or_recipient;
        set
        {
            if (sender_or_recipient == value)
            {
                return;
            }

            // Expects a non-null value. Each Environment.NewLine sequence becomes a space, so on
            // Windows "A\r\nB" is stored as "A B", while a lone "\n" is left as it is.
            sender_or_recipient = value!.Replace(Environment.NewLine, " ");
            RaisePropertyChanged();
            // Validation is started without being awaited, so errors may be reported after the
            // setter has returned.
            _ = ValidateAsync(SenderOrRecipient, nameof(SenderOrRecipient));
        }
    }

    public string? Theme
    {
        get => compose_letter_theme;
        set
        {
            if (compose_letter_theme == value)
            {
                return;
            }

            // Applies the same line-break flattening as SenderOrRecipient, but no validation runs
            // for the subject.
            compose_letter_theme = value!.Replace(Environment.NewLine, " ");
            RaisePropertyChanged();
        }
    }

    public FlowDocument? Text
    {
        get => text;
        set
        {
            if (text == value)
            {
                return;
            }

            text = value;
            RaisePropertyChanged();
        }
    }

    public DateTime LocalDate
    {
        get => local_date;
        set
        {
            if (local_date == value)
            {
                return;
            }

            // Future dates are clamped to the current time, so picking tomorrow stores now. The
            // equality check above compares the raw value, so setting the same future date again
            // clamps to a new now and raises another change.
            local_date = value > DateTime.Now ? DateTime.Now : value;
            RaisePropertyChanged();
        }
    }

    public string? ExternalNumber
    {
        get => external_number;
        set
        {
            if (external_number == value)
            {
                return;
            }

            external_number = value;
            RaisePropertyChanged();
        }
    }

    public string? SetOrSearchLetterNumber
    {
        get => set_or_search_letter_number;
        set
        {
            if (set_or_search_letter_number == value)
            {
                return;
            }

            // Each change of the number text empties the suggestion list and asks the model for up
            // to 10 matches. The results flow back through the BookedLetterNumbers handler set up
            // in InitializeContent; before the model exists, no search is made.
            set_or_search_letter_number = value;
            RaisePropertyChanged();
            BookedLetterNumbers.Clear();
            compose_letter_advanced_model?.SearchLetterNumberByName(SetOrSearchLetterNumber, 10);
        }
    }

    /// <summary>
    /// Mirrors the model's BookedLetterNumbers, but is also cleared directly by the
    /// SetOrSearchLetterNumber setter.
    /// </summary>
    public ObservableCollection<BookedData> BookedLetterNumbers { get; private set; }

    public IEnumerable WaitMessage => wait_message;

    /// <summary>
    /// Exposes the base class validation state for binding and for CanAddLetterAsync.
    /// </summary>
    public bool HasValidationError => HasErrors;

    public bool IsSearching => compose_letter_advanced_model?.IsSearching ?? false;

    public string? SearchResultAnswer =>
        compose_letter_advanced_model != null ? compose_letter_advanced_model.SearchResultAnswer : "";

    /// <summary>Почтовые ящики, из которых получателю (на которого указан получатель ящик) отправляется уведомление</summary>
    public ObservableCollection<CommonMailbox> MailboxToAdd { get; set; }

    /// <summary>Почтовые ящики, которые могут быть добавлены в письмо</summary>
    public ObservableCollection<CommonMailbox> AvailableMailboxes { get; private set; }

    /// <summary>Вложения</summary>
    public ObservableCollection<AttachToSend> Attachments { get; private set; }

    /// <summary>Доступные каталоги под выбранный контекст и направление</summary>
    public ObservableCollection<IFolder> Folders { get; set; }

    /// <summary>Выбранный каталог</summary>
    public IFolder? SelectedFolder
    {
        get => selected_folder;
        set
        {
            if (selected_folder == value)
            {
                return;
            }

            selected_folder = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>Необходимо уведомить об исходящем письме</summary>
    public bool IsNotifyOutgoing
    {
        // Read from the model's stored LettersSettings on every get, so no copy is cached here;
        // the value is false before the model exists.
        get => compose_letter_advanced_model?.GetState().IsNotifyOutgoing ?? false;
        set
        {
            // Read-modify-save: fetches the current settings, changes one flag and hands the whole
            // object back to SafeState, so the other settings are kept as they were read. Requires
            // InitializeContent to have run.
            LettersSettings letters_settings = compose_letter_advanced_model!.GetState();
            letters_settings.IsNotifyOutgoing = value;
            compose_letter_advanced_model.SafeState(letters_settings);

            RaisePropertyChanged();
        }
    }

    public IAsyncCommand AddLetterAsyncCommand { get; }

    public IAsyncCommand<AttachToSend> OpenAttachToSendAsyncCommand { get; }

    public IAsyncCommand BookLetterNumberAsyncCommand { get; }

    public SyncCommand<string> SetSendersSearchTextCommand { get; }

    public SyncCommand<CommonMailbox> AddRecipientCommand { get; }

    public SyncCommand AddAttachmentCommand { get; }

    public SyncCommand<AttachToSend> RemoveAttachmentCommand { get; }

    public SyncCommand CloseWindowsCommand { get; }

    /// <summary>
    ///     Освобождение ресурсов
    /// </summary>
    public void Dispose()
    {
        // Dropping the document reference through the property also raises PropertyChanged for
        // Text.
        Text = null;
    }

    /// <inheritdoc />
    protected override void InitializeContent()
    {
        // Base initialization runs before the dialog parameters are read.
        base.InitializeContent();

        Title = "Создать новое письмо";

        // The "Int1" dialog parameter is the only input the model is built from.
        int first_int_parameter = Parameters.GetValue<int>("Int1");

        Text = new();
        compose_letter_advanced_model = new(first_int_parameter);
        // Initial contents are copied before the CollectionChanged handlers are attached, so items
        // already in the model are not added twice.
        MailboxToAdd.AddRange(compose_letter_advanced_model.MailboxToAdd);
        AvailableMailboxes.AddRange(compose_letter_advanced_model.AvailableMailboxes);
        BookedLetterNumbers.AddRange(compose_letter_advanced_model.BookedLetterNumbers);
        // Folders come from MailboxModel for the compose-letter context and are not mirrored
        // afterwards. The first folder becomes the default selection, or null when the list is
        // empty.
        Folders.AddRange(MailboxModel.GetFolders(MailboxFoldersByContext.ComposeLetter));
        SelectedFolder = Folders.FirstOrDefault();

        // Any model property change re-raises both IsSearching and SearchResultAnswer, whichever
        // property changed.
        compose_letter_advanced_model.PropertyChanged += (_, _) =>
        {
            RaisePropertyChanged(nameof(IsSearching));
            RaisePropertyChanged(nameof(SearchResultAnswer));
        };

        ((INotifyCollectionChanged)compose_letter_advanced_model.AvailableMailboxes).CollectionChanged +=
            (_, args) =>
            {
                // Only Add, Remove and Reset are mirrored, item by item. A Move or Replace on the
                // model collection throws from this handler back into the code that changed it.
                // Reset clears the copy without re-reading the source.
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (object? item in args.NewItems!)
                        {
                            AvailableMailboxes.Add((CommonMailbox)item);
                        }

                        break;

                    case NotifyCollectionChangedAction.Remove:
                        foreach (object? item in args.OldItems!)
                        {
                            _ = AvailableMailboxes.Remove((CommonMailbox)item);
                        }

                        break;

                    case NotifyCollectionChangedAction.Reset:
                        AvailableMailboxes.Clear();
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("Ошибка во взаимодействии с коллекцией args");
                }
            };
        ((INotifyCollectionChanged)compose_letter_advanced_model.BookedLetterNumbers).CollectionChanged +=
            (_, args) =>
            {
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (object? item in args.NewItems!)
                        {
                            BookedLetterNumbers.Add((BookedData)item);
                        }

                        break;

                    case NotifyCollectionChangedAction.Remove:
                        foreach (object? item in args.OldItems!)
                        {
                            _ = BookedLetterNumbers.Remove((BookedData)item);
                        }

                        break;

                    case NotifyCollectionChangedAction.Reset:
                        BookedLetterNumbers.Clear();
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("Ошибка во взаимодействии с коллекцией args");
                }
            };
        ((INotifyCollectionChanged)compose_letter_advanced_model.MailboxToAdd).CollectionChanged +=
            (_, args) =>
            {
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (object? item in args.NewItems!)
                        {
                            MailboxToAdd.Add((CommonMailbox)item);
                            // Each added mailbox puts the selection back on the first folder,
                            // replacing any folder chosen before.
                            SelectedFolder = Folders.FirstOrDefault();
                        }

                        break;

                    case NotifyCollectionChangedAction.Remove:
                        foreach (object? item in args.OldItems!)
                        {
                            _ = MailboxToAdd.Remove((CommonMailbox)item);
                        }

                        break;

                    case NotifyCollectionChangedAction.Reset:
                        MailboxToAdd.Clear();
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("Ошибка во взаимодействии с коллекцией args");
                }
            };
        ((INotifyCollectionChanged)compose_letter_advanced_model.Attachments).CollectionChanged += (_, args) =>
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object? item in args.NewItems!)
                    {
                        Attachments.Add((AttachToSend)item);
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (object? item in args.OldItems!)
                    {
                        _ = Attachments.Remove((AttachToSend)item);
                    }

                    break;

                case NotifyCollectionChangedAction.Reset:
                    Attachments.Clear();
                    break;

                default:
                    throw new ArgumentOutOfRangeException("Ошибка во взаимодействии с коллекцией args");
            }
        };
    }

    private async Task AddLetterAsync(object _)
    {
        // SelectedFolder must be set, and its Direction must have a value, since it is unwrapped
        // with .Value. The remaining fields are passed as they stand, with the notify flag read
        // from the model's settings.
        bool success = await compose_letter_advanced_model!.AddLetterAsync(Text!, Theme!, SenderOrRecipient!,
            SelectedFolder!.Direction!.Value, LocalDate, ExternalNumber!, SetOrSearchLetterNumber!,
            IsNotifyOutgoing);
        // On failure the dialog stays open with its input intact.
        if (success)
        {
            Accept(null);
        }
    }

    private bool CanAddLetterAsync(object a)
    {
        // All of these must hold: no validation errors, a selected folder, at least one mailbox in
        // MailboxToAdd, a non-blank sender or recipient, and a non-blank letter number.
        return !HasValidationError && SelectedFolder != null && MailboxToAdd.Count > 0
                                                             && !string.IsNullOrWhiteSpace(SenderOrRecipient)
                                                             && !string.IsNullOrWhiteSpace(SetOrSearchLetterNumber);
    }

    private void SetSendersSearchText(string search_text)
    {
        compose_letter_advanced_model!.SearchMailbox(search_text);
    }

    private void AddRecipientMailbox(CommonMailbox mailbox)
    {
        compose_letter_advanced_model!.AddRecipientMailbox(mailbox);
    }

    private void AddAttachment()
    {
        // Fire-and-forget: the new attachment arrives later through the Attachments handler.
        compose_letter_advanced_model!.AddAttachmentAsync().ForgetSafely();
    }

    private bool CanAddAttachment()
    {
        // The command is allowed while at most 9 attachments exist, so the count can reach 10.
        // With 9 attached the check passes and a tenth can be added; with 10 it fails.
        return Attachments.Count <= 9;
    }

    private void RemoveAttachment(AttachToSend attach_to_send)
    {
        compose_letter_advanced_model!.RemoveAttachment(attach_to_send);
    }

    private void CloseWindows()
    {
        // Closing goes through Accept, the same call used after a successful save.
        Accept(null);
    }

    private async Task OpenAttachToSendAsync(AttachToSend attach_to_send)
    {
        await compose_letter_advanced_model!.OpenAttachToSendAsync(attach_to_send);
    }

    private async Task BookLetterNumberAsync(object _)
    {
        // Assigning through the property rather than the field clears BookedLetterNumbers and
        // starts a search for the new number.
        SetOrSearchLetterNumber = await compose_letter_advanced_model!.BookLetterNumberAsync(LocalDate);
        // The event aggregator is resolved from the container on each call. The booked number is
        // then published to subscribers of AutoTextBoxGetLetterNumberButtonEvent.
        IEventAggregator event_aggregator = ContainerLocator.Current.Resolve<IEventAggregator>();
        event_aggregator.GetEvent<AutoTextBoxGetLetterNumberButtonEvent>().Publish(SetOrSearchLetterNumber);
    }
}
