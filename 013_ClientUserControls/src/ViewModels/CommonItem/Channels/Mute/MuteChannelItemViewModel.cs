/*
 * Timed mute option that adds the end-of-mute timer to the base behaviour. Starting a mute arms
 * the timer for the computed end, stopping disarms it, and restoring a saved mute arms it only
 * when time remains.
 */
using ClientLogic;
using Extensions;
using Extensions.Interfaces.Logic;
using Extensions.Logger;
using System;

namespace ClientUserControls.ViewModels.CommonItem.Channels.Mute
{
    public sealed class MuteChannelItemViewModel : MuteChannelItemBase
    {
        public MuteChannelItemViewModel(int project_id, TimeSpan time, string description) : base(project_id, time, description)
        {
        }

        /// <summary>
        /// The timer is armed after base.StartMute because it reads the MuteEndDate set there.
        /// </summary>
        internal override void StartMute()
        {
            base.StartMute();
            StartMuteTimer();
        }
        internal override void StopMute()
        {
            base.StopMute();
            StopMuteTimer();
        }
        internal override void SetMute(TimeSpan time, DateTime mute_start_date)
        {
            base.SetMute(time, mute_start_date);
            if (IsMuteOn)
            {
                StartMuteTimer();
            }
            else
            {
                // The restored mute has already run out, so no timer is armed and only an error is
                // logged.
                Log.Instance.ForMethod().Error($"Установка мута не удалась. time_span: {time}, mute_start_date: {mute_start_date}");
            }
        }
    }
}
