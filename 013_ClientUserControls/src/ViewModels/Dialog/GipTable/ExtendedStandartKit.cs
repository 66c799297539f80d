namespace ClientUserControls.ViewModels.Dialog.GipTable
{
    using Extensions.CommonTypes.ProjectKit;
    using Extensions.CommonTypes.ProjectType;
    using Extensions.Logger;
    using Prism.Mvvm;

    /// <summary>
    /// Represent extended info about kit (stage info and kit itself).
    /// </summary>
    public class ExtendedStandartKit : BindableBase
    {
        private CommonProjectKit kit;
        private bool is_selected;
        private CommonProjectStage stage;

        public CommonProjectKit Kit
        {
            get => kit;
            set
            {
                kit = value;
                RaisePropertyChanged(nameof(Kit));
            }
        }

        public CommonProjectStage Stage
        {
            get => stage;
            set
            {
                stage = value;
                RaisePropertyChanged(nameof(Stage));
            }
        }

        /// <summary>
        /// Setting this always raises change notification even when the value does not change, so
        /// clearing already unselected kits still notifies the view.
        /// </summary>
        public bool IsSelected
        {
            get => is_selected;
            set
            {
                is_selected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedStandartKit"/> class.
        /// </summary>
        /// <param name="kit">Analog kit.</param>
        /// <param name="stage">Parent stage of kit.</param>
        internal ExtendedStandartKit(CommonProjectKit kit, CommonProjectStage stage)
        {
            // Stage is set before Kit.
            this.Stage = stage;

            this.Kit = kit;
        }
    }
}
