/*
 * Extends a project with data for a report grouped by its GIP user: a full path, the project's
 * notes and its system notifications. The constructor copies each base value out of an existing
 * CommonProject and then stores the three extra members. All of them are exposed read-only.
 */
using System;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;

namespace Extensions.CommonTypes.Analytics
{
    [Serializable]
    public class CommonProjectByGipInfo : CommonProject
    {
        private readonly string full_path;
        private readonly CommonProjectNote[] common_project_notes;
        private readonly GeneralType.CommonSystemNotification[] common_system_notifications;

        /// <summary>
        /// Every base argument is read from common_project, so a null project throws
        /// NullReferenceException before the body runs. The base receives the values read at this
        /// moment, so later reassignment of the source project's properties is not seen here.
        /// </summary>
        public CommonProjectByGipInfo(CommonProject common_project,
                                  string full_path,
                                  CommonProjectNote[] common_project_notes,
                                  GeneralType.CommonSystemNotification[] common_system_notifications)
        : base(     common_project.Id,
                    common_project.ShortName,
                    common_project.Name,
                    common_project.CreationDate,
                    common_project.Info,
                    common_project.ProjectStatus,
                    common_project.StatusUpDate,
                    common_project.IsVirtual,
                    common_project.ChPass,
                    common_project.ChShowOffline,
                    common_project.IsDefault,
                    common_project.IsDeleted,
                    common_project.CreatorsIds,
                    common_project.ControlMember,
                    common_project.PendingType,
                    common_project.HaveUnreadHistory,
                    common_project.IdMailbox,
                    common_project.Code,
                    common_project.IdUserGIP,
                    common_project.ManHours,
                    common_project.Order,
                    common_project.Suborder,
                    common_project.CurrentManHours) {
            this.full_path = full_path;
            this.common_project_notes = common_project_notes;
            this.common_system_notifications = common_system_notifications;
        }

        public string FullPath {
            get => full_path;
        }

        /// <summary>
        /// Both arrays are kept and returned as the same references passed in, so a caller that
        /// changes an element changes what every reader of this object sees. A null array is passed
        /// through unchanged.
        /// </summary>
        public CommonProjectNote[] CommonProjectNotes
            => common_project_notes;

        public GeneralType.CommonSystemNotification[] CommonSystemNotifications
            => common_system_notifications;
    }
}
