/*
 * Wraps one mailbox for display: name, counters and folders come from a MailboxModel, whose
 * property changes are re-raised under the same names. Choosing a folder raises
 * OnSelectedFolderChanged and publishes SelectedFolderEvent. It then navigates LettersListRegion
 * to LettersListView with a (mailbox id, folder, letter id) tuple that LettersListViewModel
 * unpacks. ChangeSelectedFolder lets other code jump to a folder and a particular letter, and
 * forces a new navigation when that folder is already selected. Expansion changes are saved
 * through ExpanderHelper.
 */
#region Using
using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts;
using ClientExtensions.Contracts.Letters;
using ClientExtensions.Helpers;
using ClientLogic;
using ClientUserControls.Events.Letters;
using ClientUserControls.Models.Letters;
using Extensions;
using Extensions.CommonTypes.LetterType;
using Extensions.Enums.FrontEnd;
using Extensions.LocalSettingsModels;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
#endregion
#pragma warning disable CS1591 // Отсутствует комментарий XML для открытого видимого типа или члена

namespace ClientUserControls.ViewModels.Letters
{
    /// <summary>
    /// Контекст отдельного почтового ящика(MailBoxes - Список МЯ, Mailbox - Один из МЯ)
    /// </summary>
    public class MailboxViewModel : DefaultBase, IExpandable, IPinnable
    {
        #region Поля

        private MailboxModel mailbox_model;
        private IEventAggregator event_aggregator;

        private bool is_visible;
        private bool is_favorite;
        /// <summary>
        /// Letter id sent with folder navigation. It is non-zero only while ChangeSelectedFolder
        /// runs; zero makes the list select its first letter.
        /// </summary>
        private int navigated_letter_id;
        private bool is_expanded;
        private int letters_count;
        private IFolder selected_folder;

        #endregion

        #region Свойства

        public int IdItemInfo => Id;

        /// <summary>
        /// Закреплен ли почтовый ящик
        /// </summary>
        public bool IsFavorite
        {
            get => is_favorite;
            set
            {
                is_favorite = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Id письма, которое нужно выбрать после того, 
        /// как пользователь перешел из журнала операций
        /// </summary>
        public int NavigatedLetterId { get => navigated_letter_id; private set => navigated_letter_id = value; }
        /// <summary>
        /// Флаг указывающий отображать ли содержимое ящика
        /// </summary>
        public bool IsExpanded
        {
            get => is_expanded;
            set
            {
                if (is_expanded == value) return;
                is_expanded = value;
                RaisePropertyChanged();

                // Only real changes are saved, because the equality check above returns first.
                UtilFactory.Instance.ExpanderHelper.SaveExpandedState<LettersSettings>(this);
            }
        }

        public bool IsVisible
        {
            get => is_visible;
            set
            {
                is_visible = value;
                RaisePropertyChanged();
            }
        }

        /// <inheritdoc cref="MailboxModel.Name"/>
        public string Name { get=>mailbox_model.Name; }
        /// <inheritdoc cref="Letters.MailBox.Id"/>
        public int Id { get=>mailbox_model.Id; }
        public bool IsAtTop { get; }
        /// <inheritdoc cref="MailboxModel.LettersCount"/>
        public int LettersCount { get => mailbox_model.LettersCount; }
        /// <inheritdoc cref="MailboxModel.UnreadLettersCount"/>
        public int UnreadLettersCount { get => mailbox_model.UnreadLettersCount; }
        /// <inheritdoc cref="MailboxModel.Folders"/>
        public ObservableCollection<IFolder> Folders { get; }
        /// <summary>
        /// Текущая выбранная папка
        /// </summary>
        public IFolder SelectedFolder
        {
            get=> selected_folder;
            set
            {
                if (selected_folder == value) return;
                selected_folder = value;
                RaisePropertyChanged();

                // Setting the folder to null only raises change notification. No handler, event or
                // navigation follows.
                if (value is not null)
                {
                    // The tuple order must match the cast in LettersListViewModel: mailbox id,
                    // folder, letter id.
                    var parameters = new NavigationParameters {{"parameters", (Id, value, NavigatedLetterId)}};
                    OnSelectedFolderChanged?.Invoke(this, Id);
                    event_aggregator.GetEvent<SelectedFolderEvent>().Publish(value);
                    RegionManager.RequestNavigate("LettersListRegion", "LettersListView", parameters);
                }
            }
        }

        #endregion

        public event EventHandler<int> OnSelectedFolderChanged;

        #region Конструкторы
        public MailboxViewModel(CommonMailbox common_mailbox,bool is_at_top=false)
        {
            //Используется в окне просмотра, инициализации и т.д.
            var dialog_region_manager = LANROTODialog.Instace.PrismDialogLogic.GetDialogRegionManager($"{MainPageName.LettersIM}");

            // A region manager from the letters dialog is preferred, so navigation targets that
            // dialog's regions. Otherwise the container's IRegionManager is used.
            if (dialog_region_manager is not null)
            {
                RegionManager = dialog_region_manager;
            }
            else
            {
                RegionManager = ContainerLocator.Current.Resolve<IRegionManager>();
            }

          

            // Mailboxes start visible, so they show before any search changes IsVisible.
            is_visible = true;

            mailbox_model = new(common_mailbox);
            event_aggregator = ContainerLocator.Current.Resolve<IEventAggregator>();

            // Folders is filled with a copy of the model's folders taken at construction.
            Folders = new(mailbox_model.Folders);

            // Each model property change is re-raised with the same name, so the pass-through
            // properties such as Name, LettersCount and UnreadLettersCount refresh in the view.
            mailbox_model.PropertyChanged += (s, e) =>
            {
                RaisePropertyChanged(e.PropertyName);
            };

            IsAtTop = is_at_top;
        }

        public void ClearFolderSelection()
        {
            // Null goes through the setter, which skips navigation, and then the clear event is
            // published.
            SelectedFolder = null;

            event_aggregator.GetEvent<OnClearFolderSelectionEvent>().Publish();
        }
        #endregion

        #region Методы

        /// <summary>
        /// Обновление данных в почтовом ящике
        /// </summary>
        /// <param name="common_letter"></param>
        public void UpdateMailboxData(CommonLetter common_letter)
        {
            // The model update is started and not awaited.
            mailbox_model.UpdateMailboxDataAsync(common_letter).ForgetSafely();
        }

        /// <summary>
        /// Изменение выбранной папка в почте
        /// (Переход в журнале операций в конкретный почтовый ящик)
        /// </summary>
        /// <param name="folder">Выбранная папка</param>
        /// <param name="letter_id">Номер письма для отдельной подсветки в списке</param>
        public void ChangeSelectedFolder(IFolder folder, int letter_id)
        {
            NavigatedLetterId = letter_id;

            // Single throws unless Folders holds exactly one folder of the given FolderType.
            if (SelectedFolder == Folders.Single(f => f.FolderType == folder.FolderType))
            {
                // Assigning the same folder would return early in the setter, so navigation is
                // requested directly. This makes the list reload and select NavigatedLetterId.
                var parameters = new NavigationParameters { { "parameters", (Id, SelectedFolder, NavigatedLetterId) } };
                RegionManager.RequestNavigate("LettersListRegion", "LettersListView", parameters);
            }
            else
                SelectedFolder = Folders.Single(f => f.FolderType == folder.FolderType);

            // The id is reset once navigation has been requested, so later ordinary folder
            // selections carry letter id 0.
            NavigatedLetterId = 0;
        }

        #endregion

        #region Методы контракта INavigationAware

        public override void OnNavigatedTo(NavigationContext navigation_context)
        {

        }

        public override string ToString()
        {
            return $"{nameof(MailboxViewModel)} id:{Id} name:{Name}";
        }
        #endregion
    }
}
#pragma warning restore CS1591 // Отсутствует комментарий XML для открытого видимого типа или члена
