/*
 * Drives a dialog that loads a project kit's files. It shows the kit's draft directory as a folder
 * tree with checkboxes, lets the user pick a sorter configuration and enter a comment, previews
 * where each file would go, and then sends the checked folders for sorting and loading.
 * InitializeContent reads the kit id and the ProjectControlModel from the dialog parameters and
 * starts InitializeAsync, which builds the tree, fills the configuration list and restores saved
 * choices. Changing the configuration, or check marks via the timer, reruns GetPreviewAsync, which
 * rebuilds SelectedEntriesList from the tree and refreshes Previews. CheckAccess then recomputes
 * CanDownload, while the chosen configuration, panel width, description visibility and past
 * comments are read and saved through the model's settings args.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientExtensions.Contracts.FileManager;
using ClientProjectControl.CommonItems;
using ClientProjectControl.Models;
using ClientUserControls.ViewModels.CommonItem.FileManager;
using ClientDialogControl.Extentions;
using ClientExtensions;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientExtensions.Types;
using ClientLogic;
using ClientLogic.PublicLogic;
using CoreLogicC;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectKit.Sorter;
using Extensions.Enums;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;
using static Extensions.LocalSettingsModels.ProjectControlTableSettingsV3;
using Prism.Services.Dialogs;

namespace ClientProjectControl.Dialogs.ViewModels
{
    public class DialogDownloadDocumentationViewModel : PrismDialogBase
    {
        #region Bindings

        /// <summary>
        /// Scratch list refilled from the tree before each preview or load; it holds checked
        /// entries, deduplicated by BaseEntry.Id.
        /// </summary>
        private List<ITreeViewFileManagerEntry> selected_entries_list;
        private string comment;
        private bool is_cancel_button_enabled;
        private ProjectControlModel model;
        private CommonProjectKit kit;
        private CommonFileSorterConfiguration? selected_config_option;
        private bool is_config_description_visible;
        private bool is_checkboxes_enabled;
        private readonly IFileManagerLogic file_manager_logic;
        private readonly ClientExtensions.Contracts.Logic.FileManager.IFileManagerIOLogic file_manager_io_logic;
        private bool can_download;
        private bool is_comment_correct;
        private ObservableCollection<ProjectControlMoveFileInfoPreview> previews;
        private double middle_part_border_width;
        /// <summary>
        /// Holds a single root entry once initialized; the preview, selection and load code all
        /// read it as ItemsCollection[0].
        /// </summary>
        private ObservableCollection<ITreeViewFileManagerEntry> items_collection;

        public double MiddlePartBorderWidth 
        { 
            get => middle_part_border_width;
            set => SetProperty(ref middle_part_border_width, value);
        }

        public CommonProjectKit Kit
        {
            get => kit;
            set => SetProperty(ref kit, value);
        }
        /// <summary>
        /// Every settings read or write goes through this model, so it must be set before
        /// SelectedConfigOption, SaveWidth or the command handlers run.
        /// </summary>
        private ProjectControlModel Model
        {
            get => model;
            set => SetProperty(ref model, value);
        }

        public List<ITreeViewFileManagerEntry> SelectedEntriesList
        {
            get => selected_entries_list;
            set => SetProperty(ref selected_entries_list, value);
        }

        public string Comment
        {
            get => comment;
            set
            {
                // The stored value is updated before CheckAccess runs, so the check sees the new
                // comment.
                SetProperty(ref comment, value);
                CheckAccess();
            }
        }

        public bool IsCommentCorrect
        {
            get => is_comment_correct;
            set => SetProperty(ref is_comment_correct, value);
        }

        public bool IsCancelButtonEnabled
        {
            get => is_cancel_button_enabled;
            set => SetProperty(ref is_cancel_button_enabled, value);
        }

        public ObservableCollection<ProjectControlMoveFileInfoPreview> Previews
        {
            get => previews;
            set => SetProperty(ref previews, value);
        }

        public ObservableCollection<CommonFileSorterConfiguration> ConfigOptionsCollection { get; set; }

        public CommonFileSorterConfiguration? SelectedConfigOption
        {
            get => selected_config_option;
            set
            {
                // Every non-null assignment, including the ones made during initialization, starts
                // a new preview.
                SetProperty(ref selected_config_option, value);


                // Only a configuration with a Guid is persisted; choosing the entry with a null
                // Guid leaves the previously saved id in place.
                if (SelectedConfigOption != null && selected_config_option.Guid.HasValue)
                {
                    ProjectControlSettingsArgs args = Model.GetCurrentSettings();

                    args.SelectedDownloadConfigId = SelectedConfigOption.Guid;
                    Model.SaveSettings(args);
                }


                if (SelectedConfigOption != null)
                {
                    // Fire-and-forget: the setter returns before the preview finishes, and
                    // CheckAccess runs when it completes.
                    GeneralClass.ForgetSafely(GetPreviewAsync());
                }
            }
        }
        public bool IsConfigDescriptionVisible
        {
            get => is_config_description_visible;
            set => SetProperty(ref is_config_description_visible, value);
        }

        public bool IsCheckboxesEnabled
        {
            get => is_checkboxes_enabled;
            set => SetProperty(ref is_checkboxes_enabled, value);
        }
        public bool CanDownload
        {
            get => can_download;
            set => SetProperty(ref can_download, value);
        }

        public ObservableCollection<ITreeViewFileManagerEntry> ItemsCollection
        {
            get => items_collection;
            set => SetProperty(ref items_collection, value);
        }

        #endregion

        #region Commands

        public SyncCommand GetPathsCommand { get; }

        public SyncCommand<string> SetCommentCommand { get; }

        public SyncCommand<double> SaveWidthCommand { get; }

        public SyncCommand ShowConfigDescriptionCommand { get; }

        public SyncCommand UpdatePathsCommand { get; }
        #endregion

        public DialogDownloadDocumentationViewModel()
        {
            // SelectedEntriesList and Previews are created before Comment is assigned, because the
            // Comment setter calls CheckAccess, which reads both.
            ItemsCollection = new ObservableCollection<ITreeViewFileManagerEntry>();
            // Tree changes restart this timer instead of querying the preview at once; the preview
            // runs in the elapsed handler.
            interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(interrupter_OnTimerElapsed);
            file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic;
            file_manager_io_logic = LANROTOFileManager.Instace.FileManagerIOLogic;
            Previews = new ObservableCollection<ProjectControlMoveFileInfoPreview>();
            SelectedEntriesList = new List<ITreeViewFileManagerEntry>();
            ConfigOptionsCollection = new ObservableCollection<CommonFileSorterConfiguration>();
                        
            IsCheckboxesEnabled = true;
            Comment = "";

            SaveWidthCommand = new SyncCommand<double>(SaveWidth);

            UpdatePathsCommand = new SyncCommand(UpdatePathsCommand_);
            GetPathsCommand = new SyncCommand(getPathsCommand_);
            ShowConfigDescriptionCommand = new SyncCommand(ShowConfigDescriptionCommand_);

            SetCommentCommand = new SyncCommand<string>(SetCommentCommand_);

            AcceptAsyncCommand = new AsyncCommand(acceptCommand_);
            CancelAsyncCommand = new AsyncCommand(cancelCommand_);
        }

        private void SaveWidth(double obj)
        {
            ProjectControlSettingsArgs args = Model.GetCurrentSettings();

            // Writes only when the width moves by more than half a unit: stored 300 with new 300.3
            // saves nothing, while new 301 is saved.
            if (Math.Abs(args.DownloadingMiddlePartWidth - obj) > 0.5)
            {
                args.DownloadingMiddlePartWidth = obj;
                Model.SaveSettings(args);
            }
        }

        private readonly ITimerActionInterrupter interrupter;
        /// <summary>
        /// Async void adapter, so the timer callback can await the preview task.
        /// </summary>
        private async void interrupter_OnTimerElapsed()
        {
            await OnTimerElapsed();
        }
        private async Task OnTimerElapsed()
        {
            // The timer is stopped first so it does not fire again while the preview is running;
            // checkboxes stay disabled until the preview returns.
            interrupter.StopTimer();
            IsCheckboxesEnabled = false;
            await GetPreviewAsync();
            IsCheckboxesEnabled = true;
        }

        /// <summary>
        /// Download needs a non-blank comment, at least one selected folder, and no preview error
        /// other than None or DestinationNotDetermined. An empty Previews collection passes the
        /// error check.
        /// </summary>
        private void CheckAccess()
        {
            CanDownload = !string.IsNullOrWhiteSpace(Comment) &&
                          SelectedEntriesList.Count > 0 &&
                          Previews.All(preview => preview.ErrorsCollection.All(
                              error => error.ErrorType==SorterError.None || error.ErrorType == SorterError.DestinationNotDetermined));
            // IsCommentCorrect reflects only the comment test, independent of the selection and
            // preview errors.
            IsCommentCorrect = !string.IsNullOrWhiteSpace(Comment);
        }

        #region Initializing

        private async Task InitializeAsync()
        {
            // Cancel stays disabled while the draft directory is being located and read.
            IsCancelButtonEnabled = false;

            string? path_to_draft_dir = await ClientExceptionHandler.HandleMethodExceptions(
                Model.kit_logic.GetPathToDraftDirAsync(Kit.Id, CancellationToken.None));
            CommonFileSystemEntryFileManager? common_file_system_entry_file_manager = await ClientExceptionHandler.HandleMethodExceptions(
                file_manager_logic.GetFileSystemEntryAsync(
                    path_to_draft_dir, CancellationToken.None), task_before_catch: async () =>
                {
                    // If reading the draft directory entry throws, the dialog is cancelled before
                    // the exception is handled.
                    Cancel();
                });
            IsCancelButtonEnabled = true;

            // A null result or an entry without an Id also ends the dialog.
            if (common_file_system_entry_file_manager == null || common_file_system_entry_file_manager.Id == null)
            {
                Cancel();
                return;
            }

            // The root is expanded and explored with directories only, so the tree offers folders,
            // not files, for selection.
            ITreeViewFileManagerEntry? first_entry = new TreeViewFileManagerEntry(common_file_system_entry_file_manager,
                TreeViewFileManagerSelectionMods.ContainsMultiSelectedObjects);
            first_entry.IsExpanded = true;
            await first_entry.ExploreEntry(file_manager_logic,
                TreeViewFileManagerSelectionMods.ContainsMultiSelectedObjects,
                TreeViewFileManagerVisibilityMods.OnlyDirectories);

            ItemsCollection.Clear();
            ItemsCollection.Add(first_entry);
            // Restores check marks for entries whose ids are in SelectedEntriesList; with an empty
            // list nothing changes.
            await SetSelectedItemsAsync(ItemsCollection[0]);

            ConfigOptionsCollection.Clear();
            ConfigOptionsCollection.AddRange(await Model.kit_logic.GetConfigurationsAsync(CancellationToken.None));

            bool? can_cancel_sorting = await ClientExceptionHandler.HandleMethodExceptions(
                Model.kit_logic.CanCancelSorterAsync(CancellationToken.None));

            // When sorting can be skipped, an option with a null Guid is appended after the
            // server's configurations.
            if (can_cancel_sorting == true)
            {
                ConfigOptionsCollection.Add(new CommonFileSorterConfiguration(null,
                    "Без конфигурации",
                    "Файлы при предпросмотре и загрузке никак не сортируются",
                    "Файлы и папки загружаются в том виде, в котором они находятся в рабочей папке"));
            }

            ProjectControlSettingsArgs project_control_settings_args = Model.GetCurrentSettings();


            // Matches the saved id; if the saved id is null, this picks the option whose Guid is
            // null, if it is present.
            SelectedConfigOption = ConfigOptionsCollection.FirstOrDefault(configuration =>
                configuration.Guid == project_control_settings_args.SelectedDownloadConfigId);



            if (SelectedConfigOption == null)
            {
                // Falls back to the first option; First throws if the collection is empty, so at
                // least one configuration is required here.
                SelectedConfigOption = ConfigOptionsCollection.First();
            }

            // A stored width of zero or less means no saved value, and 300 is used.
            if (project_control_settings_args.DownloadingMiddlePartWidth <= 0d)
            {
                MiddlePartBorderWidth = 300d;
            }
            else
            {
                MiddlePartBorderWidth = project_control_settings_args.DownloadingMiddlePartWidth;
            }
            CheckAccess();
        }

        #region Downloading
        private async Task GetPreviewAsync()
        {
            // The list is rebuilt from the current check marks rather than updated incrementally.
            SelectedEntriesList.Clear();
            GetSelectedItems(ItemsCollection[0]);
            List<int> ids = new List<int>();

            foreach (ITreeViewFileManagerEntry? object_info in SelectedEntriesList)
            {
                // Collects distinct, non-null ids of checked entries; for example, checked entries
                // with ids 5, 5 and 7 yield [5, 7].
                if (ids.All(i => i != object_info.BaseEntry.Id) &&
                    object_info.BaseEntry.Id != null && object_info.IsChecked == true)
                {
                    ids.Add(object_info.BaseEntry.Id.Value);
                }
            }

            // On failure CanDownload is cleared and null is returned, so the early return keeps
            // the previous Previews.
            CommonMoveFileInfo[]? common_previews = await ClientExceptionHandler.HandleMethodExceptions(
                Model.kit_logic.SortPreviewAsync(ids.ToArray(), Kit.Id,
                    SelectedConfigOption?.Guid, CancellationToken.None), task_before_catch: async () =>
                {
                    CanDownload = false;
                });

            if (common_previews == null)
            {
                return;
            }

            // Sorted by destination, then source, so files headed for the same folder sit
            // together.
            List<ProjectControlMoveFileInfoPreview>? temp_ordered_list =
                common_previews.OrderBy(info => info.DestinationPath).ThenBy(info => info.SourceFullPath).Select(
                    info =>
                        new ProjectControlMoveFileInfoPreview(info)).ToList();


            List<ProjectControlMoveFileInfoPreview> info_previews = new List<ProjectControlMoveFileInfoPreview>(temp_ordered_list);

            // Each archive's contained files are inserted right after the archive, flagged as
            // archive files. IndexOf searches the growing list, so the position is still right
            // after earlier archives were expanded.
            foreach (ProjectControlMoveFileInfoPreview? preview in temp_ordered_list.Where(preview => preview.IsArchive))
            {
                List<ProjectControlMoveFileInfoPreview> archive_elements = new List<ProjectControlMoveFileInfoPreview>();
                foreach (CommonMoveFileInfo? file_info in preview.Preview!.Files)
                {
                    ProjectControlMoveFileInfoPreview archive_element =
                        new ProjectControlMoveFileInfoPreview(file_info)
                            { IsArchiveFile = true };
                    archive_elements.Add(archive_element);
                }

                int index_of = info_previews.IndexOf(preview);
                // Each insert goes to index_of + 1, which reverses the archive's file order: files
                // A, B, C end up as archive, C, B, A.
                foreach (ProjectControlMoveFileInfoPreview archive_element in archive_elements)
                {
                    info_previews.Insert(index_of + 1,
                        archive_element);
                }
            }


            // The bound collection is replaced on the UI thread through the dispatcher.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Previews.Clear();
                Previews.AddRange(info_previews);
            }));

            CheckAccess();
        }

        private async Task TryDownloadAsync()
        {
            CheckAccess();
            // The kit is looked up again because it may have been removed from the model while the
            // dialog was open; if it is gone, the dialog ends with Abort.
            ProjectControlKit? project_control_kit = Model.Kits.FirstOrDefault(controlKit =>
                !controlKit.IsEmpty && controlKit.Kit.Id == Kit.Id);
            if (project_control_kit == null)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoDialog(
                    "Выбранный комплект не найден. Возможно, он был удалён. Операция отменена.");
                End(ButtonResult.Abort);
                return;
            }
            // A non-null IdUserLoader marks a kit that already has a load, which requires
            // confirmation before loading again.
            bool reload_flag = project_control_kit.Kit.IdUserLoader != null;
            IsCancelButtonEnabled = false;
            IsCheckboxesEnabled = false;

            // SelectedEntriesList is cleared first, so only the folders ticked now are sent.
            SelectedEntriesList.Clear();
            GetSelectedItems(ItemsCollection[0]);
            // Ids are taken from every collected entry, without the null or duplicate filtering
            // done in GetPreviewAsync.
            int[] selected_items_id_array = SelectedEntriesList.Select(info => info.BaseEntry.Id!.Value).ToArray();

            ProjectControlSettingsArgs project_control_settings_args = Model.GetCurrentSettings();

            // The comment joins the saved history only if no identical string is already there;
            // the comparison is exact and case-sensitive.
            if (project_control_settings_args.DownloadingCommentsList.All(comm => comm != Comment))
            {
                project_control_settings_args.DownloadingCommentsList.Add(Comment);
                Model.SaveSettings(project_control_settings_args);
            }
            if (reload_flag)
            {
                bool? is_reloaded = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                    "Папка не пуста и будет очищена перед загрузкой. Продолжить?");
                // Only an explicit confirmation starts the load; a false or null answer skips it.
                if (is_reloaded == true)
                {
                    await ClientExceptionHandler.HandleMethodExceptions(
                        Model.kit_logic.SortAndLoadAsync(selected_items_id_array, Kit.Id, Comment,
                            SelectedConfigOption!.Guid, CancellationToken.None), async () =>
                        {
                            // If the load throws, CanDownload is cleared before the exception is
                            // handled.
                            CanDownload = false;
                        });
                }

                IsCancelButtonEnabled = true;
            }
            else
            {
                await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.SortAndLoadAsync(
                        selected_items_id_array, Kit.Id, Comment,
                        SelectedConfigOption!.Guid,
                        CancellationToken.None), async () =>
                    {
                        CanDownload = false;
                    });
            }
            // Controls are re-enabled and the download state recomputed whichever branch ran.
            CheckAccess();
            IsCancelButtonEnabled = true;
            IsCheckboxesEnabled = true;
        }

        /// <summary>
        /// Depth-first walk over the descendants of item; the item itself is never examined, so the
        /// root is never collected.
        /// </summary>
        private void GetSelectedItems(ITreeViewFileManagerEntry item)
        {
            for (int i = 0; i < item.Children.Count; i++)
            {
                ITreeViewFileManagerEntry? object_info = item.Children[i];
                // Dummy children are skipped along with their subtrees, since the recursion below
                // is also bypassed.
                if (object_info.IsDummy)
                {
                    continue;
                }

                if (object_info.IsChecked == true)
                {
                    if (SelectedEntriesList.All(info => info.BaseEntry.Id != object_info.BaseEntry.Id))
                    {
                        SelectedEntriesList.Add(object_info);
                    }
                }

                // Recursion also enters unchecked entries, so checked folders below an unchecked
                // parent are still collected.
                if (object_info.Children.Count > 0)
                {
                    GetSelectedItems(object_info);
                }

            }
        }

        /// <summary>
        /// The inverse of GetSelectedItems: it marks tree entries as checked when their ids appear
        /// in SelectedEntriesList. It only sets marks and never clears them.
        /// </summary>
        private async Task SetSelectedItemsAsync(ITreeViewFileManagerEntry item)
        {
            if (SelectedEntriesList.Count > 0)
            {
                foreach (ITreeViewFileManagerEntry? current_item in item.Children)
                {
                    if (current_item.IsDummy)
                    {
                        continue;
                    }

                    ITreeViewFileManagerEntry? previously_selected_item = SelectedEntriesList.FirstOrDefault(prev_item =>
                        prev_item.BaseEntry.Id == current_item.BaseEntry.Id);
                    if (previously_selected_item != null)
                    {
                        current_item.IsChecked = true;
                    }

                    if (current_item.Children.Count > 0)
                    {
                        await SetSelectedItemsAsync(current_item);
                    }

                }
            }
        }
        #endregion
        #endregion

        protected override void InitializeContent()
        {
            Title = "Загрузить файлы комплекта";
            // The kit id and the model come from dialog parameters under these keys; First throws
            // if the model has no non-empty kit with that id.
            int kit_id = Parameters.GetValue<int>("Int1");
            Model = Parameters.GetValue<ProjectControlModel>("Object1");
            ProjectControlSettingsArgs project_control_settings_args = Model.GetCurrentSettings();
            Kit = Model.Kits.First(projectKit =>
                !projectKit.IsEmpty && projectKit.Kit.Id == kit_id).Kit;

            IsConfigDescriptionVisible = project_control_settings_args.IsDownloadConfigDescriptionOpen;

            // Initialization continues asynchronously after this method returns.
            GeneralClass.ForgetSafely(InitializeAsync());
        }

        private void UpdatePathsCommand_()
        {
            // Restarting the timer on each call means a burst of check changes leads to one
            // preview when the timer elapses.
            interrupter.StartOrRestartTimer();
        }

        private void getPathsCommand_()
        {
            interrupter.StartOrRestartTimer();
        }

        private void ShowConfigDescriptionCommand_()
        {
            // The new visibility is persisted so the next dialog opens the description in the same
            // state.
            IsConfigDescriptionVisible = !IsConfigDescriptionVisible;
            ProjectControlSettingsArgs project_control_settings_args = Model.GetCurrentSettings();

            project_control_settings_args.IsDownloadConfigDescriptionOpen = IsConfigDescriptionVisible;

            Model.SaveSettings(project_control_settings_args);

        }

        private void SetCommentCommand_(string comm) => Comment = comm;

        private async Task acceptCommand_(object _)
        {
            // Accept runs after TryDownloadAsync returns, whether the load ran, was declined or
            // failed.
            await TryDownloadAsync();
            Accept();
        }

        private async Task cancelCommand_(object _)
        {
            Cancel();
        }
    }
}
