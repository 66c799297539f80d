/*
 * Wraps one milestone action already created for a project, together with its owning group, for
 * binding, and records whether a result has been supplied for it. Every setter raises
 * PropertyChanged unconditionally. GipTableMilestone builds one for each cell that is not a
 * placeholder.
 */
using Prism.Mvvm;
using Extensions.CommonTypes.ProjectMilestone;

namespace ClientUserControls.ViewModels.CommonItem
{
    /// <summary>
    /// Модель созданного действия
    /// </summary>
    public class GipTableCreatedMilestoneAction : BindableBase
    {
        private CommonProjectMilestoneAction created_action;
        public CommonProjectMilestoneAction CreatedAction
        {
            get => created_action;
            set
            {
                created_action = value;
                RaisePropertyChanged(nameof(CreatedAction));
            }
        }

        private GipTableGroup group;
        public GipTableGroup Group
        {
            get => group;
            set
            {
                group = value;
                RaisePropertyChanged(nameof(Group));
            }
        }

        private bool is_proof_loaded;
        public bool IsProofLoaded 
        {
            get => is_proof_loaded;
            set
            {
                is_proof_loaded = value;
                RaisePropertyChanged(nameof(IsProofLoaded));
            }
        }

        public GipTableCreatedMilestoneAction(CommonProjectMilestoneAction created_action, GipTableGroup group)
        {
            CreatedAction = created_action;
            Group = group;
            // Computed only here, from whether ClientResultType has a value; assigning
            // CreatedAction later does not recompute it.
            IsProofLoaded = CreatedAction.ClientResultType.HasValue;
        }
    }
}
