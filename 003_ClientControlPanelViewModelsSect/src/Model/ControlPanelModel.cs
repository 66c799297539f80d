using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientControlPanel.CommonItems;
using ClientExtensions.Contracts.Logic;
using ClientLogic;
using CoreLogicC;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.LocalSettingsModels;

namespace ClientControlPanel.Model
{
    /// <summary>
    /// What the control panel and all its sections share for one visit: the server logic, the
    /// panel's saved settings, the current user's rights and the server user search.
    /// </summary>
    public class ControlPanelModel
    {
        internal readonly IAdminControlPanelLogic admin_control_panel_logic = CoreLogicFactory.Instance.AdminControlPanelLogic;
        internal readonly IGeneralInfoLogic general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
        internal readonly ILocalSettingsLogic local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
        internal ControlPanelSettings control_panel_settings;

        public ControlPanelAccessEx CurrentUserRights { get; private set; }

        /// <summary>Loads the saved settings and asks the server which panel operations the user may use.</summary>
        internal async Task InitializeAsync()
        {
            control_panel_settings = local_settings.GetState<ControlPanelSettings>(typeof(ControlPanelSettings));
            CurrentUserRights = new ControlPanelAccessEx(await admin_control_panel_logic.GetControlPanelFunctionalityAsync(CancellationToken.None));
        }

        /// <summary>
        /// Users whose name matches the text, each wrapped anew; none for blank text. Waits for the
        /// server on a pool thread, so it may be called from the UI thread or off it.
        /// </summary>
        internal IEnumerable<UserEx> SearchServerUsers(string search_text)
        {
            if (string.IsNullOrWhiteSpace(search_text))
                return Enumerable.Empty<UserEx>();

            var users = Task.Run(() => general_info_logic.SearchUsersAsync(search_text, CancellationToken.None)).GetAwaiter().GetResult();
            return (users ?? new Extensions.CommonTypes.GeneralType.CommonUser[0]).Select(user => new UserEx(user)).ToList();
        }
    }
}
