/*
 * Wraps a CommonUser as a private-chat list item that tracks unread messages with the time of the
 * last one, pin state with its time, online status, row height and a removal mark. Pin state
 * changes only through SetPinAndTime and ClearPinAndTime, which always move IsPinned and
 * PinnedTime together. MarkForRemovalCommand only ever sets IsMarkedForRemoval to true; the
 * command never clears it.
 */
using ClientExtensions.Contracts;
using ClientLogic.AbstractClasses;
using Extensions.CommonTypes.GeneralType;
using Prism.Mvvm;
using System;
using System.Windows.Input;

namespace ClientUserControls.ViewModels.CommonItem
{
    public class PrivatItemViewModel : UserBase, ClientExtensions.Contracts.Animations.IAnimateItemRemoval
    {
        private bool new_messages;
        private DateTime last_message_time_new_message;
        private bool is_visible;
        private bool is_pinned;
        private DateTime pinned_time;
        private double height;
        private bool is_marked_for_removal;

        public bool NewMessages { get => this.new_messages; set => this.SetProperty(ref this.new_messages, value); }
        public DateTime LastMessageTime
        {
            get => this.last_message_time_new_message;
            set => this.SetProperty(ref this.last_message_time_new_message, value);
        }
        public bool IsVisible
        {
            get => this.is_visible;
            // Notifies on every assignment, even when the value is unchanged.
            set
            {
                this.is_visible = value;
                this.RaisePropertyChanged();
            }
        }

        public bool IsPinned
        {
            get => this.is_pinned;
            private set
            {
                // IsPinned and PinnedTime both skip notification when unchanged, so repeating
                // SetPinAndTime with the same time raises nothing.
                if (this.is_pinned == value)
                    return;

                this.is_pinned = value;
                this.RaisePropertyChanged();
            }
        }

        public DateTime PinnedTime
        {
            get => this.pinned_time;
            private set
            {
                if (this.pinned_time == value)
                    return;

                this.pinned_time = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The user's online flag (set from the online list); a change is announced as a change of
        /// User, as UserBase does.
        /// </summary>
        public bool IsOnline
        {
            get => User.IsOnline;
            set
            {
                if (User.IsOnline == value) return;
                User.IsOnline = value;
                RaisePropertyChanged(nameof(User));
            }
        }

        public double Height
        {
            get => this.height;
            set
            {
                this.height = value;
                this.RaisePropertyChanged();
            }
        }

        public bool IsMarkedForRemoval
        {
            get => this.is_marked_for_removal;
            set
            {
                if (this.is_marked_for_removal == value)
                    return;

                this.is_marked_for_removal = value;
                this.RaisePropertyChanged();
            }
        }

        public ICommand MarkForRemovalCommand { get; }

        public PrivatItemViewModel(CommonUser user, bool new_messages) : base( user ) 
        {
            // The two-argument constructor starts the item visible at height 55 by writing the
            // fields directly, so no notifications are raised.
            this.is_visible = true;
            this.height = 55;
            this.NewMessages = new_messages;
            this.MarkForRemovalCommand = new ClientCommand.SyncCommand(() => { this.IsMarkedForRemoval = true; });
        }

        /// <summary>
        /// The one-argument constructor sets neither visibility nor height, so such an item starts
        /// with IsVisible false, Height 0 and NewMessages false.
        /// </summary>
        public PrivatItemViewModel(CommonUser user) : base( user ) 
        {
            this.MarkForRemovalCommand = new ClientCommand.SyncCommand(() => { this.IsMarkedForRemoval = true; });
        }

        public void HasNewMessage()
        {
            this.NewMessages = true;
            // LastMessageTime is stamped with the local clock at the moment HasNewMessage runs,
            // not with any time carried by the message.
            this.LastMessageTime = DateTime.Now;
        }

        public void MessageRead()
            => this.NewMessages = false;

        public void SetPinAndTime(DateTime date_time)
        {
            this.IsPinned = true;
            this.PinnedTime = date_time;
        }

        public void ClearPinAndTime()
        {
            this.IsPinned = false;
            // PinnedTime returns to DateTime.MinValue, the same value as an item that was never
            // pinned.
            this.PinnedTime = default;
        }

        /// <summary>
        /// For example, Id 3 with Surname "A", Name "B" and Patronymic "C" gives "id: 3 name: A B
        /// C".
        /// </summary>
        public override string ToString()
            => $"id: {this.User.Id} name: {this.User.Surname} {this.User.Name} {this.User.Patronymic}";
    }
}
