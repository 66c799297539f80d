/*
 * Project milestone types: the milestones and actions that are available, and the milestones and
 * actions recorded for a specific project. All four classes pass their shared data to
 * BaseProjectMilestone or BaseProjectMilestoneAction and only add fields; nothing is validated in
 * this file. A project milestone keeps a reference to a CommonAvailableProjectMilestone, and a
 * project milestone action keeps one to a CommonAvailableProjectMilestoneAction. EResultType is
 * reached through the static using of BaseProjectMilestoneAction.
 */
using System;
using static Extensions.AbstractClasses.BaseProjectMilestoneAction;

namespace Extensions.CommonTypes.ProjectMilestone {
    [Serializable]
    public class CommonAvailableProjectMilestone : AbstractClasses.BaseProjectMilestone {
        public CommonAvailableProjectMilestone(int id, string name, string description)
            : base(id, name, description) { }
    }

    [Serializable]
    public class CommonAvailableProjectMilestoneAction : AbstractClasses.BaseProjectMilestoneAction {
        public CommonAvailableProjectMilestoneAction(int id, string action_name, string result_name, EResultType result_type, int ratio, bool available_contain_additional_text)
            : base(id, action_name, result_name, result_type, ratio, available_contain_additional_text) { }
    }

    [Serializable]
    public class CommonProjectMilestone : AbstractClasses.BaseProjectMilestone {
        private readonly int id_project;
        private readonly CommonAvailableProjectMilestone available_project_milestone;

        public CommonProjectMilestone(int id, string name, string description,
                int id_project, CommonAvailableProjectMilestone available_project_milestone)
            : base(id, name, description) {
            // available_project_milestone is not checked and may be null.
            this.id_project = id_project;
            this.available_project_milestone = available_project_milestone;
        }

        public int IdProject => id_project;
        public CommonAvailableProjectMilestone AvailableProjectMilestone => available_project_milestone;
    }

    /// <summary>
    /// Carries two result types: the required one passed to the base and an optional
    /// client_result_type. id_proof may also be null.
    /// </summary>
    [Serializable]
    public class CommonProjectMilestoneAction : AbstractClasses.BaseProjectMilestoneAction {
        private readonly int id_project, id_milestone;
        private readonly CommonAvailableProjectMilestoneAction available_project_milestone_action;
        private readonly string additional_text;
        private readonly int? id_proof;
        private readonly EResultType? client_result_type;

        public CommonProjectMilestoneAction(int id, string action_name, string result_name, EResultType result_type, int ratio, bool available_contain_additional_text,
                int id_project, int id_milestone, CommonAvailableProjectMilestoneAction available_project_milestone_action,
                int? id_proof, EResultType? client_result_type, string additional_text)
            : base(id, action_name, result_name, result_type, ratio, available_contain_additional_text) {
            this.id_project = id_project;
            this.id_milestone = id_milestone;
            this.available_project_milestone_action = available_project_milestone_action;
            this.id_proof = id_proof;
            this.client_result_type = client_result_type;
            // additional_text is stored whether or not available_contain_additional_text is true;
            // the constructor does not relate them.
            this.additional_text = additional_text;
        }

        public int IdProject => id_project;
        public int IdMilestone => id_milestone;
        public CommonAvailableProjectMilestoneAction AvailableProjectMilestoneAction => available_project_milestone_action;
        public string AdditionalText => additional_text;
        public int? IdProof => id_proof;
        public EResultType? ClientResultType => client_result_type;
    }
}
