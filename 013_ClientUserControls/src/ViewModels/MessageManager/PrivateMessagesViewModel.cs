/*
 * Drives a private chat view with one other user inside a Prism region. Navigation supplies that
 * user as the "UserItem" parameter. The first arrival stores it and builds a message viewer and a
 * message sender, and the sender gets receiving logic keyed by both user ids. The search commands
 * forward to the viewer and do nothing until it exists. Disposal releases the viewer and the
 * sender.
 */
using System;
using System.Windows.Input;

using Prism.Mvvm;
using Prism.Regions;

using Extensions.Interfaces.Logic.MainServer;
using Extensions.CommonTypes.ChatType;

using ClientLogic;

using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts.Chats;

using ClientUserControls.ViewModels.CommonItem;

using ClientCommand;

using CoreLogicC;

namespace ClientUserControls.ViewModels.MessageManager {
    public class PrivateMessagesViewModel : BindableDisposableBase, INavigationAware, ISearchableMassagesViewModel {
        private PrivatItemViewModel privat_user_profile;

        private MessageSenderViewModel<CommonPrivateMessage> message_sender;

        private MessageViewerViewModel<CommonPrivateMessage> message_viewer;

        /// <summary>
        /// Set only once, by the first navigation that carries a user; later navigations never
        /// replace it.
        /// </summary>
        public PrivatItemViewModel PrivatUserProfile {
            get => this.privat_user_profile;
            private set => this.SetProperty(ref this.privat_user_profile, value);
        }

        public MessageSenderViewModel<CommonPrivateMessage> MessageSender {
            get => this.message_sender;
            private set => this.SetProperty(ref this.message_sender, value);
        }

        public MessageViewerViewModel<CommonPrivateMessage> MessageViewer {
            get => this.message_viewer;
            private set => this.SetProperty(ref this.message_viewer, value);
        }

        public IAsyncCommand<string> SendSearchTextAsyncCommand { get; }

        public ICommand CloseSearchMessagesResultPanel { get; }

        public PrivateMessagesViewModel() {
            // Can-execute rejects null, empty and whitespace text, so "  " is refused; before any
            // navigation the viewer is null and the command finishes without searching.
            this.SendSearchTextAsyncCommand = new AsyncCommand<string>(
                async (string text) => {
                    if (this.MessageViewer?.SearchMessagesAsyncCommand != null) await this.MessageViewer?.SearchMessagesAsyncCommand.ExecuteAsync(text);
                },
                (string text) => !String.IsNullOrWhiteSpace(text)
            );

            this.CloseSearchMessagesResultPanel = new SyncCommand(
                () => {
                    this.MessageViewer?.CloseSearchMessagesPanel();
                }
            );
        }

        public void OnNavigatedTo(NavigationContext navigation_context) {
            PrivatItemViewModel user_profile = navigation_context.Parameters["UserItem"] as PrivatItemViewModel;

            // Checking the current profile limits setup to once per instance, so a second
            // navigation here cannot rebuild the viewer or sender.
            if (user_profile != null && this.PrivatUserProfile == null) {
                this.PrivatUserProfile = user_profile;

                // The logic is keyed by own id then peer id, runs with no cancellation, and goes
                // only to the sender; the viewer receives just the profile.
                IReceivingChatMessagesLogic<CommonPrivateMessage> privateMessageReceiveLogic = CoreLogicFactory.Instance.GetReceivingChatMessagesLogicInterfaceForPrivate(
                    LANROTOGeneral.Instace.MyProfile.Id,
                    this.PrivatUserProfile.User.Id,
                    System.Threading.CancellationToken.None
                );

                this.MessageViewer = new MessageViewerViewModel<CommonPrivateMessage>(this.PrivatUserProfile);
                this.MessageSender = new MessageSenderViewModel<CommonPrivateMessage>(this.PrivatUserProfile.User, privateMessageReceiveLogic);
            }
        }

        public bool IsNavigationTarget(NavigationContext navigation_context) {
            PrivatItemViewModel user_profile = navigation_context.Parameters["UserItem"] as PrivatItemViewModel;

            // Reuses this instance only for the same peer id; a request with no UserItem reuses
            // any instance, even one not yet set up.
            if (user_profile != null) return this.PrivatUserProfile != null && this.PrivatUserProfile.User.Id == user_profile.User.Id;
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigation_context) {
            
        }
        
        /// <summary>
        /// Null-conditional calls cover disposal before any navigation has created the viewer and
        /// sender.
        /// </summary>
        protected override void SafeDispose() {
            this.MessageSender?.Dispose();
            this.MessageViewer?.Dispose();
        }
    }
}
