using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions;
using ClientExtensions.Contracts.Settings;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientExtensions.Models;
using ClientLogic;
using ClientUserControls.Events.Chat;
using ClientUserControls.ViewModels.CommonItem;
using ClientUserControls.ViewModels.MessageManager;
using ClientUserControls.Views.MessageManager;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.Logger;
using Microsoft.VisualBasic;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using PrivatViewModel =ClientUserControls.ViewModels.CommonItem.PrivatItemViewModel;
using MsgConverter = ClientExtensions.Helpers.MessageConverter.MessageConverter;
using Extensions.Enums;
using Extensions.CommonTypes.ChatType;
using Extensions.AbstractClasses;
using Extensions.Interfaces;

namespace Client3.ViewModels
{
	/// <summary>
	/// View model for the list of one-to-one conversations: restores saved and unread chats on
	/// load, keeps pins, filters by name, tracks new and read state, and opens or removes each
	/// chat's view in "PrivatRegion".
	/// </summary>
	public sealed class PagePrivatsViewModel : PrismDialogBase
	{
		/// <summary>
		/// Set by the first online-status load; afterwards OnNavigatedTo and InitializeContent skip
		/// the region manager lookup and the online refresh.
		/// </summary>
		bool second_load_block;

		private Extensions.Interfaces.Logic.MainServer.ISendChatMessagesLogic send_message_logic;
		private readonly Extensions.Interfaces.Logic.MainServer.IGeneralInfoLogic general_info_logic;
		private readonly IPrivatesSettingsLogic privates_settings_logic;
		private readonly ClientExtensions.Contracts.Logic.Navigation.INavigationLogic navigation_logic;
		private readonly ClientExtensions.Contracts.Logic.Notification.IPrivateMessageNotification private_message_notification;

		private ObservableCollection<PrivatItemViewModel> privats;
		public ObservableCollection<PrivatItemViewModel> Privats
		{
			get { return privats; }
			set 
			{
				if (privats == value)
					return;
				privats = value;
				RaisePropertyChanged();
			}
		}

		private ITimerActionInterrupter search_interrupter;
		#region Conmands
		public SyncCommand<PrivatViewModel> ClosePrivateCommand { get; }
		private PrivatViewModel selected_privat;
		public PrivatViewModel SelectedPrivat
		{
			get => selected_privat;
			set
			{
				if (selected_privat == value)
					return;

				selected_privat = value;
				// The view is activated or navigated to before listeners get the change
				// notification; a null value opens nothing.
				OpenSelectedPrivate(value);
				RaisePropertyChanged();
			}
		}
		public SyncCommand<PrivatViewModel> SelectPrivateCommand { get; }

		private int current_user_id;
		#endregion
		public PagePrivatsViewModel()
		{
			Privats = new ObservableCollection<PrivatViewModel>();

			this.privates_settings_logic = LANROTOSettings.Instance.PrivatesSettingsLogic;
			// The search runs on the dispatcher when the interrupter's timer fires, so every
			// keystroke that restarts it defers the filter.
			this.search_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(
				async () => await SearchInUsers(), new TimeSpan()); ;

			ClosePrivateCommand = new SyncCommand<PrivatViewModel>(ClosePrivate);
			SelectPrivateCommand = new SyncCommand<PrivatViewModel>(SelectPrivate);
			ApplicationCommand.PrivatCloseCommand.RegisterCommand(ClosePrivateCommand);
			// One-second delay between selecting a chat with new messages and marking it read on
			// the server.
			timer = new DispatcherTimer {Interval = new TimeSpan(0, 0, 1)};

			general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;

			PinCommand = new SyncCommand<PrivatViewModel>((p) =>
			{
				// Toggles the pin; the in-memory time and the stored pin are changed together so a
				// reload restores the same state.
				if (p.IsPinned)
				{
					p.ClearPinAndTime();
					privates_settings_logic.RemovePin(p.User.Id);
				}
				else
				{
					p.SetPinAndTime(DateTime.Now);
					privates_settings_logic.SavePin(p.User.Id);
				}
			});

			StartSearchCommand = new SyncCommand(() => { this.search_interrupter.StartOrRestartTimer(); });
			HelpLinkCommand = new AsyncCommand(async _ =>
			{
				try
				{
					LANROTONavigation.NavigateExternalUrl("https://help.example/Documentation/Messages");
				}
				catch (Exception)
				{
					await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Не удалось осуществить переход по ссылке.",
						CancellationToken.None, "Предупреждение", "Ок", true);
				}
			}, null);

			private_message_notification = LANROTONotification.Instace.PrivateMessageNotification;
			private_message_notification.OnNewPrivateMessageNotification += PrivateMessageNotification_OnNewPrivateMessageNotification;
			private_message_notification.OnReadPrivateMessageNotification += PrivateMessageNotification_OnReadPrivateMessageNotification;
			private_message_notification.OnMessageSent += Private_message_notificationOnOnMessageSent;

			navigation_logic = LANROTONavigation.Instace.NavigationLogic;
			navigation_logic.OnOpenPrivate += NavigationLogic_OnOpenPrivate;

			privates_settings_logic = LANROTOSettings.Instance.PrivatesSettingsLogic;
			PrivatesListWidth = privates_settings_logic.GetPrivatesListWidth();
			SizeChangedCommand = new SyncCommand<double>((double actual_width) => privates_settings_logic.SavePrivatesListWidth(actual_width));

			IContainerProvider container_provider = ContainerLocator.Current;
			IEventAggregator event_aggregator = container_provider.Resolve<IEventAggregator>();
			event_aggregator.GetEvent<MessageSent>().Subscribe((payload) => 
			{
				// When the first payload item is true the event is ignored; otherwise the matching
				// chat's last message time is set to now.
				if(payload.Item1)
					return;

				// SingleOrDefault throws if the same user appears twice in the list, so the list
				// must hold one entry per user.
				var private_item = Privats.SingleOrDefault(p => p.User.Id == payload.Item2);
				if (private_item != null)
				{
					private_item.LastMessageTime = DateTime.Now;
				}
			});

			// Fire-and-forget, so the constructor returns before saved chats are loaded; handlers
			// above may run against a partial list.
			GeneralClass.ForgetSafely(InitializePrivatesAsync());
		}

		#region Properties & Commands
		private string search_text;
		public string SearchText { get => search_text; 
			set 
			{
				search_text = value;
				// Throws on a null value; the search panel shows only from two characters on.
				IsSearchVisible = search_text.Length > 1;
				RaisePropertyChanged(); 
			} 
		}

		private bool is_searching;
		public bool IsSearching { get => is_searching; set { is_searching = value; RaisePropertyChanged(); } }

		private bool is_search_visible;
		public bool IsSearchVisible { get => is_search_visible; set { is_search_visible = value; RaisePropertyChanged(); } }


		public SyncCommand<PrivatViewModel> PinCommand { get; }

		public IAsyncCommand HelpLinkCommand { get; }

		public SyncCommand StartSearchCommand { get; }
		private async Task SearchInUsers() 
		{
			if (search_interrupter == null)
			{
				return;
			}
			// Stops the timer so one trigger runs one filter pass.
			search_interrupter.StopTimer();
			await Task.Delay(1);

			if (string.IsNullOrWhiteSpace(SearchText))
			{
				IsSearching = false;
				foreach (var privat in Privats)
				{
					privat.IsVisible = true;
				}
			}
			else
			{
				IsSearching = true;
				foreach (var privat in Privats)
				{
					// Case-insensitive substring match on the long full name; chats are hidden
					// rather than removed so the list order is kept.
					privat.IsVisible = privat.User.FullNameLong.ToLower().Contains(SearchText.ToLower());
				}
				IsSearching = false;
			}
		}

		private int navigated_on_counter;
		public int NavigatedOnCounter
		{
			get => navigated_on_counter;
			set => navigated_on_counter = value;
		}

		private double privates_list_width;
		public double PrivatesListWidth
		{
			get => privates_list_width;
			set
			{
				if (privates_list_width == value)
					return;
				privates_list_width = value;
				RaisePropertyChanged();
			}
		}
		public SyncCommand<double> SizeChangedCommand { get; }
		#endregion

		private async Task InitializePrivatesAsync()
		{
			CommonUser current_user = await general_info_logic.GetMyProfileAsync(CancellationToken.None, true);
			current_user_id = current_user.Id;

			int[] opened_privates = privates_settings_logic.GetOpenedPrivates();

			// Pins are applied only to chats restored from settings; unread chats added below get
			// no stored pin here.
			if (opened_privates.Length != 0)
			{
				await OpenSavedPrivatesAsync(opened_privates);
				SetPinsToPrivatesOnLoad();
			}

			int[] unread_privates = await general_info_logic.GetPrivatesWithUnreadMessagesAsync(CancellationToken.None);

			// Runs after saved chats are added, so an unread chat already open is marked and moved
			// instead of added twice.
			await OpenUnreadedPrivatesAsync(unread_privates);

			// Subscribed last so live messages cannot race the initial restore.
			general_info_logic.OnNewPrivateMessages += GeneralInfo_OnNewPrivateMessages;
		}

		private async Task OpenSavedPrivatesAsync(IEnumerable<int> opened_privates)
		{
			foreach (var opened_private in opened_privates)
			{
				CommonUser user = await general_info_logic.GetUserByIdAsync(opened_private, CancellationToken.None);
				PrivatItemViewModel private_item = new PrivatItemViewModel(user, false);
				privats.Add(private_item);
			}
		}

		private void SetPinsToPrivatesOnLoad()
		{
			var all_pins = privates_settings_logic.GetAllPins();

			foreach (var p in privats)
			{
				if (all_pins.ContainsKey(p.User.Id))
				{
					// The time is the one stored with the pin, so pin order survives a restart.
					all_pins.TryGetValue(p.User.Id, out DateTime time);
					p.SetPinAndTime(time);
				}
			}
		}

		private async Task OpenUnreadedPrivatesAsync(int[] unreaded_privates)
		{
			if (unreaded_privates == null || unreaded_privates.Length == 0) return;

			foreach (var user_id in unreaded_privates)
			{
				await NewPrivateMessageAsync(user_id);
				SaveOpenedPrivate(user_id);
			}
		}
		DispatcherTimer timer = null;

		private void SelectPrivate(PrivatViewModel current_private)
		{
			// Unsubscribing first keeps the handler attached at most once; repeated selections
			// would otherwise stack Tick handlers.
			timer.Tick -= Timer_Tick;
			if (current_private != null && current_private.NewMessages)
			{
				timer.Tick += Timer_Tick;
				timer.Start();
			}
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			// One-shot: each start gives a single read mark.
			timer.Stop();
			if (SelectedPrivat?.User == null)
			{
				if (SelectedPrivat == null)
					Log.Instance.ForMethod().Error("SelectedPrivat Выбранный привет = null");
				else
					Log.Instance.ForMethod().Error("User У выбранного привата User = null");
			}
			else
			{
				// The send logic is fetched for the chat selected when the timer fires, which can
				// differ from the one selected when it started.
				send_message_logic = CoreLogicFactory.Instance.GetSendChatMessagesLogicInterfaceForPrivate(SelectedPrivat.User.Id);
				GeneralClass.ForgetSafely(send_message_logic.SetReadMessageAsync(CancellationToken.None));
			}
		}

		private void Private_message_notificationOnOnMessageSent(object sender, CommonEventArgs<int> e)
		{
			var priv = Privats.SingleOrDefault(p => p.User.Id == e.UserObject);
			if (priv != null)
			{
				int priv_index = Privats.IndexOf(priv);
				// A sent message brings its chat to the top of the list.
				Privats.Move(priv_index, 0);
			}
		}

		#region Services
		private void NavigationLogic_OnOpenPrivate(object sender, CommonEventArgs<int> e)
		{
			// Detach and reattach so the handler is attached once, then start the read-mark delay
			// for the chat being opened.
			timer.Tick -= Timer_Tick;
			GeneralClass.ForgetSafely(OpenPrivateAsync(e.UserObject));
			timer.Tick += Timer_Tick;
			timer.Start();
		}

		private void GeneralInfo_OnNewPrivateMessages(object sender, CommonEventArgs<CommonPrivateMessage[], int> e)
		{
			foreach (var message in e.UserObject)
			{
				// The current user's own messages are skipped so sending does not flag one's own
				// chats as new.
				if (current_user_id == message.IdUser)
				{
					continue;
				}
				GeneralClass.ForgetSafely(NewPrivateMessageAsync(message.IdUser, message));
			}
		}
		#endregion

		#region Notifications
		private void PrivateMessageNotification_OnReadPrivateMessageNotification(object sender, CommonEventArgs<int> e)
		{
			var private_item = Privats.Where((p) => p.User.Id == e.UserObject).ToArray();
			// Acts only when exactly one chat matches; no match or duplicates leave the list
			// unchanged.
			if (private_item.Length == 1)
			{
				private_item.First().MessageRead();
			}
		}

		private void PrivateMessageNotification_OnNewPrivateMessageNotification(object sender, CommonEventArgs<int> e)
		{
			var private_item = Privats.Where((p) => p.User.Id == e.UserObject).ToArray();
			if (private_item.Length == 1)
			{
				private_item.First().HasNewMessage();
			}
		}
		#endregion

		#region Create & Open Private
		private void SaveOpenedPrivate(int user_id)
		{
			int[] opened_privates = privates_settings_logic.GetOpenedPrivates();
			// Avoids storing the same user twice in the opened list.
			if (opened_privates.Any(id => id == user_id)) return;

			privates_settings_logic.SaveOpenedPrivate(user_id);
		}

		private async Task NewPrivateMessageAsync(int user_id, CommonPrivateMessage private_message = null)
		{
			// A new user gets a new chat; an existing one is flagged and moved to the top.
			if (Privats.All(p => p.User.Id != user_id))
			{
				await CreatePrivateAsync(user_id, true, private_message);
			}
			else
			{
				PrivatItemViewModel current_private = Privats.Single(p => p.User.Id == user_id);

				current_private.HasNewMessage();

				int change_private_index_of = Privats.IndexOf(current_private);
				// Index 0 is already the top, so no Move is issued.
				if (change_private_index_of > 0) Privats.Move(change_private_index_of, 0);

				// Without message text, only the user id is sent to the notification; with it, a
				// preview is built.
				if (private_message == null)
					private_message_notification.NewPrivateMessage(user_id);
				else
					NewPrivateMessageNotification(user_id, current_private.User, private_message);
			}
		}

		private void NewPrivateMessageNotification(int user_id, CommonUser user, CommonPrivateMessage private_message)
		{
			string formated_text = new UrlConverter().LocalPathsToTaldanexUrls(private_message.Text, LANROTOGeneral.Instace.DriveLable);
			MsgConverter converter = new MsgConverter();
			formated_text = converter.FormatedStringToString(formated_text);
			// Preview is cut to 80 characters with "..." after paths are turned into links and
			// formatting removed.
			formated_text = GeneralClass.TruncateRight(converter.Unescape(formated_text), 80, "...");
			private_message_notification.NewPrivateMessage(user_id, new PushCommonMessage(user_id,
				user.Surname + " " + user.Name + " " + user.Patronymic, string.Empty, formated_text, false, null));
		}

		private async Task CreatePrivateAsync(int user_id, bool new_messages, CommonPrivateMessage private_message = null)
		{
			CommonUser user = await general_info_logic.GetUserByIdAsync(user_id, CancellationToken.None);
			PrivatItemViewModel current_private = new PrivatItemViewModel(user, new_messages);
            // Added at the end; only chats with new messages are moved to the top below, opened
            // chats stay last.
            Privats.Add(current_private);

			SaveOpenedPrivate(user_id);

			if (new_messages)
			{
				if (private_message == null)
					private_message_notification.NewPrivateMessage(user_id);
				else
					NewPrivateMessageNotification(user_id, user, private_message);

				int change_private_index_of = Privats.IndexOf(current_private);
				if (change_private_index_of > 0) Privats.Move(change_private_index_of, 0);
			}
		}

		private void SelectPrivate(int user_id)
		{
			// Negative ids select nothing; otherwise Single throws unless exactly one chat has
			// this id.
			if (user_id < 0)
				return;

			this.SelectedPrivat = Privats.Single((u) => u.User.Id == user_id);
		}

		private async Task OpenPrivateAsync(int user_id)
		{
			// Creates the chat without a new-message flag when opened by navigation, then selects
			// it.
			if (Privats.All((u) => u.User.Id != user_id))
			{
				await CreatePrivateAsync(user_id, false);
			}

			SelectPrivate(user_id);
		}

		private void OpenSelectedPrivate(PrivatItemViewModel user)
		{
			if (user == null || this.RegionManager == null)
				return;

			// An existing view for this user is reused so one chat keeps one view and its state.
			var views = this.RegionManager.Regions["PrivatRegion"].Views;
			var view = views.FirstOrDefault(
				(v) =>

				v is PrivateMessagesView &&
				((v as FrameworkElement).DataContext is PrivateMessagesViewModel) &&
				((v as FrameworkElement).DataContext as PrivateMessagesViewModel).PrivatUserProfile.User.Id == user.User.Id);

			if (view != null)
				this.RegionManager.Regions["PrivatRegion"].Activate(view);
			else
			{
				// The chat item is passed as "UserItem" to the view created in the region.
				this.RegionManager.RequestNavigate("PrivatRegion", "ElementPrivatView",
					new NavigationParameters() { { "UserItem", user } });
			}
		}
		#endregion
		private void ClosePrivate(PrivatViewModel private_item)
		{
			// The view is removed first so its view model is disposed before the item leaves the
			// list.
			RemoveViewFromRegion(private_item);

			PrivatItemViewModel item = Privats.Single(p => p.User.Id == private_item.User.Id);
			Privats.Remove(item);

			timer.Tick -= Timer_Tick;
			// Stops a pending read mark, then selects the first remaining chat if nothing is
			// selected.
			if (SelectedPrivat == null && Privats.Any()) SelectedPrivat = Privats.First();

			// Closing clears the notification for this user and removes the chat from saved
			// settings.
			private_message_notification.ReadPrivateMessage(private_item.User.Id);
			privates_settings_logic.OnClosePrivate(private_item.User.Id);
		}

		private void RemoveViewFromRegion(PrivatItemViewModel private_item)
		{
			IRegion current_region = this.RegionManager.Regions["PrivatRegion"];
			foreach (var view in current_region.Views)
			{
				var page = view as PrivateMessagesView;
				if (!(page?.DataContext is PrivateMessagesViewModel page_context) || page_context.PrivatUserProfile.User.Id != private_item.User.Id)
				{
					continue;
				}
                // Disposed before removal; the loop stops at the first match so only one view per
                // user is closed.
                page_context.Dispose();

                current_region.Deactivate(view);
				current_region.Remove(view);

				break;
			}
		}

		private async Task GetOnlineUsersAsync()
		{
			second_load_block = true;
			IEnumerable<CommonUser> users = await general_info_logic.GetOnlineUsersAsync(CancellationToken.None);

			foreach (var privat_item_view_model in this.Privats)
			{
				// Users missing from the online list keep their previous status values.
				var online_user = users.FirstOrDefault(user => user.Id == privat_item_view_model.User.Id);
				if (online_user != null)
				{
					privat_item_view_model.IsOnline = online_user.IsOnline;
					privat_item_view_model.IsIdle = online_user.Idle;
				}
			}
		}

		public override void OnNavigatedTo(NavigationContext navigation_context)
		{
			if (!second_load_block)
			{
				if (this.RegionManager == null)
				{
					this.RegionManager = ContainerLocator.Current.Resolve<IRegionManager>();
				}
				GeneralClass.ForgetSafely(GetOnlineUsersAsync());
			}
		}

		protected override void InitializeContent()
		{
			if (!second_load_block)
			{
				if (this.RegionManager == null)
				{
					this.RegionManager = ContainerLocator.Current.Resolve<IRegionManager>();
				}
				GeneralClass.ForgetSafely(GetOnlineUsersAsync());
			}
			// Window title includes the entry assembly's file version.
			Title = "СДП - " + FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion + " - Сообщения";
		}

		public override void OnDialogClosed()
		{
			base.OnDialogClosed();
			// Closing the window returns the main page to the dialogs view.
			LANROTONavigation.Instace.NavigationLogic.RestorePage(Extensions.Enums.FrontEnd.MainPageName.MyDialogs);
		}
	}
}
