/*
 * Lets the user pick a proof of work for a milestone action and uploads that proof's id.
 * InitializeContent reads the model, action and result type from the dialog parameters and starts
 * InitializeAsync without awaiting it. InitializeAsync fills only the collection the chosen type
 * uses: a file tree rooted at the project folder, the kits of top-level stages, or incoming and
 * outgoing letters. The kit and letter commands clear every item other than the clicked one, and
 * the checkbox command rebuilds SelectedEntriesPaths from the tree. On accept, GetProofId turns
 * the selection into one int id, UploadProofAsync sends it, and the dialog closes; CanAccept
 * returns BlockAcceptCancelButtons, which is false while that runs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions.Contracts.FileManager;
using GipTableModel = ClientUserControls.Models.ProjectManager.ProjectGipTableModel;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientUserControls.ViewModels.CommonItem;
using CoreLogicC;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.LetterType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectMilestone;
using Extensions.CommonTypes.ProjectType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Services.Dialogs;
using ClientUserControls.ViewModels.CommonItem.FileManager;
using Extensions.CommonTypes.FileType;
using System.Threading;

namespace ClientGipTable.ViewModels.Dialog
{
  public class DialogGipTableProofViewModel : PrismDialogBase
  {
    #region Private fields
    private GipTableModel model;
    private BaseProjectMilestoneAction.EResultType selected_proof_type;
    private bool is_entries_selected;
    /// <summary>
    /// Assigned only for UploadDocument and FolderLink, just before CreateFileManagerEntryAsync
    /// uses it; for other types it stays null.
    /// </summary>
    private IFileManagerLogic file_manager_logic;
    private ClientExtensions.Contracts.Logic.FileManager.IFileManagerIOLogic file_manager_io_logic;
    /// <summary>
    /// Assigned only in the Letter case, just before GetLettersAsync reads it.
    /// </summary>
    private ILettersLogic letters_logic;
    /// <summary>
    /// Assigned at the start of GetKitsAsync for the current project, then used for every per-stage
    /// kit request.
    /// </summary>
    private IKitLogic kit_logic;
    private CommonProject project;
    private List<CommonProjectKit> kits_list;
    private CommonProjectStage selected_stage;
    private string proof_type_description;
    private bool block_accept_cancel_buttons;
    #endregion Private fields

    #region Public properties
    /// <summary>
    /// Comes from the "Object1" dialog parameter; it supplies Project and the milestone logic that
    /// performs the upload.
    /// </summary>
    internal GipTableModel Model
    {
      get => model;
      set => SetProperty(ref model, value);
    }
    /// <summary>
    /// Read once from the "Enum1" parameter; it selects both what InitializeAsync loads and how
    /// GetProofId reads the selection.
    /// </summary>
    public BaseProjectMilestoneAction.EResultType SelectedProofType
    {
      get => selected_proof_type;
      set => SetProperty(ref selected_proof_type, value);
    }
    /// <summary>
    /// Checked tree entries in depth-first order, rebuilt from scratch by CheckAllChildrenAsync;
    /// GetProofId looks only at element 0.
    /// </summary>
    public ObservableCollection<ITreeViewFileManagerEntry> SelectedEntriesPaths { get; set; }
    public bool IsEntriesSelected
    {
      get => is_entries_selected;
      set => SetProperty(ref is_entries_selected, value);
    }
    /// <summary>
    /// Holds at most one entry, the project root folder, because CreateFileManagerEntryAsync clears
    /// it before adding.
    /// </summary>
    public ObservableCollection<ITreeViewFileManagerEntry> FileManagerCollection { get; set; }
    public CommonProject Project
    {
      get => project;
      set => SetProperty(ref project, value);
    }
    public CommonProjectMilestoneAction Action { get; set; }
    public ObservableCollection<KitLetterElement> LettersCollection { get; set; }

    public ObservableCollection<CommonProjectStage> StagesCollection { get; set; }
    private List<CommonProjectKit> KitsList
    {
      get => kits_list;
      set => SetProperty(ref kits_list, value);
    }
    /// <summary>
    /// Kits of every top-level stage, each paired with the stage it was loaded under.
    /// </summary>
    public ObservableCollection<ExtendedStandartKit> KitsCollection { get; set; }
    public CommonProjectStage SelectedStage
    {
      get => selected_stage;
      set => SetProperty(ref selected_stage, value);
    }
    public string ProofTypeDescription
    {
      get => proof_type_description;
      set => SetProperty(ref proof_type_description, value);
    }
    /// <summary>
    /// True means accepting is allowed, since CanAccept returns this value; TryDownloadResultAsync
    /// sets it false while working and true again on both of its exit paths.
    /// </summary>
    public bool BlockAcceptCancelButtons
    {
      get => block_accept_cancel_buttons;
      set => SetProperty(ref block_accept_cancel_buttons, value);
    }
    #endregion Public properties

    #region Commands
    public IAsyncCommand FileManagerCheckBoxClickCommand { get; }
    public SyncCommand<CommonProjectKit> KitSelectedCommand { get; }
    public SyncCommand<CommonLetter> LetterSelectedCommand { get; }
    #endregion Commands

    #region Construvtor
    public DialogGipTableProofViewModel()
    {
      StagesCollection = new ObservableCollection<CommonProjectStage>();
      KitsCollection = new ObservableCollection<ExtendedStandartKit>();
      FileManagerCollection = new ObservableCollection<ITreeViewFileManagerEntry>();
      SelectedEntriesPaths = new ObservableCollection<ITreeViewFileManagerEntry>();
      LettersCollection = new ObservableCollection<KitLetterElement>();
      // Starts true so the accept command is enabled before any data has loaded.
      BlockAcceptCancelButtons = true;

      // The parameter is ignored: each click rescans the whole tree instead of tracking only the
      // toggled node.
      FileManagerCheckBoxClickCommand = new AsyncCommand((_) => CheckAllChildrenAsync(), null);
      KitSelectedCommand = new SyncCommand<CommonProjectKit>(ChangeSelectionInKits);
      LetterSelectedCommand = new SyncCommand<CommonLetter>(ChangeSelectionInLetters);
      // The accept command runs the upload path and can execute only while CanAccept, that is
      // BlockAcceptCancelButtons, is true.
      AcceptAsyncCommand = new AsyncCommand((_) => StartAcceptWorking(), (_) => CanAccept());
    }
    #endregion Construvtor

    #region Private methods
    /// <summary>
    /// Clears IsSelected on every kit whose Id differs from the clicked kit and leaves the clicked
    /// kit as the binding set it. With kits 3, 5 and 7 and kit 5 clicked, 3 and 7 become false, so
    /// GetProofId's FirstOrDefault can only find 5.
    /// </summary>
    private void ChangeSelectionInKits(CommonProjectKit kit)
    {
      for (int i = 0; i < KitsCollection.Count; i++)
      {
        ExtendedStandartKit current_kit = KitsCollection[i];
        if (current_kit.Kit.Id != kit.Id)
          current_kit.IsSelected = false;
      }
    }
    /// <summary>
    /// Same single-choice rule for letters, compared by Mail.Id; every other letter's IsChecked
    /// becomes false instead of null.
    /// </summary>
    private void ChangeSelectionInLetters(CommonLetter letter)
    {
      for (int i = 0; i < LettersCollection.Count; i++)
      {
        KitLetterElement current_letter = LettersCollection[i];
        if (current_letter.Mail.Id != letter.Id)
          current_letter.IsChecked = false;
      }
    }
    /// <summary>
    /// Validates the selection, uploads through the milestone logic, then closes the dialog with
    /// Accept; an id of -1 shows a warning and keeps the dialog open.
    /// </summary>
    private async Task TryDownloadResultAsync()
    {
      // Cleared first so that CanAccept returns false while the warning or the upload is awaited.
      BlockAcceptCancelButtons = false;
      int proof_id = GetProofId();
      // -1 is the sentinel GetProofId returns when nothing suitable is selected, or when the type
      // has no selection list, for example LetterOrFile. No upload is attempted in that case.
      if (proof_id == -1)
      {
        _ = await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Не выбран или выбран неподходящий результат работы", System.Threading.CancellationToken.None, "Предупреждение");
        BlockAcceptCancelButtons = true;
        return;
      }

      // The handler's result is discarded; after it returns, the flag is restored and Accept runs,
      // whatever the upload produced.
      _ = await ClientExceptionHandler.HandleMethodExceptions(
        Model.project_milestone_logic.UploadProofAsync(SelectedProofType, Action, proof_id));
      BlockAcceptCancelButtons = true;
      Accept();
    }
    /// <summary>
    /// Maps the current selection to the id sent as proof, taking the first match for the selected
    /// result type. For UploadDocument and FolderLink only the first collected entry counts, and
    /// only if its Id is an int. Types with no case here return -1.
    /// </summary>
    private int GetProofId()
    {
      // Stays -1 unless a case below finds a usable selection.
      int proof_id = -1;
      switch (SelectedProofType)
      {
        case BaseProjectMilestoneAction.EResultType.UploadDocument:
          if (SelectedEntriesPaths.Count > 0 &&
              SelectedEntriesPaths[0].BaseEntry.Id is int file_id)
            proof_id = file_id;
          break;
        case BaseProjectMilestoneAction.EResultType.CompleteKits:
          ExtendedStandartKit ? selected_kit = KitsCollection.FirstOrDefault(kit => kit.IsSelected);
          if (selected_kit != null)
            proof_id = selected_kit.Kit.Id;
          break;
        case BaseProjectMilestoneAction.EResultType.Letter:
          // IsChecked is nullable, and GetValueOrDefault treats null as unchecked.
          KitLetterElement? selected_element = LettersCollection.FirstOrDefault(element => element.IsChecked.GetValueOrDefault());
          if (selected_element != null)
            proof_id = selected_element.Mail.Id;
          break;
        case BaseProjectMilestoneAction.EResultType.FolderLink:
          if (SelectedEntriesPaths.Count > 0 &&
          SelectedEntriesPaths[0].BaseEntry.Id is int dir_id)
            proof_id = dir_id;
          break;
        // RightContractor and RightContractorAndApproval take their ids from the same kit list as
        // CompleteKits, because InitializeAsync loads kits for all three.
        case BaseProjectMilestoneAction.EResultType.RightContractor:
          ExtendedStandartKit? selected_right_contractor_kit = KitsCollection.FirstOrDefault(kit => kit.IsSelected);
          if (selected_right_contractor_kit != null)
            proof_id = selected_right_contractor_kit.Kit.Id;
          break;
        case BaseProjectMilestoneAction.EResultType.RightContractorAndApproval:
          ExtendedStandartKit? selected_approval_kit = KitsCollection.FirstOrDefault(kit => kit.IsSelected);
          if (selected_approval_kit != null)
            proof_id = selected_approval_kit.Kit.Id;
          break;
        default:
          break;
      }
      return proof_id;
    }
    /// <summary>
    /// Loads the project stages, keeps the live top-level ones, then requests kits one stage at a
    /// time, awaiting each request before the next. StagesCollection is appended to and never
    /// cleared, so each call adds the stages again.
    /// </summary>
    private async Task GetKitsAsync()
    {
      kit_logic = CoreLogicFactory.Instance.GetKitLogicInterface(Project.Id);

      using var project_info_logic = CoreLogicFactory.Instance.GetProjectInfoLogicInterface(this.Project.Id);
      CommonProjectStage[] stages_array =
        await ClientExceptionHandler.HandleMethodExceptions(
          project_info_logic.GetStagesAsync(System.Threading.CancellationToken.None));
      foreach (CommonProjectStage stage in stages_array)
      {
        // Deleted stages and child stages are dropped; a stage whose IdParent is 4, for example,
        // is skipped, and its kits are never listed.
        if (stage.IsDelete || stage.IdParent is not null)
          continue;
        StagesCollection.Add(stage);
      }
      
      foreach (CommonProjectStage? stage in StagesCollection)
      {
        // A stage without an Id cannot be queried for kits, so it stays listed but contributes
        // none.
        if (stage.Id is null)
          continue;
        
        CommonProjectKit[] kits_array =
            await ClientExceptionHandler.HandleMethodExceptions(
            kit_logic.GetKitsByProjectStageIdAsync(stage.Id.Value, System.Threading.CancellationToken.None));
        // Every kit is wrapped with the stage it was fetched for, unselected.
        KitsCollection.AddRange(kits_array.Select(kit => new ExtendedStandartKit(kit, stage)));
      }
    }
    /// <summary>
    /// Builds the tree root for the project folder on the configured drive; drive D and short name
    /// P1, for example, give D:\P1. The root is created in file or directory selection mode, marked
    /// expanded and explored, and project and stage folders are disabled before the root is shown.
    /// </summary>
    private async Task CreateFileManagerEntryAsync(bool is_file)
    {
      string start_path = string.Concat(LANROTOGeneral.Instace.DriveLable.ToString(), ":\\", Project.ShortName);

      CommonFileSystemEntryFileManager project_base_entry =
        await ClientExceptionHandler.HandleMethodExceptions(
        file_manager_logic.GetFileSystemEntryAsync(start_path, System.Threading.CancellationToken.None));
      ITreeViewFileManagerEntry start_entry =
        new TreeViewFileManagerEntry(project_base_entry,
                is_file ?
                     ClientExtensions.Types.TreeViewFileManagerSelectionMods.FileSelected :
                     ClientExtensions.Types.TreeViewFileManagerSelectionMods.DirectorySelected);
      start_entry.IsExpanded = true;
      // The same selection mode is passed again so that the explored children follow the root's
      // mode.
      await start_entry.ExploreEntry(file_manager_logic, is_file ?
                ClientExtensions.Types.TreeViewFileManagerSelectionMods.FileSelected :
                ClientExtensions.Types.TreeViewFileManagerSelectionMods.DirectorySelected);

      var info_logic = CoreLogicFactory.Instance.GetProjectInfoLogicInterface(Project.Id);
      // Stage names are fetched here separately from GetKitsAsync, because in UploadDocument and
      // FolderLink mode the stages list is never loaded.
      BlockProjectAndStagesFolders(start_entry, (
        await info_logic.GetStagesAsync(System.Threading.CancellationToken.None)).ToList());

      // Cleared before adding, so that a repeat call still leaves a single root.
      FileManagerCollection.Clear();
      FileManagerCollection.Add(start_entry);
    }
        /// <summary>
        /// Recursively disables the root, which has no Parent, and any node at any depth whose name
        /// equals a stage name. The stage list is unfiltered, so deleted and nested stage names
        /// also match. Other nodes keep their IsEnabled value, and a dummy node stops the descent
        /// below it.
        /// </summary>
        private void BlockProjectAndStagesFolders(ClientExtensions.Contracts.FileManager.ITreeViewFileManagerEntry start_entry,
            List<CommonProjectStage> stages)
        {
            if (start_entry.IsDummy)
                return;

            CommonProjectStage? stage_value = stages.FirstOrDefault(stage => stage.StageName == start_entry.BaseEntry.Name);
            if (stage_value is not null || start_entry.Parent is null)
                start_entry.IsEnabled = false;

            foreach (var child in start_entry.Children)
                BlockProjectAndStagesFolders(child, stages);
        }
    /// <summary>
    /// Fills LettersCollection with incoming letters first and outgoing letters after them, all
    /// unchecked; the list is appended to, not cleared.
    /// </summary>
    private async Task GetLettersAsync()
    {
      //Входящие
      CommonLetter[] in_letters = await ClientExceptionHandler.HandleMethodExceptions(
        letters_logic.GetLettersAsync(Project.IdMailbox, CommonLetter.LDirection.Incoming, null, null, CancellationToken.None));
      LettersCollection.AddRange(
        in_letters.Select(letter => new KitLetterElement(letter, false)));

      //Исходящие
      CommonLetter[] out_letters = await ClientExceptionHandler.HandleMethodExceptions(
        letters_logic.GetLettersAsync(Project.IdMailbox, CommonLetter.LDirection.Outgoing, null, null, CancellationToken.None));
      LettersCollection.AddRange(
        out_letters.Select(letter => new KitLetterElement(letter, false)));
    }
    /// <summary>
    /// Each result type loads only the data its picker needs. None shows a warning and cancels
    /// the dialog. LetterOrFile loads nothing, so accepting it always ends in the "not selected"
    /// warning.
    /// </summary>
    private async Task InitializeAsync()
    {
      // A type without a case here loads nothing and leaves ProofTypeDescription unchanged.
      switch (SelectedProofType)
      {
        case BaseProjectMilestoneAction.EResultType.None:
          ProofTypeDescription =
                        GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.None);
                    _ = await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Тип результата работы не определён", System.Threading.CancellationToken.None, "Предупреждение");
          // Closes the dialog right after the warning, so no upload can happen for None.
          Cancel();
          break;
        case BaseProjectMilestoneAction.EResultType.UploadDocument:
          ProofTypeDescription =
                        GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.UploadDocument);
          file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic;
          file_manager_io_logic = LANROTOFileManager.Instace.FileManagerIOLogic;
          await CreateFileManagerEntryAsync(true);
          break;
        case BaseProjectMilestoneAction.EResultType.CompleteKits:
          ProofTypeDescription=
                        GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.CompleteKits);
          await GetKitsAsync();
          break;
        case BaseProjectMilestoneAction.EResultType.Letter:
          ProofTypeDescription =
                        GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.Letter);
          letters_logic = CoreLogicFactory.Instance.LettersLogic;
          await GetLettersAsync();
          break;
        case BaseProjectMilestoneAction.EResultType.LetterOrFile:
          ProofTypeDescription =
                        GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.LetterOrFile);
          break;
        case BaseProjectMilestoneAction.EResultType.FolderLink:
          ProofTypeDescription =
            GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.FolderLink);
          file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic;
          file_manager_io_logic = LANROTOFileManager.Instace.FileManagerIOLogic;
          await CreateFileManagerEntryAsync(false);
          break;
        case BaseProjectMilestoneAction.EResultType.RightContractor:
          ProofTypeDescription =
            GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.RightContractor);
          await GetKitsAsync();
          break;
        case BaseProjectMilestoneAction.EResultType.RightContractorAndApproval:
          ProofTypeDescription =
            GeneralClass.GetEnumDescription(BaseProjectMilestoneAction.EResultType.RightContractorAndApproval);
          await GetKitsAsync();
          break;
      }
    }
    /// <summary>
    /// Pre-order walk: a checked node is added before its checked descendants, so
    /// SelectedEntriesPaths[0] is the first checked node from the top. Dummy nodes end the walk on
    /// their branch.
    /// </summary>
    private async Task GetSelectedEntriesAsync(ITreeViewFileManagerEntry object_info)
    {
      if (object_info.IsDummy)
      {
        return;
      }

      if (object_info.IsChecked.GetValueOrDefault())
        SelectedEntriesPaths.Add(object_info);

      foreach (ITreeViewFileManagerEntry child in object_info.Children)
        await GetSelectedEntriesAsync(child);
    }
    #endregion Private methods

    #region Base overrides
    protected override bool CanAccept()
    {
      return BlockAcceptCancelButtons;
    }
    /// <summary>
    /// The parameter keys "Object1", "Object2" and "Enum1" must match what the caller passes.
    /// Project is null when no model was passed, and every loader reads Project, so a model is a
    /// precondition.
    /// </summary>
    protected override void InitializeContent()
    {
      Model = Parameters.GetValue<GipTableModel>("Object1");
      Action = Parameters.GetValue<CommonProjectMilestoneAction>("Object2");
      SelectedProofType = Parameters.GetValue<BaseProjectMilestoneAction.EResultType>("Enum1");
      Project = Model?.Project;

      Title = "Загрузка доказательств";
      // Started without awaiting, so the dialog opens at once and its lists fill as each load
      // completes.
      GeneralClass.ForgetSafely(InitializeAsync());
    }
    #endregion Base overrides

    /// <summary>
    /// Clears and recollects the checked entries so that unchecked ones drop out. It indexes
    /// FileManagerCollection[0], so the tree must already be loaded, which happens only for
    /// UploadDocument and FolderLink.
    /// </summary>
    private async Task CheckAllChildrenAsync()
    {
      SelectedEntriesPaths.Clear();
      await GetSelectedEntriesAsync(FileManagerCollection[0]);     
    }
    /// <summary>
    /// Adapter that gives the accept command a Task-returning method to run.
    /// </summary>
    private async Task StartAcceptWorking()
    {
            await TryDownloadResultAsync();
    }
  }
}
