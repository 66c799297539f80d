/*
 * Keeps the list of mailboxes in step with MailboxesModel and filters it by typed search text.
 * Selection flows both ways. A user's choice publishes SelectedMailboxEvent and is passed to the
 * model, while a selection made in the model is copied back here and expands that mailbox. Added
 * mailboxes are inserted at the index that PinHelper.GetFirstFreeIndex computes, moves are
 * replayed by position, and the model's pin method is exposed as a command. Search is deferred
 * through a 500 ms dispatcher timer interrupter, and SearchInUsers sets each mailbox's visibility
 * by a case-insensitive name match.
 */
using ClientCommand;
using ClientUserControls.Events.Letters;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using ClientExtensions.Contracts;
using ClientUserControls.Models.Letters;
using Prism.Events;
using Prism.Ioc;
using System.Threading.Tasks;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using System.Linq;
using ClientLogic;
using ClientExtensions.AbstractClasses;

namespace ClientUserControls.ViewModels.Letters
{
    /// <summary>
    /// Контекст списка почтовых ящиков
    /// </summary>
    public sealed class MailBoxesViewModel:DefaultBase
    {
        #region Поля

        private readonly MailboxesModel mailboxes_model;
        private readonly IEventAggregator event_aggregator;

        #region  Колекции/Свойства

        /// <summary>
        /// Список почтовых ящиков письма
        /// </summary>
        public ObservableCollection<MailboxViewModel> MailBoxesCollection { get; }

        /// <summary>
        /// A new value raises change notification first. A null value stops there, so clearing the
        /// selection neither publishes an event nor reaches the model.
        /// </summary>
        public MailboxViewModel SelectedMailbox
        {
            get => selected_mailbox;
            set
            {
                if (selected_mailbox == value) return;
                selected_mailbox = value;
                RaisePropertyChanged();

                if (value is null) return;

                event_aggregator.GetEvent<SelectedMailboxEvent>().Publish(value);
                // The model is told after the event is published. If the model reports the same
                // mailbox back, the handler in the constructor finds it already selected and
                // returns.
                mailboxes_model.ChangeSelectedMailbox(value.Id);
            }
        }

        #endregion
        
        /// <summary>
        /// Вводимый текст поиска
        /// </summary>
        public string SearchText
        {
            get => search_text;
            set
            {
                search_text = value;
                // Search controls appear only from two characters on: "a" hides them and "ab"
                // shows them.
                IsSearchVisible = search_text.Length > 1;
                RaisePropertyChanged();
            }
        }

        public bool IsSearchVisible
        {
            get => is_search_visible;
            set
            {
                is_search_visible = value;
                RaisePropertyChanged();
            }
        }

        public bool IsSearching
        {
            get => is_searching;
            set
            {
                is_searching = value;
                RaisePropertyChanged();
            }
        }

        private string search_text;
        private bool is_searching;
        private bool is_search_visible;
        private MailboxViewModel selected_mailbox;

        /// <summary>
        /// Defers the search: SearchInUsers runs only when this timer fires.
        /// </summary>
        private readonly ITimerActionInterrupter search_interrupter;

        #endregion

        #region Команды

        //Запуск поиска(Таймер устанавливается при каждом вводе символов, отправляет запрос через 0.5с)
        public SyncCommand<IPinnable> SetMailboxFavoriteCommand { get; }
        public SyncCommand StartSearchCommand { get; }

        #endregion

        #region Конструкторы

        public MailBoxesViewModel()
        {
            mailboxes_model = new MailboxesModel();
            // The async search is handed to the interrupter with a 500 ms interval.
            // StartSearchCommand starts or restarts that timer.
            search_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(async () => await SearchInUsers(), TimeSpan.FromMilliseconds(500));
            event_aggregator = ContainerLocator.Current.Resolve<IEventAggregator>();

            #region Команды запуска

            SetMailboxFavoriteCommand = new SyncCommand<IPinnable>(mailbox => mailboxes_model.PinFavoriteMailbox(mailbox));

            #endregion

            #region Подписки на коллекции и события


            // The mirror starts as a copy of the model's current mailboxes. Later changes arrive
            // through the collection handler below.
            MailBoxesCollection = new ObservableCollection<MailboxViewModel>(mailboxes_model.MailBoxesCollection);
            mailboxes_model.PropertyChanged += (_, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(mailboxes_model.SelectedMailbox):
                    {
                        // This early return ends the handler when the model's selection already
                        // matches. That covers changes that started in this view model's own
                        // SelectedMailbox setter.
                        if (SelectedMailbox == mailboxes_model.SelectedMailbox) return;
                        SelectedMailbox = mailboxes_model.SelectedMailbox;
                        // A mailbox selected from the model side is expanded so its folders show.
                        // The IsExpanded setter also saves that state.
                        SelectedMailbox.IsExpanded = true;
                        break;
                    }
                }
            };


            #endregion

            #region Команды запуска

            StartSearchCommand = new SyncCommand(() => search_interrupter.StartOrRestartTimer());

            #endregion

            #region Обработчик событий изменения колекции

            ((INotifyCollectionChanged)mailboxes_model.MailBoxesCollection).CollectionChanged += (_, args) =>
            {
                // Add, Remove and Move are mirrored. Replace, Reset and any other action throw
                // ArgumentOutOfRangeException.
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (var item in args.NewItems)
                            if (item is MailboxViewModel mailbox)
                            {
                                // The insert position is computed over this collection by
                                // PinHelper rather than taken from the event's NewStartingIndex.
                                var idx = UtilFactory.Instance.PinHelper.GetFirstFreeIndex(MailBoxesCollection);
                                
                                MailBoxesCollection.Insert(idx, mailbox);
                            }
                            else
                                throw new ArgumentException("Ошибка при заполнении коллекции MailBoxesCollection ");

                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (var item in args.OldItems)
                            if (item is MailboxViewModel mailbox)
                            {
                                MailBoxesCollection.Remove(mailbox);
                            }
                            else
                                throw new ArgumentException("Ошибка при удалении из коллекции MailBoxesCollection ");
                        break;
                    
                    case NotifyCollectionChangedAction.Move:
                        foreach (var item in args.NewItems)
                            if (item is MailboxViewModel mailbox)
                            {
                                // The moved mailbox is located in the mirror and moved to the
                                // model's new index. A mailbox the mirror does not contain is
                                // skipped.
                                var old_idx = MailBoxesCollection.IndexOf(mailbox);

                                if (old_idx >= 0)
                                    MailBoxesCollection.Move(old_idx, args.NewStartingIndex);
                            }
                            else
                                throw new ArgumentException("Ошибка при удалении из коллекции MailBoxesCollection ");
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("Ошибка во взаимодействии с коллекцией args");
                }
            };

            #endregion
        }

        #endregion

        /// <summary>
        /// Метод поиска
        /// </summary>
        private async Task SearchInUsers()
        {
            // The interrupter is assigned in the constructor. The null check returns if the search
            // somehow runs before that.
            if (search_interrupter is null) { return; }

            // The timer is stopped first so it does not fire again until the next
            // StartSearchCommand.
            search_interrupter.StopTimer();

            // The one-millisecond delay makes the method yield once before the filtering begins.
            await Task.Delay(1);

            // Empty or whitespace text ends any search and makes every mailbox visible again.
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                IsSearching = false;

                foreach (var view_model in MailBoxesCollection)
                    view_model.IsVisible = true;
            }
            else
            {
                IsSearching = true;
                
                foreach (var view_model in MailBoxesCollection)
                {
                    // Both sides are lowercased, so the name "Inbox" matches the text "BOX". A
                    // mailbox stays visible only if its name contains the whole search text.
                    view_model.IsVisible = view_model.Name.ToLower().Contains(SearchText.ToLower());
                }

                IsSearching = false;
            }
        }
    }
}
