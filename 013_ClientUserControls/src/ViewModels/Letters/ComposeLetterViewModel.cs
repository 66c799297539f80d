/*
 * Backs a simpler dialog for sending a letter with senders, recipients, a subject, a body and
 * attachments. InitializeContent reads the integer dialog parameter "Int1" and creates a
 * ComposeLetterModel. It copies the model's Sender, Recipients, AvailableMailboxes and Attachments
 * collections into local observable collections and mirrors later changes through
 * CollectionChanged handlers. The commands built in the constructor forward to that model, so they
 * rely on InitializeContent having run. Sender and recipient searches share one model method and
 * are told apart by a boolean flag.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientUserControls.Models.Letters;
using ClientUserControls.Models.Letters.Data;
using Extensions;
using Extensions.CommonTypes.LetterType;
using System.Windows.Documents;

#endregion

#nullable enable

namespace ClientUserControls.ViewModels.Letters;

public sealed class ComposeLetterViewModel : PrismDialogBase
{
    /// <summary>
    /// Assigned in InitializeContent and null until then despite the initializer. IsSearching,
    /// SearchResultAnswer and CanSetSender tolerate that null, but the command bodies do not.
    /// </summary>
    private ComposeLetterModel compose_letter_model = null!;
    /// <summary>
    /// Holds null until a value is assigned, despite its declared type; the Theme setter expects a
    /// non-null value.
    /// </summary>
    private string theme = null!;
    private FlowDocument? text;

    public ComposeLetterViewModel()
    {
        DesiredSizePercentage = new(40.0, 80.0);
        Sender = [];
        Recipients = [];
        AvailableMailboxes = [];
        Attachments = [];
        // Send, then close. Accept is reached only after SendLetterAsync completes, so if the send
        // throws, the dialog is not accepted. The command can run only when at least one sender
        // and one recipient are present.
        SendLetterAsyncCommand = new AsyncCommand(async _ =>
        {
            await compose_letter_model.SendLetterAsync(Text!, Theme);
            Accept(null);
        }, a => Sender != null && Recipients != null && Sender.Count > 0 && Recipients.Count > 0);
        AddRecipientCommand = new SyncCommand<CommonMailbox>(mailbox =>
        {
            // Fire-and-forget through ForgetSafely; the mailbox appears later through the
            // Recipients handler.
            compose_letter_model.AddRecipientAsync(mailbox).ForgetSafely();
        });
        AddSenderCommand = new SyncCommand<CommonMailbox>(mailbox =>
        {
            compose_letter_model.AddSenderAsync(mailbox).ForgetSafely();
        });
        // The int argument is passed unchanged to RemoveRecipient.
        RemoveRecipientCommand = new SyncCommand<int>(mailbox =>
        {
            compose_letter_model.RemoveRecipient(mailbox);
        });
        SetRecipientsSearchTextCommand = new SyncCommand<string>(search_text =>
        {
            // The flag selects the search kind: false here for recipients, true in the sender
            // command below.
            compose_letter_model.SearchMailbox(search_text, false);
        });
        SetSendersSearchTextCommand = new SyncCommand<string>(search_text =>
        {
            compose_letter_model.SearchMailbox(search_text, true);
        });
        // The command is allowed while at most 9 attachments exist, so with 9 attached a tenth can
        // still be added, and with 10 it is blocked.
        AddAttachmentCommand = new SyncCommand(() => compose_letter_model.AddAttachmentAsync().ForgetSafely(),
            () => Attachments.Count <= 9);
        RemoveAttachmentCommand = new SyncCommand<AttachToSend>(attach_to_send =>
        {
            compose_letter_model.RemoveAttachment(attach_to_send);
        });
        OpenAttachToSendAsyncCommand = new AsyncCommand<AttachToSend>(async attach_to_send =>
        {
            await compose_letter_model.OpenAttachToSendAsync(attach_to_send);
        });
        CloseWindowsCommand = new SyncCommand(() => Accept(null));
    }

    public string Theme
    {
        get => theme;
        set
        {
            if (theme == value)
            {
                return;
            }

            // Line breaks in the subject become spaces; a null value is not accepted, since
            // Replace is called on it.
            theme = value.Replace(Environment.NewLine, " ");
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

    public ObservableCollection<CommonMailbox> Sender { get; private set; }

    public ObservableCollection<CommonMailbox> Recipients { get; private set; }

    public ObservableCollection<CommonMailbox> AvailableMailboxes { get; private set; }

    public ObservableCollection<AttachToSend> Attachments { get; private set; }

    /// <summary>
    /// The property pattern makes this false while the model is still null.
    /// </summary>
    public bool IsSearching => compose_letter_model is { IsSearching: true };

    public string? SearchResultAnswer =>
        compose_letter_model != null ? compose_letter_model.SearchResultAnswer : "";

    public bool CanSetSender => compose_letter_model is { CanSetSender: true };

    public IAsyncCommand SendLetterAsyncCommand { get; }

    public SyncCommand<CommonMailbox> AddRecipientCommand { get; }

    public SyncCommand<int> RemoveRecipientCommand { get; }

    public SyncCommand<CommonMailbox> AddSenderCommand { get; }

    public SyncCommand CloseWindowsCommand { get; }

    public SyncCommand<string> SetRecipientsSearchTextCommand { get; }

    public SyncCommand<string> SetSendersSearchTextCommand { get; }

    public SyncCommand AddAttachmentCommand { get; }

    public SyncCommand<AttachToSend> RemoveAttachmentCommand { get; }

    public IAsyncCommand<AttachToSend> OpenAttachToSendAsyncCommand { get; }

    /// <summary>
    ///     Освобождение ресурсов
    /// </summary>
    public void Dispose()
    {
        Text = null;
    }

    protected override bool CanAccept()
    {
        // This dialog's own state never blocks accepting.
        return true;
    }

    /// <inheritdoc />
    protected override void InitializeContent()
    {
        Title = "Новое письмо";

        int first_int_parameter = Parameters.GetValue<int>("Int1");

        // The model is built from the "Int1" parameter before any collection is copied or
        // subscribed.
        compose_letter_model = new(first_int_parameter);
        Text = new();
        // Copies are taken before the handlers are attached, so initial items are not duplicated.
        Sender.AddRange(compose_letter_model.Sender);
        Recipients.AddRange(compose_letter_model.Recipients);
        AvailableMailboxes.AddRange(compose_letter_model.AvailableMailboxes);
        Attachments.AddRange(compose_letter_model.Attachments);

        ((INotifyCollectionChanged)compose_letter_model.Recipients).CollectionChanged += (_, args) =>
        {
            // Add, Remove and Reset are mirrored item by item. A Move or Replace throws
            // ArgumentOutOfRangeException back into the code that changed the model collection.
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object? item in args.NewItems!)
                    {
                        Recipients.Add((CommonMailbox)item);
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (object? item in args.OldItems!)
                    {
                        _ = Recipients.Remove((CommonMailbox)item);
                    }

                    break;

                case NotifyCollectionChangedAction.Reset:
                    Recipients.Clear();
                    break;

                default:
                    throw new ArgumentOutOfRangeException("Ошибка во взаимодействии с коллекцией args");
            }
        };

        ((INotifyCollectionChanged)compose_letter_model.AvailableMailboxes).CollectionChanged += (_, args) =>
        {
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

        ((INotifyCollectionChanged)compose_letter_model.Sender).CollectionChanged += (_, args) =>
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object? item in args.NewItems!)
                    {
                        Sender.Add((CommonMailbox)item);
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (object? item in args.OldItems!)
                    {
                        _ = Sender.Remove((CommonMailbox)item);
                    }

                    break;

                case NotifyCollectionChangedAction.Reset:
                    Sender.Clear();
                    break;

                default:
                    throw new ArgumentOutOfRangeException("Ошибка во взаимодействии с коллекцией args");
            }
        };

        ((INotifyCollectionChanged)compose_letter_model.Attachments).CollectionChanged += (_, args) =>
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

        // Every model property change re-raises all three derived properties, whichever one
        // changed, so the search state and sender permission stay current for bindings.
        compose_letter_model.PropertyChanged += (_, _) =>
        {
            RaisePropertyChanged(nameof(IsSearching));
            RaisePropertyChanged(nameof(SearchResultAnswer));
            RaisePropertyChanged(nameof(CanSetSender));
        };
    }
}
