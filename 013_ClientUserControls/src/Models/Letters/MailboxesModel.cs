using ClientExtensions.Contracts;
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
using System.Windows;

namespace ClientUserControls.Models.Letters
{
    /// <summary>
    /// The mailboxes of the user: loaded from the server with the pinned ones first and the expanded
    /// ones opened as they were left; the counts of a mailbox follow its new and read letters.
    /// </summary>
    public sealed class MailboxesModel : BindableBase
    {
        private readonly ILettersLogic letters_logic;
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

            letters_logic = CoreLogicFactory.Instance.LettersLogic;
            letters_logic.OnNewLetter += LettersLogic_OnLetterChanged;
            letters_logic.OnReadLetter += LettersLogic_OnLetterChanged;

            LoadMailboxesAsync().ForgetSafely();
        }

        public void ChangeSelectedMailbox(int mailbox_id)
        {
            MailboxViewModel mailbox = mailboxes_collection.FirstOrDefault(m => m.Id == mailbox_id);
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

            var loaded = new ObservableCollection<MailboxViewModel>(common_mailboxes.Select(m => new MailboxViewModel(m)));
            UtilFactory.Instance.PinHelper.SetPinsToItemsOnLoad<MailboxViewModel, LettersSettings>(loaded);

            foreach (MailboxViewModel mailbox in loaded)
                mailboxes_collection.Add(mailbox);

            UtilFactory.Instance.ExpanderHelper.SetExpandedStateToItemsOnLoad<MailboxViewModel, LettersSettings>(mailboxes_collection);
        }

        private void LettersLogic_OnLetterChanged(object sender, CommonEventArgs<(int id_mailbox, CommonLetter letter)> e)
        {
            (int id_mailbox, CommonLetter letter) = e.UserObject;

            void Update() => mailboxes_collection.FirstOrDefault(m => m.Id == id_mailbox)?.UpdateMailboxData(letter);

            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher is null || dispatcher.CheckAccess()) Update();
            else dispatcher.Invoke(Update);
        }
    }
}
