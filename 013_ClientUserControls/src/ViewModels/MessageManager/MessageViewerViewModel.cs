/*
 * Shows one chat, either a project channel or a private conversation, as a scrolling window of
 * message view models that grows and shrinks as the user scrolls. One of the two public
 * constructors picks the mode and starts an async setup that resolves the owner id and the
 * receiving logic, then calls InitializeLogicAsync, which builds the collections, does the first
 * load and only then subscribes to live new, edit, delete and read events. Scrolling near the top
 * or bottom triggers paged loads, keyed on first_loaded_message_id and last_loaded_message_id,
 * which a CollectionChanged handler keeps in step with Messages. IsLoading guards every load so
 * that only one runs at a time, and IsHistory marks a window that no longer reaches the newest
 * message. A search panel, the channel member list with its resizable right panel, and reply
 * navigation all share the same service logic and cancellation token, and SafeDispose releases
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ClientCommand;
using ClientExtensions;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts;
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Logic.Notification;
using ClientExtensions.Contracts.Settings;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.Collections;
using ClientExtensions.Helpers.MessageConverter;
using ClientLogic;
using ClientUserControls.Events.Chat;
using ClientUserControls.Events.Chat.ClassesForEvents;
using ClientUserControls.Helpers;
using ClientUserControls.ViewModels.CommonItem;
using ClientUserControls.ViewModels.MessageManager.MessageItem;
using CoreLogicC;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.ChatType;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Exceptions.Net;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.LocalSettingsModels;
using Prism.Events;
using Prism.Ioc;
using static Extensions.GeneralClass;
using Color = System.Drawing.Color;

namespace ClientUserControls.ViewModels.MessageManager {
	/// <summary>
	/// Generic over the chat message type; every service call goes through
	/// receiving_chat_messages_logic, which is cast to the matching TMessage interface during
	/// setup.
	/// </summary>
	public sealed class MessageViewerViewModel<TMessage> : BindableDisposableBase where TMessage : BaseChatMessage {
		private readonly ILocalSettingsLogic			local_settings;
		private SettingsPanelLocalSettings				settings_panel_local_settings;
		/// <summary>
		/// Size of a full load: the newest messages on open, or the unread block plus older context
		/// in a private chat.
		/// </summary>
		private readonly	int							load_messages_count				= 20;
		/// <summary>
		/// Upper bound on unread private messages fetched on open; receiving exactly this many
		/// means more may exist, so the window is marked as history.
		/// </summary>
		private readonly	int							load_unread_messages_count		= 10;
		/// <summary>
		/// Page size for each scroll-driven load of older or newer messages and for the context
		/// loaded above a navigated message.
		/// </summary>
		private readonly	int							load_additional_messages_count	= 10;
		/// <summary>
		/// Shared by every service call in this class; SafeDispose cancels it so pending requests
		/// stop.
		/// </summary>
		private CancellationTokenSource					cancellation_token_source		= new CancellationTokenSource();
		private INotificationLogic						notification_logic;
		private IReceivingChatMessagesLogic<TMessage>	receiving_chat_messages_logic;
		private IRootChatMessagesLogic<CommonProjectMessage> root_chat_messages_logic_channel;
		private ScrollViewer							scroll_viewer;
		private ScrollViewer							search_history_scroll_viewer;
		private IGeneralInfoLogic						general_info_logic;
		private bool is_bots_visible;
		/// <summary>
		/// Current user's id; it is only set in channel mode, where it keeps the user's own
		/// incoming messages from being marked read.
		/// </summary>
		private int										user_id;
		// id канала или приватного чата
		private readonly bool							is_channel;
		/// <summary>
		/// Project id in channel mode, the other user's id in private mode; events and navigation
		/// for any other owner are ignored by comparing against it.
		/// </summary>
		internal			int							owner_id;

		/// <summary>
		/// Mixes message view models with non-message items such as the unread separator, so code
		/// that reads ids must cope with items that are not real messages.
		/// </summary>
		private ObservableCollection<IMessageViewerItem?>? messages;

		public ObservableCollection<IMessageViewerItem?>? Messages {
			get => messages;
			private set {
				messages = value;
				RaisePropertyChanged();
			}
		}

		public bool IsChanel => is_channel;

		private GridLength right_user_panel_width;

		public GridLength RightUserPanelWidth {
			get => right_user_panel_width;
			set {
				right_user_panel_width = value;
				RaisePropertyChanged();
			}
		}

		private bool has_new_messages;
		public bool HasNewMessages {
			get => has_new_messages;
			private set => SetProperty(ref has_new_messages, value);
		}

		private bool is_history;
		public bool IsHistory {
			get => is_history;
			private set {
				SetProperty(ref is_history, value);
			}
		}

		private bool is_loading;
		public bool IsLoading {
			get => is_loading;
			private set => SetProperty(ref is_loading, value);
		}

		private string go_to_end_title;
		public string GoToEndTitle {
			get => go_to_end_title;
			set  => SetProperty(ref go_to_end_title, value);
		}

		/// <summary>
		/// Ids of the oldest and newest loaded messages; Messages_CollectionChanged refreshes them
		/// and the paged loads use them as anchors.
		/// </summary>
		private int first_loaded_message_id;
		private int last_loaded_message_id;

		private readonly IChannelsSettingsLogic channels_settings;

		/// <summary>
		/// Expanded limits define the band of stored widths that count as a real user choice; a
		/// width above 51 shows the panel as expanded.
		/// </summary>
		private const double ExpandedMinLimit	= 51;
		private const double ExpandedMaxLimit	= 345;
		/// <summary>
		/// Collapsed and default-expanded widths the toggle button snaps to when the stored width
		/// is outside 51..345.
		/// </summary>
		private const double DefaultMinLimit	= 50;
		private const double DefaultMaxLimit	= 350;

		private ObservableCollection<IMessageViewerItem> search_history_messages;
		public ObservableCollection<IMessageViewerItem> SearchHistoryMessages {
			get => search_history_messages;
			private set {
				if (search_history_messages == value) return;
				search_history_messages = value;
				RaisePropertyChanged();
			}
		}

		private bool is_search_messages_panel_visible;
		public bool IsSearchMessagesPanelVisible {
			get => is_search_messages_panel_visible;
			set {
				if (is_search_messages_panel_visible == value) return;
				is_search_messages_panel_visible = value;
				RaisePropertyChanged();
			}
		}

		private ObservableCollection<IEnumerable<CommonMessageItemViewModel<TMessage>?>> search_history_message_groups;
		public ObservableCollection<IEnumerable<CommonMessageItemViewModel<TMessage>?>> SearchHistoryMessageGroups {
			get => search_history_message_groups;
			private set {
				if (search_history_message_groups == value) return;
				search_history_message_groups = value;
				RaisePropertyChanged();
			}
		}

		private string search_text;
		public string SearchText {
			get => search_text;
			set {
				if (search_text == value) return;
				search_text = value;
				RaisePropertyChanged();
			}
		}

		private bool is_text_not_found_search_result_visible;
		public bool IsTextNotFoundSearchResultVisible {
			get => is_text_not_found_search_result_visible;
			set {
				if (is_text_not_found_search_result_visible == value) return;
				is_text_not_found_search_result_visible = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Pages are 1-based, as the wrap-around in the paging commands assumes.
		/// </summary>
		private uint current_search_result_page;

		public uint CurrentSearchResultPage {
			get => current_search_result_page;
			private set {
				if (current_search_result_page == value) return;
				current_search_result_page = value;
				RaisePropertyChanged();
			}
		}

		private uint page_count_search_result;

		public uint PageCountSearchResult {
			get => page_count_search_result;
			private set {
				if (page_count_search_result == value) return;
				page_count_search_result = value;
				RaisePropertyChanged();
			}
		}

		private ObservableCollection<UserDefault> project_users;
		public ObservableCollection<UserDefault>? ProjectUsers {
			get => project_users;
			private set => project_users = value;
		}
		/// <summary>
		/// Bound to the view; ScrollViewerInitializeCommand must run before any load, because the
		/// loads scroll and measure scroll_viewer directly.
		/// </summary>
		public SyncCommand<ListBox>									ScrollViewerInitializeCommand { get; }
		public SyncCommand<ScrollViewer>							SearchHistoryPanelScrollViewerInitializeCommand { get; }
		public SyncCommand													GoToEndCommand { get; }
		public SyncCommand													ShowNewMessagesCommand { get; }
		public SyncCommand<int>										OpenPrivatCommand { get; }
		public IAsyncCommand												NextPageSearchMassagesAsyncCommand { get; }
		public IAsyncCommand												PreviousPageSearchMassagesAsyncCommand { get; }
		public IAsyncCommand<string>								SearchMessagesAsyncCommand { get; }
		public IAsyncCommand<CommonMessageItemViewModel<TMessage>>	NavigateToSearchMessageCommand { get; }
		// Вставка элемента в строку набора при клике на аватарку или название(имя) пользователя
		public SyncCommand<string>									InsertFullNameToMessageSenderCommand { get; }
		public SyncCommand<string>									InsertDepartmentToMessageSenderCommand { get; }
		public SyncCommand									RightUserPanelSizeChangedCommand { get; }
		public SyncCommand									RightUserPanelButtonCommand { get; }

		private bool is_element_navigation_menu_expanded;
		public bool IsElementNavigationMenuExpanded {
			get => is_element_navigation_menu_expanded;
			private set {
				if (is_element_navigation_menu_expanded == value) return;
				is_element_navigation_menu_expanded = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Context handed to every message view model; it is built in InitializeLogicAsync, so
		/// messages created before that get null.
		/// </summary>
		public RReplyLinkPayload? RReplyLinkPayload { get; private set; }

		private bool is_right_user_panel_button_arrow;
		public bool IsRightUserPanelButtonArrow {
			get => is_right_user_panel_button_arrow;
			set {
				is_right_user_panel_button_arrow = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Wires up commands and local settings shared by both chat modes; the public constructors
		/// chain here and then start their own async setup.
		/// </summary>
		public MessageViewerViewModel() {
			// Publishes (owner_id, is_channel, text) so that only the input box of this chat picks
			// the text up.
			InsertFullNameToMessageSenderCommand = new SyncCommand<string>(name => {
				ContainerLocator.Current.Resolve<IEventAggregator>().GetEvent<SendTextToMessageSenderEvent>().Publish((owner_id, is_channel,name));
			});
			InsertDepartmentToMessageSenderCommand = new SyncCommand<string>(department_name => {
				// Department names go out as a mention, so "Design" is inserted as "@Design".
				ContainerLocator.Current.Resolve<IEventAggregator>().GetEvent<SendTextToMessageSenderEvent>().Publish((owner_id, is_channel,$"@{department_name}"));
			});
			
			// Returns from history to the live end: clears both flags, then reloads the newest
			// page without waiting for it.
			ShowNewMessagesCommand	= new SyncCommand(() => {
				HasNewMessages = false;
				IsHistory = false;
				GeneralClass.ForgetSafely(LoadLatestMessagesAsync());
			});
			OpenPrivatCommand		= new SyncCommand<int>(id => LANROTONavigation.Instace.NavigationLogic.OpenPrivate(id));
			GoToEndCommand			= new SyncCommand(() => scroll_viewer.ScrollToEnd());
			// Looks up the ListBox's inner ScrollViewer and throws if it has none, since every
			// load and scroll step needs it.
			ScrollViewerInitializeCommand = new SyncCommand<ListBox>(list_box => {
				scroll_viewer = list_box.FindVisualChildren<ScrollViewer>().FirstOrDefault() ?? throw new ArgumentNullException($"{nameof(scroll_viewer)} не инизиализирован");
				scroll_viewer.ScrollChanged	+= Scroll_viewer_ScrollChanged;
			});
			SearchHistoryPanelScrollViewerInitializeCommand = new SyncCommand<ScrollViewer>(scroll_viewer => {
				search_history_scroll_viewer = scroll_viewer ?? throw new ArgumentNullException($"{nameof(scroll_viewer)} не инизиализирован");
			});
			// Opens the panel before searching; the not-found flag is set after the search, from
			// the number of result groups.
			SearchMessagesAsyncCommand = new AsyncCommand<string>(async search_text => {
				SearchText						=  search_text;
				IsSearchMessagesPanelVisible	=  true;
				await FindOldMessagesAsync(search_text).ExecuteWithDelay(TimeSpan.FromSeconds(1));
				IsTextNotFoundSearchResultVisible = SearchHistoryMessageGroups.Count == 0;
			});
			// Pages wrap around: with 3 pages, Next on page 3 goes to page 1. The command can only
			// run when there is more than one page.
			NextPageSearchMassagesAsyncCommand = new AsyncCommand(async o => {
				await FindOldMessagesAsync(SearchText, 5, CurrentSearchResultPage == PageCountSearchResult ? 1 : CurrentSearchResultPage + 1)
					.ExecuteWithDelay(TimeSpan.FromSeconds(1));
			}, o => PageCountSearchResult > 1);
			// Previous on page 1 wraps to the last page, so with 3 pages it goes to page 3.
			PreviousPageSearchMassagesAsyncCommand = new AsyncCommand(async o => {
				await FindOldMessagesAsync(SearchText, 5, CurrentSearchResultPage == 1 ? PageCountSearchResult : CurrentSearchResultPage - 1)
					.ExecuteWithDelay(TimeSpan.FromSeconds(1));
			}, o => PageCountSearchResult > 1);
			// Rebuilds the window around a search hit: it loads the hit and the messages after it,
			// then prepends older context. It is skipped while another load runs or before any
			// real message id is known.
			NavigateToSearchMessageCommand = new AsyncCommand<CommonMessageItemViewModel<TMessage>>(async (message) => {
				if (first_loaded_message_id < 1 || message is null) return;
				if (IsLoading) return;

				IsLoading						= true;
				try {
				int						from				= message.Id;
				// Asks for 25 messages starting at the hit; for a hit with id 500 that is from =
				// 500 and total = 25.
				int						to					= message.Id + 25;
				int						total				= to - from;
				IReadOnlyList<CommonMessageItemViewModel<TMessage>?>	common_messages	= await GetMessagesAsync(total, from, false);
				Messages?.Clear();
				// Flags the hit so the view can highlight it; the other loaded messages stay
				// unflagged.
				foreach (CommonMessageItemViewModel<TMessage> common_message in common_messages) {
					if (common_message.Id == message.Id) {
						common_message.IsNavigated = true;
					}
					Messages?.Add(common_message);
				}
				// Scrolling to the top first lets the older messages below be prepended without
				// moving the hit out of view.
				scroll_viewer.ScrollToTopAndUpdate();

				// Stops here if the window is now empty of real ids. IsLoading is then reset.
				if (first_loaded_message_id < 1) return;

				IsHistory			= true;
				double	vertical_offset	= scroll_viewer.GetUpdatedVerticalOffset();
				double	old_height		= scroll_viewer.GetUpdatedActualHeight();
				// Older context is anchored on the refreshed first_loaded_message_id, and the list
				// comes back reversed.
				IReadOnlyList<CommonMessageItemViewModel<TMessage>?>	additional_messages = await GetMessagesAsync(-load_additional_messages_count, first_loaded_message_id, true);
				foreach (CommonMessageItemViewModel<TMessage> additional_message in additional_messages) {
					// Each item goes to index 0, so the last list element ends up at the top.
					Messages?.Insert(0, additional_message);
				}
				double	new_height		= scroll_viewer.GetUpdatedActualHeight();
				// Shifts the offset by the growth in height so the visible content stays put:
				// offset 0, height 400 before and 700 after gives offset 300.
				scroll_viewer.ScrollToVerticalOffsetAndUpdate(vertical_offset + new_height - old_height);
				} finally {
					IsLoading						= false;
				}
			});
			RightUserPanelSizeChangedCommand = new SyncCommand(RightUserPanelSizeChanged);
			RightUserPanelButtonCommand = new SyncCommand(RightUserPanelButton);
			local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
			// The bot-visibility flag is read once here and again on each settings change, so
			// project users loaded later get the current value.
			settings_panel_local_settings = local_settings.GetState<SettingsPanelLocalSettings>(typeof(SettingsPanelLocalSettings));
			
			is_bots_visible = settings_panel_local_settings.BotVisibilityInChat;
			local_settings.SettingsChanged += Local_settings_SettingsChanged;
		}

		/// <summary>
		/// Reacts only when the settings panel type changes, re-reads its state and reapplies the
		/// flag to the member list.
		/// </summary>
		private void Local_settings_SettingsChanged(object sender, Type e) {
			if (e.Name.Equals("SettingsPanelLocalSettings")) {
				settings_panel_local_settings = local_settings.GetState<SettingsPanelLocalSettings>(typeof(SettingsPanelLocalSettings));
				is_bots_visible			= settings_panel_local_settings.BotVisibilityInChat;
				UpdateBotsVisibility();
			}
		}

		/// <summary>
		/// Shows or hides members whose department name is "бот" in any letter case; members
		/// without a department are left alone.
		/// </summary>
		private void UpdateBotsVisibility() {
			if (ProjectUsers != null) {
				foreach (UserDefault user in ProjectUsers) {
					if (user.User.CommonDepartment is not null 
						&& user.User.CommonDepartment.Name.Equals("бот", StringComparison.InvariantCultureIgnoreCase)) {
						user.IsVisible = is_bots_visible;
					}
				}
			}
		}

		/// <summary>
		/// Channel mode. channels_settings is set before the async setup starts, because that setup
		/// reads the stored panel width after its first await.
		/// </summary>
		public MessageViewerViewModel(CommonProject project) : this() {
			is_channel				= true;
			channels_settings		= LANROTOSettings.Instance.ChannelsSettingsLogic;
			GeneralClass.ForgetSafely(InitializeChannelLogicAsync(project));
			general_info_logic		= CoreLogicFactory.Instance.GeneralInfoLogic;
			// Lets the view model dispose itself when the current user is removed from this
			// project.
			general_info_logic.OnDeletedFromProject	+= GeneralInfoLogic_OnDeletedFromProject;
		}

		/// <summary>
		/// Private chat mode; is_channel stays false and no member list or panel width is used.
		/// </summary>
		public MessageViewerViewModel(PrivatItemViewModel sender_profile) : this() {
			GeneralClass.ForgetSafely(InitializeUserLogicAsync(sender_profile.User));
		}

		/// <summary>
		/// Resets search state and reloads the chat from scratch, since navigating to a hit may
		/// have replaced the normal window.
		/// </summary>
		public void CloseSearchMessagesPanel() {
			SearchText						= String.Empty;
			SearchHistoryMessageGroups.Clear();
			IsSearchMessagesPanelVisible	= false;
			Messages?.Clear();
			GeneralClass.ForgetSafely(FirstLoadMessagesAsync());
		}

		/// <summary>
		/// Resolves the current user so the private logic can be built for that pair of users;
		/// owner_id becomes the other user's id.
		/// </summary>
		private async Task InitializeUserLogicAsync(CommonUser user) {
			using (IGeneralInfoLogic general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic) {
				CommonUser current_user = await general_info_logic.GetMyProfileAsync(cancellation_token_source.Token, true);
				receiving_chat_messages_logic	= (IReceivingChatMessagesLogic<TMessage>) CoreLogicFactory.Instance.GetReceivingChatMessagesLogicInterfaceForPrivate(current_user.Id, user.Id, cancellation_token_source.Token);
				owner_id						= user.Id;
			}
			
			// Subscribes to reply navigation only after owner_id is set, since the handler filters
			// on it.
			LANROTONavigation.Instace.NavigationLogic.OnOpenPrivateReplyMessage		+= OnOpenReplyMessage;
			await InitializeLogicAsync();
		}

		private async Task InitializeChannelLogicAsync(CommonProject project) {
			// Created before any await so that the view and the join/leave handlers never see a
			// null list.
			ProjectUsers = new ObservableCollection<UserDefault>();
			using (IGeneralInfoLogic general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic) {
				CommonUser current_user = await general_info_logic.GetMyProfileAsync(cancellation_token_source.Token, true);
				user_id = current_user.Id;
				receiving_chat_messages_logic	= (IReceivingChatMessagesLogic<TMessage>) CoreLogicFactory.Instance.GetReceivingChatMessagesLogicInterfaceForProject(project.Id);
				owner_id						= project.Id;
			}
			// Needs owner_id, which is set just above, to look up the width stored for this
			// project.
			LoadRightUserPanelWidth();
			
			root_chat_messages_logic_channel = CoreLogicFactory.Instance.GetRootChatMessagesLogicInterfaceForProject(project.Id);
			IProjectInfoLogic project_info_logic = CoreLogicFactory.Instance.GetProjectInfoLogicInterface(project.Id);
			try {
				CommonUser[] users				= await project_info_logic.GetProjectUsersAsync(cancellation_token_source.Token);

				// Sorted by department, with users lacking one placed last, then by surname.
				ProjectUsers.AddRange(users.ToUserDefault()
					.OrderBy(u => u.User.CommonDepartment, new DepartmentComparer()).ThenBy(u => u.User.Surname));
				UpdateBotsVisibility();
				
				// Join and leave events are wired only after the initial list is filled, so the
				// duplicate check in OnUserJoinedProject sees every loaded member.
				root_chat_messages_logic_channel.OnUserJoinedProject		+= OnUserJoinedProject;
				root_chat_messages_logic_channel.OnUserLeftProject			+= OnUserLeftProject;
				LANROTONavigation.Instace.NavigationLogic.OnOpenChannelReplyMessage		+= OnOpenReplyMessage;
				await InitializeLogicAsync();
			} finally {
				project_info_logic?.Dispose();
			}
		}

		/// <summary>
		/// UserObject carries the target message id and UserObject2 its chat owner; requests for
		/// other chats are ignored.
		/// </summary>
		private void OnOpenReplyMessage(object sender, CommonEventArgs<int, int> e) {
			if (e.UserObject2 != owner_id) return;
			GeneralClass.ForgetSafely(LoadFindedMessageWithSurraundingMessagesAsync(e.UserObject));
		}

		/// <summary>
		/// Same flow as NavigateToSearchMessageCommand, but the older context is anchored on the
		/// requested message id rather than on the refreshed first loaded id.
		/// </summary>
		private async Task LoadFindedMessageWithSurraundingMessagesAsync(int id_message) {
			if (first_loaded_message_id < 1 || id_message < 1) return;

			if (IsLoading) return;

			IsLoading						= true;
			try {
			int						from				= id_message;
			int						to					= id_message + 25;
			int						total				= to - from;
			IReadOnlyList<CommonMessageItemViewModel<TMessage>?>	common_messages	= await GetMessagesAsync(total, from, false);
			Messages?.Clear();
			foreach (CommonMessageItemViewModel<TMessage> common_message in common_messages) {
				if (common_message.Id == id_message) {
					common_message.IsNavigated = true;
				}
				Messages?.Add(common_message);
			}
			scroll_viewer.ScrollToTopAndUpdate();
			
			if (first_loaded_message_id < 1) return;

			IsHistory			= true;
			double	vertical_offset	= scroll_viewer.GetUpdatedVerticalOffset();
			double	old_height		= scroll_viewer.GetUpdatedActualHeight();
			IReadOnlyList<CommonMessageItemViewModel<TMessage>?>	additional_messages = await GetMessagesAsync(-load_additional_messages_count, from, true);
			foreach (CommonMessageItemViewModel<TMessage> additional_message in additional_messages) {
				Messages?.Insert(0, additional_message);
			}
			double	new_height		= scroll_viewer.GetUpdatedActualHeight();
			scroll_viewer.ScrollToVerticalOffsetAndUpdate(vertical_offset + new_height - old_height);
			} finally {
				IsLoading						= false;
			}
		}

		/// <summary>
		/// Common setup for both modes; it throws if no receiving logic was resolved.
		/// </summary>
		private async Task InitializeLogicAsync() {
			notification_logic					= LANROTONotification.Instace.NotificationLogic;
			if (receiving_chat_messages_logic == null) throw new NullReferenceException(nameof(receiving_chat_messages_logic));
			IGeneralInfoLogic info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
			try {
				CommonProject[] projects = await info_logic.GetMyProjectAsync(cancellation_token_source.Token);
				int[] projects_id = projects.Select(p=>p.Id).ToArray();
				// Reply context: the user's project ids, the user's own id, the mode and the
				// owner; the last argument is -1 in a channel and the user's own id in a private
				// chat.
				RReplyLinkPayload = new RReplyLinkPayload(projects_id, LANROTOGeneral.Instace.MyProfile.Id, is_channel, owner_id, is_channel ? -1 : LANROTOGeneral.Instace.MyProfile.Id);
				Messages							= new ObservableCollection<IMessageViewerItem?>();
				// Tags each added message view model with this chat's owner; other items such as
				// the separator are skipped.
				Messages.CollectionChanged			+= (sender, args) => {
					if (args.Action == NotifyCollectionChangedAction.Add) {
						foreach (var item in args.NewItems) {
							if (item is not CommonMessageItemViewModel<TMessage> r) continue;
							r.SetMessageOwnerId(owner_id);
						}
					}
				};
				SearchHistoryMessages				= new ObservableCollection<IMessageViewerItem>();
				SearchHistoryMessageGroups				= new ObservableCollection<IEnumerable<CommonMessageItemViewModel<TMessage>>>();
				// Registered after the owner-id handler, so the loaded id range is refreshed on
				// every add, insert, remove or clear.
				Messages.CollectionChanged			+= Messages_CollectionChanged;
				// Runs before the live subscriptions below, so incoming events cannot interleave
				// with the first page.
				await FirstLoadMessagesAsync();
				if (is_channel) receiving_chat_messages_logic.OnProjectMessageRead	+= ReceivingChatMessagesLogic_OnProjectMessageRead; // прочтение нового сообщения, для обрабоки новых прочтений
				else			receiving_chat_messages_logic.OnPrivateMessageRead	+= ReceivingChatMessagesLogic_OnPrivateMessageRead; // прочтение нового сообщения, для обрабоки новых прочтений
				receiving_chat_messages_logic.OnNewMessages	+= ReceivingChatMessagesLogic_OnNewMessages; // новое сообщение от другого пользователя, для обрабоки новых сообщений
				receiving_chat_messages_logic.OnEditMessages += ReceivingChatMessagesLogic_OnEditMessages;
				receiving_chat_messages_logic.OnDeleteMessages += ReceivingChatMessagesLogic_OnDeleteMessages;
				
				// Handles a request to edit the user's last message in this chat: it finds the
				// newest item sent by the user and publishes an edit only if that item allows both
				// edit and copy.
				ContainerLocator.Current.Resolve<IEventAggregator>().GetEvent<MyLastMessageEditEvent>().Subscribe(async event_data => {
					if (event_data.Item2 == is_channel && event_data.Item1 == owner_id) {
						IMessageViewerItem? my_last_message = Messages?.LastOrDefault(m => m.FromUser == LANROTOGeneral.Instace.MyProfile.Id);
						if (my_last_message is IMessageEdit { CanEdit: true, CanCopy: true } message_edit) {
							ContainerLocator.Current.Resolve<IEventAggregator>().GetEvent<MessageEditEvent>().Publish(new MessageEditEventData(
								message_id: my_last_message.Id, 
								owner_id: owner_id, 
								is_channel: is_channel,
								Message: message_edit.Message));
						}
					}
				});
				
				// After the user sends a message, the view leaves history mode and jumps to the
				// end so the sent message is visible.
				ContainerLocator.Current.Resolve<IEventAggregator>().GetEvent<MessageSent>().Subscribe(payload => {
					if (IsHistory) {
						IsHistory = !IsHistory;
					}
					scroll_viewer?.ScrollToEnd();
				});
			} finally {
				info_logic?.Dispose();
			}
		}

		/// <summary>
		/// Drives paging from scroll position; it does nothing until the content has height.
		/// </summary>
		private void Scroll_viewer_ScrollChanged(object sender, ScrollChangedEventArgs e) {
			if (sender is not ScrollViewer scroll_viewer) return;

			// Высота всего контента
			if (scroll_viewer.ExtentHeight == 0) return;
			double vertical_offset	= scroll_viewer.VerticalOffset;
			double height			= scroll_viewer.ActualHeight;
			// At the very top, with content taller than the viewport and no load running, older
			// messages are fetched.
			if (vertical_offset == 0 && !IsLoading && height < scroll_viewer.ExtentHeight) {
				GeneralClass.ForgetSafely(LoadOldMessagesAsync());
			}

			// Высота контента + вертикальный отступ прокрутки.
			double vo = vertical_offset + height;
				
			// Если значение смещения больше значения максимальной высоты минус 40, значит подгружаем новые сообщения.
			if (vo >= scroll_viewer.ExtentHeight - 40) {
				// In history mode the next newer page is loaded; otherwise the view is kept pinned
				// to the end.
				if (!IsLoading) {
					if (IsHistory) {
						GeneralClass.ForgetSafely(LoadNewMessagesAsync());
					}
					else {
						((ScrollViewer)sender).ScrollToEnd();
					}
				}
			}
		}

		/// <summary>
		/// Keeps the loaded id range current; with zero or one item the previous values stay.
		/// </summary>
		private void Messages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if (Messages.Count > 1) {
				int					first_id	= Messages.First().Id;
				int					last_id		= Messages.Last().Id;
				// When the first item has an id below 1, such as a non-message item, the second
				// item's id is used.
				first_loaded_message_id			= first_id >= 1 ? first_id : Messages.ElementAt(1).Id;
				last_loaded_message_id			= last_id >= 1 ? last_id : Messages.ElementAt(Messages.Count - 1).Id;
			}
		}

		/// <summary>
		/// In history mode new messages are not inserted; the view only shows that some exist, and
		/// ShowNewMessagesCommand reloads.
		/// </summary>
		private void ReceivingChatMessagesLogic_OnNewMessages(object sender, CommonEventArgs<TMessage[]> e) {
			if (IsHistory) {
				HasNewMessages = true;
			} else {
				foreach (TMessage message in e.UserObject) {
					// Skips messages already present by id, so a repeated event adds nothing.
					if (Messages.Any(m => m.Id == message.Id)) {
						continue;
					}
					CommonMessageItemViewModel<TMessage> message_from_service	= new CommonMessageItemViewModel<TMessage>(receiving_chat_messages_logic, message, RReplyLinkPayload);
					// In a channel, a message from someone else is marked read on arrival, since
					// it is shown at the live end.
					if (is_channel && message.IdUser != user_id) message_from_service.Read();
					if (!IsHistory) {
						// Trims the window when it holds 31 or more items and the view is at the
						// exact bottom: the oldest items are removed from index 0 until 20 remain,
						// so the list stays short during long live sessions.
						if (Messages.Count - 1 >= 30 && scroll_viewer != null) {
							if (Math.Abs(scroll_viewer.VerticalOffset + scroll_viewer.ViewportHeight - scroll_viewer.ExtentHeight) < 0.0000001d) {
								int start = 0;
								while (Messages.Count - 1 > 19) {
									Messages.RemoveAt(start);
								}
							}
						}
					}
					Messages.Add(message_from_service);
					// Keeps the newest message in view after each add.
					scroll_viewer?.ScrollToBottom();
				}
			}
		}

		/// <summary>
		/// Replaces the edited message with a fresh view model at the same index, so its position
		/// is kept and its state reflects the new content.
		/// </summary>
		private void ReceivingChatMessagesLogic_OnEditMessages(object sender, CommonEventArgs<TMessage> e) {
			IMessageViewerItem ?message_viewer = Messages.FirstOrDefault(m =>
				m.Id == e.UserObject.Id);
			if (message_viewer == null) return;
			int	index	= Messages.IndexOf(message_viewer);
			Messages.RemoveAt(index);
			CommonMessageItemViewModel<TMessage>	message_from_service	= new CommonMessageItemViewModel<TMessage>(receiving_chat_messages_logic, e.UserObject, RReplyLinkPayload);
			// Copies the edited flag from the message, so the view can show it as edited.
			message_from_service.IsEdit = e.UserObject.Edited;
			// A rebuilt channel message from someone else is marked read again, as on first
			// arrival.
			if (is_channel && e.UserObject.IdUser != user_id) message_from_service.Read();
			Messages.Insert(index, message_from_service);
		}

		/// <summary>
		/// A deleted message is not removed; it is rebuilt in place from the service copy, keeping
		/// its slot in the list.
		/// </summary>
		private void ReceivingChatMessagesLogic_OnDeleteMessages(object sender, CommonEventArgs<TMessage> e) {
			IMessageViewerItem ?message_viewer = Messages.FirstOrDefault(m =>
				m.Id == e.UserObject.Id);
			if (message_viewer == null) return;
			int	index	= Messages.IndexOf(message_viewer);
			Messages.RemoveAt(index);
			CommonMessageItemViewModel<TMessage>	message_from_service	= new CommonMessageItemViewModel<TMessage>(receiving_chat_messages_logic, e.UserObject, RReplyLinkPayload);
			Messages.Insert(index, message_from_service);
		}

		/// <summary>
		/// Applies each read notice to the matching loaded message; notices for messages outside
		/// the window are skipped. SingleOrDefault throws if two items share the id.
		/// </summary>
		private void ReceivingChatMessagesLogic_OnProjectMessageRead(object sender, CommonEventArgs<CommonNotifyProjectMessageRead[]> e) {
			foreach (CommonNotifyProjectMessageRead read_event in e.UserObject) {
				IMessageViewerItem? message_viewer = Messages.SingleOrDefault(item => item.Id == read_event.IdProjectMessage);
				if (message_viewer == null)	{
					continue;
				}
				message_viewer.Read(read_event.IdUser);
			}
		}

		/// <summary>
		/// In a private chat a read notice applies to every loaded item, and the notification logic
		/// is told as well.
		/// </summary>
		private void ReceivingChatMessagesLogic_OnPrivateMessageRead(object sender, CommonEventArgs<int, int> e) {
			foreach (IMessageViewerItem item in Messages) {
				item.Read(e.UserObject);
			}
			notification_logic.ReadPrivateMessage(e.UserObject);
		}

		/// <summary>
		/// A user already in the list makes this throw; otherwise the user is inserted in
		/// department order and bot visibility is applied to the new entry.
		/// </summary>
		private void OnUserJoinedProject(object sender, CommonEventArgs<CommonUser> e)
		{
			if (ProjectUsers.Any(u => u.User.Id == e.UserObject.Id))
				throw new InvalidOperationException("Такое пользователь уже присутствует в списке");
			ProjectUsers.AddSorted(UserHelper.ToUserDefault(e.UserObject), new UserDepartmentComparer());
			UpdateBotsVisibility();
		}

		/// <summary>
		/// Removes the user only if present, so a leave for an unknown user does nothing.
		/// </summary>
		private void OnUserLeftProject(object sender, CommonEventArgs<CommonUser> e)
		{
			if (ProjectUsers.Any(u => u.User.Id == e.UserObject.Id))
				ProjectUsers.Remove(ProjectUsers.Single(u => u.User.Id == e.UserObject.Id));
		}
		
		/// <summary>
		/// A stored width of 0 means none was saved yet, so the collapsed default of 50 is stored
		/// and used.
		/// </summary>
		private void LoadRightUserPanelWidth() {
			double user_list_width = channels_settings.GetUsersListWidth(owner_id);
			if (user_list_width == 0) {
				channels_settings.AddOrUpdateUsersListWidth(owner_id, DefaultMinLimit);
				RightUserPanelWidth = new GridLength(DefaultMinLimit, GridUnitType.Pixel);
			} else {
				RightUserPanelWidth = new GridLength(user_list_width, GridUnitType.Pixel);
			}

			IsRightUserPanelButtonArrow = RightUserPanelWidth.Value > ExpandedMinLimit;
		}

		/// <summary>
		/// Persists each width the user drags to, so LoadRightUserPanelWidth and the toggle can
		/// restore it later.
		/// </summary>
		private void RightUserPanelSizeChanged() {
			if (is_channel) {
				channels_settings.AddOrUpdateUsersListWidth(owner_id, RightUserPanelWidth.Value);
				
				IsRightUserPanelButtonArrow = IsUserListExpanded(RightUserPanelWidth.Value);
			}
		}
		
		private bool IsUserListExpanded(double width) {
			return width > ExpandedMinLimit;
		}

		/// <summary>
		/// Toggles the panel while trying to keep the user's width. A stored width outside 51..345
		/// counts as unusable and is replaced by a default.
		/// </summary>
		private void RightUserPanelButton() {
			double user_list_width = channels_settings.GetUsersListWidth(owner_id);
				
			bool is_user_list_small = user_list_width > ExpandedMaxLimit || user_list_width < ExpandedMinLimit;
				
			// Collapsed: width 50 with a stored 200 expands to 200; with a stored 50 it expands to
			// 350.
			if (RightUserPanelWidth.Value < ExpandedMinLimit) 
			{
				RightUserPanelWidth			= is_user_list_small ? new GridLength(DefaultMaxLimit, GridUnitType.Pixel) : new GridLength(user_list_width, GridUnitType.Pixel);
				channels_settings.AddOrUpdateUsersListWidth(owner_id, RightUserPanelWidth.Value);
				IsRightUserPanelButtonArrow = IsUserListExpanded(RightUserPanelWidth.Value);
			}
			else if (RightUserPanelWidth.Value >= ExpandedMaxLimit)
			{
				RightUserPanelWidth			= is_user_list_small ? new GridLength(DefaultMinLimit, GridUnitType.Pixel) : new GridLength(user_list_width, GridUnitType.Pixel);
				channels_settings.AddOrUpdateUsersListWidth(owner_id, RightUserPanelWidth.Value);
				IsRightUserPanelButtonArrow = IsUserListExpanded(RightUserPanelWidth.Value);
			}
			else
			{
				RightUserPanelWidth			= new GridLength(DefaultMinLimit, GridUnitType.Pixel);
				channels_settings.AddOrUpdateUsersListWidth(owner_id, RightUserPanelWidth.Value);
				IsRightUserPanelButtonArrow = IsUserListExpanded(RightUserPanelWidth.Value);
			}
		}

		/// <summary>
		/// Fills the window on open or after search. A channel gets the newest page, all marked
		/// read. A private chat centres on its unread block.
		/// </summary>
		private async Task FirstLoadMessagesAsync() {
			try {
				IsLoading	= true;
				if (is_channel) {
					IReadOnlyList<CommonMessageItemViewModel<TMessage>?> messages = await GetMessagesAsync(load_messages_count);
					foreach (CommonMessageItemViewModel<TMessage> message in messages.Where(m => !m.IsRead)) message.Read();
					Messages?.AddRange(messages);
					scroll_viewer.ScrollToEndAndUpdate();
				}
				else {
					// Unread private messages are fetched separately, capped at
					// load_unread_messages_count.
					IReadOnlyList<CommonMessageItemViewModel<TMessage>> unreaded_messages = (await receiving_chat_messages_logic.GetUnreadMessagesAsync(load_unread_messages_count, cancellation_token_source.Token)).Select(message => new CommonMessageItemViewModel<TMessage>(receiving_chat_messages_logic, message, RReplyLinkPayload)).ToList();
					if (unreaded_messages.Any()) {
						int				unreaded_messages_count	= unreaded_messages.Count;
						if (unreaded_messages_count == load_unread_messages_count) IsHistory	= true;
						// Fills the rest of the page with older context: 4 unread gives 16
						// messages requested before the first unread id.
						int				remains_load_count		= load_messages_count - unreaded_messages_count;
						int				unread_messages_start_id		= unreaded_messages.First().Id;
						IReadOnlyList<CommonMessageItemViewModel<TMessage>?> remains_messages = await GetMessagesAsync(-remains_load_count, unread_messages_start_id);
						scroll_viewer.ScrollToTopAndUpdate();
						Messages?.AddRange(remains_messages);
						// Height of the older context alone, measured before the separator and
						// unread block are added; it becomes the scroll target below.
						double remain_message_height = scroll_viewer.GetUpdatedActualHeight();
						
						Messages?.Add(new SeparatorMessageItemViewModel("Новые сообщения"));
						Messages?.AddRange(unreaded_messages);
						// With 5 or fewer unread messages the view goes to the end; with more it
						// starts at the separator so the first unread message is visible.
						if (unreaded_messages_count <= 5) {
							scroll_viewer.ScrollToEndAndUpdate();
						} else {
							scroll_viewer.ScrollToVerticalOffsetAndUpdate(remain_message_height);
						}

						if (unreaded_messages_count == load_unread_messages_count) IsHistory = true;
					}
					else {
						Messages?.AddRange(await GetMessagesAsync(load_messages_count));
						scroll_viewer.ScrollToEndAndUpdate();
					}
				}
				IsLoading	= false;
			}
			catch (FaultException<AccessDeniedException>) {
				IsLoading	= false;
			}
		}

		/// <summary>
		/// Replaces the whole window with the newest page and scrolls to its end.
		/// </summary>
		private async Task LoadLatestMessagesAsync() {
			try {
				IsLoading	= true;
				Messages?.Clear();
				Messages?.AddRange(await GetMessagesAsync(load_messages_count));
				scroll_viewer.ScrollToEndAndUpdate();
				IsLoading	= false;
			}
			catch (FaultException<AccessDeniedException>) {
				IsLoading	= false;
			}
		}

		/// <summary>
		/// Appends the next page after last_loaded_message_id, keeping the scroll offset so the
		/// view does not jump.
		/// </summary>
		private async Task LoadNewMessagesAsync() {
			try {
				if (!IsLoading) {
					IsLoading							= true;
					HasNewMessages	= false;

					IReadOnlyList<CommonMessageItemViewModel<TMessage>?>	new_messages	= await GetMessagesAsync(load_additional_messages_count, last_loaded_message_id + 1, false);

					int		new_messages_count			= new_messages.Count();
					if (new_messages_count != 0) {
						double	vertical_offset				= scroll_viewer.GetUpdatedVerticalOffset();
						Messages?.AddRange(new_messages);
						scroll_viewer.ScrollToVerticalOffsetAndUpdate(vertical_offset);
					}
					// A short page means the live end was reached: 7 of 10 returned leaves history
					// mode.
					if (new_messages_count != load_additional_messages_count) IsHistory			= false;
						
					IsLoading					= false;
				}
			}
			catch (FaultException<AccessDeniedException>) {
				IsLoading						= false;
			}
		}

		/// <summary>
		/// Prepends older messages; it needs a real first id as anchor and keeps the visible
		/// content in place by offsetting by the added height.
		/// </summary>
		private async Task LoadOldMessagesAsync() {
			if (first_loaded_message_id < 1) return;
			
			try {
				if (!IsLoading) {
					IsLoading						= true;
					// The window no longer ends at the live end once older pages are loaded, so
					// new live messages will only raise HasNewMessages.
					IsHistory						= true;
					double	vertical_offset			= scroll_viewer.GetUpdatedVerticalOffset();
					double	old_height				= scroll_viewer.GetUpdatedActualHeight();
					IReadOnlyList<CommonMessageItemViewModel<TMessage>?> messages = await GetMessagesAsync(-load_additional_messages_count, first_loaded_message_id, true);
					foreach (CommonMessageItemViewModel<TMessage> message in messages) {
						Messages?.Insert(0, message);
					}
					double	new_height				= scroll_viewer.GetUpdatedActualHeight();
					scroll_viewer.ScrollToVerticalOffsetAndUpdate(vertical_offset + (new_height - old_height));
					IsLoading						= false;
				}
			}
			catch (FaultException<AccessDeniedException>) {
				IsLoading						= false;
			}
		}
		
		/// <summary>
		/// Wraps each service message in a view model with the shared reply payload; the list is
		/// materialised so callers enumerate it once.
		/// </summary>
		private async Task<IReadOnlyList<CommonMessageItemViewModel<TMessage>?>> GetMessagesAsync	(int count) {
			IEnumerable<CommonMessageItemViewModel<TMessage>?>	messages	= (await receiving_chat_messages_logic.GetMessagesAsync(count, cancellation_token_source.Token)).Select(message => new CommonMessageItemViewModel<TMessage>(receiving_chat_messages_logic, message, RReplyLinkPayload));

			return messages.ToList();
		}

		/// <summary>
		/// The sign of count goes to the service unchanged; callers here pass a negative count with
		/// the anchor id when prepending. reverse flips the returned order before it is
		/// materialised.
		/// </summary>
		private async Task<IReadOnlyList<CommonMessageItemViewModel<TMessage>?>>	GetMessagesAsync(int count, int from_id, bool reverse = false) {
			IEnumerable<CommonMessageItemViewModel<TMessage>?> messages = (await receiving_chat_messages_logic.GetMessagesAsync(count, from_id, cancellation_token_source.Token)).Select(message => new CommonMessageItemViewModel<TMessage>(receiving_chat_messages_logic, message, RReplyLinkPayload));
			return reverse ? messages.Reverse().ToList() : messages.ToList();
		}

		/// <summary>
		/// Runs one search page and rebuilds the result groups; both modes turn each hit into a
		/// group of [before, hit, after].
		/// </summary>
		private async Task FindOldMessagesAsync(string search_word, uint number_per_page = 5, uint page_number = 1) {
			SearchHistoryMessageGroups.Clear();
			// Page size and page number are converted to ushort, which throws OverflowException
			// above 65535; the 1 passed alongside is forwarded unchanged.
			BaseSearchMessageResult	base_search_message_result = await receiving_chat_messages_logic.SearchMessageAsync(search_word, Convert.ToUInt16(number_per_page), Convert.ToUInt16(page_number), 1,cancellation_token_source.Token);
			if (is_channel) {
				List<CommonMessageItemViewModel<TMessage>?> common_project_messages_by_three = new List<CommonMessageItemViewModel<TMessage>?>();
				CommonSearchProjectMessageResult common_search_project_message_result = base_search_message_result.ToCommonSearchProjectMessageResult();
				CurrentSearchResultPage	= common_search_project_message_result.CurrentPage;
				PageCountSearchResult = common_search_project_message_result.PageCount;
				CommonSearchProjectMessageResult.ProjectMessageGroupClass[] project_message_group_classes = common_search_project_message_result.ProjectMessageGroup;
				foreach (CommonSearchProjectMessageResult.ProjectMessageGroupClass project_message_group_class in project_message_group_classes) {
					common_project_messages_by_three.Clear();
					// Only the first neighbour on each side is used; a missing neighbour stays as
					// a null slot, so each group always has three entries.
					CommonProjectMessage? common_project_before_message = project_message_group_class.BeforeMessages.FirstOrDefault();
					CommonProjectMessage common_project_result_message = project_message_group_class.ResultMessage;
					CommonProjectMessage? common_project_after_message = project_message_group_class.AfterMessages.FirstOrDefault();
					CommonMessageItemViewModel<TMessage>? before_message_item = common_project_before_message == null
						? null
						: new CommonMessageItemViewModel<TMessage>(receiving_chat_messages_logic, common_project_before_message, RReplyLinkPayload);
					CommonMessageItemViewModel<TMessage> result_message_item = new CommonMessageItemViewModel<TMessage>(receiving_chat_messages_logic, common_project_result_message, RReplyLinkPayload);
					CommonMessageItemViewModel<TMessage>? after_message_item = common_project_after_message == null
						? null
						: new CommonMessageItemViewModel<TMessage>(receiving_chat_messages_logic, common_project_after_message, RReplyLinkPayload);
					common_project_messages_by_three.Add(before_message_item);
					common_project_messages_by_three.Add(result_message_item);
					common_project_messages_by_three.Add(after_message_item);
					// Search results are marked read locally so they are not shown as unread.
					foreach (CommonMessageItemViewModel<TMessage>? common_project_message in common_project_messages_by_three) if (common_project_message != null) common_project_message.IsRead = true;
					// Adds a copy because the same list is cleared and reused on the next pass;
					// adding it directly would leave every group pointing at the last hit.
					SearchHistoryMessageGroups.Add(new List<CommonMessageItemViewModel<TMessage>?>(common_project_messages_by_three));
					search_history_scroll_viewer.ScrollToTop();
				}
			} else {
				// Private chat branch: same grouping as above, over private search results.
				List<CommonMessageItemViewModel<TMessage>?> common_private_messages_by_three = new List<CommonMessageItemViewModel<TMessage>?>();
				CommonSearchPrivateMessageResult common_search_private_message_result = base_search_message_result.ToCommonSearchPrivateMessageResult();
				CurrentSearchResultPage	= common_search_private_message_result.CurrentPage;
				PageCountSearchResult = common_search_private_message_result.PageCount;
				CommonSearchPrivateMessageResult.PrivateMessageGroupClass[] private_message_group_classes = common_search_private_message_result.PrivateMessageGroup;
				foreach (CommonSearchPrivateMessageResult.PrivateMessageGroupClass private_message_group_class in private_message_group_classes) {
					common_private_messages_by_three.Clear();
					CommonPrivateMessage? common_private_before_message = private_message_group_class.BeforeMessages.FirstOrDefault();
					CommonPrivateMessage common_private_result_message = private_message_group_class.ResultMessage;
					CommonPrivateMessage? common_private_after_message = private_message_group_class.AfterMessages.FirstOrDefault();
					CommonMessageItemViewModel<TMessage>? before_message_item = common_private_before_message == null
						? null
						: new CommonMessageItemViewModel<TMessage>(receiving_chat_messages_logic, common_private_before_message, RReplyLinkPayload);
					CommonMessageItemViewModel<TMessage> result_message_item = new CommonMessageItemViewModel<TMessage>(receiving_chat_messages_logic, common_private_result_message, RReplyLinkPayload);
					CommonMessageItemViewModel<TMessage>? after_message_item = common_private_after_message == null
						? null
						: new CommonMessageItemViewModel<TMessage>(receiving_chat_messages_logic, common_private_after_message, RReplyLinkPayload);
					common_private_messages_by_three.Add(before_message_item);
					common_private_messages_by_three.Add(result_message_item);
					common_private_messages_by_three.Add(after_message_item);
					foreach (CommonMessageItemViewModel<TMessage>? common_private_message in common_private_messages_by_three) if (common_private_message != null) common_private_message.IsRead = true;
					SearchHistoryMessageGroups.Add(new List<CommonMessageItemViewModel<TMessage>?>(common_private_messages_by_three));
					search_history_scroll_viewer.ScrollToTop();
				}
			}
		}

		/// <summary>
		/// Tears down in order: cancel pending calls, detach every handler, dispose the service
		/// logic, then dispose and clear the shown items.
		/// </summary>
		protected override void SafeDispose() {
			cancellation_token_source.Cancel();
			scroll_viewer.ScrollChanged			-= Scroll_viewer_ScrollChanged;
			receiving_chat_messages_logic.OnNewMessages		-= ReceivingChatMessagesLogic_OnNewMessages;
			receiving_chat_messages_logic.OnProjectMessageRead -= ReceivingChatMessagesLogic_OnProjectMessageRead;
			receiving_chat_messages_logic.OnPrivateMessageRead -= ReceivingChatMessagesLogic_OnPrivateMessageRead;
			receiving_chat_messages_logic.OnEditMessages -= ReceivingChatMessagesLogic_OnEditMessages;
			receiving_chat_messages_logic.OnDeleteMessages -= ReceivingChatMessagesLogic_OnDeleteMessages;
			receiving_chat_messages_logic.Dispose();
			// Both navigation handlers are removed whatever the mode, since either may have been
			// attached.
			LANROTONavigation.Instace.NavigationLogic.OnOpenPrivateReplyMessage -= OnOpenReplyMessage;

			LANROTONavigation.Instace.NavigationLogic.OnOpenChannelReplyMessage -= OnOpenReplyMessage;
			
			if (general_info_logic != null) {
				general_info_logic.OnDeletedFromProject -= GeneralInfoLogic_OnDeletedFromProject;
			}

			general_info_logic?.Dispose();
			// Only channel mode has this logic, so it is null-checked before its handlers are
			// removed.
			IRootChatMessagesLogic<CommonProjectMessage>? root = root_chat_messages_logic_channel;
			if (root != null) {
				root.OnUserJoinedProject	-= OnUserJoinedProject;
				root.OnUserLeftProject		-= OnUserLeftProject;
				root.Dispose();
			}
			if (Messages != null) {
				foreach (IMessageViewerItem message in Messages) {
					message.Dispose();
				}
			}
			if (SearchHistoryMessages != null) {
				foreach (IMessageViewerItem message in SearchHistoryMessages) {
					message.Dispose();
				}
			}

			Messages?.Clear();
			SearchHistoryMessages?.Clear();
		}

		/// <summary>
		/// Reacts only when this channel's own project is the one the user was removed from.
		/// </summary>
		private void GeneralInfoLogic_OnDeletedFromProject(object? sender, CommonEventArgs<int> e) {
			if (is_channel && e.UserObject == owner_id) {
				SafeDispose();
			}
		}
		
		/// <summary>
		/// Identifies the chat in debug output, for example "id: 7 is_channel: True".
		/// </summary>
		public override String ToString() {
			return $"id: {owner_id} is_channel: {is_channel}";
		}

		/// <summary>
		/// Orders users by department name, ignoring case; users without a department come before
		/// those with one.
		/// </summary>
		private sealed class UserDepartmentComparer : IComparer<UserDefault> {
			public int Compare(UserDefault user1, UserDefault user2) {
				if (user1.User.CommonDepartment == null && user2.User.CommonDepartment == null) {
					return 0;
				}
				if (user2.User.CommonDepartment == null) {
					return 1;
				}
				if (user1.User.CommonDepartment == null) {
					return -1;
				}
				return String.Compare(user1.User.CommonDepartment.Name, user2.User.CommonDepartment.Name, StringComparison.OrdinalIgnoreCase);
			}
		}

		/// <summary>
		/// Orders departments by name, ignoring case; a null department sorts after any named one,
		/// so users without a department end up at the bottom of the member list.
		/// </summary>
		private sealed class DepartmentComparer : IComparer<CommonDepartment> {
			public int Compare(CommonDepartment dep1, CommonDepartment dep2) {
				if (dep1 == null && dep2 == null) {
					return 0;
				}
				if (dep2 == null) {
					return -1;
				}
				if (dep1 == null) {
					return 1;
				}
				return String.Compare(dep1.Name, dep2.Name, StringComparison.OrdinalIgnoreCase);
			}
		}
	}
}
