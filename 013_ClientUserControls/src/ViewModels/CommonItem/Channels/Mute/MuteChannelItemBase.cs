/*
 * Holds one mute option for a channel: a fixed duration, its on/off state, start and end moments
 * and remaining time, all raising change notifications for binding. StartMute and StopMute set the
 * dates, recompute the remaining time and write the state to the shared channel settings keyed by
 * project id. SetMute restores a saved state without writing it. The timer helpers are for
 * subclasses, and the timer callback ends the mute. Disposal stops the timer and ends an active
 * mute.
 */
using ClientLogic;
using ClientCommand;
using ClientExtensions;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts.Settings;
using ClientUserControls.Helpers.PrivateProfile;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.Interfaces.Logic;
using static Extensions.LocalSettingsModels.ChannelsSettingsV3;
using Extensions.Logger;
using System;
using System.Collections.Generic;
using CoreLogicC;

namespace ClientUserControls.ViewModels.CommonItem.Channels.Mute
{
    public abstract class MuteChannelItemBase : BindableDisposableBase
    {
        /// <summary>
        /// Key under which this item's mute is stored in the channel settings.
        /// </summary>
        private readonly int project_id;
        /// <summary>
        /// Set only while a mute timer is running and null otherwise; StopMuteTimer relies on that
        /// null.
        /// </summary>
        private ITimeEventLogic time_event_logic;
        private readonly IChannelsSettingsLogic channels_settings_logic;

        /// <summary>
        /// The public setter changes only the flag, not the dates or settings. MuteChannelLogic
        /// listens for this property's change to refresh its selection.
        /// </summary>
        public bool IsMuteOn
        {
            get => is_mute_on;
            set
            {
                if (is_mute_on == value)
                    return;

                is_mute_on = value;
                RaisePropertyChanged(nameof(IsMuteOn));
            }
        }

        public string Description
        {
            get => description;
            private set
            {
                if (description == value)
                    return;

                description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        public TimeSpan Time
        {
            get => time;
            private protected set
            {
                if (time == value)
                    return;

                time = value;
                RaisePropertyChanged(nameof(Time));
            }
        }

        public string DisplayTime
        {
            get => display_time;
            private protected set
            {
                if (display_time == value)
                    return;

                display_time = value;
                RaisePropertyChanged(nameof(DisplayTime));
            }
        }

        public DateTime MuteStartDate
        {
            get => mute_start_date;
            private protected set
            {
                if (mute_start_date == value)
                    return;

                mute_start_date = value;
                RaisePropertyChanged(nameof(MuteStartDate));
            }
        }

        public DateTime MuteEndDate
        {
            get => mute_end_date;
            private protected set
            {
                if (mute_end_date == value)
                    return;

                mute_end_date = value;
                RaisePropertyChanged(nameof(MuteEndDate));
            }
        }

        public TimeSpan TimeLeft
        {
            get => time_left;
            protected set
            {
                if (time_left == value)
                    return;

                time_left = value;
                RaisePropertyChanged(nameof(TimeLeft));
            }
        }

        public string TimeLeftDisplay
        {
            get => time_left_display;
            protected set
            {
                if (time_left_display == value)
                    return;

                time_left_display = value;
                RaisePropertyChanged(nameof(TimeLeftDisplay));
            }
        }

        private bool is_mute_on;
        private string description;
        private TimeSpan time;
        private string display_time;
        private DateTime mute_start_date;
        private DateTime mute_end_date;
        private TimeSpan time_left;
        private string time_left_display;

        /// <summary>
        /// Time and Description go through their setters before any handler can subscribe, so the
        /// notifications raised here reach no one. The display text is built last because it reads
        /// Time.
        /// </summary>
        protected MuteChannelItemBase(int project_id, TimeSpan time, string description)
        {
            this.project_id = project_id;
            Time = time;
            Description = description;
            // Settings access comes from the application-wide singleton, which every item of every
            // channel shares.
            this.channels_settings_logic = LANROTOSettings.Instance.ChannelsSettingsLogic;

            SetDisplayTime();
        }

        /// <summary>
        /// This method is virtual and called from the constructor, so an override runs before the
        /// subclass constructor body.
        /// </summary>
        private protected virtual void SetDisplayTime()
        {
            DisplayTime = "Отключить на " + TimeSpanHelper.HumanizeTimeSpan(Time, "один", "1", "ru-RU");
        }
        /// <summary>
        /// When on, the entry for this project is written or replaced with this item's duration and
        /// start. When off, the stored entry is removed only if its duration equals this item's
        /// Time, so stopping one option does not erase a mute saved by another. For example, with 4
        /// h stored, stopping the 1 h item leaves the entry.
        /// </summary>
        private protected virtual void SaveMuteStateToSettings()
        {
            IDictionary<int, MuteChannelInfo> mutes = channels_settings_logic.GetAllMutes();
            if (IsMuteOn)
            {
                channels_settings_logic.AddOrUpdateMute(project_id, Time, MuteStartDate);
            }
            else
            {
                if (mutes.TryGetValue(project_id, out MuteChannelInfo mute_settings))
                {
                    if (mute_settings.Time == Time)
                    {
                        channels_settings_logic.RemoveMute(project_id);
                    }
                }
            }
        }

        /// <summary>
        /// The end is start plus duration, so a 1 h item started at 10:00 ends at 11:00. The dates
        /// are set before CalculateTimeLeft and the save, because both read them.
        /// </summary>
        internal virtual void StartMute()
        {
            IsMuteOn = true;
            MuteStartDate = DateTime.Now;
            MuteEndDate = MuteStartDate + Time;
            CalculateTimeLeft();
            SaveMuteStateToSettings();
        }
        /// <summary>
        /// MinValue marks "no mute". TimeLeft then becomes a large negative span.
        /// </summary>
        internal virtual void StopMute()
        {
            IsMuteOn = false;
            MuteStartDate = DateTime.MinValue;
            MuteEndDate = DateTime.MinValue;
            CalculateTimeLeft();
            SaveMuteStateToSettings();
        }
        internal virtual void ToggleMute()
        {
            if (IsMuteOn)
            {
                StopMute();
            }
            else
            {
                StartMute();
            }
        }
        /// <summary>
        /// Restores a saved mute without writing settings. It counts as on only if some time
        /// remains: a 4 h mute started 3 h ago leaves 1 h, so it is on; one started 5 h ago leaves
        /// -1 h, so it is off, yet the dates are still set. MuteEndDate comes from this item's
        /// Time, not from the time argument.
        /// </summary>
        internal virtual void SetMute(TimeSpan time, DateTime mute_start_date)
        {
            IsMuteOn = ((time) - (DateTime.Now - mute_start_date)) > TimeSpan.Zero;
            MuteStartDate = mute_start_date;
            MuteEndDate = MuteStartDate + Time;
            CalculateTimeLeft();
        }
        /// <summary>
        /// Measured against the clock at call time, so the value goes stale until called again.
        /// MuteChannelLogic's CalculateTimeLeftCommand calls it for all items.
        /// </summary>
        protected internal virtual void CalculateTimeLeft()
        {
            TimeLeft = MuteEndDate - DateTime.Now;
            TimeLeftDisplay = TimeSpanHelper.HumanizeTimeSpan(TimeLeft, "один", "1", "ru-RU");
        }
        /// <summary>
        /// True once the time elapsed since MuteStartDate reaches Time. For example, a 1 h mute
        /// started 90 min ago gives -30 min, so true. This base version never returns null.
        /// </summary>
        protected internal virtual bool? IsMuteOver()
        {
            return !((Time) - (DateTime.Now - MuteStartDate) > TimeSpan.Zero);
        }

        /// <summary>
        /// Only the time of day of MuteEndDate is passed to the timer, and the started task is not
        /// awaited. Callers must create the timer after MuteEndDate is set.
        /// </summary>
        private protected void StartMuteTimer()
        {
            time_event_logic = CoreLogicFactory.Instance.CreateTimeEvent(MuteEndDate.TimeOfDay);
            time_event_logic.OnTimeEvent += OnTimeEvent;
            time_event_logic.StartAsync().ForgetSafely();
        }
        /// <summary>
        /// Unsubscribes before disposing and clears the field, so a repeated call does nothing.
        /// </summary>
        private protected void StopMuteTimer()
        {
            if (time_event_logic != null)
            {
                time_event_logic.OnTimeEvent -= OnTimeEvent;
                time_event_logic.Dispose();
                time_event_logic = null;
            }
        }

        /// <summary>
        /// The timer is stopped first, so the StopMuteTimer call that subclasses add in StopMute
        /// finds it already cleared.
        /// </summary>
        private void OnTimeEvent(object sender, EventArgs e)
        {
            StopMuteTimer();
            StopMute();
        }

        /// <summary>
        /// An active mute is ended through StopMute, which also writes the off state to settings.
        /// </summary>
        protected override void SafeDispose()
        {
            StopMuteTimer();

            if (IsMuteOn)
            {
                StopMute();
            }
        }
    }
}
