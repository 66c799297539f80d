/*
 * Wraps a CommonProject as a bindable channel entry that tracks unread messages, visibility,
 * favourite and selection state, and owns a MuteChannelLogic built from the project's Id. Both
 * constructors reject a null project, copy its Id into IdItemInfo and then call Init, so
 * MuteChannelLogic is set before the object is used. Dispose passes disposal on to that mute
 * logic. Unread state changes only through HasNewMessage and MessageRead, because the NewMessages
 * setter is private.
 */
using ClientExtensions.Contracts;
using Extensions.CommonTypes;
using Prism.Mvvm;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using ClientUserControls.ViewModels.CommonItem.Channels.Mute;

namespace ClientUserControls.ViewModels.CommonItem
{
    public class ChannelItemViewModel : BindableBase, IPinnable, System.IDisposable
    {
        private CommonProject project_info;
        private bool new_messages;
        private bool is_visible;
        private int id_item_info;
        private bool is_favorite;
        private Channels.Mute.MuteChannelLogic mute_channel_view_model;
        private bool is_selected;

        public int IdItemInfo { get => this.id_item_info; private set => this.id_item_info = value; }

        /// <summary>
        /// Assigning ProjectInfo raises no change notification. IdItemInfo and the mute logic keep
        /// the Id taken at construction, even if ProjectInfo is replaced later.
        /// </summary>
        public CommonProject ProjectInfo { get => this.project_info; set => this.project_info = value; }
        public bool NewMessages { get => this.new_messages; private set => this.SetProperty(ref this.new_messages, value); }
        public bool IsVisible
        {
            get => this.is_visible;
            set
            {
                this.is_visible = value;
                // Raises PropertyChanged on every assignment, even when the value is unchanged,
                // unlike IsFavorite below.
                RaisePropertyChanged();
            }
        }
        public bool IsFavorite { 
            get => this.is_favorite;
            set
            {
                if (this.is_favorite == value)
                    return;

                this.is_favorite = value;
                RaisePropertyChanged();
            } 
        }

        public Channels.Mute.MuteChannelLogic MuteChannelLogic
        {
            get => this.mute_channel_view_model;

            private set
            {
                if (ReferenceEquals(this.mute_channel_view_model, value))
                    return;

                this.mute_channel_view_model = value;
                RaisePropertyChanged();
            }
        }

        public bool IsSelected { get => this.is_selected; set => this.SetProperty( ref this.is_selected, value ); }

        public ChannelItemViewModel(CommonProject project_info)
        {
            // is_visible is written through the field, so construction raises no notification, and
            // every new item starts visible.
            this.is_visible = true;
            this.ProjectInfo = project_info ?? throw new System.ArgumentNullException(nameof(project_info));
            this.IdItemInfo = this.ProjectInfo.Id;
            this.Init();
        }

        public ChannelItemViewModel(CommonProject project_info, bool new_messages)
        {
            this.is_visible = true;
            this.ProjectInfo = project_info ?? throw new System.ArgumentNullException(nameof(project_info));
            this.NewMessages = new_messages;
            this.IdItemInfo = this.ProjectInfo.Id;
            this.Init();
        }

        public void HasNewMessage()
            => this.NewMessages = true;

        public void MessageRead()
            => this.NewMessages = false;

        /// <summary>
        /// Reads ProjectInfo directly; for example, Id 7 with ShortName "Ops" gives "Id: 7, Ops".
        /// </summary>
        public override string ToString()
            => $"Id: {this.ProjectInfo.Id}, {this.ProjectInfo.ShortName}";

        private void Init()
            => this.MuteChannelLogic = new Channels.Mute.MuteChannelLogic(this.ProjectInfo.Id);

        public void Dispose()
            => this.MuteChannelLogic.Dispose();
    }
}
