/*
 * Extends a project stage with three report flags (documentation sent, confirmed, acts signed) and
 * a full path. The constructor rebuilds the base stage from the given stage's eleven values and
 * then stores the extras, which are only read afterwards.
 */
using System;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.ProjectType;
using static Extensions.CommonTypes.Analytics.CommonProgramInfo;

namespace Extensions.CommonTypes.Analytics
{
    [Serializable]
    public class CommonProjectStageByGipInfo : CommonProjectStage
    {
        /// <summary>
        /// The flags are taken exactly as the caller passes them; nothing here derives them from
        /// the stage's dates or completion state.
        /// </summary>
        private readonly bool documentation_sent;
        private readonly bool confirm;
        private readonly bool acts_signed;
        private readonly string full_path;

        /// <summary>
        /// common_project_stage must not be null, because its properties are read for the base call
        /// before any field is set. Only its values are used; the stage object itself is not kept.
        /// </summary>
        public CommonProjectStageByGipInfo(
                         CommonProjectStage common_project_stage,
                         bool documentation_sent,
                         bool confirm,
                         bool acts_signed,
                         string full_path)
        : base(common_project_stage.Id, common_project_stage.StageName, common_project_stage.IdProject, common_project_stage.IdParent,
               common_project_stage.OrderNumber, common_project_stage.StartDate, common_project_stage.EndDate,
               common_project_stage.IsCompleted, common_project_stage.IsDelete, common_project_stage.IdDir,
               common_project_stage.DefaultDate)
        {
            this.documentation_sent = documentation_sent;
            this.confirm = confirm;
            this.acts_signed = acts_signed;
            this.full_path = full_path;
        }

        public bool DocumentationSent {
            get => documentation_sent;
        }

        public bool Confirm {
            get => confirm;
        }

        public bool ActsSigned {
            get => acts_signed;
        }

        public string FullPath {
            get => full_path;
        }
    }
}
