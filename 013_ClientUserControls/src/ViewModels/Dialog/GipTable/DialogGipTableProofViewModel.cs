/*
 * Drives a dialog in which the user picks the result of a milestone action (a file or folder from
 * the project directory, a kit of a top-level stage, or a project letter) and uploads its
 * identifier through the model's milestone logic. The constructor stores the action and model,
 * then starts InitializeAsync without awaiting it. InitializeAsync branches on SelectedProofType,
 * loads only the data that type needs and sizes the window. The view's commands rebuild the
 * checked file list and clear other kits or letters when one is picked. On Accept, GetProofId
 * turns the current selection into an id, TryDownloadResultAsync uploads it and reports failures
 * in a message box, and the dialog closes with true only after a successful upload; Cancel closes
 * with false.
 */
namespace ClientUserControls.ViewModels.Dialog.GipTable
{
    using ClientCommand;
    using ClientExtensions;
    using ClientExtensions.Contracts.Logic.FileManager;
    using ClientExtensions.Models;
    using ClientLogic;
    using ClientUserControls.AbstractClasses;
    using ClientUserControls.Models.ProjectManager;
    using ClientUserControls.ViewModels.CommonItem.FileManager;
    using ClientUserControls.ViewModels.Dialog.ProjectControl;
    using CoreLogicC;
    using Extensions;
    using Extensions.AbstractClasses;
    using Extensions.CommonTypes.FileType;
    using Extensions.CommonTypes.LetterType;
    using Extensions.CommonTypes.ProjectKit;
    using Extensions.CommonTypes.ProjectMilestone;
    using Extensions.CommonTypes.ProjectType;
    using Extensions.Exceptions.Net;
    using Extensions.Interfaces.Logic.MainServer;
    using Extensions.Logger;
    using ReactiveUI;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Represent logical part of dialog control for setting result of work.
    /// </summary>
    public class DialogGipTableProofViewModel : DialogBaseAsync<bool>
    {
        private ProjectGipTableModel model;
        private BaseProjectMilestoneAction.EResultType selected_proof_type;
        private double width;
        private double height;

        private bool is_entries_selected;

        /// <summary>
        /// The file and letter services are assigned in InitializeAsync only for the proof types
        /// that need them and stay null otherwise, so CreateFileManagerEntryAsync and
        /// GetLettersAsync must run after that assignment.
        /// </summary>
        private IFileManagerLogic file_manager_logic;
        private IFileManagerIOLogic file_manager_io_logic;
        private ILettersLogic letters_logic;
        /// <summary>
        /// Created in GetKitsAsync for the current project's Id and used there to fetch the kits of
        /// each stage.
        /// </summary>
        private IKitLogic kit_logic;

        private CommonProject project;

        private List<CommonProjectKit> kits_list;

        private CommonProjectStage selected_stage;

        private string proof_type_description;

        /// <summary>
        /// Accept proceeds only while this is true. It starts true, and TryDownloadResultAsync sets
        /// it false for the duration of an upload and back to true on every return path, so a
        /// second Accept during an upload does nothing.
        /// </summary>
        private bool block_accept_cancel_buttons;

        /// <summary>
        /// Logical part of view model (binding object).
        /// </summary>
        internal ProjectGipTableModel Model
        {
            get => model;
            set => this.RaiseAndSetIfChanged(ref model, value);
        }

        /// <summary>
        /// Type of result of work (file kit or letter kit).
        /// </summary>
        public BaseProjectMilestoneAction.EResultType SelectedProofType
        {
            get => selected_proof_type;
            set => this.RaiseAndSetIfChanged(ref selected_proof_type, value);
        }

        /// <summary>
        /// Width of dialog window in pixels.
        /// </summary>
        public double Width
        {
            get => width;
            set => this.RaiseAndSetIfChanged(ref width, value);
        }

        /// <summary>
        /// Height of dialog window in pixels.
        /// </summary>
        public double Height
        {
            get => height;
            set => this.RaiseAndSetIfChanged(ref height, value);
        }

        /// <summary>
        /// Contains all the file system entries associated.
        /// </summary>
        public ObservableCollection<FileSystemObjectInfo> SelectedEntriesPaths { get; set; }

        /// <summary>
        /// Indicates whether files were selected.
        /// </summary>
        public bool IsEntriesSelected
        {
            get => is_entries_selected;
            set => this.RaiseAndSetIfChanged(ref is_entries_selected, value);
        }

        /// <summary>
        /// File system entries in the project directory.
        /// </summary>
        public ObservableCollection<FileSystemObjectInfo> FileManagerCollection { get; set; }

        /// <summary>
        /// Selected project entry.
        /// </summary>
        public CommonProject Project
        {
            get => project;
            set => this.RaiseAndSetIfChanged(ref project, value);
        }

        /// <summary>
        /// Contains extended object info about milestone action.
        /// </summary>
        public CommonProjectMilestoneAction Action { get; set; }

        /// <summary>
        /// Letters that were selected and marked as grip proof.
        /// </summary>
        public ObservableCollection<KitLetterElement> LettersCollection { get; set; }

        /// <summary>
        /// Stages that were selected and marked as grip proof.
        /// </summary>
        public ObservableCollection<CommonProjectStage> StagesCollection { get; set; }

        /// <summary>
        /// Kits of analog drawings.
        /// </summary>
        private List<CommonProjectKit> KitsList
        {
            get => kits_list;
            set => this.RaiseAndSetIfChanged(ref kits_list, value);
        }

        /// <summary>
        /// Contains extended info about kit (stage info and kit itself).
        /// </summary>
        public ObservableCollection<ExtendedStandartKit> KitsCollection { get; set; }

        /// <summary>
        /// Selected stage in panel.
        /// </summary>
        public CommonProjectStage SelectedStage
        {
            get => selected_stage;
            set => this.RaiseAndSetIfChanged(ref selected_stage, value);
        }

        /// <summary>
        /// Description of result of work
        /// </summary>
        public string ProofTypeDescription
        {
            get => proof_type_description;
            set => this.RaiseAndSetIfChanged(ref proof_type_description, value);
        }

        /// <summary>
        /// Blocks up the ability to click on accept and cancel buttons.
        /// </summary>
        public bool BlockAcceptCancelButtons
        {
            get => block_accept_cancel_buttons;
            set => this.RaiseAndSetIfChanged(ref block_accept_cancel_buttons, value);
        }

        /// <summary>
        /// CheckBox click command.
        /// </summary>
        public IAsyncCommand FileManagerCheckBoxClickCommand { get; }

        /// <summary>
        /// Command is executed when kit is selected.
        /// </summary>
        public SyncCommand<CommonProjectKit> KitSelectedCommand { get; }

        /// <summary>
        /// Command is executed when letter is selected.
        /// </summary>
        public SyncCommand<CommonLetter> LetterSelectedCommand { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogGipTableProofViewModel"/> class.
        /// </summary>
        /// <param name="model">Logical part of view model (binding object).</param>
        /// <param name="action">Contains extended object info about milestone action.</param>
        /// <param name="proof">Type of result of milestone action.</param>
        /// <param name="dialog_base_data">Values for controlling dialog window with support  async/await.</param>
        public DialogGipTableProofViewModel(object model, CommonProjectMilestoneAction action, BaseProjectMilestoneAction.EResultType proof, DialogBaseData dialog_base_data)
            : base(dialog_base_data)
        {
            // Created before InitializeAsync is started below, since the loading methods it calls
            // add to these collections and the view binds to them.
            this.StagesCollection = new ObservableCollection<CommonProjectStage>();
            this.KitsCollection = new ObservableCollection<ExtendedStandartKit>();
            this.FileManagerCollection = new ObservableCollection<FileSystemObjectInfo>();
            this.SelectedEntriesPaths = new ObservableCollection<FileSystemObjectInfo>();
            this.LettersCollection = new ObservableCollection<KitLetterElement>();

            // Set before InitializeAsync is started, because its switch reads this value
            // synchronously, before its first await.
            this.SelectedProofType = proof;
            this.BlockAcceptCancelButtons = true;

            {
                this.Action = action;

                // The as cast yields null for a model of any other type, and Project is then null
                // too through the null-conditional access.
                this.Model = model as ProjectGipTableModel;

                this.Project = this.Model?.Project;
            }

            // The load is started without being awaited, so the constructor returns before kits,
            // letters or the file tree are filled; they reach the view through the observable
            // collections.
            Extensions.GeneralClass.ForgetSafely(InitializeAsync());

            FileManagerCheckBoxClickCommand = new AsyncCommand(async _ =>
            {
                // The selection is rebuilt from scratch on every checkbox click, so entries that
                // were unchecked drop out. The walk starts from the single root entry that
                // CreateFileManagerEntryAsync places at index 0.
                SelectedEntriesPaths.Clear();

                await GetSelectedEntriesAsync(FileManagerCollection[0]);
            });

            KitSelectedCommand = new SyncCommand<CommonProjectKit>(ChangeSelectionInKits);

            LetterSelectedCommand = new SyncCommand<CommonLetter>(ChangeSelectionInLetters);
        }

        /// <summary>
        /// Turns off the selection of all cells in column, except one.
        /// </summary>
        /// <param name="kit">Necessary kit that should remain selected.</param>
        private void ChangeSelectionInKits(CommonProjectKit kit)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(ChangeSelectionInKits)}: {nameof(CommonProjectKit)} {nameof(kit)}={kit};");

            // Only the other kits are cleared; the passed kit's own IsSelected is left as the view
            // set it, which gives radio-button behaviour in the column. Kits are compared by
            // Kit.Id, so kit must not be null.
            foreach (var element in KitsCollection)
            {
                if (element.Kit.Id != kit.Id)
                {
                    element.IsSelected = false;
                }
            }

            Log.Instance.ForMethod().Debug($"End {nameof(ChangeSelectionInKits)}: Return void");
        }

        /// <summary>
        /// Turns off the selection of all cells in column, except one.
        /// </summary>
        /// <param name="letter">Necessary letter that should remain selected.</param>
        private void ChangeSelectionInLetters(CommonLetter letter)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(ChangeSelectionInLetters)}: {nameof(CommonLetter)} {nameof(letter)}={letter};");

            // Same single-choice rule as for kits: every other letter, compared by Mail.Id against
            // letter.Id, is unchecked, and the passed one is left untouched.
            foreach (var element in LettersCollection)
            {
                if (element.Mail.Id != letter.Id)
                {
                    element.IsChecked = false;
                }
            }

            Log.Instance.ForMethod().Debug($"End {nameof(ChangeSelectionInLetters)}: Return void");
        }

        /// <summary>
        /// Tries to download result of work.
        /// </summary>
        /// <returns>
        /// The <see cref="Task{TResult}"/>.
        /// </returns>
        private async Task<bool> TryDownloadResultAsync()
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(TryDownloadResultAsync)}");

            // Cleared here so that Accept ignores further clicks until one of the return paths
            // below restores it.
            BlockAcceptCancelButtons = false;

            try
            {
                // GetProofId returns -1 when nothing suitable is selected, including for every
                // proof type its switch has no case for.
                var proof_id = GetProofId();

                if (proof_id == -1)
                {
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(ClientExtensions.Types.DialogControlName.OkMessageBox, new DialogBaseData("Предупреждение", "Не выбран или выбран неподходящий результат работы", "Ок"));

                    BlockAcceptCancelButtons = true;

                    Log.Instance.ForMethod().Debug($"End {nameof(TryDownloadResultAsync)}: Return false={false}");

                    return false;
                }

                // Access-denied and invalid-proof faults get their own handlers; any other exception
                // is logged and shown, and BlockAcceptCancelButtons is restored as well.
                await Model.project_milestone_logic.UploadProofAsync(SelectedProofType, Action, proof_id, CancellationToken.None);

                // Only a completed upload reaches here; Accept then closes the dialog with true.
                BlockAcceptCancelButtons = true;

                Log.Instance.ForMethod().Debug($"End {nameof(TryDownloadResultAsync)}: Return true={true}");

                return true;
            }
            catch (FaultException<AccessDeniedException> ex)
            {
                Log.Instance.ForMethod().Error(ex);

                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(ClientExtensions.Types.DialogControlName.OkMessageBox, new DialogBaseData("Предупреждение", ex.Message, "Ок"));

                BlockAcceptCancelButtons = true;

                Log.Instance.ForMethod().Debug($"End {nameof(TryDownloadResultAsync)}: Return false={false}");

                // Returning false keeps the dialog open, because Accept calls SetResult only on
                // true; the user can change the selection and try again.
                return false;
            }
            catch (FaultException<ProofIsNotValidException> ex)
            {
                Log.Instance.ForMethod().Error(ex);

                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(ClientExtensions.Types.DialogControlName.OkMessageBox, new DialogBaseData("Предупреждение", ex.Message, "Ок"));

                BlockAcceptCancelButtons = true;

                Log.Instance.ForMethod().Debug($"End {nameof(TryDownloadResultAsync)}: Return false={false}");

                return false;
            }
            catch (Exception ex)
            {
                Log.Instance.ForMethod().Error(ex);

                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(ClientExtensions.Types.DialogControlName.OkMessageBox, new DialogBaseData("Предупреждение", ex.Message, "Ок"));

                BlockAcceptCancelButtons = true;

                Log.Instance.ForMethod().Debug($"End {nameof(TryDownloadResultAsync)}: Return false={false}");

                return false;
            }
        }

        /// <summary>
        /// Gets result identifier of work (file or letter).
        /// </summary>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        private int GetProofId()
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(GetProofId)}");

            // Starts at -1 and stays there for None, for LetterOrFile and for any selection that
            // yields no id. For example, with LetterOrFile nothing is loaded and no case matches,
            // so every Accept shows the warning.
            var proof = -1;

            switch (SelectedProofType)
            {
                case BaseProjectMilestoneAction.EResultType.UploadDocument:
                {
                    // Only the first collected entry counts. GetSelectedEntriesAsync gathers in
                    // pre-order from the root, so if a folder and a file inside it are both
                    // checked, the folder's id is used. An entry whose BaseEntry.Id is null leaves
                    // -1.
                    if (SelectedEntriesPaths.Count > 0)
                    {
                        var id = SelectedEntriesPaths[0].BaseEntry.Id;

                        if (id != null)
                        {
                            proof = (int)id;
                        }
                    }
                }
                break;

                case BaseProjectMilestoneAction.EResultType.CompleteKits:
                {
                    // The first selected kit in KitsCollection order is used;
                    // ChangeSelectionInKits clears the others when one is picked.
                    var selected_kit = KitsCollection.FirstOrDefault(kit => kit.IsSelected);

                    if (selected_kit != null)
                    {
                        proof = selected_kit.Kit.Id;
                    }
                }
                break;

                case BaseProjectMilestoneAction.EResultType.Letter:
                {
                    // The first checked letter wins; incoming letters precede outgoing ones in
                    // LettersCollection.
                    var selected_letter = LettersCollection.FirstOrDefault(element => element.IsChecked);

                    if (selected_letter != null)
                    {
                        proof = selected_letter.Mail.Id;
                    }
                }
                break;

                case BaseProjectMilestoneAction.EResultType.FolderLink:
                {
                    // Same rule as UploadDocument: the id of the first checked tree entry, or -1
                    // if none is checked or its id is null.
                    if (SelectedEntriesPaths.Count > 0)
                    {
                        var id = SelectedEntriesPaths[0].BaseEntry.Id;

                        if (id != null)
                        {
                            proof = (int)id;
                        }
                    }
                }
                break;

                // The three kit-based types share one lookup: RightContractor and
                // RightContractorAndApproval also take the first selected kit's id.
                case BaseProjectMilestoneAction.EResultType.RightContractor:
                {
                    var selected_kit = KitsCollection.FirstOrDefault(kit => kit.IsSelected);

                    if (selected_kit != null)
                    {
                        proof = selected_kit.Kit.Id;
                    }
                }
                break;

                case BaseProjectMilestoneAction.EResultType.RightContractorAndApproval:
                {
                    var selected_kit = KitsCollection.FirstOrDefault(kit => kit.IsSelected);

                    if (selected_kit != null)
                    {
                        proof = selected_kit.Kit.Id;
                    }
                }
                break;
            }

            Log.Instance.ForMethod().Debug($"End {nameof(GetProofId)}: Return proof={proof}");

            return proof;
        }

        /// <summary>
        /// Gets analog drawings kits.
        /// </summary>
        private async Task GetKitsAsync()
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(GetKitsAsync)}");

            // kit_logic is kept in the field, while the project-info interface is disposed by the
            // using block after the stages and kits have been read.
            kit_logic = CoreLogicFactory.Instance.GetKitLogicInterface(Project.Id);

            using (var project_info_logic = CoreLogicFactory.Instance.GetProjectInfoLogicInterface(Project.Id))
            {
                var stages = await project_info_logic.GetStagesAsync(CancellationToken.None);

                // Deleted stages and any stage with a parent are skipped, so only live top-level
                // stages are listed and kits are requested only for them.
                foreach (var stage in stages)
                {
                    if (stage.IsDelete)
                    {
                        continue;
                    }

                    if (stage.IdParent != null)
                    {
                        continue;
                    }

                    StagesCollection.Add(stage);
                }

                // Stages without an Id still appear in StagesCollection but get no kits, since the
                // kit query takes an int id. Each kit is wrapped together with its stage so the
                // view can show both.
                foreach (var stage in StagesCollection)
                {
                    if (stage.Id == null)
                    {
                        continue;
                    }

                    var kits = await kit_logic.GetKitsByProjectStageIdAsync((int)stage.Id, CancellationToken.None);

                    KitsCollection.AddRange(kits.Select(kit => new ExtendedStandartKit(kit, stage)));
                }

                Log.Instance.ForMethod().Debug($"End {nameof(GetKitsAsync)}: Return void");
            }
        }

        /// <summary>
        /// Creates file manager entry and all his children.
        /// </summary>
        private async Task CreateFileManagerEntryAsync()
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(CreateFileManagerEntryAsync)}");

            // Builds the project's root path from the drive label and the project short name; for
            // example, a DriveLable of P and a short name of ABC give P:\ABC.
            string start_path = LANROTOGeneral.Instace.DriveLable.ToString() + ":\\" + Project.ShortName;

            var project_base_entry = await file_manager_logic.GetFileSystemEntryAsync(start_path, CancellationToken.None);

            // The root is created with a null parent; BlockProjectAndStagesFolders uses that null
            // parent to recognise it.
            var start_entry = new FileSystemObjectInfo(file_manager_logic, file_manager_io_logic, project_base_entry, null);

            // Awaited before the blocking pass, which walks start_entry.Children.
            await start_entry.InitializeAsync();

            var info_logic = CoreLogicFactory.Instance.GetProjectInfoLogicInterface(Project.Id);

            // The stages are read again here without filtering, so folders named after deleted or
            // nested stages are blocked as well.
            var stages = await info_logic.GetStagesAsync(CancellationToken.None);

            BlockProjectAndStagesFolders(start_entry, stages.ToList());

            // Clearing first keeps exactly one root at index 0, which
            // FileManagerCheckBoxClickCommand reads.
            FileManagerCollection.Clear();

            FileManagerCollection.Add(start_entry);

            Log.Instance.ForMethod().Debug($"End {nameof(CreateFileManagerEntryAsync)}: Return void");
        }

        /// <summary>
        /// Blocks the ability to select a project and stage folders.
        /// </summary>
        /// <param name="start_entry">Checkbox and information about file system entry.</param>
        /// <param name="stages">Project stages.</param>
        private void BlockProjectAndStagesFolders(FileSystemObjectInfo start_entry, List<CommonProjectStage> stages)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(BlockProjectAndStagesFolders)}: {nameof(FileSystemObjectInfo)} {nameof(start_entry)}={start_entry}; List<CommonProjectStage> {nameof(stages)}={stages};");

            // Dummy entries are skipped together with their subtree: they are neither blocked nor
            // descended into.
            if (start_entry.IsDummy)
            {
                Log.Instance.ForMethod().Debug($"End {nameof(BlockProjectAndStagesFolders)}: Return void");

                return;
            }

            // An entry is blocked if its name exactly matches any stage name, case-sensitively and
            // at any depth, or if it is the root. For example, with a stage named S1, both ABC\S1
            // and ABC\S1\docs\S1 lose their checkbox, while ABC\S1\docs stays selectable.
            var is_equal = stages.FirstOrDefault(stage => stage.StageName == start_entry.BaseEntry.Name) != null;

            if (is_equal || start_entry.ParentFileSystemInfo == null)
            {
                start_entry.IsCheckboxEnabled = false;
            }

            // Children are visited whether or not this entry was blocked, so files inside stage
            // folders stay selectable.
            foreach (var child_entry in start_entry.Children)
            {
                BlockProjectAndStagesFolders(child_entry, stages);
            }
        }

        /// <summary>
        /// Gets incoming and outgoing letters from database.
        /// </summary>
        private async Task GetLettersAsync()
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(GetLettersAsync)}");

            try
            {
                // Incoming letters are added before outgoing ones, all unchecked; this order
                // decides which letter GetProofId takes if several are checked.
                var in_letters = await letters_logic.GetLettersAsync(Project.IdMailbox, CommonLetter.LDirection.Incoming, null, null, CancellationToken.None);

                LettersCollection.AddRange(in_letters.Select(letter => new KitLetterElement(letter, false)));

                var out_letters = await letters_logic.GetLettersAsync(Project.IdMailbox, CommonLetter.LDirection.Outgoing, null, null, CancellationToken.None);

                LettersCollection.AddRange(out_letters.Select(letter => new KitLetterElement(letter, false)));
            }
            catch (FaultException<AccessDeniedException> ex)
            {
                Log.Instance.ForMethod().Error(ex);

                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(ClientExtensions.Types.DialogControlName.OkMessageBox, new DialogBaseData("Предупреждение", ex.Message, "Ок"));
            }

            Log.Instance.ForMethod().Debug($"End {nameof(GetLettersAsync)}: Return void");
        }

        /// <summary>
        /// Initializes all view model pieces of data.
        /// </summary>
        internal async Task InitializeAsync()
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(InitializeAsync)}");

            // Every branch below also sets 80, so the window is always sized from 80 percent.
            var window_size_percent = 80;

            switch (SelectedProofType)
            {
                // Without a result type there is nothing to load: the user is warned and the
                // dialog closes with false through Cancel, and the size is still computed
                // afterwards.
                case BaseProjectMilestoneAction.EResultType.None:
                    ProofTypeDescription = Extensions.GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.None);

                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(ClientExtensions.Types.DialogControlName.OkMessageBox, new DialogBaseData("Предупреждение", "Тип результата работы не определён", "Ок"));

                    Cancel();
                    break;

                case BaseProjectMilestoneAction.EResultType.UploadDocument:
                    ProofTypeDescription = Extensions.GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.UploadDocument);

                    // Both file services must be assigned before CreateFileManagerEntryAsync,
                    // which reads both fields.
                    file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic;

                    file_manager_io_logic = LANROTOFileManager.Instace.FileManagerIOLogic;

                    window_size_percent = 80;  // for better view

                    await CreateFileManagerEntryAsync();
                    break;

                case BaseProjectMilestoneAction.EResultType.CompleteKits:
                    ProofTypeDescription = Extensions.GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.CompleteKits);

                    await GetKitsAsync();

                    window_size_percent = 80;  // for better view
                    break;

                case BaseProjectMilestoneAction.EResultType.Letter:
                    ProofTypeDescription = Extensions.GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.Letter);

                    // Assigned before GetLettersAsync, which calls it twice.
                    letters_logic = CoreLogicFactory.Instance.LettersLogic;

                    await GetLettersAsync();

                    window_size_percent = 80;  // for better view
                    break;

                // Only the description is set for this type. No files or letters are loaded and
                // GetProofId has no case for it, so accepting always reports that no suitable
                // result is selected.
                case BaseProjectMilestoneAction.EResultType.LetterOrFile:
                    ProofTypeDescription = Extensions.GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.LetterOrFile);

                    window_size_percent = 80;  // for better view
                    break;

                case BaseProjectMilestoneAction.EResultType.FolderLink:
                    ProofTypeDescription = Extensions.GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.FolderLink);

                    file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic;

                    file_manager_io_logic = LANROTOFileManager.Instace.FileManagerIOLogic;

                    window_size_percent = 80;  // for better view

                    await CreateFileManagerEntryAsync();
                    break;

                case BaseProjectMilestoneAction.EResultType.RightContractor:
                    ProofTypeDescription = Extensions.GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.RightContractor);

                    await GetKitsAsync();

                    window_size_percent = 80;  // for better view
                    break;

                case BaseProjectMilestoneAction.EResultType.RightContractorAndApproval:
                    ProofTypeDescription = Extensions.GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.RightContractorAndApproval);

                    await GetKitsAsync();

                    window_size_percent = 80;  // for better view
                    break;
            }

            (Width, Height) = ClientExtensions.Helpers.SetDialogWindowSizeHelper.SetDialogWindowSize(window_size_percent);

            Log.Instance.ForMethod().Debug($"End {nameof(InitializeAsync)}: Return void");
        }

        /// <summary>
        /// Gets all checked entries from directory.
        /// </summary>
        /// <param name="object_info">Checkbox and information about file system entry.</param>
        private async Task GetSelectedEntriesAsync(FileSystemObjectInfo object_info)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(GetSelectedEntriesAsync)}: {nameof(FileSystemObjectInfo)} {nameof(object_info)}={object_info};");

            // Dummy entries and everything beneath them are left out of the selection.
            if (object_info.IsDummy)
            {
                Log.Instance.ForMethod().Debug($"End {nameof(GetSelectedEntriesAsync)}: Return void");

                return;
            }

            // A checked folder is added and its children are still visited, so checked entries
            // beneath it follow it in pre-order.
            if (object_info.IsChecked)
            {
                SelectedEntriesPaths.Add(object_info);
            }

            foreach (var child in object_info.Children)
            {
                await GetSelectedEntriesAsync(child);
            }
        }

        /// <inheritdoc cref="DialogBase.CanAccept"/>
        protected override bool CanAccept()
        {
            // Always allowed; the busy check is made inside Accept through
            // BlockAcceptCancelButtons.
            Log.Instance.ForMethod().Debug($"Begin {nameof(CanAccept)}");

            return true;
        }

        /// <inheritdoc cref="DialogBase.Accept"/>
        protected override async void Accept()
        {
            // Ignores the click while an upload is in progress.
            if (!BlockAcceptCancelButtons)
                return;

            Log.Instance.ForMethod().Debug($"Begin {nameof(Accept)}");

            // A failed upload leaves the dialog open without a result; TryDownloadResultAsync has
            // already shown the reason.
            if (await TryDownloadResultAsync())
            {
                SetResult(true);
            }

            Log.Instance.ForMethod().Debug($"End {nameof(Accept)}: Return void");
        }

        /// <inheritdoc cref="DialogBase.Cancel"/>
        protected override void Cancel()
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(Cancel)}");

            // This method itself does not check BlockAcceptCancelButtons. InitializeAsync also
            // calls it for the None type.
            SetResult(false);

            Log.Instance.ForMethod().Debug($"End {nameof(Cancel)}: Return void");
        }
    }
}
