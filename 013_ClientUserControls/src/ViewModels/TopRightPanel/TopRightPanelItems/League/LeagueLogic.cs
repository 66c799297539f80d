/*
 * Fetches the current user's league standing and republishes it once a day through OnLeagueUpdate.
 * The constructor resolves the profile logic for the signed-in profile, schedules a daily time
 * event and starts it without awaiting. Each firing calls GetMyCurrentLeagueAsync and raises the
 * event with the result, which is null when the server call failed. SafeDispose detaches the
 * handler from the time event.
 */
using ClientExtensions.AbstractClasses;
using ClientLogic.PublicLogic;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic;
using Extensions.Interfaces.Logic.MainServer;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions;
using System;
using System.Threading;
using System.Threading.Tasks;
using ClientLogic;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League
{
    public class LeagueLogic : BindableDisposableBase
    {
        private readonly ITimeEventLogic time_event_logic;

        private LeagueInfo prev_league_info;
        private readonly IProfileLogic profile_logic;

        public event EventHandler<CommonEventArgs<LeagueInfo>> OnLeagueUpdate;

        public LeagueLogic()
        {
            profile_logic = CoreLogicFactory.Instance.GetProfileLogic(LANROTOGeneral.Instace.MyProfile.Id);

            int hour = 7;

            // Builds today's date at hour 7, converts it with MSKToLocalTime and keeps only the
            // time of day, so the event is scheduled at that local clock time.
            var time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, 0, 0);
            var time_in_local = Extensions.GeneralClass.MSKToLocalTime(time);
            var time_of_day = time_in_local.TimeOfDay;

            time_event_logic = CoreLogicFactory.Instance.CreateTimeEvent(time_of_day);
            time_event_logic.OnTimeEvent += OnTimeEvent;

            time_event_logic.StartAsync().ForgetSafely();
        }

        /// <summary>
        /// Subscribers receive null when the fetch failed, so they must handle a null LeagueInfo.
        /// </summary>
        private async void OnTimeEvent(object sender, EventArgs e)
        {
            var my_current_league = await GetMyCurrentLeagueAsync();
            OnLeagueUpdate?.Invoke(this, new CommonEventArgs<LeagueInfo>(my_current_league));
        }

        public async Task<LeagueInfo> GetMyCurrentLeagueAsync()
        {
            bool mainserver_error_flag = false;
            // The error callback only records that the server call failed; the flag then turns the
            // result into null instead of building a LeagueInfo, whose constructor throws
            // ArgumentNullException on a null CommonLeagueInfo.
            CommonLeagueInfo common_league_info = await ClientExceptionHandler
                .HandleMethodExceptions<CommonLeagueInfo>(profile_logic.GetCommonLeagueInfoAsync(CancellationToken.None), async () =>
                {
                    mainserver_error_flag = true;
                });

            if (mainserver_error_flag)
            {
                mainserver_error_flag = false;
                return null;
            }

            // This server capability becomes IsLeagueVisible, which is static on LeagueInfo.
            bool league_flag = CoreLogicFactory.Instance.SystemLogic.GlobalServerCan().LeaguesInRanking;

            var league_info = new LeagueInfo(common_league_info, LeaguePositionType.Current, league_flag);

            return league_info;
        }

        protected override void SafeDispose()
        {
            time_event_logic.OnTimeEvent -= OnTimeEvent;
        }
    }
}
