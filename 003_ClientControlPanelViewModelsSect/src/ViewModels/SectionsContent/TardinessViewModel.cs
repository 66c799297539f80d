using System;
using System.Threading.Tasks;
using ClientControlPanel.BaseClasses;
using Extensions.CommonTypes.ControlPanel;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    /// <summary>Shows and deletes a user's recorded lateness.</summary>
    public class TardinessViewModel : UserPeriodRecordsSectionBase<CommonTardiness>
    {
        /// <summary>
        /// The base class passes whole days, with the end set to the last tick of the end day.
        /// </summary>
        protected override Task<CommonTardiness[]> GetRecordsAsync(int id_user, DateTime start, DateTime end) =>
            admin_control_panel_logic.GetTardinessByUserAsync(id_user, start, end, default);

        /// <summary>
        /// A record is deleted by its Id alone.
        /// </summary>
        protected override Task DeleteRecordAsync(CommonTardiness record) =>
            admin_control_panel_logic.DeleteTardinessByIdAsync(record.Id, default);
    }
}
