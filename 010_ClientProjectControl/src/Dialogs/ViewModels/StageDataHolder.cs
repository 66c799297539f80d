using ClientUserControls.ViewModels.Dialog.ProjectControl;
using Extensions.CommonTypes.ProjectType;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Linq;

namespace ClientProjectControl.Dialogs.ViewModels
{
    /// <summary>
    /// One stage of the kit patterns dialog: the kits read from a pattern file for loading into the
    /// stage (tab 0), the stage's kits offered for saving (tab 1), the file path of each tab, and
    /// whether each action has something selected.
    /// </summary>
    public class StageDataHolder : BindableBase
    {
        private bool is_stage_selected;
        private bool can_load_pattern;
        private bool can_save_pattern;
        private string loading_path;
        private string saving_path;

        public CommonProjectStage Stage { get; }
        public ObservableCollection<ShortKitElement> LoadPatternInfo { get; } = new ObservableCollection<ShortKitElement>();
        public ObservableCollection<ShortKitElement> SavePatternInfo { get; } = new ObservableCollection<ShortKitElement>();

        /// <summary>The stage takes part in loading: some kit read from its pattern file is ticked.</summary>
        public bool IsStageSelected { get => is_stage_selected; set => SetProperty(ref is_stage_selected, value); }
        public bool CanLoadPattern { get => can_load_pattern; set => SetProperty(ref can_load_pattern, value); }
        public bool CanSavePattern { get => can_save_pattern; set => SetProperty(ref can_save_pattern, value); }
        public string LoadingPath { get => loading_path; set => SetProperty(ref loading_path, value); }
        public string SavingPath { get => saving_path; set => SetProperty(ref saving_path, value); }

        public StageDataHolder(CommonProjectStage stage) => Stage = stage;

        /// <summary>
        /// Recounts the flags after a tick changed: tab 0 the loading ones, tab 1 the saving one,
        /// null both.
        /// </summary>
        public void ElementSelected(int? tab_index)
        {
            if (tab_index != 1)
            {
                IsStageSelected = LoadPatternInfo.Any(element => element.IsSelected);
                CanLoadPattern = IsStageSelected && !string.IsNullOrWhiteSpace(LoadingPath);
            }
            if (tab_index != 0)
            {
                CanSavePattern = SavePatternInfo.Any(element => element.IsSelected);
            }
        }
    }
}
