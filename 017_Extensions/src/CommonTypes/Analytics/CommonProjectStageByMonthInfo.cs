/*
 * Extends a project stage with what a monthly report needs: the GIP user, the stage's project
 * kits, the owning project, a full path, an all-agreed flag and project notes. The constructor
 * rebuilds the base stage from an existing stage's values and keeps the other arguments as given.
 * All of them are exposed read-only.
 */
using System;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;

namespace Extensions.CommonTypes.Analytics
{
    [Serializable]
    public class CommonProjectStageByMonthInfo : CommonProjectStage
    {
        private readonly CommonUser gip_user;
        private readonly CommonProjectKit [] common_project_kits;
        private readonly CommonProject common_project;
        private readonly string full_path;
        private readonly bool all_agreed;

        private readonly Analytics.CommonProjectNote [] common_project_notes;

        /// <summary>
        /// The stage argument is read eagerly for the base call, so it must not be null. The
        /// project, user, kits and notes are stored by reference without any checks.
        /// </summary>
        public CommonProjectStageByMonthInfo(
                         CommonProjectStage common_project_stage,
                         CommonUser gip_user,
                         CommonProjectKit [] common_project_kits,
                         CommonProject common_project,
                         string full_path,
                         bool all_agreed,
                         Analytics.CommonProjectNote [] common_project_notes)
        : base(common_project_stage.Id, common_project_stage.StageName, common_project_stage.IdProject, common_project_stage.IdParent,
               common_project_stage.OrderNumber, common_project_stage.StartDate, common_project_stage.EndDate,
               common_project_stage.IsCompleted, common_project_stage.IsDelete, common_project_stage.IdDir,
               common_project_stage.DefaultDate)
        {
            this.gip_user = gip_user;
            this.common_project_kits = common_project_kits;
            this.common_project = common_project;
            this.full_path = full_path;
            this.all_agreed = all_agreed;
            this.common_project_notes = common_project_notes;
        }

        public CommonUser GIPUser {
            get => gip_user;
        }

        public CommonProjectKit[] CommonProjectKit {
            get => common_project_kits;
        }

        public CommonProject CommonProject {
            get => common_project;
        }

        public string FullPath {
            get => full_path;
        }

        /// <summary>
        /// Unlike FullPath, this returns the stored project's ShortName on every read, so it
        /// reflects the project's current ShortName. It throws NullReferenceException if the
        /// project was passed as null.
        /// </summary>
        public string FullPathProject {
            get => common_project.ShortName;
        }

        public bool AllAgreed {
            get => all_agreed;
        }

        public Analytics.CommonProjectNote [] CommonProjectNotes 
            => common_project_notes;
    }
}
