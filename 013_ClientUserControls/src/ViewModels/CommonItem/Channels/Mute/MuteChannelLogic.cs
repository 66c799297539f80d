/*
 * Manages the fixed set of mute options for one channel, keeps at most one of them active, and
 * exposes the active option, an overall muted flag and commands for the view. Each option's
 * IsMuteOn changes are watched to refresh SelectedMute and IsMuted. SetMute, StopMute and
 * IsMuteOver find an option by its duration, so every option's Time must be distinct.
 * CanNotificateMessages applies the resulting state to incoming messages.
 */
using ClientLogic;
using ClientCommand;
using ClientExtensions;
using ClientExtensions.AbstractClasses;
using Extensions;
using static Extensions.LocalSettingsModels.ChannelsSettingsV3;
using Extensions.Logger;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace ClientUserControls.ViewModels.CommonItem.Channels.Mute
{
    public sealed class MuteChannelLogic : BindableDisposableBase
    {
        public bool IsMuted
        {
            get => is_muted;
            private set
            {
                if (is_muted == value)
                    return;

                is_muted = value;
                RaisePropertyChanged(nameof(IsMuted));
            }
        }
        public MuteChannelItemBase SelectedMute
        {
            get => selected_mute;
            private set
            {
                if (selected_mute == value)
                    return;

                selected_mute = value;
                RaisePropertyChanged(nameof(SelectedMute));
            }
        }

        public SyncCommand<MuteChannelItemBase> SelectMuteCommand { get; }
        public SyncCommand CalculateTimeLeftCommand { get; }

        public ObservableCollection<MuteChannelItemBase> Mutes { get; } = new ObservableCollection<MuteChannelItemBase>();

        private readonly int project_id;
        private bool is_muted;
        private MuteChannelItemBase selected_mute;

        public MuteChannelLogic(int project_id)
        {
            this.project_id = project_id;

            // The durations are zero, 1, 4 and 8 hours, plus Timeout.InfiniteTimeSpan (-1 ms). The
            // lookups by Time depend on these all being different.
            Mutes.Add(new OffMuteChannelViewModel(project_id, TimeSpan.Zero, "Включить уведомления"));
            Mutes.Add(new MuteChannelItemViewModel(project_id, TimeSpan.FromHours(1), "Отключить уведомления на 1 час"));
            Mutes.Add(new MuteChannelItemViewModel(project_id, TimeSpan.FromHours(4), "Отключить уведомления на 4 часа"));
            Mutes.Add(new MuteChannelItemViewModel(project_id, TimeSpan.FromHours(8), "Отключить уведомления на 8 часов"));
            Mutes.Add(new MuteChannelInfinityViewModel(project_id, Timeout.InfiniteTimeSpan, "Уведомления отключены навсегда"));

            foreach (MuteChannelItemBase mute in Mutes)
            {
                mute.PropertyChanged += MuteOnPropertyChanged;
            }

            // Ends any other active option first, then toggles the chosen one. Choosing the active
            // option turns it off, and choosing another switches to it. Stopping before starting
            // keeps settings right: the old entry is removed while its Time still matches, before
            // the new one is written. SingleOrDefault throws if two options are on.
            SelectMuteCommand = new SyncCommand<MuteChannelItemBase>(m =>
            {
                MuteChannelItemBase curr_selected_mute = Mutes.SingleOrDefault(mute => mute.IsMuteOn && mute.Time != m.Time);
                if (curr_selected_mute != null)
                {
                    curr_selected_mute.StopMute();
                }

                MuteChannelItemBase select_mute = Mutes.SingleOrDefault(mute => mute == m);
                if (select_mute != null)
                {
                    select_mute.ToggleMute();
                }

                SetSelectedMuteAndIsMutedState();
            });
            // Remaining times change only when this command runs.
            CalculateTimeLeftCommand = new SyncCommand(() =>
            {
                foreach (MuteChannelItemBase mute in Mutes)
                {
                    mute.CalculateTimeLeft();
                }
            });

            SetSelectedMuteAndIsMutedState();
        }

        private void MuteOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MuteChannelItemBase.IsMuteOn))
            {
                SetSelectedMuteAndIsMutedState();
            }
        }
        /// <summary>
        /// Called from the property handler and at the end of each public operation. SelectedMute
        /// is null when no option is on.
        /// </summary>
        private void SetSelectedMuteAndIsMutedState()
        {
            SelectedMute = Mutes.SingleOrDefault(m => m.IsMuteOn);
            IsMuted = Mutes.Any(mute => mute.IsMuteOn);
        }
        /// <summary>
        /// Restores a saved mute. Other active options are stopped, which may write their off state
        /// to settings, while the target's SetMute writes nothing. ToList takes a snapshot before
        /// StopMute changes the states being filtered. With an unknown duration every option is
        /// stopped, and because no option's Time equals it, the stored entry is not removed.
        /// </summary>
        public void SetMute(TimeSpan time, DateTime mute_start_time)
        {
            MuteChannelItemBase target_mute = Mutes.SingleOrDefault(m => m.Time == time);
            if (target_mute != null)
            {
                foreach (MuteChannelItemBase mute in Mutes.Where(m => m != target_mute && m.IsMuteOn).ToList())
                {
                    mute.StopMute();
                }
                target_mute.SetMute(time, mute_start_time);
            }
            else
            {
                foreach (MuteChannelItemBase mute in Mutes)
                {
                    mute.StopMute();
                }
                Log.Instance.ForMethod().Error($"Не удалось найти нужного мута канала id_channel = {project_id}, mute_time_span = {time}");
            }

            SetSelectedMuteAndIsMutedState();
        }
        /// <summary>
        /// Durations that match no option are ignored, apart from the state refresh.
        /// </summary>
        public void StopMute(TimeSpan time)
        {
            MuteChannelItemBase target_mute = Mutes.SingleOrDefault(m => m.Time == time);
            target_mute?.StopMute();

            SetSelectedMuteAndIsMutedState();
        }
        /// <summary>
        /// Null when no option has this duration or when the off option matches. The
        /// mute_start_time argument is not used; the option's own MuteStartDate is.
        /// </summary>
        public bool? IsMuteOver(TimeSpan time, DateTime mute_start_time)
        {
            bool? result = default;

            var target_mute = Mutes.SingleOrDefault(m => m.Time == time);
            if (target_mute != null)
                result = target_mute.IsMuteOver();

            return result;
        }

        /// <summary>
        /// While muted, only messages that mention the user are let through; otherwise all are.
        /// </summary>
        public bool CanNotificateMessages(bool is_mention_me)
        {
            if (IsMuted)
            {
                return is_mention_me;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Handlers are removed before disposing, so an IsMuteOn change during disposal does not
        /// rerun the state refresh.
        /// </summary>
        protected override void SafeDispose()
        {
            foreach (MuteChannelItemBase mute in Mutes)
            {
                mute.PropertyChanged -= MuteOnPropertyChanged;
                mute.Dispose();
            }
        }
    }
}
