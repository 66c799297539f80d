/*
 * Follows the same pattern for project statuses. A fixed integer id is exposed as the setting
 * data, and its Russian label is derived by casting the id to ProjectStatuses.
 */
using Extensions.Enums.BackEnd;
using ClientUserControls.ViewModels.SettingsManager;

namespace ClientLinearGraph.TimeGraph.Settings
{
    public class ProjectStatus : ISettingValue
    {
        private readonly int id;
        public ProjectStatus(int id) => this.id = id;
        public int Id => id;
        public string Name => Tostring(id);

        /// <summary>
        /// Boxes the int id, so consumers reading this object must unbox it back to int.
        /// </summary>
        public object SettingValueData => Id;

        public string SettingValuePresentation => Name;

        /// <summary>
        /// Static, so code can label a raw id without creating an instance.
        /// </summary>
        public static string Tostring(int id)
        {
            // An id matching no listed enum member goes to the default branch and gets the
            // "project status not found" label rather than an exception.
            switch ((ProjectStatuses) id)
            {
                case (ProjectStatuses.InTheWork):
                    return "В работе";
                case (ProjectStatuses.Closed):
                    return "Закрыт";
                case ProjectStatuses.ConfirmCreation:
                    return "Согласование создания";
                case ProjectStatuses.ConfirmOpen:
                    return "Согласование открытия";
                case ProjectStatuses.ProcessOfCreation:
                    return "Процесс создания";
                case ProjectStatuses.ConfirmOfChangeStages:
                    return "Согласование изменения этапов";
                case ProjectStatuses.ConfirmOfChangeMember:
                    return "Согласование изменения состава участников проекта";
                case ProjectStatuses.Deleted:
                    return "Удалён";
                case ProjectStatuses.Archive:
                    return "Проект в Архиве";
                default:
                    return "Статус проекта не найден";

            }
        }


    }
}
