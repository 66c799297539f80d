using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts.Chats;
using ClientUserControls.ViewModels.CommonItem;
using CoreLogicC;
using Extensions.CommonTypes.ChatType;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Common;
using Prism.Regions;
using System.Windows.Input;

namespace ClientUserControls.ViewModels.MessageManager {
	/// <summary>
	/// Всплывающий чат проекта на стороне клиента
	/// </summary>
	public class ChannelMessagesViewModel : BindableDisposableBase, INavigationAware, ISearchableMassagesViewModel {
		private ChannelItemViewModel channel_info;
		/// <summary>
		/// Канал, представляющий проект
		/// </summary>
		public ChannelItemViewModel ChannelInfo {
			get => channel_info;
			private set => SetProperty(ref channel_info, value);
		}
		private MessageSenderViewModel<CommonProjectMessage> message_sender;
		/// <summary>
		/// Отправитель сообщений
		/// </summary>
		public MessageSenderViewModel<CommonProjectMessage> MessageSender {
			get => message_sender;
			private set => SetProperty(ref message_sender, value);
		}
		private MessageViewerViewModel<CommonProjectMessage> message_viewer;
		/// <summary>
		/// Окно просмотра сообщений
		/// </summary>
		public MessageViewerViewModel<CommonProjectMessage> MessageViewer {
			get => message_viewer;
			private set => SetProperty(ref message_viewer, value);
		}
		/// <summary>
		/// Команда отправки текста сообщения в режиме поиска
		/// </summary>
		public IAsyncCommand<string> SendSearchTextAsyncCommand { get; }
		/// <summary>
		/// Команда закрытия панели результата поиска
		/// </summary>
		public ICommand CloseSearchMessagesResultPanel { get; }
		/// <summary>
		/// Search runs only for non-blank text and does nothing until a viewer exists.
		/// </summary>
		public ChannelMessagesViewModel() {
			SendSearchTextAsyncCommand = new AsyncCommand<string>(async (text) => {
				if(MessageViewer?.SearchMessagesAsyncCommand != null) await MessageViewer?.SearchMessagesAsyncCommand.ExecuteAsync(text);
			}, (text) => { return !string.IsNullOrWhiteSpace(text); });
			CloseSearchMessagesResultPanel = new SyncCommand(() => {
				MessageViewer?.CloseSearchMessagesPanel();
			});
		}
		private IGeneralInfoLogic general_info_logic;
		/// <summary>
		/// Вызывается, когда навигация перемещается к новому
		/// содержимому, которое помещено в регион. Регионы доступны вызывающему
		/// объекту как во время навигации OnNavigatedFrom, так и в OnNavigatedTo.
		/// </summary>
		/// <param name="navigation_context">Контекст навигации</param>
		public void OnNavigatedTo(NavigationContext navigation_context) {
			// Sets up only on the first navigation that carries a ChannelItem; later navigations
			// to this instance keep the existing channel.
			if(navigation_context.Parameters["ChannelItem"] is ChannelItemViewModel channel_item && ChannelInfo == null) {
				ChannelInfo = channel_item;
				var receiver = CoreLogicFactory.Instance.GetReceivingChatMessagesLogicInterfaceForProject(ChannelInfo.ProjectInfo.Id);
				MessageViewer = new MessageViewerViewModel<CommonProjectMessage>(ChannelInfo.ProjectInfo);
				MessageSender = new MessageSenderViewModel<CommonProjectMessage>(ChannelInfo.ProjectInfo, receiver);
				general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
				general_info_logic.OnDeletedFromProject += OnDeletedFromProject;
			}
		}
		/// <summary>
		/// Вызывается для определения, является ли этот объект целевым для обработки
		/// конкретной заявки на навигацию.
		/// </summary>
		/// <param name="navigation_context">Контекст навигации</param>
		public bool IsNavigationTarget(NavigationContext navigation_context) {
			// Reused only for the same project; without a ChannelItem any instance is accepted.
			if(navigation_context.Parameters["ChannelItem"] is ChannelItemViewModel channel_item) {
				return (ChannelInfo != null && ChannelInfo.ProjectInfo.Id == channel_item.ProjectInfo.Id);
			}
			return true;
		}
		/// <summary>
		/// Удалиться из проекта
		/// </summary>
		private void OnDeletedFromProject(object sender, CommonEventArgs<int> e) {
			// Assumes ChannelInfo is still set; the handler is unsubscribed first, so it runs at
			// most once per subscription.
			if(e.UserObject == ChannelInfo.ProjectInfo.Id) {
				general_info_logic.OnDeletedFromProject -= OnDeletedFromProject;
				general_info_logic.Dispose();
				general_info_logic = null;
				ChannelInfo = null;
				MessageViewer.Dispose();
				MessageViewer = null;
				MessageSender.Dispose();
				MessageSender = null;
			}
		}
		/// <summary>
		/// Вызывается при удалении с навигации.
		/// </summary>
		/// <param name="navigation_context">Контекст навигации</param>
		public void OnNavigatedFrom(NavigationContext navigation_context) {
		}
		/// <summary>
		/// Unsubscribes first so a late event cannot reach disposed viewer and sender.
		/// </summary>
		protected override void SafeDispose() {
			if(general_info_logic != null) general_info_logic.OnDeletedFromProject -= OnDeletedFromProject;
			MessageViewer?.Dispose();
			MessageSender?.Dispose();
		}
	}
}
