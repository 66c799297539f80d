/*
 * Lists the letters of one mailbox folder and turns a chosen letter into a
 * SelectedLetterItemEvent. On its first navigation the view model binds to a LettersListModel for
 * the mailbox it receives and mirrors that model's collection, placing new additions at the top.
 * On every navigation it reloads the list for the requested folder, then auto-selects either the
 * letter whose id was passed or the first letter. Selecting a letter flagged new first marks it
 * read through ILettersLogic, then publishes the event that LetterViewModel consumes.
 * IsNavigationTarget lets the region reuse this instance only for the same mailbox id.
 */
using ClientCommand;
using ClientExtensions.Contracts.Letters;
using ClientExtensions.Helpers;
using ClientUserControls.Events.Letters;
using ClientUserControls.Models.Letters;
using CoreLogicC;
using Extensions;
using Extensions.Logger;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClientUserControls.ViewModels.Letters
{
    public class LettersListViewModel:BindableBase,INavigationAware
    {
        #region Поля

        private LettersListModel letters_list_model;
        private ILettersLogic letters_logic;

        #region  Колекции/Свойства

        /// <summary>
        /// Letters shown in the view: a mirror of the model's collection in which each added item
        /// is inserted at index 0.
        /// </summary>
        public ObservableCollection<LetterListItem> LettersCollection { get; }

        public IAsyncCommand<LetterListItem> SelectLetterItemCommand { get; }

        #endregion

        private bool is_loading;
        private bool is_letter_list_visible;

        private LetterListItem selected_letter;

        /// <summary>
        /// Zero means no mailbox is bound yet. OnNavigatedTo uses this to create the model only
        /// once per instance.
        /// </summary>
        private int selected_mailbox_id;

        #endregion

        #region Свойства

        public bool IsLoading
        {
            get => is_loading;
            private set
            {
                if (is_loading == value) return;
                is_loading = value;
                RaisePropertyChanged();
            }
        }

        public bool IsLetterListVisible
        {
            get => is_letter_list_visible;
            private set
            {
                if (is_letter_list_visible == value) return;
                is_letter_list_visible = value;
                RaisePropertyChanged();
            }
        }

        public LetterListItem SelectedLetter
        {
            get => selected_letter;
            set
            {
                // The equality check suppresses a redundant notification when the same item is
                // assigned again.
                if (selected_letter == value) return;
                selected_letter = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Конструкторы

        public LettersListViewModel(IEventAggregator event_aggregator)
        {
            letters_logic = CoreLogicFactory.Instance.LettersLogic;
            LettersCollection = new ObservableCollection<LetterListItem>();

            SelectLetterItemCommand = new AsyncCommand<LetterListItem>(async item =>
            {
                // A null item arrives when the list is empty or the requested letter is absent,
                // because UpdateLettersAsync passes a FirstOrDefault result. Nothing is published
                // in that case.
                if (item is null) return;

                if (item.NewLetter)
                {
                    // Only letters flagged new are marked read, using the mailbox id bound at the
                    // first navigation. The warning is logged each time this branch runs.
                    await letters_logic.SetReadLetterAsync(item.Letter.Id, selected_mailbox_id, CancellationToken.None);
                    Log.Instance.ForMethod().Warn(
                        "LetterListItem Если таких сообщений много, значит происходит множественный вызов - это ошибка");
                }

                // The tuple carries the letter id and the letter itself. LetterViewModel ignores
                // items whose letter is null.
                event_aggregator.GetEvent<SelectedLetterItemEvent>().Publish((item.Letter.Id, item.Letter));
            });
        }

        #endregion

        #region Методы контракта INavigationAware

        public void OnNavigatedTo(NavigationContext navigation_context)
        {
            (int mailbox_id, IFolder selected_folder, int letter_id) =
                ((int, IFolder, int))navigation_context.Parameters["parameters"];

            // The model and its collection handler are created only on the first navigation. Later
            // navigations reuse the same model and only reload it with the new arguments.
            if (selected_mailbox_id == 0)
            {
                selected_mailbox_id = mailbox_id;
                letters_list_model = new LettersListModel(selected_mailbox_id, selected_folder);

                //Отлавливает изменения в колекции
                ((INotifyCollectionChanged)letters_list_model.LettersCollection).CollectionChanged += (_, e) =>
                {
                    // Actions other than Reset, Add and Remove, such as Move or Replace, fall
                    // through the switch and are not mirrored.
                    switch (e.Action)
                    {
                        case NotifyCollectionChangedAction.Reset:
                            LettersCollection.Clear();
                            break;
                        case NotifyCollectionChangedAction.Add:
                            foreach (var item in e.NewItems)
                                if (item is LetterListItem letter)
                                    LettersCollection.Insert(0, letter);
                                else
                                    throw new ArgumentException("Ошибка при заполнении коллекции LettersCollection ");

                            break;
                        case NotifyCollectionChangedAction.Remove:
                            foreach (var item in e.OldItems)
                                if (item is LetterListItem letter)
                                    LettersCollection.Remove(letter);
                                else
                                    throw new ArgumentException("Ошибка при удалении из коллекции LettersCollection ");

                            break;
                    }
                };
            }

            // The reload is not awaited, so navigation finishes before the list is filled.
            UpdateLettersAsync((mailbox_id, selected_folder, letter_id)).ForgetSafely();
        }

        private async Task UpdateLettersAsync((int mailbox_id, IFolder selected_folder, int letter_id) data)
        {
            // The list is hidden and the loading flag raised until the model's reload completes.
            IsLoading = true;
            IsLetterListVisible = false;

            await letters_list_model.UpdateLettersListAsync(data.mailbox_id, data.selected_folder);

            IsLoading = false;
            IsLetterListVisible = true;

            // A positive letter id selects that letter. If the id is zero, or no letter in the
            // list matches it, the first letter or null is used instead. With null, the command
            // does nothing and the selection is cleared.
            if (data.letter_id > 0)
            {
                // The command runs before SelectedLetter is set, so the letter is marked read and
                // published before the view highlights it.
                await SelectLetterItemCommand.ExecuteAsync(LettersCollection.FirstOrDefault(l =>
                    l.Letter.Id == data.letter_id));
                SelectedLetter = LettersCollection.FirstOrDefault(l => l.Letter.Id == data.letter_id);
            }
            else
            {
                await SelectLetterItemCommand.ExecuteAsync(LettersCollection.FirstOrDefault());
                SelectedLetter = LettersCollection.FirstOrDefault();
            }
        }

        public bool IsNavigationTarget(NavigationContext navigation_context)
        {
            // Reuse is decided by mailbox id alone. A different folder of the same mailbox
            // therefore reaches this same instance and is reloaded through OnNavigatedTo.
            var (mailbox_id, _, _) = navigation_context.GetParameter<(int mailbox_id, IFolder selected_folder, int letter_id)>("parameters");
            return mailbox_id == selected_mailbox_id;
        }

        public void OnNavigatedFrom(NavigationContext navigation_context)
        {
        }

        #endregion
    }
}
