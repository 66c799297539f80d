/*
 * Turns a project stage into an icon and a Russian status text, checking in order: deleted,
 * completed, no start date, not yet started, no end date, overdue, and otherwise still running.
 */
using System;
using ClientExtensions.Helpers;
using ClientExtensions.Types;
using Extensions.CommonTypes.ProjectType;

namespace ClientUserControls.Helpers
{
    public static class StageHelper
    {
        public static (IconType, string) GetStageStatus(this CommonProjectStage stage)
        {
            var time_now = DateTime.Today;

            if (stage.IsDelete)
                return (IconType.None, "Этап удален");

            if (stage.IsCompleted)
                return (IconType.Succes_green, "Этап завершен");

            if (!stage.StartDate.HasValue)
                return (IconType.None, "Этап не начат");

            // Dates are compared without the time of day; on the start date itself the stage
            // counts as started.
            if (time_now.Date < stage.StartDate.Value.Date)
            {
                int days_to_start = new DateTimeRange(time_now, stage.StartDate.Value).GetDaysToEndDate();
                return (IconType.None, "До начала этапа " + days_to_start.ToDayDeclension());
            }

            if (!stage.EndDate.HasValue)
                return (IconType.None, "В работе");

            // On the end date itself the stage is not overdue and goes to the else branch; overdue
            // days are counted from the end date to today.
            if (time_now.Date > stage.EndDate.Value.Date)
            {
                int days_overdue = new DateTimeRange(stage.EndDate.Value, time_now).GetDaysToEndDate();
                return (IconType.Alert_Red, $"Этап просрочен на {days_overdue.ToDayDeclension()}");
            }
            else
            {
                int days_to_end = new DateTimeRange(time_now, stage.EndDate.Value).GetDaysInRange();
                return (IconType.None, "До завершения этапа " + days_to_end.ToDayDeclension());
            }
        }
    }
}
