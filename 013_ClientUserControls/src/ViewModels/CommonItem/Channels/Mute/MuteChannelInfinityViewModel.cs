/*
 * A mute option with no end. SetMute only switches IsMuteOn on and ignores the time and start date
 * it is given. TimeLeft stays zero with a fixed label, and IsMuteOver always answers false.
 */
using Extensions;
using System;

namespace ClientUserControls.ViewModels.CommonItem.Channels.Mute
{
    public sealed class MuteChannelInfinityViewModel : MuteChannelItemBase
    {
        public string DisplayTime => "Отключить навсегда";

        public MuteChannelInfinityViewModel(int project_id, TimeSpan time, string description)
            : base(project_id, time, description)
        { }

        internal override void SetMute(TimeSpan time, DateTime mute_start_date)
        {
            this.IsMuteOn = true;
            this.CalculateTimeLeft();
        }

        protected internal override void CalculateTimeLeft()
        {
            this.TimeLeft = TimeSpan.Zero;
            this.TimeLeftDisplay = "Навсегда";
        }

        protected internal override bool? IsMuteOver()
            => false;
    }
}
