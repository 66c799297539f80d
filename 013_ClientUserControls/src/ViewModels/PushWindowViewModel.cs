/*
 * View model for a push notification popup. One constructor ties it to a main page: its navigate
 * command raises OnRequestNavigation with that page and the message. The other constructor takes
 * an arbitrary action: its navigate command raises OnRequestCustomNavigation with the action, and
 * the icon comes from a shared icon pack keyed by IconType. In both cases the close command only
 * raises OnRequestClose, and subscribers decide what happens. Disposal drops the message and
 * clears the icon.
 */
using ClientCommand;
using ClientExtensions;
using ClientExtensions.Models;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.GeneralType;
using ClientExtensions.Types;
using Extensions.Enums.FrontEnd;
using System;
using System.Collections.Generic;
using ClientExtensions.Types.Records.Chat;

namespace ClientUserControls.ViewModels
{
    public class PushWindowViewModel : SafeMultiThreadDispose
    {
        #region private members

        /// <summary>
        /// Set only by the page-based constructor; the action-based one leaves it at the enum
        /// default.
        /// </summary>
        private readonly MainPageName main_page_name;
        private PushCommonMessage push_common_message;
        private bool is_mention_me;
        private string icon;

        /// <summary>
        /// Команда для перехода
        /// </summary>
        private readonly SyncCommand request_navigation_command;
        /// <summary>
        /// Команда для закрытия push
        /// </summary>
        private readonly SyncCommand request_close_command;

        #endregion

        #region public members

        /// <summary>
        /// Перечисление главных страниц
        /// </summary>
        public MainPageName MainPageName => main_page_name;
        public string Icon => icon;
        /// <summary>
        /// Упомянут ли текущий пользователь
        /// </summary>
        public bool IsMentionMe => is_mention_me;

        /// <summary>
        /// Класс push уведомления
        /// </summary>
        public PushCommonMessage PushCommonMessage => push_common_message;

        #endregion

        #region events

        public event EventHandler<CommonEventArgs<MainPageName, PushCommonMessage>> OnRequestNavigation;
        public event EventHandler<CommonEventArgs<Action>> OnRequestCustomNavigation;
        public event EventHandler OnRequestClose;

        #endregion

        #region commands

        public SyncCommand RequestNavigationCommand => request_navigation_command;
        public SyncCommand RequestCloseCommand => request_close_command;

        #endregion

        #region ctor

        /// <summary>
        /// Shared by all instances and built once, on the first action-based construction.
        /// </summary>
        static Lazy<IDictionary<IconType, string>> icon_pack;

        public PushWindowViewModel(MainPageName main_page_name, PushCommonMessage push_common_message)
        {
            // Commands are created before validation, so an instance that throws never leaves
            // half-initialised commands in use.
            request_navigation_command = new SyncCommand(RequestNavigation);
            request_close_command = new SyncCommand(RequestClose);

            // None has no page to navigate to, so it is rejected.
            if (main_page_name == MainPageName.None) throw new ArgumentOutOfRangeException(nameof(main_page_name));
            this.main_page_name = main_page_name;
            this.push_common_message = push_common_message ??
                                       throw new ArgumentNullException(nameof(push_common_message));

            is_mention_me = push_common_message.IsMentionMe;
            icon = ViewName.Page.GetIcon(main_page_name);
        }

        public PushWindowViewModel(PushCommonMessage push_common_message, IconType icon_type, Action action)
        {
            // The action is only passed on to subscribers, never invoked here.
            request_navigation_command = new SyncCommand(() => RequestCustomNavigation(action));
            request_close_command = new SyncCommand(RequestClose);
            this.push_common_message = push_common_message ??
                                       throw new ArgumentNullException(nameof(push_common_message));
            if (icon_pack == null)
                icon_pack = new Lazy<IDictionary<IconType, string>>(IconPackFactory.Create);
            // An IconType missing from the pack leaves icon null, because TryGetValue assigns the
            // default value on failure.
            icon_pack?.Value.TryGetValue(icon_type, out icon);

        }


        #endregion

        #region methods

        private void RequestNavigation()
        {
            // With no subscribers, clicking does nothing.
            OnRequestNavigation?.Invoke(this, new CommonEventArgs<MainPageName, PushCommonMessage>(main_page_name, push_common_message));
        }

        private void RequestCustomNavigation(Action action)
        {
            OnRequestCustomNavigation?.Invoke(this, new CommonEventArgs<Action>(action));
        }

        private void RequestClose()
        {
            OnRequestClose?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region SafeDispose

        /// <summary>
        /// Releases the message reference and blanks the icon. Event subscribers and commands are
        /// left as they are.
        /// </summary>
        protected override void SafeDispose()
        {
            push_common_message = null;
            icon = string.Empty;
        }

        #endregion
    }
}
