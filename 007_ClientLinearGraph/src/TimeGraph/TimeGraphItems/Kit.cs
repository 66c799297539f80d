/*
 * Builds a third-level timeline item for one project kit under a parent Stage, and fills it in two
 * phases through CreateAsync. Init runs synchronously: it stores the stage and kit data, sets the
 * time range, gets a per-project kit logic interface and works out the error flags and overdue
 * state. LoadAsync then uses that logic to fetch responsible, executor and matching users,
 * registers each one with the model, reads the creation date from the kit's file and refreshes the
 * tooltip. LoadCreateFirstFileAsync has to run before CalcKitCompletion, because the completion
 * estimate is measured from the first-file date. Dispose releases the logic interface obtained in
 * Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.Interfaces.Logic.MainServer;
using ClientCommand;
using ClientExtensions.Contracts.AdditionalTabParameters;
using ClientExtensions.Events.AdditionalTabParameters;
using ClientExtensions.Events.AdditionalTabParameters.Tabs;
using ClientLinearGraph.TimeGraph.Settings;
using ClientLinearGraph.TimeGraph.DataItems;
using ClientLogic;
using CoreLogicC;

namespace ClientLinearGraph.TimeGraph.TimeGraphItems
{
    public class Kit : TimeGraphItem, IDisposable
    {
        /// <summary>
        /// Filled only by LoadAsync, with the User instances that Model.AddUserAsync returns; the
        /// tooltip reads the first two lists.
        /// </summary>
        private readonly List<User> responsibles = new List<User>();
        private readonly List<User> executors = new List<User>();
        private readonly List<User> matchings_users = new List<User>();

        private IKitLogic logic;

        private DateTime creation_date;
        private DateTime? creation_first_file_date;
        private Stage stage;

        private CommonProjectKit data_kit;
        /// <summary>
        /// Three-state value: true once the planned term has passed, null during the final 7 days
        /// before it, and false otherwise or when the kit is in ExternalConfirmation or Agreed.
        /// </summary>
        private bool? planned_term_overdue;
        private double completion_percentage;

        public Stage Stage { get => stage; }
        public CommonProjectKit DataKit { get => data_kit; }

        public override TimeGraphModel Model { get => Stage.Model; }
        public override TimeGraphItem Parent { get => Stage; }
        public override short LevelMarginLeft { get => 50; }
        public override byte ItemLevel { get => 3; }
        public override string Name { get => data_kit?.Code; }
        public override int Id { get => DataKit?.Id ?? 0; }
        public List<User> Responsibles { get => responsibles; }
        public List<User> Executors { get => executors; }
        public List<User> MatchingsUsers { get => matchings_users; }
        public CommonProjectKit.KitStatus KitStat { get => DataKit?.KitStat; }
        public override DateTime CreationDate { get => creation_date; }
        public DateTime? Creation_First_File_Date { get => creation_first_file_date; }
        public bool? PlannedTermOverdue { get => planned_term_overdue; }

        public override string ToolTip
        {
            // Null parts add nothing to the concatenation, so the term line appears only when
            // FactWidth is positive and each user section appears only when its list is non-empty.
            get =>
                $"{Name}: {DataKit?.Name}\n" +
                $"Изм: {DataKit?.ChangeNumber ?? 0} {DataKit?.PermitNumber} от {CreationDate:dd.MM.yyyy}\n" +
                $"{KitStat?.Name}\n" +
                (FactWidth > 0 ? $"Срок: {StartFactDate:dd.MM.yyyy} - {EndFactDate:dd.MM.yyyy}\n" : null) +
                (Responsibles.Count > 0 ? "\nОтветственные:\n    " + string.Join("\n    ", Responsibles.Select(x => x.Name)) : null) +
                (Executors.Count > 0 ? "\nРазработчики:\n    " + string.Join("\n    ", Executors.Select(x => x.Name)) : null);
        }
        public double CompletionPercentage { get => completion_percentage; }

        /// <summary>
        /// Leaves the stage, data and logic unset; CreateAsync is the path that runs Init and
        /// LoadAsync.
        /// </summary>
        public Kit() : base()
        {
        }

        private void Init(Stage parent, CommonProjectKit data)
        {
            // Model and Parent both go through Stage, so a missing parent is rejected at once.
            stage = parent ?? throw new NullReferenceException(nameof(Stage));
            data_kit = data;

            // By the argument order used in Project.UpdateTimeRangesByView, the kit gets no plan
            // range and a fact range that runs from the stage's planned start to the kit's planned
            // term.
            TimeRangesSetter(default, default, Stage.StartPlanDate, DataKit?.PlannedTerm);

            // The interface is looked up by the project's Id, not the kit's, and Dispose releases
            // it.
            logic = CoreLogicFactory.Instance.GetKitLogicInterface(Stage.Project.Id);

            // Opens the project's control tab, passing the stage name and kit code as its
            // parameters.
            NavigateCommand = new SyncCommand(() =>
            {
                var args = new ProjectControlParameters(this.Stage.Name, data_kit.Code, false);
                IAdditionalTabParameters tabParams = new ProjectTabParameters(Stage.Project.Id,
                    args, ClientExtensions.Types.ProjectTabName.ProjectControl);
                ClientLogic.LANROTONavigation.Instace.NavigationLogic.OpenProject(Stage.Project.Id, tabParams);
            });

            // Checks that the stage has a planned end before comparing this kit's computed fact
            // end with the stage's computed plan end.
            OutOfTermError = Stage?.EndPlanDate != null && MathEndFactDate != null
                && MathEndFactDate > Stage.MathEndPlanDate;

            // Both flags compare today with the planned term through ToDate, and each applies to
            // only one status.
            NonLoadedError = KitStat?.Uid == CommonProjectKit.KitStatus.UID.InDesigning
                && ToDate(DateTime.Now) > ToDate(data_kit.PlannedTerm);

            NonMatchingError = KitStat?.Uid == CommonProjectKit.KitStatus.UID.InternalConfirmation
                && ToDate(DateTime.Now) > ToDate(data_kit.PlannedTerm);

            // Example with a planned term of the 20th: on the 10th this gives false; on the 15th
            // the next check changes it to null; on the 21st it stays true.
            if (data.PlannedTerm < DateTime.Now)
                planned_term_overdue = true;
            else
                planned_term_overdue = false;

            if (data.PlannedTerm.AddDays(-7) < DateTime.Now && data.PlannedTerm > DateTime.Now)
                planned_term_overdue = null;

            // The ExternalConfirmation and Agreed statuses override the date-based result.
            switch (data.KitStat?.Uid)
            {
                case CommonProjectKit.KitStatus.UID.ExternalConfirmation:
                case CommonProjectKit.KitStatus.UID.Agreed:
                    planned_term_overdue = false;
                    break;
            }
        }

        /// <summary>
        /// Relies on Init having set logic and Stage, because Model and Id are read through them.
        /// </summary>
        private async Task LoadAsync()
        {
            var responsibles = await logic.GetResponsibleUsersByIdKitAsync(Id, CancellationToken.None);
            // Each add is awaited in turn, so the user lists are filled before LoadAsync returns
            // and the tooltip is raised.
            if (responsibles != null)
                foreach (var u in responsibles.ToList())
                    this.responsibles.Add(await Model.AddUserAsync(u, false));
            var executors = await logic.GetExecutorUsersByIdKitAsync(Id, CancellationToken.None);
            if (executors != null)
                foreach (var e in executors.ToList())
                    this.executors.Add(await Model.AddUserAsync(e, false));
            var matchings = await logic.GetMatchingUserAsync(Id, CancellationToken.None);
            if (matchings != null)
                foreach (var u in matchings.ToList())
                    matchings_users.Add(await Model.AddUserAsync(u.CommonUser, false));

            // Without a file, or when the lookup returns null, the creation date stays at the
            // default DateTime.
            creation_date = new DateTime();

            if (DataKit?.IdFile is int idf)
            {
                // A file manager logic is created for this single lookup and disposed right after
                // it.
                using (var file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic)
                {
                    var file = await file_manager_logic.GetFileSystemEntryByIdAsync(idf, CancellationToken.None);
                    creation_date = file?.CreationDateTimeLocal ?? new DateTime();
                }
            }

            RaisePropertyChanged(nameof(ToolTip));
        }

        public static async Task<Kit> CreateAsync(Stage parent, CommonProjectKit data)
        {
            Kit instance = new Kit();
            instance.Init(parent, data);
            await instance.LoadAsync();
            return instance;
        }

        /// <summary>
        /// Separate from CreateAsync; it stores the date converted to local time, or null when no
        /// date is returned.
        /// </summary>
        public async Task LoadCreateFirstFileAsync()
        {
            var first_file = await logic.GetDateTimeCreateFirstFileByIdKitAsync(Id, CancellationToken.None);
            creation_first_file_date = first_file?.ToLocalTime();
        }

        public void CalcKitCompletion()
        {
            // Matched, approved, browsed and waiting-for-approval kits count as complete, and so do
            // kits being registered in the archive or issued to the customer.
            if (DataKit.KitStat?.Uid == CommonProjectKit.KitStatus.UID.ExternalConfirmation
                || DataKit.KitStat?.Uid == CommonProjectKit.KitStatus.UID.Agreed
                || DataKit.KitStat?.Uid == CommonProjectKit.KitStatus.UID.Archived
                || DataKit.KitStat?.Uid == CommonProjectKit.KitStatus.UID.OnDigitalSignature
                || DataKit.KitStat?.Uid == CommonProjectKit.KitStatus.UID.OnRegArchive
                || DataKit.KitStat?.Uid == CommonProjectKit.KitStatus.UID.IssuedToCustomer)
            {
                completion_percentage = 100;
                return;
            }

            // A missing end or first-file date becomes the default DateTime; the first-file case
            // then returns 0 below.
            var projectKitTime = EndFactDate ?? new DateTime();
            var projectFirstKitstartTime = Creation_First_File_Date ?? new DateTime();
            var totalProjectKitTime = projectKitTime - projectFirstKitstartTime;
            var lengthProjectKitTime = DateTime.Now - projectFirstKitstartTime;

            if (Creation_First_File_Date == null)
            {
                completion_percentage = 0;
                return;
            }

            // The estimate is held at 95 when the elapsed time exceeds the planned span, meaning
            // now is past EndFactDate, and also when now is earlier than the first file.
            if (totalProjectKitTime < lengthProjectKitTime || lengthProjectKitTime.Ticks < 0)
            {
                completion_percentage = 95;
                return;
            }

            // Example: first file on the 1st, EndFactDate on the 11th and now the 5th give 4 days
            // × 95 / 10 days = 38.0.
            var percent = lengthProjectKitTime.TotalSeconds * 95 / totalProjectKitTime.TotalSeconds;
            completion_percentage = percent > 95 ? 95 : MathExt.Round(percent, 1);
        }

        /// <summary>
        /// Only the kit logic is released; the User objects in the lists belong to the model.
        /// </summary>
        public void Dispose()
        {
            logic.Dispose();
        }
    }
}
