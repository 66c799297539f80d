using ClientExtensions;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts.AdditionalTabParameters;
using ClientExtensions.Events.AdditionalTabParameters.Tabs;
using ClientProjectControl.CommonItems;
using ClientProjectControl.Extensions;
using ClientProjectControl.Models;
using ClientProjectControl.Models.ModelParts;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ClientProjectControl.ViewModels
{
    /// <summary>
    /// Project control table of one project: the model with the kits, the commands of the table and
    /// the user lists of the responsible, executor and matching columns. The project comes with the
    /// first navigation; a link to a kit (stage name and kit code) opens that kit's stage.
    /// </summary>
    public sealed class ProjectControlViewModel : DefaultBase, IDisposable
    {
        private ProjectControlModel model;
        private ProjectControlMethods commands_and_methods_control;
        private ProjectControlParameters pending_kit_link;

        public ProjectControlModel Model { get => model; private set => SetProperty(ref model, value); }

        public ProjectControlMethods CommandsAndMethodsControl
        {
            get => commands_and_methods_control;
            private set => SetProperty(ref commands_and_methods_control, value);
        }

        public ObservableCollection<ProjectControlKit> KitsCollection => Model?.Kits;

        public ProjectControlRights AccessRights => Model?.AccessRights;

        public string NoticeString
        {
            get => Model?.NoticeString;
            set => Model.NoticeString = value;
        }

        public FilterManager Filtration => Model?.FilterManager;

        public ObservableCollection<ProjectControlUser> AllUsersForResponsibleColumnCollection { get; } = new ObservableCollection<ProjectControlUser>();
        public ObservableCollection<ProjectControlUser> AllUsersForExecutorsColumnCollection { get; } = new ObservableCollection<ProjectControlUser>();
        public ObservableCollection<ProjectControlUser> AllUsersForMatchingColumnCollection { get; } = new ObservableCollection<ProjectControlUser>();

        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            // The tab parameters come under the project id key; anything else there is an error.
            if (!(navigation_context.Parameters[NavigationParameterName.Project.Id] is IAdditionalTabParameters tab_parameters))
                throw new InvalidCastException("navigation_context is not IAdditionalTabParameters");

            // Each navigation replaces the pending link, and a navigation without a kit link
            // clears it.
            pending_kit_link = tab_parameters.Parameters as ProjectControlParameters;

            // The model is made once; later navigations to the same page only carry kit links.
            if (Model != null)
            {
                // While loading, the link waits; InitializeAsync opens it once loading is done.
                if (!Model.LoadingData)
                    OpenLinkedKit();
                return;
            }

            Model = new ProjectControlModel(tab_parameters.ProjectId);
            // Model property changes go out under the same names, so properties read through Model
            // refresh too.
            Model.PropertyChanged += (sender, e) =>
            {
                RaisePropertyChanged(e.PropertyName);
                if (e.PropertyName == nameof(ProjectControlModel.Kits))
                    RaisePropertyChanged(nameof(KitsCollection));
            };
            // The user columns are rebuilt whenever the project users change.
            Model.ProjectUsers.CollectionChanged += (sender, e) => FillColumnUsers();
            CommandsAndMethodsControl = new ProjectControlMethods(Model, this);
            // These read through Model, so they are raised once Model is set.
            RaisePropertyChanged(nameof(KitsCollection));
            RaisePropertyChanged(nameof(AccessRights));

            InitializeAsync().ForgetSafely();
        }

        private async Task InitializeAsync()
        {
            await Model.InitializeAsync();
            // Opens a link that arrived before or during loading.
            OpenLinkedKit();
        }

        /// <summary>Every project user can be chosen in each user column.</summary>
        private void FillColumnUsers()
        {
            foreach (ObservableCollection<ProjectControlUser> column in new[] { AllUsersForResponsibleColumnCollection, AllUsersForExecutorsColumnCollection, AllUsersForMatchingColumnCollection })
            {
                // Each column gets its own ProjectControlUser objects, so a selection in one
                // column does not appear in another.
                column.Clear();
                foreach (CommonUser user in Model.ProjectUsers.OrderBy(user => user.FullName, Model.natural_string_comparer))
                    column.Add(new ProjectControlUser(user) { IsSelected = false });
            }
        }

        private void OpenLinkedKit()
        {
            ProjectControlParameters link = pending_kit_link;
            // The link is cleared before the search, so it is handled at most once.
            pending_kit_link = null;
            if (link == null)
                return;

            ProjectControlKit kit = Model.Kits.FirstOrDefault(kit => !kit.IsEmpty
                && kit.Stage.StageName == link.StageName
                && (link.OnlyStage || kit.Kit.Code == link.KitCode));
            if (kit != null)
                Model.event_aggregator.GetEvent<OpenStageEvent>().Publish(kit.Kit.Id.ToString());
        }

        /// <summary>An ended cell edit no longer holds the table in editing state.</summary>
        internal void CancelAwaitEditing() => Model.AccessRights.IsTableEditing = false;

        /// <summary>
        /// Model is null before the first navigation, so there is nothing to dispose then.
        /// </summary>
        public void Dispose() => Model?.Dispose();
    }
}
