/*
 * Handles kit actions in project control: drag-and-drop reordering within a stage, saving drafts
 * of empty kit rows to local settings, and exporting the main kit list to Excel. MoveKits shifts
 * the displayed indices, gives child kits their parent's new index, and passes the whole
 * renumbering to Model.kit_logic when the user may create kits. It then completes
 * dragging_task_completion_source and replaces it with a fresh one for the next drag. In the
 * command region, each handler awaits one operation, and each Can predicate defers to the
 * access-rights object.
 */
using ClientCommand;
using ClientExtensions.Helpers;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientProjectControl.CommonItems;
using ClientProjectControl.Models;
using ClientProjectControl.ViewModels;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.Enums;
using static Extensions.LocalSettingsModels.ProjectControlTableSettingsV3;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BrandKit = Extensions.CommonTypes.BrandKit;
using CommonFileSystemEntryFileManager = Extensions.CommonTypes.FileType.CommonFileSystemEntryFileManager;


namespace ClientProjectControl.Extensions
{
  public partial class ProjectControlMethods
  {
    /// <summary>
    /// перемещение комплекта
    /// </summary>
    /// <param name="dragged_kit">комплект который захватывают</param>
    /// <param name="target_kit">место куда нужно переместить</param>
    internal async Task MoveKits(ProjectControlKit dragged_kit, ProjectControlKit target_kit)
    {
      // Dropping a kit onto its own position does nothing. This check uses the stored IndexNumber,
      // while the shifting below changes only the displayed KitIndex.
      if (dragged_kit.Kit.IndexNumber == target_kit.Kit.IndexNumber) return;

      // Reordering stays inside one stage, so a drop onto another stage shows a warning and
      // changes nothing.
      if (dragged_kit.Stage.Id != target_kit.Stage.Id)
      {
        await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                      "Перемещение комплектов в дрогой этап запрещено.",
                      default, "Внимание", "Ок", true);
        return;
      }

      // список измененных комплектов после перемещения
      List<RenumberingKitValue> moved_kits = new List<RenumberingKitValue>();

      // получение всех комплектов на выбраном этапе
      List<ProjectControlKit> stage_kits = ViewModel.KitsCollection.Where(kit =>
          kit.Stage.Id == dragged_kit.Stage.Id && !kit.IsEmpty && !kit.IsObsolete).ToList();

      // The target's KitIndex is read before shifting because the target lies inside the shifted
      // range, and its own KitIndex changes below.
      int kit_index = target_kit.KitIndex;

      // комплект переносится вверх, в сторону уменьшения индекса
      if (dragged_kit.Kit.IndexNumber > target_kit.Kit.IndexNumber)
      {
        // получение всех комплектов выше переносимого комплекта
        var kits_upper = stage_kits.Where(kit =>
            kit.Kit.IndexNumber >= target_kit.Kit.IndexNumber && kit.Kit.IndexNumber < dragged_kit.Kit.IndexNumber).ToList();

        // увеличить индексы всех комплектов, которые выше переносимого комплекта
        foreach (var kit in kits_upper) kit.KitIndex++;
      }

      // комплект переносится вниз, в сторону увеличения индекса
      else
      {
        // получение всех комплектов ниже переносимого комплекта
        var kits_lower = stage_kits.Where(kit => kit.Kit.IndexNumber <= target_kit.Kit.IndexNumber &&
            kit.Kit.IndexNumber > dragged_kit.Kit.IndexNumber).ToList();

        // уменьшить индексы всех комплектов, которые ниже переносимого комплекта
        foreach (var kit in kits_lower) kit.KitIndex--;
      }

      // For example, dragging index 5 onto 2 shifts kits 2, 3 and 4 to 3, 4 and 5, and sets the
      // dragged kit to 2. Dragging 2 onto 5 shifts 3, 4 and 5 to 2, 3 and 4, and sets it to 5.
      // Both ranges exclude the dragged kit, so it is set only here.
      dragged_kit.KitIndex = kit_index;

      // Only live kits whose displayed KitIndex now differs from the stored IndexNumber go into
      // the request. Kits the shift did not reach are left out.
      var moved_kits_to_log = ViewModel.KitsCollection
                                         .Where(kit => !kit.IsEmpty && !kit.IsObsolete && kit.KitIndex != kit.Kit.IndexNumber);

      foreach (var kit in moved_kits_to_log)
      {
        moved_kits.Add(new RenumberingKitValue(type: RenumberingKitValue.EType.Kit,
                                                id_kit: kit.Kit.Id,
                                                index: (ushort)kit.KitIndex));
      }

      // список измененных комплектов черновиков после перемещения
      List<RenumberingKitValue> moved_obsolete_kit_values = new List<RenumberingKitValue>();

      // Each child of a moved kit takes the parent's new index, not an index of its own. The
      // search runs over Model.Kits and does not filter out obsolete kits.
      foreach (var moved_kit in moved_kits)
      {
        // ищем все комплекты с этим комплектом как родитель
        var renumbering_kit_values = Model.Kits
            .Where(kit => !kit.IsEmpty && kit.Kit.IdParent == moved_kit.IdKit)
            .Select(kit => new RenumberingKitValue(RenumberingKitValue.EType.Kit, kit.Kit.Id, moved_kit.Index));

        moved_obsolete_kit_values.AddRange(renumbering_kit_values);
      }

      foreach (var obsolete_kit_value in moved_obsolete_kit_values)
      {
        // Only obsolete rows in the view collection get their displayed index updated here. Other
        // matched children are only added to the request.
        var obsolete_kit = ViewModel.KitsCollection.FirstOrDefault(kit => kit.IsObsolete && kit.Kit.Id == obsolete_kit_value.IdKit);
        if (obsolete_kit != null)
          obsolete_kit.KitIndex = obsolete_kit_value.Index;
      }

      // Parents and their children are sent together in one renumbering request.
      moved_kits.AddRange(moved_obsolete_kit_values);

      // Without CanUserCreateKits the new indices stay changed on screen but are not sent, and
      // errors from the call go through ClientExceptionHandler. Either way, the current dragging
      // task is then completed with true and replaced.
      if (ViewModel.AccessRights.CanUserCreateKits)
        await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.RenumberingKitsAsync(moved_kits.ToArray()), null, null, null);

      // освобождаем задачу
      dragging_task_completion_source.SetResult(true);

      // новая задача
      dragging_task_completion_source = new TaskCompletionSource<bool>();
    }

    /// <summary>
    /// Управление черновиком комплекта
    /// </summary>
    /// <param name="kit">выбранный комплект</param>
    public void ManageKitDraft(ProjectControlKit kit)
    {
      // Drafts of empty kit rows live in local settings, keyed by the row's KitIndex and stage id.
      // When there are no settings, nothing is stored.
      var settings = Model.GetCurrentSettings();

      if (settings != null)
      {
        EmptyKitDraft draft = settings.NewKitDraftsList
                                      .FirstOrDefault(kit_draft => kit_draft.EmptyKitIndex == kit.KitIndex &&
                                                                   kit_draft.StageId == kit.Stage.Id);

        // The first edit of a row creates its draft, and later edits overwrite only the code and
        // name, keeping the key. Creating a draft reads Stage.Id.Value, so the stage must have an
        // id.
        if (draft == null)
        {
          draft = new EmptyKitDraft
          {
            EmptyKitIndex = kit.KitIndex,
            StageId = kit.Stage.Id.Value,
            KitCode = kit.KitCode,
            KitName = kit.KitName,
          };

          settings.NewKitDraftsList.Add(draft);
        }
        else
        {
          draft.KitCode = kit.KitCode;
          draft.KitName = kit.KitName;
        }

        // Settings are saved on every call, whether the draft was created or updated.
        Model.SaveSettings(settings);
      }
    }

    #region Excel export

    private async Task CreateMainKitListExcel()
    {
      // A null result ends the export before any folder dialog is shown.
      var all_brand_kits = await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.GetAllBrandKitsAsync(default), null, null, null);

      if (all_brand_kits == null) return;

      // Each Brand value is used as a regex pattern against KitCode, and the first match wins.
      // Trying the longest first lets a brand "ARX" beat "AR" for the code "ARX-1", which both
      // match because the pattern isn't anchored.
      var brand_kits = all_brand_kits.OrderByDescending(kit => kit.Brand.Length).ToArray();

      List<MainKitDescription> temp = new List<MainKitDescription>();

      List<MainKitDescription> kit_descriptions = new List<MainKitDescription>();

      // Only non-empty, non-obsolete kits are exported. A kit with no matching brand gets an empty
      // mark and description, and one without DateOfEnd gets an empty agreement time.
      foreach (var kit in Model.Kits.Where(kit => !kit.IsEmpty && !kit.IsObsolete))
      {

        var brand_kit = brand_kits
        .FirstOrDefault(brandKit => Regex.IsMatch(kit.KitCode, brandKit.Brand, RegexOptions.Singleline));

        string brand = brand_kit != null ? brand_kit.Brand : string.Empty;
        string description = brand_kit != null ? brand_kit.Description : string.Empty;
        string date_of_end = kit.DateOfEnd.HasValue ? kit.DateOfEnd.Value.ToShortDateString() : string.Empty;

        MainKitDescription kit_description = new MainKitDescription
        {
          Code = Model.Project.Code + "-" + kit.KitCode,
          AgreeTime = date_of_end,
          Comment = string.Empty,
          Mark = brand,
          MarkDescription = description,
          Name = kit.KitName,
          Status = kit.Kit.KitStat.Name
        };

        temp.Add(kit_description);
      }

      // The natural comparer places a code ending in "-2" before one ending in "-10", where plain
      // string ordering would reverse them.
      kit_descriptions.AddRange(temp.OrderBy(description => description.Code, new global::Extensions.Classes.NaturalStringComparer()));

      // запуск диалогового окна
      CommonOpenFileDialog fb_dialog = new CommonOpenFileDialog
      {
        IsFolderPicker = true,
        RestoreDirectory = true,
        Multiselect = false
      };

      // проверяем нажатие кнопки выбора пути
      var result = fb_dialog.ShowDialog();

      // Cancelling the folder picker skips writing the file entirely.
      if (result == CommonFileDialogResult.Ok)
      {
        // путь + название файла
        string path = fb_dialog.FileName + "\\" + Model.Project.Code + $"-ПОК {DateTime.Now.ToString("dd.MM.yy HH.mm", CultureInfo.CurrentCulture)}" + ".xlsx";

        await DataTransfer.CreateListOfMainKitsAsync(path, kit_descriptions, Model.Project);

        bool? dialog = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationDialog("Отчет сформирован. Открыть?",
                                                                                       default, "Внимание", "Да",
                                                                                       "Нет");
        // Only an explicit true opens the file through explorer.exe; null or false leaves it
        // closed.
        if (dialog.HasValue && dialog.Value) Process.Start("explorer.exe", path);
      }
    }

    #endregion


    #region Command region

    #region StartFiltering

    /// <summary>
    /// This is async void, so whoever triggers it cannot await the filtering or observe its
    /// completion.
    /// </summary>
    private async void OnStartFiltering()
    {
      await StartFiltering();
    }

    #endregion

    #region SortObject

    private async Task OnSortObjects(object _)
    {
      await StartSorting();
    }

    #endregion

    /// <summary>
    /// The command parameter is ignored, and the answer comes from ViewModel.AccessRights rather
    /// than Model.AccessRights.
    /// </summary>
    private bool ProjectHasStages(object d) => ViewModel.AccessRights.IsProjectHaveStages;

    #region DownloadDoc

    /// <summary>
    /// Here and below, the command parameter is ignored and the handler forwards to the matching
    /// operation.
    /// </summary>
    private Task OnDownloadDoc(object d) => DownloadDocumentation();

    /// <summary>
    /// These predicates evaluate the Model.Kits collection as it is when the command queries them,
    /// so availability follows the current kits.
    /// </summary>
    private bool CanDownloadDoc(object d) => Model.AccessRights.CanOpenDownloadDoc(Model.Kits);

    #endregion

    #region CreateEvents

    private async Task OnCreateEvents(object _)
    {
      await CreateMultipleKitChanges();
    }

    private bool CanCreateEvents(object d) => Model.AccessRights.CanOpenMultipleKitChanges();

    #endregion

    #region OpenDrafts

    private async Task OnOpenDrafts(object _)
    {
      await OpenKitPatterns();
    }

    private bool CanOpenDrafts(object d) => Model.AccessRights.CanUserEditKits;

    #endregion

    #region GoToKitFolder

    private Task OnGoToKitFolder(object d) => GoToKitFolder();

    private bool CanGoToKitFolder(object d) => Model.AccessRights.CanTravelToKitFolder(Model.Kits);

    #endregion

    #region OnMatch/OnUmatch

    /// <summary>
    /// MatchKit takes true to match and false to unmatch. CanMatch and CanUnmatch pass the same
    /// flag to CheckMatching, so availability mirrors the direction.
    /// </summary>
    private async Task OnMatch(object _)
    {
      await MatchKit(true);
    }

    private bool CanMatch(object d) => Model.AccessRights.CheckMatching(Model.Kits, true);

    private async Task OnUnmatch(object _)
    {
      await MatchKit(false);
    }

    private bool CanUnmatch(object d) => Model.AccessRights.CheckMatching(Model.Kits, false);

    #endregion

    #region SetPlannedData

    /// <summary>
    /// No availability predicate for this command is declared in this file.
    /// </summary>
    private async Task OnSetPlannedDate(object _)
    {
      await SetPlannedDate();
    }

    #endregion

    #region StopKit/ResumeKit

    /// <summary>
    /// Unlike the predicates above, these take no command parameter.
    /// </summary>
    private bool CanStopKit() => Model.AccessRights.CanKitsBeStopped(Model.Kits);

    private bool CanResumeKit() => Model.AccessRights.CanKitsBeResumed(Model.Kits);

    #endregion

    #region OpenKitHistory

    private async Task OnOpenKitHistory(object _)
    {
      await OpenKitHistory();
    }

    #endregion

    #region ReturnToPreviousVersion

    private async Task OnReturnToPreviousVersion(object _)
    {
      await ReturnToPreviousVersion();
    }

    private bool CanReturnToPreviousVersion(object d) => Model.AccessRights.CanKitsBeReturnedToPreviousVersion(Model.Kits);

    #endregion

    #region DeleteKit

    private async Task OnDeleteKit(object _)
    {
      await DeleteKit();
    }

    private bool CanDeleteKit(object d) => Model.AccessRights.CanKitsBeDeleted(Model.Kits);

    #endregion

    #region CopyPath

    private bool CanCopyPath() => Model.AccessRights.CanCopyKitsPaths(Model.Kits);

    #endregion

    #region TransferTableToPdf

    private async Task OnTransferTableToPdf(object _)
    {
      await TransferTableToPdf();
    }

    #endregion

    #region CreateMainKitListExcel

    /// <summary>
    /// This command wraps the Excel export above, including its folder dialog and open prompt.
    /// </summary>
    private async Task OnCreateMainKitListExcel(object _)
    {
      await CreateMainKitListExcel();
    }

    #endregion

    #endregion
  }
}
