/*
 * Presents one selected letter to the view by wrapping a LetterModel and passing its state
 * through. When a SelectedLetterItemEvent arrives with a non-null letter, the model reloads in the
 * background. Any model property change then re-raises notifications for all five display
 * properties at once, so the view rereads them together. Attachments are mirrored from the model's
 * collection into AttachedFiles, and the attachment and statement commands call straight into the
 * model. Dialog open and close events both hand their flag to the model's web browser visibility.
 */
using ClientCommand;
using ClientUserControls.Events.Letters;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Extensions;
using Extensions.CommonTypes.LetterType;
using ClientUserControls.Models.Letters;
using ClientUserControls.Models.Letters.Data;
using System.Collections.Generic;

namespace ClientUserControls.ViewModels.Letters
{
    /// <summary>
    /// Контекст письма
    /// </summary>
    public sealed class LetterViewModel:BindableBase
    {
        #region Поля

        private LetterModel letter_model;

        private CommonLetter letter;

        //HTML-код страницы письма
        private string body;

        #endregion

        #region Свойства отображения

        /// <summary>
        /// HTML-код страницы письма
        /// </summary>
        public string Body{get=>letter_model.Body;}
        /// <summary>
        /// Содержание письма
        /// </summary>
        public CommonLetter Letter { get => letter_model.Letter; }
        /// <summary>
        /// Создатель письма
        /// </summary>
        public string UserLetterCreator { get => letter_model.UserLetterCreator; }
        /// <summary>
        /// Отображение окна с документом
        /// </summary>
        public bool IsWebBrowserShow { get=>letter_model.IsWebBrowserShow; }

        /// <summary>
        /// Список файлов
        /// </summary>
        public ObservableCollection<AttachedFile> AttachedFiles { get; }

        /// <summary>
        /// Видимость кнопок для документов Заявочек, Служебных и Проектов
        /// </summary>
        public bool IsStatementsButtonVisible { get => letter_model.IsStatementsButtonVisible; }

        #endregion
        
        #region Команды

        public SyncCommand<AttachedFile> SaveAttachmentCommand { get; }
        public IAsyncCommand<AttachedFile> OpenAttachmentCommand { get; }

        /// <summary>
        /// Команда на принятие заявки
        /// </summary>
        public AsyncCommand AcceptStatementAsyncCommand { get; }

        /// <summary>
        /// Команда на отклонение заявки
        /// </summary>
        public AsyncCommand CancelStatementAsyncCommand { get; }

        #endregion

        #region Конструкторы

        public LetterViewModel(IEventAggregator event_aggregator)
        {
            // The model is created first because every subscription, command and collection
            // handler below captures it.
            letter_model = new LetterModel();

            #region Обработчики событий изменения свойств модели

            // The sender and event arguments are ignored. Whatever property changed, every
            // forwarded property is announced, so the view rereads Body, Letter, IsWebBrowserShow,
            // UserLetterCreator and IsStatementsButtonVisible together.
            letter_model.PropertyChanged += (_, _) =>
            {
                //Разметка страницы письма
                RaisePropertyChanged(nameof(Body));
                //Все детали письма
                RaisePropertyChanged(nameof(Letter));
                //Отображение HTML-страницы
                RaisePropertyChanged(nameof(IsWebBrowserShow));
                //Все данные создателя письма
                RaisePropertyChanged(nameof(UserLetterCreator));
                //Видимость Кнопок
                RaisePropertyChanged(nameof(IsStatementsButtonVisible));
            };

            #endregion

            #region Подписки на события

            event_aggregator.GetEvent<SelectedLetterItemEvent>().Subscribe(i => {
                // The update is started through ForgetSafely and not awaited, so the publisher is
                // not held up. Items whose letter is null are ignored, and the previously shown
                // letter stays in place.
                if (i.letter is not null) letter_model.UpdateLetterModelAsync(i.id, i.letter).ForgetSafely();
            });
            event_aggregator.GetEvent<OpenAppDialogEvent>().Subscribe(is_visible =>
            {
                // The received flag reaches the model unchanged. The same code serves both dialog
                // events, so the publishers decide which value shows or hides the browser.
                letter_model.SetWebBrowserVisibility(is_visible);
            });
            event_aggregator.GetEvent<CloseAppDialogEvent>().Subscribe(is_visible =>
            {
                letter_model.SetWebBrowserVisibility(is_visible);
            });

            #endregion

            #region Команды запуска

            // Saving runs synchronously inside the command, while opening an attachment below is
            // awaited through an async command.
            SaveAttachmentCommand = new SyncCommand<AttachedFile>((attached_file) => 
                letter_model.SaveAttachment(attached_file));
            OpenAttachmentCommand = new AsyncCommand<AttachedFile>(async (attached_file) => 
                await letter_model.OpenAttachment(attached_file));

            #endregion

            // The mirror starts as a copy of what the model already holds. Later changes arrive
            // only through the collection handler below.
            AttachedFiles = new ObservableCollection<AttachedFile>(letter_model.AttachedFiles);

            #region Обработчик событий изменения коллекции

            ((INotifyCollectionChanged)letter_model.AttachedFiles).CollectionChanged += (_, args) =>
            {
                // Only Add, Remove and Reset are mirrored. Replace and Move throw
                // ArgumentOutOfRangeException from inside the handler.
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // New items are appended to the end in event order, regardless of
                        // NewStartingIndex. Any item that is not an AttachedFile throws
                        // ArgumentException.
                        foreach (var item in args.NewItems)
                            if (item is AttachedFile letter)
                                AttachedFiles.Add(letter);
                            else
                                throw new ArgumentException("Ошибка при заполнении коллекции AttachedFiles ");

                        break;
                    case NotifyCollectionChangedAction.Remove:
                        // Removal matches by item equality, so removing an item the mirror does
                        // not hold changes nothing.
                        foreach (var item in args.OldItems)
                            if (item is AttachedFile letter)
                                AttachedFiles.Remove(letter);
                            else
                                throw new ArgumentException("Ошибка при удалении из коллекции AttachedFiles ");

                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // A Reset carries no item list, so the mirror is simply emptied.
                        AttachedFiles.Clear();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("Ошибка во взаимодействии с коллекцией args");
                }
            };

            #endregion

            #region Чтение кнопок на странице письма

            // Both statement commands can run only when a body is loaded and the model reports the
            // buttons as visible. For example, with Body null the commands stay unavailable even
            // if IsStatementsButtonVisible is true.
            AcceptStatementAsyncCommand = new AsyncCommand(async _ => await letter_model.AcceptStatementAsync(), 
                a => Body is not null && IsStatementsButtonVisible);
            CancelStatementAsyncCommand = new AsyncCommand(async _ => await letter_model.CancelStatementAsync(), 
                a => Body is not null && IsStatementsButtonVisible);

            #endregion
        }

        #endregion
    }
}
