using ClientExtensions.Contracts.Letters;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.LetterType;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ClientUserControls.Models.Letters
{
    /// <summary>
    /// The letters of one folder of a mailbox, oldest first. A letter that arrives for the folder is
    /// added, and a letter read anywhere loses its new mark.
    /// </summary>
    public sealed class LettersListModel
    {
        private readonly ILettersLogic letters_logic;
        private readonly ObservableCollection<LetterListItem> letters_collection;
        private int mailbox_id;
        private IFolder folder;
        private CancellationTokenSource update_cancellation;

        public ReadOnlyObservableCollection<LetterListItem> LettersCollection { get; }

        public LettersListModel(int mailbox_id, IFolder folder)
        {
            this.mailbox_id = mailbox_id;
            this.folder = folder;
            letters_collection = new ObservableCollection<LetterListItem>();
            LettersCollection = new ReadOnlyObservableCollection<LetterListItem>(letters_collection);

            letters_logic = CoreLogicFactory.Instance.LettersLogic;
            letters_logic.OnNewLetter += LettersLogic_OnNewLetter;
            letters_logic.OnReadLetter += LettersLogic_OnReadLetter;
        }

        /// <summary>
        /// Loads the letters of the folder; a load started before is dropped.
        /// </summary>
        public async Task UpdateLettersListAsync(int mailbox_id, IFolder folder)
        {
            // Each load gets its own token and cancels the one before. The folder and mailbox are
            // switched before the await, so letters arriving meanwhile are filtered by the new
            // folder.
            update_cancellation?.Cancel();
            var cancellation = update_cancellation = new CancellationTokenSource();

            this.mailbox_id = mailbox_id;
            this.folder = folder;

            IEnumerable<CommonLetter> letters = await folder.UpdateLettersListAsync(letters_logic, mailbox_id, cancellation.Token);
            // A superseded load is dropped here even if the folder call ignored the token, so it
            // cannot overwrite a newer list.
            if (cancellation.IsCancellationRequested) return;

            letters_collection.Clear();
            // Letters that arrive later are appended at the end unsorted, so the list stays oldest
            // first only if they are newer.
            foreach (CommonLetter letter in letters.OrderBy(l => l.CreateDate))
                letters_collection.Add(new LetterListItem(letter));
        }

        private void LettersLogic_OnNewLetter(object sender, CommonEventArgs<(int id_mailbox, CommonLetter letter)> e)
        {
            (int id_mailbox, CommonLetter letter) = e.UserObject;
            if (id_mailbox != mailbox_id || folder is null || !folder.CanAddLetter(letter)) return;

            OnDispatcher(() =>
            {
                // A letter the load already brought in is not added twice.
                if (letters_collection.Any(item => item.Letter.Id == letter.Id)) return;
                letters_collection.Add(new LetterListItem(letter));
            });
        }

        private void LettersLogic_OnReadLetter(object sender, CommonEventArgs<(int id_mailbox, CommonLetter letter)> e)
        {
            int id_letter = e.UserObject.letter.Id;
            OnDispatcher(() => letters_collection.FirstOrDefault(item => item.Letter.Id == id_letter)?.MarkAsRead());
        }

        private static void OnDispatcher(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            // Runs inline with no application or on the UI thread. Otherwise Invoke blocks the
            // caller until the action is done.
            if (dispatcher is null || dispatcher.CheckAccess()) action();
            else dispatcher.Invoke(action);
        }
    }
}
