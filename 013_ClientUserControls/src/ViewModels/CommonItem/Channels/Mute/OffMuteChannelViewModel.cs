/*
 * Option that ends muting. Its duration is always zero, selecting or starting it stops the mute,
 * and it reports no remaining time and no expiry.
 */
using System;

namespace ClientUserControls.ViewModels.CommonItem.Channels.Mute
{
    public sealed class OffMuteChannelViewModel : MuteChannelItemBase
    {
        /// <summary>
        /// This hides the base property. Code typed as this class gets the fixed text, while code
        /// using MuteChannelItemBase gets the text SetDisplayTime built.
        /// </summary>
        public new string DisplayTime => "Включить уведомления";

        public OffMuteChannelViewModel(int project_id, TimeSpan time, string description) : base(project_id, time, description)
        {
            // Replaces whatever duration was passed. The base constructor has already built
            // DisplayTime from the argument.
            Time = TimeSpan.Zero;
        }

        internal override void StartMute() => StopMute();
        internal override void ToggleMute() => StopMute();

        protected internal override void CalculateTimeLeft()
        {
            TimeLeft = TimeSpan.Zero;
            TimeLeftDisplay = string.Empty;
        }
        protected internal override bool? IsMuteOver() => default;
    }
}
