/*
 * Keeps the current user's league for binding. The constructor starts a load without waiting, and
 * once the first result arrives the view model follows league updates raised by LeagueLogic.
 * MyCurrentLeague is only set from inside and raises PropertyChanged only when the value differs
 * by ==.
 */
using System;
using System.Threading.Tasks;
using Prism.Mvvm;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League;
using Extensions;
using ClientLogic;

namespace ClientUserControls.ViewModels.TopRightPanel
{
    public class LeagueViewModel : BindableBase
    {
        #region Pubilc properties

        public LeagueInfo MyCurrentLeague
        {
            get => my_current_league;
            private set
            {
                if (my_current_league == value)
                    return;

                my_current_league = value;

                RaisePropertyChanged();
            }
        }

        #endregion

        //===========================================================

        private readonly LeagueLogic league_logic;
        private LeagueInfo my_current_league;

        //===========================================================

        public LeagueViewModel()
        {
            league_logic = new LeagueLogic();

            // The constructor returns before the league is known, so MyCurrentLeague starts as
            // null.
            GeneralClass.ForgetSafely(InitAsync());
        }

        //============================================================

        private async Task InitAsync()
        {
            // The update handler is attached only after this await completes, so updates raised
            // during the first load are not received.
            MyCurrentLeague = await league_logic.GetMyCurrentLeagueAsync();

            var my_profile_id = LANROTOGeneral.Instace.MyProfile.Id;

            // Each update replaces the league with the event payload.
            league_logic.OnLeagueUpdate += (sender, e) => MyCurrentLeague = e.UserObject;
        }
    }
}
