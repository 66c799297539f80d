/*
 * Holds the state behind a project's kit view: the project record, its top-level stages, the kits
 * in those stages, project users, permissions and the letters of the project mailbox.
 * InitializationAsync fills all of it from the project, kit and letter services, and a timer
 * created in the constructor runs it again every five minutes. Between reloads, service events
 * merge single changes into the collections. Changed kits are upserted, deleted kits are removed,
 * and statement letters for the project mailbox are upserted. When the project switches to the
 * in-work status, stages and users are reloaded. Every kit change recomputes StageIdMaxIndex, and
 * deleting a kit asks for confirmation, deletes it on the server and then asks the server to close
 * the gap in that stage's numbering.
 */
using ClientExtensions.Models;
using ClientExtensions.Types;
using ClientLogic;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LetterType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;
using Extensions.Exceptions.Net;
using Extensions.Interfaces.Logic;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.LocalSettingsModels;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ClientExtensions.Contracts.Logic;
using Extensions.Enums.FrontEnd;
using Extensions.Logger;

namespace ClientUserControls.Models.ProjectManager.ProjectControl
{
    /// <summary>
    /// Property setters go through Prism's SetProperty, which stores the value and raises
    /// PropertyChanged only when it differs. The collections are created once in the constructor,
    /// and this class then changes them in place, so bindings keep the same instances.
    /// </summary>
    internal class ProjectControlModel : BindableBase
    {
        /// <summary>
        /// Kit service bound to the project id given to the constructor; its change and delete
        /// events drive KitsList.
        /// </summary>
        public readonly IKitLogic kit_logic;
        public readonly ILocalSettingsLogic local_settings;
        /// <summary>
        /// Table layout settings, read once from local settings when the model is built.
        /// </summary>
        public readonly ProjectControlTableSettingsV2 table_settings;
        public readonly IProjectInfoLogic project_info_logic;
        public readonly IGeneralInfoLogic general_info_logic;
        private readonly ILettersLogic letters_logic;

        private bool can_create_kit;
        private bool can_edit_kit;
        /// <summary>
        /// Mailbox id read from the project info during initialization; it filters incoming letter
        /// events and selects the mailbox that GetProjectRemarkLettersAsync reads.
        /// </summary>
        private int project_mail_box_id;
        /// <summary>
        /// Pairs of stage id and the highest kit index number in that stage, rebuilt by
        /// CheckMaxKitIndex.
        /// </summary>
        private List<(int, ushort)> stage_id_max_index;

        private CommonProject project;
        private bool can_user_create_answer_letter;
        private int amount_of_kits;
        private bool is_initialized;
        private ObservableCollection<CommonProjectKit> kits_list;
        private ObservableCollection<CommonProjectStage> stages_list;
        private ObservableCollection<CommonUser> project_users;
        private ObservableCollection<CommonLetter> remark_letters_list;
        private ObservableCollection<CommonStatement> statements;
        private bool is_caret_move_to_kit_code;
        private bool is_caret_move_to_kit_name;
        private bool is_caret_move_to_empty_code;
        private bool is_caret_position_locked;
        private bool is_project_in_archive;

        /// <summary>
        /// Becomes true when the loaded project has the Archive status.
        /// </summary>
        internal bool IsProjectInArchive
        {
            get => is_project_in_archive;
            set => SetProperty(ref is_project_in_archive, value);
        }

        /// <summary>
        /// Set to true at the end of InitializationAsync, after stages and kits are loaded.
        /// </summary>
        internal bool IsInitialized
        {
            get => is_initialized;
            set => SetProperty(ref is_initialized, value);
        }

        /// <summary>
        /// Total number of kits fetched across all top-level stages by the last
        /// InitializationAsync; kits added or deleted through events don't change it.
        /// </summary>
        public int AmountOfKits
        {
            get => amount_of_kits;
            set => SetProperty(ref amount_of_kits, value);
        }

        public CommonProject Project
        {
            get => project;
            set => SetProperty(ref project, value);
        }

        public ObservableCollection<CommonProjectKit> KitsList
        {
            get => kits_list;
            private set => SetProperty(ref kits_list, value);
        }

        public bool CanEditKit
        {
            get => can_edit_kit;
            private set => SetProperty(ref can_edit_kit, value);
        }

        public bool CanCreateKit
        {
            get => can_create_kit;
            private set => SetProperty(ref can_create_kit, value);
        }

        public ObservableCollection<CommonProjectStage> StagesList
        {
            get => stages_list;
            private set => SetProperty(ref stages_list, value);
        }

        public int ProjectMailBoxId
        {
            get => project_mail_box_id;
            private set => SetProperty(ref project_mail_box_id, value);
        }

        /// <summary>
        /// CheckMaxKitIndex rebuilds this list in place, so the setter is used only in the
        /// constructor, and a List raises no change notification when its contents change.
        /// </summary>
        public List<(int IdStage, ushort MaxIndex)> StageIdMaxIndex
        {
            get => stage_id_max_index;
            private set => SetProperty(ref stage_id_max_index, value);
        }

        public ObservableCollection<CommonUser> ProjectUsers
        {
            get => project_users;
            set => SetProperty(ref project_users, value);
        }

        public ObservableCollection<CommonStatement> Statements
        {
            get => statements;
            set => SetProperty(ref statements, value);
        }


        /// <summary>
        /// The caret flags are only stored and notified here; nothing in this class reads them.
        /// </summary>
        internal bool IsCaretMoveToKitName
        {
            get => is_caret_move_to_kit_name;
            set => SetProperty(ref is_caret_move_to_kit_name, value);
        }


        internal bool IsCaretMoveToEmptyCode
        {
            get => is_caret_move_to_empty_code;
            set => SetProperty(ref is_caret_move_to_empty_code, value);
        }

        internal bool IsCaretPositionLocked
        {
            get => is_caret_position_locked;
            set => SetProperty(ref is_caret_position_locked, value);
        }

        public ObservableCollection<CommonLetter> RemarkLettersList
        {
            get => remark_letters_list;
            set => SetProperty(ref remark_letters_list, value);
        }

        public bool CanUserCreateAnswerLetter
        {
            get => can_user_create_answer_letter;
            set => SetProperty(ref can_user_create_answer_letter, value);
        }

        /// <summary>
        /// Takes service instances for the given project from the logic factory and starts a
        /// five-minute timer that reruns InitializationAsync. The collections are created before
        /// the kit, status and letter handlers are attached, since those handlers write into them.
        /// No data is loaded here; InitializationAsync must be called to fill the model.
        /// </summary>
        internal ProjectControlModel(int project_id)
        {
            this.local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
            this.table_settings = this.local_settings.GetState<ProjectControlTableSettingsV2>(typeof(ProjectControlTableSettingsV2));
            this.project_info_logic = CoreLogicFactory.Instance.GetProjectInfoLogicInterface(project_id);
            this.general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
            this.kit_logic = CoreLogicFactory.Instance.GetKitLogicInterface(project_id);
            this.letters_logic = CoreLogicFactory.Instance.LettersLogic;

            // Each tick of this timer triggers a full InitializationAsync, which fetches project
            // info, users, stages and kits again.
            var time_event_logic = CoreLogicFactory.Instance.CreateTimeEvent(TimeSpan.FromMinutes(5));
            time_event_logic.OnTimeEvent += this.Time_event_logic_OnTimeEvent;

            this.Statements = new ObservableCollection<CommonStatement>();
            this.StagesList = new ObservableCollection<CommonProjectStage>();
            this.KitsList = new ObservableCollection<CommonProjectKit>();
            this.StageIdMaxIndex = new List<(int, ushort)>();
            this.ProjectUsers = new ObservableCollection<CommonUser>();
            this.RemarkLettersList = new ObservableCollection<CommonLetter>();

            this.kit_logic.OnChangedProjectKit += this.Kit_logic_OnChangedProjectKit;
            this.kit_logic.OnDeleteKit += this.Kit_logic_OnDeleteKit;

            this.project_info_logic.OnProjectStatusChanged += this.Project_info_logic_OnProjectStatusChanged;
            this.letters_logic.OnNewLetter += this.Letters_logic_OnNewLetter;
        }

        private void Time_event_logic_OnTimeEvent(object sender, EventArgs e)
        {
            // The reload runs through the application dispatcher because InitializationAsync
            // changes collections bound to the UI.
            Application.Current.Dispatcher.Invoke(async () =>
            {
                await this.InitializationAsync();
            });
        }

        private void Letters_logic_OnNewLetter(object sender, CommonEventArgs<(int id_mailbox, CommonLetter common_letter)> e)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(Letters_logic_OnNewLetter)}: Object " +
                              $"{nameof(sender)}={sender}; CommonEventArgs<(Int32 id_mailbox, CommonLetter common_letter)> {nameof(e)}={e};");

            // Only statement-type letters arriving in this project's mailbox are merged; letters
            // of other types or for other mailboxes are ignored.
            if (e.UserObject.common_letter.LetterType == CommonLetter.LType.Statement &&
                e.UserObject.id_mailbox == this.ProjectMailBoxId)
            {
                this.UpdateProjectLetters(e.UserObject.common_letter);
            }

            Log.Instance.ForMethod().Debug($"End {nameof(Letters_logic_OnNewLetter)}: Return void");
        }

        private async void Project_info_logic_OnProjectStatusChanged(object sender, CommonEventArgs<int, CommonProjectStatus> e)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(this.Project_info_logic_OnProjectStatusChanged)}: Object " +
                              $"{nameof(sender)}={sender}; CommonEventArgs<{nameof(Int32)}, {nameof(CommonProjectStatus)}> {nameof(e)}={e};");

            // Events for other projects are ignored; Project must already have been loaded by
            // InitializationAsync for this comparison.
            if (Project.Id != e.UserObject) return;

            // Only InTheWork triggers any work: stages are merged first and users reloaded after;
            // every other status only logs.
            switch (e.UserObject2.ProjectStatus)
            {
                case Extensions.Enums.BackEnd.ProjectStatuses.None:
                    break;
                case Extensions.Enums.BackEnd.ProjectStatuses.InTheWork:
                    await this.UpdateStagesAsync();
                    await UpdateAllUsersAsync();
                    break;
                case Extensions.Enums.BackEnd.ProjectStatuses.Closed:
                    break;
                case Extensions.Enums.BackEnd.ProjectStatuses.ConfirmCreation:
                    break;
                case Extensions.Enums.BackEnd.ProjectStatuses.Revision:
                    break;
                case Extensions.Enums.BackEnd.ProjectStatuses.ProcessOfCreation:
                    break;
                case Extensions.Enums.BackEnd.ProjectStatuses.ConfirmOfChangeStages:
                    break;
                case Extensions.Enums.BackEnd.ProjectStatuses.ConfirmOfChangeMember:
                    break;
                default:
                    break;
            }

            Log.Instance.ForMethod().Debug($"End {nameof(this.Project_info_logic_OnProjectStatusChanged)}: Return void");
        }

        private void Kit_logic_OnChangedProjectKit(object sender, CommonEventArgs<CommonProjectKit> e)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(this.Kit_logic_OnChangedProjectKit)}: Object " +
                              $"{nameof(sender)}={sender}; CommonEventArgs<CommonProjectKit> {nameof(e)}={e};");

            this.UpdateKits(e.UserObject);

            Log.Instance.ForMethod().Debug($"End {nameof(this.Kit_logic_OnChangedProjectKit)}: Return void");
        }

        private void Kit_logic_OnDeleteKit(object sender, CommonEventArgs<int> e)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(this.Kit_logic_OnDeleteKit)}: Object " +
                              $"{nameof(sender)}={sender}; CommonEventArgs<Int32> {nameof(e)}={e};");

            // Removal is by id; an id that is not in the list is ignored.
            var deleted_kit = this.KitsList.FirstOrDefault(kit => kit.Id == e.UserObject);

            if (deleted_kit != null)
            {
                this.KitsList.Remove(deleted_kit);
            }

            Log.Instance.ForMethod().Debug($"End {nameof(this.Kit_logic_OnDeleteKit)}: Return void");
        }

        /// <summary>
        /// Full load or reload: project info and permissions, then users, then top-level stages,
        /// then the kits of each stage fetched concurrently and merged one by one. An access-denied
        /// fault in the first block shows its message in a dialog, and loading continues with users
        /// and stages; other exceptions propagate to the caller.
        /// </summary>
        public async Task InitializationAsync()
        {
            Log.Instance.ForMethod().Debug("Begin InitializationAsync");

            try
            {
                this.Project = await this.project_info_logic.GetProjectInfoAsync(CancellationToken.None);

                // The Archive status only sets the flag; loading carries on as for any other
                // status.
                if (this.Project.ProjectStatus.ProjectStatus == Extensions.Enums.BackEnd.ProjectStatuses.Archive)
                {
                    this.IsProjectInArchive = true;
                }
                
                this.CanCreateKit = await this.kit_logic.CanCreateKitAsync(CancellationToken.None);
                this.CanEditKit = await this.kit_logic.CanEditKitAsync(CancellationToken.None);

                // Project info is fetched a second time only to read the mailbox id, which later
                // filters letter events and letter loading.
                this.ProjectMailBoxId = (await this.project_info_logic.GetProjectInfoAsync(CancellationToken.None)).IdMailbox;
                this.CanUserCreateAnswerLetter = await this.letters_logic.CanManageLetterAsync(CancellationToken.None);
            }
            catch (FaultException<AccessDeniedException> e)
            {
                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                    DialogControlName.DialogsContainerUC,
                    new DialogBaseData("Внимание", e.Message, "Ок", null, false));
            }

            await this.UpdateAllUsersAsync();

            var stages = new List<CommonProjectStage>(
                await this.project_info_logic.GetStagesAsync(CancellationToken.None, true));

            /* Удаляем все подразделы и удалённые стадии */
            stages.RemoveAll(stage => stage.IdParent.HasValue || stage.IsDelete);

            // StagesList is cleared and refilled rather than replaced, so the bound collection
            // instance stays the same.
            StagesList.Clear();
            StagesList.AddRange(stages);

            var stages_queue = new List<Task>();
            var kits = new List<CommonProjectKit>();


            // Stages without an id are skipped. For every other stage the kit request is started
            // without waiting, so the requests run concurrently.
            for (var index = 0; index < this.StagesList.Count; index++)
            {
                var stage = this.StagesList[index];
                if (!stage.Id.HasValue) continue;

                stages_queue.Add(GetInfo(stage.Id.Value));

                // The local function appends a stage's kits to the shared list when its request
                // completes, so the order of kits follows completion order, not stage order.
                async Task GetInfo(int stage_id)
                {
                    kits.AddRange(await this.GetStageKitsAsync(stage_id));
                }
            }

            // If any stage request fails, awaiting WhenAll rethrows and the rest of the method is
            // skipped, including setting IsInitialized.
            await Task.WhenAll(stages_queue);

            // For example, three stages returning 2, 0 and 5 kits give AmountOfKits 7.
            this.AmountOfKits = kits.Count;

            for (var index = 0; index < kits.Count; index++)
            {
                var kit = kits[index];

                // Each kit is upserted into KitsList, so kits left from an earlier load are
                // replaced in place, and kits this load did not return are not removed.
                this.UpdateKits(kit);
            }

            this.IsInitialized = true;


            Log.Instance.ForMethod().Debug("End InitializationAsync: Return void");
        }

        /// <summary>
        /// Builds a path from the drive letter, the project short name and the stage name: drive Z,
        /// short name P1 and stage Design give Z:\P1\Design\. It then switches to the file manager
        /// page and opens that path in a new tab of the active panel.
        /// </summary>
        public void GoToStageWorkFolder(int stage_id)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(this.GoToStageWorkFolder)}: {nameof(Int32)} {nameof(stage_id)}={stage_id};");

            // First throws InvalidOperationException when stage_id is not in StagesList.
            var path = $"{LANROTOGeneral.Instace.DriveLable}:{"\\"}{this.Project.ShortName}{"\\"}{this.StagesList.First(info => info.Id == stage_id).StageName}{"\\"}";

            LANROTONavigation.Instace.NavigationLogic.ChangeMainPage(MainPageName.FileManager);
            LANROTOFileManager.Instace.FileManagerClientLogic.ActivePanel.IsStepFromChat = false;
            LANROTOFileManager.Instace.FileManagerClientLogic.ActivePanel.CreateTab(path, true);

            Log.Instance.ForMethod().Debug($"End {nameof(this.GoToStageWorkFolder)}: Return void");
        }

        /// <summary>
        /// Only kits present in KitsList can be deleted; an unknown id returns without a dialog.
        /// After confirmation the kit is deleted on the server, and on success the later kits of
        /// its stage are numbered down by one.
        /// </summary>
        public async Task DeleteKitAsync(int kit_id)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(this.DeleteKitAsync)}: {nameof(Int32)} {nameof(kit_id)}={kit_id};");

            var deleted_kit = this.KitsList.FirstOrDefault(kit => kit.Id == kit_id);

            if (deleted_kit == null)
            {
                Log.Instance.ForMethod().Debug($"End {nameof(this.DeleteKitAsync)}: Return void");
                return;
            }

            var confirm_delete = await LANROTODialog.Instace.DialogCommonLogic.ShowConfirmationAsync(
                DialogControlName.DialogsContainerUC,
                new DialogBaseData("Подтвердите действие", $"Удалить комплект: {deleted_kit.Name}?", "Ок", "Отмена", false));

            // Cancelling the dialog leaves the kit untouched.
            if (!confirm_delete)
            {
                return;
            }

            // Stage and index are read before the delete call; they decide which kits
            // MoveKitsOnKitDelete shifts.
            var id_stage = deleted_kit.IdStage;
            var index_number = deleted_kit.IndexNumber;

            try
            {
                await this.kit_logic.DeleteKitAsync(deleted_kit.Id, CancellationToken.None);
            }
            catch (FaultException<AccessDeniedException> ex)
            {
                // Access denied shows the server's message and returns before any renumbering.
                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                    DialogControlName.DialogsContainerUC,
                    new DialogBaseData("Внимание", ex.Message, "Ок", null, false));
                return;
            }

            // MoveKitsOnKitDelete is async void, so DeleteKitAsync completes without waiting for
            // the renumbering request, and that request's exceptions do not reach the caller.
            MoveKitsOnKitDelete(id_stage, index_number);
        }

        /// <summary>
        /// Sends a new number for every kit of the same stage with a higher index, each one less
        /// than before. For example, if stage 5 holds kits indexed 1, 2, 3 and 4 and index 2 is
        /// deleted, kits 3 and 4 are sent as 2 and 3. The local KitsList items are not changed
        /// here. When there are no later kits, an empty array is still sent.
        /// </summary>
        private async void MoveKitsOnKitDelete(int stage_id, ushort index)
        {
            var moved_elements = new List<RenumberingKitValue>();
            foreach (var element in this.KitsList.Where(kit => kit.IndexNumber > index && kit.IdStage == stage_id))
            {
                var ind = element.IndexNumber;
                // The decrement works on a local copy, so element.IndexNumber itself keeps its old
                // value.
                moved_elements.Add(new RenumberingKitValue(RenumberingKitValue.EType.Kit, element.Id, --ind));
            }
            await this.kit_logic.RenumberingKitsAsync(moved_elements.ToArray(), CancellationToken.None);
        }

        /// <summary>
        /// Replaces the contents of ProjectUsers with the server's project users and keeps the same
        /// collection instance.
        /// </summary>
        private async Task UpdateAllUsersAsync()
        {
            Log.Instance.ForMethod().Debug("Begin UpdateAllUsersAsync");

            var proj_users = await this.project_info_logic.GetProjectUsersAsync(CancellationToken.None);
            this.ProjectUsers.Clear();
            this.ProjectUsers.AddRange(proj_users);

            Log.Instance.ForMethod().Debug("End UpdateAllUsersAsync: Return void");
        }

        /// <summary>
        /// Fetches the kits of one stage; InitializationAsync calls it for several stages at once.
        /// </summary>
        private async Task<CommonProjectKit[]> GetStageKitsAsync(int stage_id)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(this.GetStageKitsAsync)}: {nameof(Int32)} {nameof(stage_id)}={stage_id};");

            return await this.kit_logic.GetKitsByProjectStageIdAsync(stage_id, CancellationToken.None);
        }

        /// <summary>
        /// Merges fresh top-level, non-deleted stages into StagesList. New ids are added and known
        /// ids are replaced at the same position. Local stages missing from the fresh list are
        /// removed together with their kits. The method ends by recomputing the max kit indexes and
        /// reloading users.
        /// </summary>
        private async Task UpdateStagesAsync()
        {
            Log.Instance.ForMethod().Debug("Begin UpdateStagesAsync");

            var new_stages_list = new List<CommonProjectStage>();
            new_stages_list.AddRange(
                await this.project_info_logic.GetStagesAsync(CancellationToken.None, true));

            /* Удаляем все подразделы и удалённые стадии */
            new_stages_list.RemoveAll(stage => stage.IdParent.HasValue || stage.IsDelete);

            foreach (var new_stage in new_stages_list)
            {
                var old_stage = this.StagesList.FirstOrDefault(stage => stage.Id == new_stage.Id);

                if (old_stage == null)
                {
                    this.StagesList.Add(new_stage);
                }
                else
                {
                    int index_of = this.StagesList.IndexOf(old_stage);
                    this.StagesList[index_of] = new_stage;
                }
            }

            // old_stages_id is read after the merge, so it holds both kept and newly added stages,
            // and Except leaves exactly the local stages the server no longer returns. For
            // example, local stages 1, 2 and 3 with fresh stages 2, 3 and 4 merge to 1, 2, 3 and
            // 4, and stage 1 is deleted.
            var old_stages_id = this.StagesList.Select(stage => stage.Id.Value).ToList();
            var new_stages_id = new_stages_list.Select(stage => stage.Id.Value).ToList();

            var deleted_stages = new List<int>(old_stages_id.Except(new_stages_id));

            for (var index = 0; index < deleted_stages.Count; index++)
            {
                var id = deleted_stages[index];
                // ToList copies the matching kits first, because removing from KitsList while
                // enumerating it would throw.
                var deleted_kits = this.KitsList.Where(kit => id == kit.IdStage).ToList();

                foreach (var deleted_kit in deleted_kits)
                    this.KitsList.Remove(deleted_kit);

                this.StagesList.Remove(this.StagesList.First(stage => stage.Id == id));
            }

            CheckMaxKitIndex();

            await UpdateAllUsersAsync();

            Log.Instance.ForMethod().Debug("End UpdateStagesAsync: Return void");
        }

        /// <summary>
        /// Upserts by kit id. An unknown kit is appended, and a known one is replaced at its
        /// existing position, so list order is kept. Every call rebuilds StageIdMaxIndex over all
        /// stages and kits.
        /// </summary>
        private void UpdateKits(CommonProjectKit common_kit)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(this.UpdateKits)}: {nameof(CommonProjectKit)} {nameof(common_kit)}={common_kit};");

            if (this.KitsList.All(kit => kit.Id != common_kit.Id))
            {
                this.KitsList.Add(common_kit);
            }
            else
            {
                var old_kit = this.KitsList.First(kit => kit.Id == common_kit.Id);

                var index_of = this.KitsList.IndexOf(old_kit);
                this.KitsList[index_of] = common_kit;
            }

            CheckMaxKitIndex();

            Log.Instance.ForMethod().Debug($"End {nameof(this.UpdateKits)}: Return void");
        }

        /// <summary>
        /// Records, for each stage, the highest IndexNumber among its kits, or 0 when it has none,
        /// and leaves out stages without an id. For example, stage 7 with kits indexed 1, 4 and 2
        /// and stage 8 with no kits give (7, 4) and (8, 0).
        /// </summary>
        private void CheckMaxKitIndex()
        {
            Log.Instance.ForMethod().Debug("Begin CheckMaxKitIndex");

            this.StageIdMaxIndex.Clear();

            var stage_id_max_index = new List<(int, ushort)>();

            foreach (var stage in this.StagesList)
            {
                ushort max_index = 0;

                // stage.Id is nullable, so a stage whose Id is null matches no kit, and the check
                // just below then skips it.
                foreach (var kit in this.KitsList.Where(kit => kit.IdStage == stage.Id))
                    if (kit.IndexNumber > max_index) max_index = kit.IndexNumber;

                if (!stage.Id.HasValue) continue;
                stage_id_max_index.Add((stage.Id.Value, max_index));
            }

            StageIdMaxIndex.AddRange(stage_id_max_index);

            Log.Instance.ForMethod().Debug("End CheckMaxKitIndex: Return void");
        }

        /// <summary>
        /// Replaces RemarkLettersList with incoming letters of the project mailbox, passing null
        /// for the two arguments after the direction. It reads ProjectMailBoxId, so
        /// InitializationAsync must have set that id first.
        /// </summary>
        public async Task GetProjectRemarkLettersAsync()
        {
            Log.Instance.ForMethod().Debug("Begin GetProjectRemarkLettersAsync");

            this.RemarkLettersList.Clear();
            this.RemarkLettersList.AddRange(
            await this.letters_logic.GetLettersAsync(this.ProjectMailBoxId, CommonLetter.LDirection.Incoming,
                null, null, CancellationToken.None));

            Log.Instance.ForMethod().Debug("End GetProjectRemarkLettersAsync: Return void");
        }

        /// <summary>
        /// Upserts by letter id, in the same way as UpdateKits but with no index bookkeeping.
        /// </summary>
        private void UpdateProjectLetters(CommonLetter new_letter)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(this.UpdateProjectLetters)}: {nameof(CommonLetter)} {nameof(new_letter)}={new_letter};");

            if (this.RemarkLettersList.All(letter => letter.Id != new_letter.Id))
            {
                this.RemarkLettersList.Add(new_letter);
            }
            else
            {
                var old_letter = this.RemarkLettersList.First(letter => letter.Id == new_letter.Id);

                var index_of = this.RemarkLettersList.IndexOf(old_letter);
                this.RemarkLettersList[index_of] = new_letter;
            }

            Log.Instance.ForMethod().Debug($"End {nameof(this.UpdateProjectLetters)}: Return void");
        }
    }
}
