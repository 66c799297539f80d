/*
 * Wraps one available milestone action for binding, together with the GipTableGroup that owns it
 * and a visibility flag. Every setter raises PropertyChanged, even when the value does not change.
 * GipTableGroup.GetAvailableActionsAsync builds one per action it receives, and GipTableMilestone
 * finds one by matching the action Id.
 */
using Prism.Mvvm;
using Extensions.CommonTypes.ProjectMilestone;

namespace ClientUserControls.ViewModels.CommonItem
{
    /// <summary>
    /// Модель доступного действия
    /// </summary>
    public class GipTableAvailableMilestoneAction : BindableBase
    {
        private CommonAvailableProjectMilestoneAction available_action;
        public CommonAvailableProjectMilestoneAction AvailableAction
        {
            get => available_action;
            set
            {
                available_action = value;
                RaisePropertyChanged(nameof(AvailableAction));
            }
        }

        private GipTableGroup group;
        public GipTableGroup Group {
            get => group;
            set
            {
                group = value;
                RaisePropertyChanged(nameof(Group));
            }
        }

        private bool is_visible;
        /// <summary>
        /// Доступно ли для просмотра
        /// </summary>
        public bool IsVisible
        {
            get => is_visible;
            set
            {
                is_visible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        /// <summary>
        /// New instances start visible; nothing in this class changes IsVisible afterwards.
        /// </summary>
        public GipTableAvailableMilestoneAction(GipTableGroup group,
            CommonAvailableProjectMilestoneAction available_action)
        {
            AvailableAction = available_action;
            Group = group;
            IsVisible = true;
        }
    }
}
