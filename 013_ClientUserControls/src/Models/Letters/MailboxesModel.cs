using ClientExtensions.Contracts;
using ClientExtensions.Contracts.Letters;
using ClientExtensions.Contracts.Logic.Navigation;
using ClientExtensions.Contracts.Logic.Notification;
using ClientExtensions.Models;
using ClientLogic;
using ClientUserControls.ViewModels.Letters;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.LetterType;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.LocalSettingsModels;
using ClientExtensions.Helpers;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClientUserControls.Models.Letters
{
    /// <summary>
    /// The mailboxes of the user: loaded from the server with the pinned ones first and the expanded
    /// ones opened as they were left; the counts of a mailbox follow its new and read letters, which
    /// also raise and clear its notification. Opening a mailbox or a letter selects it here.
    /// </summary>
    public sealed class MailboxesModel : BindableBase
    {
        private readonly ILettersLogic letters_logic;
        private readonly IMailboxNotification mailbox_notification;
        private readonly ObservableCollection<MailboxViewModel> mailboxes_collection;
        private MailboxViewModel selected_mailbox;

        public ReadOnlyObservableCollection<MailboxViewModel> MailBoxesCollection { get; }

        public MailboxViewModel SelectedMailbox
        {
            get => selected_mailbox;
            private set => SetProperty(ref selected_mailbox, value);
        }

        public MailboxesModel()
        {
            mailboxes_collection = new ObservableCollection<MailboxViewModel>();
            MailBoxesCollection = new ReadOnlyObservableCollection<MailboxViewModel>(mailboxes_collection);

            mailbox_notification = LANROTONotification.Instace.MailboxNotification;
            letters_logic = CoreLogicFactory.Instance.LettersLogic;
            letters_logic.OnNewLetter += LettersLogic_OnNewLetter;
            letters_logic.OnReadLetter += LettersLogic_OnReadLetter;

            INavigationLogic navigation_logic = LANROTONavigation.Instace.NavigationLogic;
            navigation_logic.OnOpenMailbox += (_, e) => ChangeSelectedMailbox(e.UserObject);
            navigation_logic.OnOpenLetter += NavigationLogic_OnOpenLetter;

            // The load is not awaited, so until it finishes the collection is empty and selecting
            // a mailbox does nothing.
            LoadMailboxesAsync().ForgetSafely();
        }

        public void ChangeSelectedMailbox(int mailbox_id)
        {
            MailboxViewModel mailbox = mailboxes_collection.FirstOrDefault(m => m.Id == mailbox_id);
            // An unknown id leaves the current selection as it was.
            if (mailbox is null) return;

            SelectedMailbox = mailbox;
        }

        public void PinFavoriteMailbox(IPinnable mailbox)
        {
            UtilFactory.Instance.PinHelper.PinFavoriteItem<MailboxViewModel, LettersSettings>(mailbox, mailboxes_collection);
        }

        private async Task LoadMailboxesAsync()
        {
            CommonMailbox[] common_mailboxes = await letters_logic.GetMailboxAsync(CancellationToken.None) ?? new CommonMailbox[0];

            // Pins are set on a separate collection, so the bound list receives the mailboxes
            // already arranged by pin state, not rearranged while shown.
            var loaded = new ObservableCollection<MailboxViewModel>(common_mailboxes.Select(m => new MailboxViewModel(m)));
            UtilFactory.Instance.PinHelper.SetPinsToItemsOnLoad<MailboxViewModel, LettersSettings>(loaded);

            foreach (MailboxViewModel mailbox in loaded)
                mailboxes_collection.Add(mailbox);

            // The expanded state is applied after the mailboxes are in the bound collection.
            UtilFactory.Instance.ExpanderHelper.SetExpandedStateToItemsOnLoad<MailboxViewModel, LettersSettings>(mailboxes_collection);
        }

        /// <summary>
        /// Selects the mailbox, then the letter's folder in it, which shows the letter.
        /// </summary>
        private void NavigationLogic_OnOpenLetter(object sender, CommonEventArgs<(int, IFolder, int)> e)
        {
            (int mailbox_id, IFolder folder, int letter_id) = e.UserObject;

            ChangeSelectedMailbox(mailbox_id);
            // ChangeSelectedMailbox ignores unknown ids. Without this check the folder would
            // change in whichever mailbox was selected before.
            if (SelectedMailbox?.Id == mailbox_id) SelectedMailbox.ChangeSelectedFolder(folder, letter_id);
        }

        /// <summary>
        /// The push of the new letter opens it in the folder it belongs to.
        /// </summary>
        private void LettersLogic_OnNewLetter(object sender, CommonEventArgs<(int id_mailbox, CommonLetter letter)> e)
        {
            (int id_mailbox, CommonLetter letter) = e.UserObject;

            MailboxViewModel mailbox = mailboxes_collection.FirstOrDefault(m => m.Id == id_mailbox);
            // A mailbox not in the list still gets its notification, with a null mailbox name in
            // the push.
            mailbox?.UpdateMailboxData(letter);

            // The folder comes from the letter's own type, so the push opens the folder the letter
            // belongs to.
            IFolder folder = LANROTOLetters.Instance.FolderFactory.CreateFolder(LANROTOLetters.Instance.LettersClientLogic.GetFolderTypeByCommonLetter(letter));
            mailbox_notification.NewMailboxLetter(id_mailbox, new PushCommonLetter(id_mailbox, folder, letter.Id, mailbox?.Name, letter.NameSender, letter.Theme));
        }

        private void LettersLogic_OnReadLetter(object sender, CommonEventArgs<(int id_mailbox, CommonLetter letter)> e)
        {
            (int id_mailbox, CommonLetter letter) = e.UserObject;

            mailboxes_collection.FirstOrDefault(m => m.Id == id_mailbox)?.UpdateMailboxData(letter);
            // The notification of the mailbox is cleared even when the mailbox is not in the list.
            mailbox_notification.ReadMailboxLetter(id_mailbox);
        }
    }
}
