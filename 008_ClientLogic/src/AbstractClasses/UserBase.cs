using ClientLogic.Events.User;
using Extensions.CommonTypes.GeneralType;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using System;

namespace ClientLogic.AbstractClasses
{
    /// <summary>
    /// Base of the list items that show a user. The user's online and idle flags follow the
    /// UserStatusChangedEvent that ServerEventsMediator publishes; each change raises
    /// PropertyChanged for User.
    /// </summary>
    public abstract class UserBase : BindableBase
    {
        private CommonUser user;

        public CommonUser User
        {
            get => user;
            protected set => SetProperty(ref user, value);
        }

        protected UserBase(CommonUser user)
        {
            this.user = user ?? throw new ArgumentNullException(nameof(user));
            ContainerLocator.Current?.Resolve<IEventAggregator>().GetEvent<UserStatusChangedEvent>().Subscribe(OnUserStatusChanged);
        }

        /// <summary>
        /// The user's idle flag (set from a status event or the online list); a change is announced
        /// as a change of User.
        /// </summary>
        public bool IsIdle
        {
            get => User.Idle;
            set
            {
                if (User.Idle == value) return;
                User.Idle = value;
                RaisePropertyChanged(nameof(User));
            }
        }

        private void OnUserStatusChanged((int, bool, bool) status)
        {
            (int id_user, bool is_online, bool is_idle) = status;
            if (User.Id != id_user) return;

            User.IsOnline = is_online;
            User.Idle = is_idle;
            RaisePropertyChanged(nameof(User));
        }
    }
}
