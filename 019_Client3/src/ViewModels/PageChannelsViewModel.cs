using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using ClientCommand;
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Logic.Navigation;
using ClientExtensions.Contracts.Logic.Notification;
using ClientExtensions.Contracts.Settings;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.MessageConverter;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientExtensions.Models;
using ClientLogic;
using ClientUserControls.ViewModels.CommonItem;
using ClientUserControls.ViewModels.MessageManager;
using ClientUserControls.Views.MessageManager;
using Extensions;
using Extensions.LocalSettingsModels;
using Client3.ViewModels.Items;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.ChatType;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Exceptions.Net;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.Logger;
using CoreLogicC;
using ClientDialogControl.Extentions;
using Prism.Ioc;
using Prism.Regions;

namespace Client3.ViewModels
{
    /// <summary>
    /// ViewModel контрола каналов 
    /// </summary>
    public sealed class PageChannelsViewModel : PrismDialogBase
    {
        /// <summary>
        /// Логика для получения основной информации о проекте, юзере и т.д
        /// </summary>
        readonly IGeneralInfoLogic general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;

        /// <summary>
        /// Логика уведомлениий о входящих сообщениях в канале
        /// </summary>
        private readonly IChannelMessageNotification channel_message_notification;

        /// <summary>
        /// Логика для отправки входящих сообщениях в канале
        /// </summary>
        private ISendChatMessagesLogic send_message_logic;

        /// <summary>
        /// Логика для навигации
        /// </summary>
        private readonly INavigationLogic navigation_logic;

        /// <summary>
        /// Логика для локального хранилища данных
        /// </summary>
        private readonly ILocalSettingsLogic local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;

        /// <summary>
        /// Логика для настроек каналов
        /// </summary>
        private readonly IChannelsSettingsLogic channels_setting;

        /// <summary>
        /// Прерыватель отдельных действий
        /// </summary>
        private readonly ITimerActionInterrupter interrupter;

        /// <summary>
        /// id текущего юзера
        /// </summary>
        private int current_user_id;

        /// <summary>
        /// Список каналов 
        /// </summary>
        private ObservableCollection<ChannelItemViewModel> channels;

        public ObservableCollection<ChannelItemViewModel> Channels
        {
            get => channels;
            set => SetProperty(ref channels, value);
        }

        /// <summary>
        /// Выбранный канал
        /// </summary>
        private ChannelItemViewModel selected_channel;

        /// <summary>
        /// Выбранный канал
        /// </summary>
        public ChannelItemViewModel SelectedChannel
        {
            get => selected_channel;
            set
            {
                if (selected_channel == value)
                    return;

                selected_channel = value;
                Open(value);
                RaisePropertyChanged(nameof(SelectedChannel));
            }
        }

        /// <summary>
        /// Таймер чтения сообщений после открытия канала
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// Включен ли режим поиска проектов
        /// </summary>
        private bool is_searching;

        /// <summary>
        /// Видна ли панель поиска
        /// </summary>
        private bool is_search_visible;

        /// <summary>
        /// Признак того, что загрузка каналов уже запущена
        /// </summary>
        private bool block_duplicate_load;

        public bool IsSearchVisible
        {
            get => is_search_visible;
            set
            {
                is_search_visible = value;
                RaisePropertyChanged(nameof(IsSearchVisible));
            }
        }

        public bool IsSearching
        {
            get => is_searching;
            set
            {
                is_searching = value;
                RaisePropertyChanged(nameof(IsSearching));
            }
        }

        /// <summary>
        /// Ширина списка проектов
        /// </summary>
        private double channels_list_width;

        /// <summary>
        /// Ширина списка проектов
        /// </summary>
        public double ChannelsListWidth
        {
            get => channels_list_width;
            set
            {
                if (channels_list_width == value)
                    return;

                channels_list_width = value;
                RaisePropertyChanged(nameof(ChannelsListWidth));
            }
        }

        /// <summary>
        /// Фильтровщик каналов
        /// </summary>
        private ChannelsFilterManager filter_manager;

        /// <summary>
        /// Фильтровщик каналов
        /// </summary>
        public ChannelsFilterManager FilterManager
        {
            get => filter_manager;
            set => SetProperty(ref filter_manager, value);
        }

        /// <summary>
        /// Команда выбора канала
        /// </summary>
        public SyncCommand<ChannelItemViewModel> SelectChannelCommand { get; }

        /// <summary>
        /// Команда закрепления канала в избранном
        /// </summary>
        public SyncCommand<ChannelItemViewModel> SetChanelFavoriteCommand { get; }

        /// <summary>
        /// Работает в случае изменения размера окна
        /// </summary>
        public SyncCommand<double> SizeChangedCommand { get; }

        /// <summary>
        /// Переход к справке
        /// </summary>
        public IAsyncCommand HelpLinkCommand { get; }

        /// <summary>
        /// Запуск фильтрации
        /// </summary>
        public SyncCommand StartFilteringCommand { get; }

        /// <summary>
        /// Очистка фильтров
        /// </summary>
        public SyncCommand ClearFiltersCommand { get; }

        /// <summary>
        /// Загружает каналы пользователя с сервера.
        /// </summary>
        protected override void InitializeContent()
        {
            if (block_duplicate_load)
                return;

            block_duplicate_load = true;

            Title = "СДП - " + FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion + " - Каналы";
            InitializeChannelsAsync().ForgetSafely();
        }

        /// <summary>
        /// Loads the current user, then the projects, and turns them into channels in ShortName
        /// order. Pins are applied first, then filters, then mutes, and each channel is filtered
        /// before it is added to Channels. The channels with unread messages are opened last, so
        /// CreateChannelAsync only adds a channel that the initial load did not already produce.
        /// </summary>
        private async Task InitializeChannelsAsync()
        {
            // получаем текущего юзера
            CommonUser current_user = await general_info_logic.GetMyProfileAsync(CancellationToken.None, true);
            // The id is kept so that GeneralInfo_OnNewProjectMessages can drop the user's own
            // messages. Until this line runs, it is 0.
            this.current_user_id = current_user.Id;

            // получаем проекты для которых мы создали каналы
            CommonProject[] common_projects = await general_info_logic.GetMyProjectAsync(CancellationToken.None);

            // преобразуем полученные проекты в каналы
            List<ChannelItemViewModel> channels_from_server = common_projects
                .OrderBy(project => project.ShortName)
                .Select(project1 => new ChannelItemViewModel(project1)).ToList();

            // устанавливает закрепления элементам каналов
            UtilFactory.Instance.PinHelper.SetPinsToItemsOnLoad<ChannelItemViewModel, ChannelsSettingsV3>(channels_from_server);

            // The filter manager must finish initializing before LoadFilters, because LoadFilters
            // walks its filter collections to restore the saved selection.
            await FilterManager.InitializeAsync();
            LoadFilters();

            // устанавливает mute к каналам
            SetMuteToChannels(channels_from_server);

            foreach (ChannelItemViewModel ch in channels_from_server)
            {
                FilterManager.FilterChannel(ch);
                Channels.Add(ch);
            }

            int[] id_projects = common_projects.Select(p => p.Id).ToArray();
            // Drafts are cleared against the ids of the projects that were just loaded.
            channels_setting.ClearMessageDraftsOnLoad(id_projects);

            int[] unreaded_channels = await general_info_logic.GetProjectWithUnreadMessagesAsync(CancellationToken.None);
            await OpenUnreadedChannelsAsync(unreaded_channels);
        }

        /// <summary>
        /// Открываем непрочитанные каналы
        /// </summary>
        private async Task OpenUnreadedChannelsAsync(int[] unreaded_channels)
        {
            // A null or empty array from the server means there is nothing to open.
            if (unreaded_channels == null || unreaded_channels.Length == 0)
                return;

            // The ids are awaited one at a time, so each channel is created or moved before the
            // next id is looked up.
            foreach (int id in unreaded_channels)
            {
                await NewChannelMessageAsync(id);
            }
        }

        /// <summary>
        /// Событие получения новых сообщений в канале проекта
        /// </summary>
        /// <param name="sender">Источник</param>
        /// <param name="e">Аргументы</param>
        private void GeneralInfo_OnNewProjectMessages(object sender, CommonEventArgs<CommonProjectMessage[], int> e)
        {
            // Only messages written by other users count. If every message in the batch is the
            // user's own, no notification is raised. The notification uses the last message of the
            // batch.
            CommonProjectMessage[] teammate_messages = e.UserObject.Where(message => current_user_id != message.IdUser).ToArray();

            if (teammate_messages.Length != 0)
                NewChannelMessageAsync(e.UserObject2, teammate_messages.Last()).ForgetSafely();
        }

        /// <summary>
        /// В случае прочтения письма пометить таким образом канал.
        /// </summary>
        /// <param name="sender">Источник.</param>
        /// <param name="e">Аргументы.</param>
        private void ChannelMessageNotification_OnReadChannelMessageNotification(object sender, CommonEventArgs<int> e)
        {
            // The channel is marked read only when exactly one channel has this project id. Zero
            // matches, or duplicate matches, are ignored.
            ChannelItemViewModel[] channels = Channels.Where(c => c.ProjectInfo.Id == e.UserObject).ToArray();
            if (channels.Length != 1)
                return;

            channels.First().MessageRead();
            foreach (ChannelItemViewModel channel in channels)
            {
                FilterManager.FilterChannel(channel);
            }
        }

        /// <summary>
        /// Открыть канал по уведомлению
        /// </summary>
        /// <param name="sender">Источник</param>
        /// <param name="args">Аргументы</param>
        private void OpenChannelFromNotification(object sender, CommonEventArgs<int> args)
        {
            // The handler is removed before the channel changes and added again after Start. This
            // keeps exactly one Timer_Tick subscription, so the read mark fires once for the newly
            // selected channel.
            timer.Tick -= Timer_Tick;

            // First throws if the notification names a project that has no channel in the list.
            SelectedChannel = Channels.First(c => c.ProjectInfo.Id == args.UserObject);

            timer.Start();
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Событие получения нового статуса проекта
        /// </summary>
        /// <param name="sender">Источник</param>
        /// <param name="e">Аргументы</param>
        private async void GeneralInfo_OnProjectStatusChanged(object sender, CommonEventArgs<int, CommonProjectStatus> e)
        {
            // A status change for a project that is not in the list creates its channel and raises
            // a notification. A project that is already listed only gets its ProjectInfo
            // refreshed.
            ChannelItemViewModel channel = Channels.FirstOrDefault(c => c.ProjectInfo.Id == e.UserObject);
            if (channel == null)
            {
                try
                {
                    ChannelItemViewModel new_channel = await CreateChannelAsync(e.UserObject, true);
                    FilterManager.FilterChannel(new_channel);
                    await NotificateAsync(new_channel, e.UserObject, null);
                }
                catch (FaultException<AccessDeniedException> ex)
                {
                    await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(ex.Message, CancellationToken.None);
                }

                return;
            }

            channel.ProjectInfo = await general_info_logic.GetProjectByIdAsync(e.UserObject, CancellationToken.None);
        }

        /// <summary>
        /// Загрузить сохраненные фильтры
        /// </summary>
        private void LoadFilters()
        {
            (List<string> filters, List<int> gip_filters, List<string> creation_filters, List<string> last_change_of_status_filters, List<string> statuses) =
                channels_setting.LoadFilters();

            // Each saved list is applied the same way. When the list is null, that collection
            // keeps its current selection. Otherwise everything is cleared first, and then only
            // the names or ids in the list are selected. An empty list therefore leaves every
            // filter in that collection off.
            if (filters != null)
            {
                foreach (Filter filter in FilterManager.SearchOptionsFiltersCollection)
                {
                    filter.IsSelected = false;
                }

                foreach (Filter filter in FilterManager.SearchOptionsFiltersCollection)
                {
                    if (filters.Contains(filter.Name))
                    {
                        filter.IsSelected = true;
                    }
                }
            }

            if (gip_filters != null)
            {
                foreach (Filter filter in FilterManager.GipFiltersCollection)
                {
                    filter.IsSelected = false;
                }

                foreach (Filter filter in FilterManager.GipFiltersCollection)
                {
                    // GIP filters are matched by the int stored in AdditionalData, not by name.
                    // StartFiltering saves them through the same cast.
                    if (gip_filters.Contains((int)filter.AdditionalData))
                    {
                        filter.IsSelected = true;
                    }
                }
            }

            if (creation_filters != null)
            {
                foreach (Filter filter in FilterManager.CreationFiltersCollection)
                {
                    filter.IsSelected = false;
                }

                foreach (Filter filter in FilterManager.CreationFiltersCollection)
                {
                    if (creation_filters.Contains(filter.Name))
                    {
                        filter.IsSelected = true;
                    }
                }
            }

            if (last_change_of_status_filters != null)
            {
                foreach (Filter filter in FilterManager.LastChangeOfStatusFiltersCollection)
                {
                    filter.IsSelected = false;
                }

                foreach (Filter filter in FilterManager.LastChangeOfStatusFiltersCollection)
                {
                    if (last_change_of_status_filters.Contains(filter.Name))
                    {
                        filter.IsSelected = true;
                    }
                }
            }

            if (statuses != null)
            {
                foreach (Filter filter in FilterManager.StatusFiltersCollection)
                {
                    filter.IsSelected = false;
                }

                foreach (Filter filter in FilterManager.StatusFiltersCollection)
                {
                    if (statuses.Contains(filter.Name))
                    {
                        filter.IsSelected = true;
                    }
                }
            }

            // This runs once after all five collections are restored, so it sees the final
            // selection.
            FilterManager.CheckAnyFilterEnabled();
        }

        /// <summary>
        /// Очистить фильтры
        /// </summary>
        private void ClearFilters()
        {
            FilterManager.ClearAllFilters();
            // Clearing does not filter immediately. It only restarts the interrupter timer.
            interrupter.StartOrRestartTimer();
        }

        /// <summary>
        /// Запустить фильтрацию
        /// </summary>
        private void StartFiltering()
        {
            // Stopping the interrupter keeps a pending restart from ClearFilters from firing after
            // this explicit run.
            interrupter.StopTimer();
            FilterManager.CheckAnyFilterEnabled();

            foreach (ChannelItemViewModel channel in Channels)
            {
                FilterManager.FilterChannel(channel);
            }

            // Only selected filters are persisted, in the same five lists that LoadFilters reads
            // back.
            channels_setting.SaveFilters(
                FilterManager.SearchOptionsFiltersCollection.Where(filter => filter.IsSelected == true).Select(filter => filter.Name).ToList(),
                FilterManager.GipFiltersCollection.Where(filter => filter.IsSelected == true).Select(filter => (int)filter.AdditionalData).ToList(),
                FilterManager.CreationFiltersCollection.Where(filter => filter.IsSelected == true).Select(filter => filter.Name).ToList(),
                FilterManager.LastChangeOfStatusFiltersCollection.Where(filter => filter.IsSelected == true).Select(filter => filter.Name).ToList(),
                FilterManager.StatusFiltersCollection.Where(filter => filter.IsSelected == true).Select(filter => filter.Name).ToList()
                );
        }

        /// <summary>
        /// Событие появления нового сообщения в канале
        /// </summary>
        /// <param name="project_id">id проекта</param>
        /// <param name="message">Последнее сообщение проекта</param>
        private async Task NewChannelMessageAsync(int project_id, CommonProjectMessage message = null)
        {
            // Zero matches creates the channel, one match notifies the existing channel, and more
            // than one match is treated as a broken invariant.
            ChannelItemViewModel[] channels = Channels.Where(c => c.ProjectInfo.Id == project_id).ToArray();

            switch (channels.Length)
            {
                case 0:
                    try
                    {
                        ChannelItemViewModel new_channel = await CreateChannelAsync(project_id, true);

                        // CreateChannelAsync returns null when access was denied, and it has
                        // already shown the dialog. No notification follows in that case.
                        if (new_channel == null)
                        {
                            break;
                        }

                        await NotificateAsync(new_channel, project_id, message);
                    }
                    catch (FaultException<AccessDeniedException> ex)
                    {
                        await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(ex.Message, CancellationToken.None);
                    }
                    break;
                case 1:
                    await NotificateAsync(channels.First(), project_id, message);
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // When the channel was just created, the array is empty here, so this loop does
            // nothing for it.
            foreach (ChannelItemViewModel channel in channels)
            {
                FilterManager.FilterChannel(channel);
            }
        }

        /// <summary>
        /// Создать канал
        /// </summary>
        /// <param name="id">id проекта во внешке</param>
        /// <param name="new_messages">Признак наличия новых сообщений по проекту</param>
        private async Task<ChannelItemViewModel> CreateChannelAsync(int id, bool new_messages)
        {
            // The result stays null if GetProjectByIdAsync throws AccessDeniedException. Callers
            // check for that null.
            ChannelItemViewModel new_channel = null;

            try
            {
                CommonProject project = await general_info_logic.GetProjectByIdAsync(id, CancellationToken.None);

                new_channel = new ChannelItemViewModel(project, new_messages);

                Channels.Add(new_channel);

                return new_channel;
            }
            catch (FaultException<AccessDeniedException> ex)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(ex.Message, CancellationToken.None);
            }

            return new_channel;
        }

        /// <summary>
        /// Выбрать канал
        /// </summary>
        /// <param name="channel">Канал</param>
        private void SelectChannel(ChannelItemViewModel channel)
        {
            // The handler is removed even when channel is null. A pending read timer therefore
            // never marks a channel the user has moved away from.
            timer.Tick -= Timer_Tick;

            if (channel == null)
                return;

            ChannelItemViewModel prev_channel = SelectedChannel;
            // Single throws unless exactly one channel has this project id. Assigning
            // SelectedChannel also opens its view.
            SelectedChannel = Channels.Single(c => c.ProjectInfo.Id == channel.ProjectInfo.Id);

            // The previous channel is filtered again after it loses selection. It may be null on
            // the first selection.
            FilterManager.FilterChannel(prev_channel);

            // The read timer is armed only when the clicked channel has unread messages.
            if (channel.NewMessages)
            {
                timer.Start();
                timer.Tick += Timer_Tick;
            }
        }

        /// <summary>
        /// Уведомляем, что пришло новое сообщение
        /// </summary>
        private async Task NotificateAsync(ChannelItemViewModel channel, int project_id, CommonProjectMessage message)
        {
            if (channel == null)
            {
                Log.Instance.ForMethod().Error($"Канал проекта {project_id} пришел null");
                return;
            }

            channel.HasNewMessage();

            int channel_index = Channels.IndexOf(channel);
            // A channel that is not pinned and not already first moves to the first free index
            // after the pinned channels. Pinned channels keep their place.
            if (channel_index > 0 && !channel.IsFavorite)
            {
                Channels.Move(channel_index, UtilFactory.Instance.PinHelper.GetFirstFreeIndex(Channels));
            }

            // если отправляем о новых непрощитанных сообщениях
            if (message == null)
            {
                channel_message_notification.NewChannelMessage(channel.ProjectInfo.Id);
            }
            else
            {
                CommonUser my_profile = LANROTOGeneral.Instace.MyProfile;

                // преобразуем пришедшее сообщение (из поля гипов экспертизы и т.п. преобразует в буковки)
                string message_text =
                    new UrlConverter().LocalPathsToTaldanexUrls(message.Text, LANROTOGeneral.Instace.DriveLable);

                MessageConverter message_converter = new MessageConverter();
                message_text = message_converter.FormatedStringToString(message_text);
                message_text = message_converter.Unescape(message_text);

                // если было собщение адресованное мне, то помечаем его в спец списке
                bool is_mention_me = MessageHelper.IsMention(message_text, my_profile.Surname, my_profile.Name, my_profile.CommonDepartment?.Name);

                // коротим текст
                message_text = message_text.TruncateRight(80);

                CommonUser user = await general_info_logic.GetUserByIdAsync(message.IdUser, CancellationToken.None);

                // A muted channel still records the new message, but it skips the main push
                // notification unless the mute logic allows it, for example for a mention.
                if (channel.MuteChannelLogic.CanNotificateMessages(is_mention_me))
                {
                    channel_message_notification.NewChannelMessage(
                        project_id,
                        new PushCommonMessage(
                            channel.ProjectInfo.Id,
                            channel.ProjectInfo.ShortName,
                            user.Surname + " " + user.Name + " " + user.Patronymic,
                            message_text,
                            is_mention_me));
                }
                else
                {
                    channel_message_notification.NewChannelMessageWithoutMainNotification(project_id);
                }
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first, so each arming produces a single read.
            timer.Stop();

            // With no selected channel, or no project info, the error is logged and nothing is
            // marked read.
            if (SelectedChannel?.ProjectInfo == null)
            {
                if (SelectedChannel == null)
                    Log.Instance.ForMethod().Error("SelectedChannel Выбранный канал = null");
                else
                    Log.Instance.ForMethod().Error("ProjectInfo У выбранного канала ProjectInfo = null");
                return;
            }

            // The send logic is fetched for each tick, so the read is sent for whichever channel
            // is selected at that moment.
            send_message_logic = CoreLogicFactory.Instance.GetSendChatMessagesLogicInterfaceForProject(SelectedChannel.ProjectInfo.Id);

            // отмечаем сообщения после таймера как прочитанные
            SelectedChannel.MessageRead();
            // The server call is not awaited. The local read state and the notification do not
            // wait for it to finish.
            send_message_logic.SetReadMessageAsync(CancellationToken.None).ForgetSafely();

            // отправляем о прочтенных нами сообщениях
            channel_message_notification.ReadChannelMessage(SelectedChannel.ProjectInfo.Id);
        }

        /// <summary>
        /// Переход на страницу конкретного канала
        /// </summary>
        private void Open(ChannelItemViewModel channel)
        {
            // Before OnNavigatedTo resolves RegionManager, a selection does not navigate.
            if (channel == null || RegionManager == null)
                return;

            IViewsCollection view_collection = RegionManager.Regions["ChannelRegion"].Views;

            // An existing view already bound to this project is reused and activated. A new
            // ElementChannelView is requested only when none exists.
            object view = view_collection.FirstOrDefault(v => v is ChannelMessagesView c &&
                    c.DataContext is ChannelMessagesViewModel cm && cm.ChannelInfo != null &&
                    cm.ChannelInfo.ProjectInfo.Id == channel.ProjectInfo.Id);

            if (view != null)
                RegionManager.Regions["ChannelRegion"].Activate(view);
            else
                RegionManager.RequestNavigate("ChannelRegion", "ElementChannelView", new NavigationParameters
                {
                    { "ChannelItem", channel }
                });
        }

        public PageChannelsViewModel()
        {
            Channels = new ObservableCollection<ChannelItemViewModel>();
            FilterManager = new ChannelsFilterManager();
            // One-second delay between opening a channel with new messages and marking it read.
            timer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 1) };

            // These subscriptions are made in the constructor and are never removed here.
            general_info_logic.OnNewProjectMessages += GeneralInfo_OnNewProjectMessages;
            general_info_logic.OnProjectStatusChanged += GeneralInfo_OnProjectStatusChanged;
            general_info_logic.OnDeletedFromProject += GeneralInfoLogic_OnDeletedFromProject;

            // получаем Логику ChannelMessageNotification
            channel_message_notification = LANROTONotification.Instace.ChannelMessageNotification;
            channel_message_notification.OnReadChannelMessageNotification += ChannelMessageNotification_OnReadChannelMessageNotification;
            navigation_logic = LANROTONavigation.Instace.NavigationLogic;
            navigation_logic.OnOpenChannel += OpenChannelFromNotification;

            channels_setting = LANROTOSettings.Instance.ChannelsSettingsLogic;
            // Clearing the filters re-filters once the interrupter's timer fires.
            interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(StartFiltering);

            SelectChannelCommand = new SyncCommand<ChannelItemViewModel>(SelectChannel);
            SetChanelFavoriteCommand = new SyncCommand<ChannelItemViewModel>(chanel => UtilFactory.Instance.PinHelper.PinFavoriteItem<ChannelItemViewModel, ChannelsSettingsV3>(chanel, Channels));
            // Every size change writes the width to local settings immediately.
            SizeChangedCommand = new SyncCommand<double>(actual_width => channels_setting.SaveChannelsListWidth(actual_width));
            HelpLinkCommand = new AsyncCommand(async _ =>
            {
                try
                {
                    LANROTONavigation.NavigateExternalUrl("https://docs.example/Documentation/Messages#chat");
                }
                catch (Exception)
                {
                    await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Не удалось осуществить переход по ссылке.", CancellationToken.None);
                }
            }
            );
            StartFilteringCommand = new SyncCommand(StartFiltering);
            ClearFiltersCommand = new SyncCommand(ClearFilters);
        }

        #region ForNavigationAware

        /// <summary>
        /// Загружает каналы при переходе на страницу.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            // This shares the block_duplicate_load flag with InitializeContent. Whichever runs
            // first loads the channels, and the other returns, so they are never loaded twice.
            if (block_duplicate_load)
                return;

            block_duplicate_load = true;

            // When no region manager was injected, it is taken from the Prism container so that
            // Open can navigate.
            if (RegionManager == null)
                RegionManager = ContainerLocator.Current.Resolve<IRegionManager>();

            InitializeChannelsAsync().ForgetSafely();
        }

        /// <summary>
        /// Метод дейсвующий после события удаления пользователя из проекта
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="args">Параметры</param>
        private void GeneralInfoLogic_OnDeletedFromProject(object sender, CommonEventArgs<int> args)
        {
            // The channel is disposed before it is removed. If the project is unknown, nothing
            // happens.
            ChannelItemViewModel channel = Channels.FirstOrDefault(p => p.ProjectInfo.Id == args.UserObject);

            if (channel is null)
                return;

            // Очищаем ресурсы
            channel.Dispose();

            // Убираем проект
            Channels.Remove(channel);
        }

        #endregion

        /// <summary>
        /// Устанавливает Mute к каналам
        /// </summary>
        private void SetMuteToChannels(List<ChannelItemViewModel> channels_from_server)
        {
            IDictionary<int, ChannelsSettingsV3.MuteChannelInfo> local_mutes = channels_setting.GetAllMutes();

            // Saved mutes for projects that were not loaded are removed from settings. The loop
            // below still iterates the dictionary returned before this removal.
            int[] mutes_not_in_load_project = local_mutes.Keys.Except(channels_from_server.Select(ch => ch.IdItemInfo)).ToArray();
            foreach (int id_project in mutes_not_in_load_project)
            {
                channels_setting.RemoveMute(id_project);
            }

            foreach (KeyValuePair<int, ChannelsSettingsV3.MuteChannelInfo> mute_channel_info in local_mutes)
            {
                // SingleOrDefault throws if two loaded channels share one id.
                ChannelItemViewModel channel = channels_from_server.SingleOrDefault(ch => mute_channel_info.Key == ch.IdItemInfo);

                if (channel != null)
                {
                    // если мут закончился, по окончанию таймера он удалится
                    if (channel.MuteChannelLogic.IsMuteOver(mute_channel_info.Value.Time, mute_channel_info.Value.MuteStartDate) == true)
                    {
                        channel.MuteChannelLogic.StopMute(mute_channel_info.Value.Time);
                    }
                    channel.MuteChannelLogic.SetMute(mute_channel_info.Value.Time, mute_channel_info.Value.MuteStartDate);
                }
                else
                {
                    Log.Instance.ForMethod().Error($"В настройках был мут, которого не было в списке каналов");
                }
            }
        }
    }
}
