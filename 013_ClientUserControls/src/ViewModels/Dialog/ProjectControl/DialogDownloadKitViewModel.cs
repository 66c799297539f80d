/*
 * Drives a dialog for downloading a project kit. The user checks entries in the kit's draft
 * directory tree, picks a sorter configuration, previews where each file will go, enters a comment
 * and then starts a sort-and-load on the server. The constructor resolves the services, restores
 * per-project settings and starts InitializeAsync without awaiting it; that method loads the tree
 * root into Items, fills the configuration list and creates a one-second timer. Restarting that
 * timer debounces selection changes into a single GetPreviewAsync call, which rebuilds Previews,
 * and CheckAccess recomputes CanDownload after the comment or previews change. Per-project state
 * is read and saved through Model.table_settings.SettingsDictionary[Model.Project.Id], and Accept
 * or Cancel detach the event handlers and set the dialog result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using ClientCommand;
using ClientExtensions.Helpers;
using ClientExtensions.Models;
using ClientExtensions.Contracts.Logic.Dialog;
using ClientExtensions.Contracts.Logic.FileManager;
using ClientExtensions.Types;
using ClientLogic;
using ClientUserControls.AbstractClasses;
using ClientUserControls.Models.ProjectManager.ProjectControl;
using ClientUserControls.ViewModels.CommonItem.FileManager;
using CoreLogicC;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectKit.Sorter;
using Extensions.Enums.BackEnd;
using Extensions.Exceptions.Net;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.Logger;
using Extensions.LocalSettingsModels;
using Prism.Modularity;
using ReactiveUI;
using Timer = System.Timers.Timer;

namespace ClientUserControls.ViewModels.Dialog.ProjectControl
{
    public class DialogDownloadKitViewModel : DialogBaseAsync<bool>
    {
        /// <summary>
        /// Holds the draft directory tree. After a successful InitializeAsync it contains exactly
        /// one root, and every traversal in this class starts from Items[0].
        /// </summary>
        private ObservableCollection<FileSystemObjectInfo> items;
        /// <summary>
        /// Rebuilt by GetSelectedItems on each preview or download pass. It is also read by
        /// CheckAccess, which needs it non-empty before download is allowed.
        /// </summary>
        private List<FileSystemObjectInfo> selected_entries_list;

        private string comment;
        private IDialogCommonLogic dialog_element;

        private bool is_cancel_button_enabled;
        private ProjectControlModel model;

        private bool is_comment_popup_open;
        private CommonProjectKit kit;
        /// <summary>
        /// Stays null until InitializeAsync finishes, which is why the commands and Cancel use
        /// null-conditional or null-checked access.
        /// </summary>
        private Timer timer;
        private CommonFileSorterConfiguration selected_config_option;
        private double window_height;
        private double window_width;

        private bool is_config_description_visible;

        private bool is_checkboxes_enabled;
        private readonly IFileManagerLogic file_manager_logic;
        private readonly IFileManagerIOLogic file_manager_io_logic;
        private bool can_download;
        private bool is_comment_correct;

        public CommonProjectKit Kit
        {
            get => kit;
            set => this.RaiseAndSetIfChanged(ref kit, value);
        }

        private ProjectControlModel Model
        {
            get => model;
            set => this.RaiseAndSetIfChanged(ref model, value);
        }
        

        public ObservableCollection<FileSystemObjectInfo> Items
        {
            get => items;
            set => this.RaiseAndSetIfChanged(ref items, value);
        }

        public List<FileSystemObjectInfo> SelectedEntriesList
        {
            get => selected_entries_list;
            set => this.RaiseAndSetIfChanged(ref selected_entries_list, value);
        }

        /// <summary>
        /// Every assignment, including the initial empty string in the constructor, reruns
        /// CheckAccess so that CanDownload and IsCommentCorrect follow the text.
        /// </summary>
        public string Comment
        {
            get => comment;
            set
            {
                this.RaiseAndSetIfChanged(ref comment, value);
                CheckAccess();
            }
        }

        public bool IsCommentCorrect
        {
            get => is_comment_correct;
            set => this.RaiseAndSetIfChanged(ref is_comment_correct, value);
        }

        public bool IsCancelButtonEnabled
        {
            get => is_cancel_button_enabled;
            set => this.RaiseAndSetIfChanged(ref is_cancel_button_enabled, value);
        }
        
        public ObservableCollection<DownloadComment> CommentsCollection { get; set; }

        public bool IsCommentPopupOpen
        {
            get => is_comment_popup_open;
            set => this.RaiseAndSetIfChanged(ref is_comment_popup_open, value);
        }

        public IAsyncCommand MyAcceptCommand { get; }
        public SyncCommand GetPathsCommand { get; }
        public SyncCommand<string> SetCommentCommand { get; }
        public SyncCommand SearchInCommentsCommand { get; }
        public SyncCommand ShowConfigDescriptionCommand { get; }
        public IAsyncCommand UpdatePathsCommand { get; }

        public ObservableCollection<ProjectControlMoveFileInfoPreview> Previews { get; set; }
        public ObservableCollection<CommonFileSorterConfiguration> ConfigOptionsCollection { get; set; }

        /// <summary>
        /// Only an option with a Guid is persisted as the project's download configuration.
        /// Selecting an option whose Guid is null, such as the no-configuration entry, leaves the
        /// stored id unchanged, and selecting any option does not by itself request a new preview.
        /// </summary>
        public CommonFileSorterConfiguration SelectedConfigOption
        {
            get => selected_config_option;
            set
            {
                this.RaiseAndSetIfChanged(ref selected_config_option, value);
                if (SelectedConfigOption != null && selected_config_option.Guid.HasValue)
                {
                    Model.table_settings.SettingsDictionary[Model.Project.Id].SelectedDownloadConfigId =
                        SelectedConfigOption.Guid;
                    Model.local_settings.SaveState<ProjectControlTableSettingsV2>(model.table_settings);
                }
            }
        }

        public double WindowHeight
        {
            get => window_height;
            set => this.RaiseAndSetIfChanged(ref window_height, value);
        }

        public double WindowWidth
        {
            get => window_width;
            set => this.RaiseAndSetIfChanged(ref window_width, value);
        }

        public bool IsConfigDescriptionVisible
        {
            get => is_config_description_visible;
            set => this.RaiseAndSetIfChanged(ref is_config_description_visible, value);
        }

        public bool IsCheckboxesEnabled
        {
            get => is_checkboxes_enabled;
            set => this.RaiseAndSetIfChanged(ref is_checkboxes_enabled, value);
        }

        public bool CanDownload
        {
            get => can_download;
            set => this.RaiseAndSetIfChanged(ref can_download, value);
        }

        /// <summary>
        /// The model argument must be a ProjectControlModel whose SettingsDictionary already has an
        /// entry for Model.Project.Id. Otherwise the as-cast yields null or the dictionary lookup
        /// throws.
        /// </summary>
        public DialogDownloadKitViewModel(int kit_id, object model, DialogBaseData dialog_base_data) : 
            base(dialog_base_data)
        {
            dialog_element = LANROTODialog.Instace.DialogCommonLogic;
            file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic;
            file_manager_io_logic = LANROTOFileManager.Instace.FileManagerIOLogic;
            this.Model = model as ProjectControlModel;
            IsCommentPopupOpen = false;
            IsCheckboxesEnabled = true;
            CommentsCollection = new ObservableCollection<DownloadComment>();
            Previews = new ObservableCollection<ProjectControlMoveFileInfoPreview>();
            Items = new ObservableCollection<FileSystemObjectInfo>();
            SelectedEntriesList = new List<FileSystemObjectInfo>();
            ConfigOptionsCollection = new ObservableCollection<CommonFileSorterConfiguration>();
            // This assignment must come after SelectedEntriesList and Previews are created,
            // because the Comment setter runs CheckAccess, which reads both collections.
            Comment = ""; 

            (double width, double height) = SetDialogWindowSizeHelper.SetDialogWindowSize(80);
            WindowWidth = width;
            WindowHeight = height;

            // Guarantees a non-null comment history for the project, so the suggestion loop below
            // and the Add in TryDownloadAsync can use it directly. The new empty list is persisted
            // at once.
            if (Model.table_settings.SettingsDictionary[Model.Project.Id]
                .DownloadingCommentsList == null)
            {
                Model.table_settings.SettingsDictionary[Model.Project.Id]
                    .DownloadingCommentsList = new List<string>();
                Model.local_settings.SaveState<ProjectControlTableSettingsV2>(
                    Model.table_settings);
            }

            // This subscription is removed again in Accept and Cancel, so the main window does not
            // keep raising events into a closed dialog.
            if (Application.Current.MainWindow != null)
                Application.Current.MainWindow.SizeChanged += MainWindow_SizeChanged;

            // Each stored comment becomes a suggestion that starts out visible;
            // SearchInCommentsCommand later filters them by the typed text.
            foreach (string s in Model.table_settings.SettingsDictionary[Model.Project.Id].DownloadingCommentsList)
            {
                CommentsCollection.Add(new DownloadComment { Comment = s, IsVisible = true });
            }

            // First throws if the model's kit list has no kit with kit_id, so the caller must pass
            // the id of a loaded kit.
            this.Kit = Model.KitsList.First(projectKit => projectKit.Id == kit_id);
            IsConfigDescriptionVisible = Model.table_settings.SettingsDictionary[Model.Project.Id]
                .IsDownloadConfigDescriptionOpen;

            // Runs concurrently with the rest of the constructor and with early user input.
            // Commands can therefore fire before the timer exists, and their timer?. calls then do
            // nothing.
            InitializeAsync().ForgetSafely();

            // Disables the checkboxes, walks the tree and then restarts the timer. Timer_Elapsed
            // re-enables the checkboxes once the resulting preview has been built.
            UpdatePathsCommand = new AsyncCommand(async o =>
            {
                IsCheckboxesEnabled = false;
                await UpdateAllEntriesAsync(Items[0]);
                timer?.Stop();
                timer?.Start();
            });

            // Toggles the description panel and saves the new state, so the panel reopens the same
            // way for this project.
            ShowConfigDescriptionCommand = new SyncCommand(() =>
            {
                IsConfigDescriptionVisible = !IsConfigDescriptionVisible;
                Model.table_settings.SettingsDictionary[Model.Project.Id].IsDownloadConfigDescriptionOpen =
                    IsConfigDescriptionVisible;
                Model.local_settings.SaveState<ProjectControlTableSettingsV2>(this.model.table_settings);
            });

            // Debounces selection changes. Stop followed by Start restarts the 1000 ms countdown,
            // so toggles at 0, 300 and 600 ms produce a single preview at about 1600 ms.
            GetPathsCommand = new SyncCommand(() =>
            {
                timer?.Stop();
                timer?.Start();
            });

            MyAcceptCommand = new AsyncCommand(async o => await TryDownloadAsync());

            // Choosing a suggestion goes through the Comment setter, which reruns CheckAccess, and
            // then closes the popup.
            SetCommentCommand = new SyncCommand<string>(comm =>
            {
                Comment = comm;
                IsCommentPopupOpen = false;
            });


            // Filtering starts at two characters. With history "release" and "fix build", typing
            // "re" keeps only "release" visible and opens the popup, while typing "zz" hides every
            // entry and closes it again. Contains is case-sensitive here.
            SearchInCommentsCommand = new SyncCommand(() =>
            {
                if (!string.IsNullOrWhiteSpace(Comment) && Comment.Length > 1)
                {
                    foreach (DownloadComment downloadComment in CommentsCollection)
                    {
                        downloadComment.IsVisible =
                            downloadComment.Comment != null && downloadComment.Comment.Contains(Comment);
                    }

                    IsCommentPopupOpen = true;

                    if (CommentsCollection.All(downloadComment => !downloadComment.IsVisible))
                    {
                        IsCommentPopupOpen = false;
                    }
                }
                else
                {
                    IsCommentPopupOpen = false;
                }
            });
        }

        /// <summary>
        /// Recomputes the dialog size with the same helper the constructor uses.
        /// </summary>
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(MainWindow_SizeChanged)}: Object sender={sender}; " +
                                           $"SizeChangedEventArgs e={e};");
            (double width, double height) = SetDialogWindowSizeHelper.SetDialogWindowSize(80);
            WindowWidth = width;
            WindowHeight = height;
            Log.Instance.ForMethod().Debug("End MainWindow_SizeChanged: Return void");
        }

        /// <summary>
        /// CanDownload needs a non-blank comment, at least one collected entry, and every preview
        /// error of type None or DestinationNotDetermined. An empty Previews collection passes the
        /// last test, because All on an empty sequence is true.
        /// </summary>
        private void CheckAccess()
        {
            Log.Instance.ForMethod().Debug("Begin CheckAccess");
            CanDownload = !string.IsNullOrWhiteSpace(Comment) &&
                          SelectedEntriesList.Count > 0 &&
                          Previews.All(preview => preview.ErrorsCollection.All(error => 
                                                    error.ErrorType == SorterError.None || 
                                                    error.ErrorType == SorterError.DestinationNotDetermined));
            IsCommentCorrect = !string.IsNullOrWhiteSpace(Comment);
            Log.Instance.ForMethod().Debug("End CheckAccess: Return void");
        }
        
        
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread. The handler stops the
        /// timer first so that each restart yields exactly one preview, and it keeps the checkboxes
        /// disabled while the preview request runs.
        /// </summary>
        private async void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(Timer_Elapsed)}: Object sender={sender}; " +
                                           $"System.Timers.ElapsedEventArgs e={e};");
            timer.Stop();
            IsCheckboxesEnabled = false;
            await GetPreviewAsync();
            IsCheckboxesEnabled = true;
            Log.Instance.ForMethod().Debug("End Timer_Elapsed: Return void");
        }

        /// <summary>
        /// Keeps Cancel disabled until the draft directory has been resolved. A missing entry, or
        /// one without an Id, closes the dialog through Cancel, and an access-denied fault shows
        /// its message before cancelling.
        /// </summary>
        internal async Task InitializeAsync()
        {
            Log.Instance.ForMethod().Debug("Begin InitializeAsync");
            IsCancelButtonEnabled = false;

            CommonFileSystemEntryFileManager common_file_system_entry_file_manager;
            try
            {
                string path_to_draft_dir = await Model.kit_logic.GetPathToDraftDirAsync(Kit.Id, CancellationToken.None);
                common_file_system_entry_file_manager = await file_manager_logic
                                                                   .GetFileSystemEntryAsync(path_to_draft_dir, CancellationToken.None);
                IsCancelButtonEnabled = true;
                if (common_file_system_entry_file_manager == null || !common_file_system_entry_file_manager.Id.HasValue)
                {
                    Cancel();
                    Log.Instance.ForMethod().Debug("End InitializeAsync: Return void");
                    return;
                }

                FileSystemObjectInfo object_info = new FileSystemObjectInfo(
                    file_manager_logic,
                    file_manager_io_logic,
                    common_file_system_entry_file_manager,
                    null);
                
                await object_info.InitializeAsync();
                
                // Replaces any previous content so that Items[0] is always the freshly loaded
                // root.
                Items.Clear();
                Items.Add(object_info);
            }
            catch (FaultException<AccessDeniedException> e)
            {
                IsCheckboxesEnabled = false;
                Log.Instance.ForMethod().Error(e);
                await dialog_element.ShowInformationAsync(DialogControlName.ChildWindow,
                                             new DialogBaseData("Предупреждение",
                                                                e.Message,
                                                                "Ок", null));
                Cancel();
                return;
            }

            // Re-checks tree nodes whose ids are already in SelectedEntriesList; an empty list
            // leaves the tree untouched.
            await SetSelectedItemsAsync(Items[0]);
            ConfigOptionsCollection.Clear();
            ConfigOptionsCollection.AddRange(await Model.kit_logic.GetConfigurationsAsync(CancellationToken.None));

            // The no-configuration option, with a null Guid, is appended last and only when the
            // server reports that sorting can be cancelled.
            if (await Model.kit_logic.CanCancelSorterAsync(CancellationToken.None))
            {
                ConfigOptionsCollection.Add(
                    new CommonFileSorterConfiguration(
                        null,
                        "Без конфигурации",
                        "Файлы при предпросмотре и загрузке никак не сортируются",
                        "Файлы и папки загружаются в том виде, в котором они находятся в рабочей папке"));
            }

            // Restores the saved configuration for the project. If no option matches, the result
            // is null and previews are then requested with a null configuration Guid.
            SelectedConfigOption = ConfigOptionsCollection.FirstOrDefault(configuration =>
                configuration.Guid == Model.table_settings.SettingsDictionary[Model.Project.Id]
                    .SelectedDownloadConfigId);
            // The timer is created without being started, so the first preview appears only after
            // a selection change or command restarts it.
            timer = new Timer(1000);
            timer.Elapsed += Timer_Elapsed;
            CheckAccess();
        }

        /// <summary>
        /// Collects the checked entries, sends their distinct ids to the server and rebuilds
        /// Previews from the answer. Entries without an Id are left out of the request.
        /// </summary>
        private async Task GetPreviewAsync()
        {
            Log.Instance.ForMethod().Debug("Begin GetPreviewAsync");
            SelectedEntriesList.Clear();
            GetSelectedItems(Items[0]);
            List<int> ids = new List<int>();

            foreach (FileSystemObjectInfo object_info in SelectedEntriesList)
            {
                if (!ids.Any(i => i == object_info.BaseEntry.Id) && object_info.BaseEntry.Id.HasValue &&
                    object_info.IsChecked)
                {
                    ids.Add(object_info.BaseEntry.Id.Value);
                }
            }

            // Dispatcher.Invoke with an async lambda returns that lambda's Task, which is awaited
            // here. The server call and all changes to the bound Previews collection therefore run
            // on the UI thread.
            await Application.Current.Dispatcher.Invoke(async () =>
            {
                try
                {
                    // Previews is cleared only after this call succeeds, so on any of the caught
                    // faults the previous preview stays on screen.
                    CommonMoveFileInfo[] previews = await Model.kit_logic.SortPreviewAsync(ids.ToArray(), Kit.Id, 
                                                                                           SelectedConfigOption?.Guid, 
                                                                                           CancellationToken.None);
                    Previews.Clear();
                    // Sorts by destination path and then by source path, so files going to the
                    // same folder are grouped together.
                    IEnumerable<ProjectControlMoveFileInfoPreview> info_previews = previews
                                                                                   .OrderBy(info => info.DestinationPath)
                                                                                   .ThenBy(info => info.SourceFullPath)
                                                                                   .Select(info => new ProjectControlMoveFileInfoPreview(info));
                    Previews.AddRange(info_previews);
                    //раскрываем архив 
                    for (int i = 0; i < Previews.Count; i++)
                    {
                        ProjectControlMoveFileInfoPreview preview = Previews[i];
                        if (preview.IsArchive)
                        {
                            foreach (CommonMoveFileInfo file_info in preview.Preview.Files)
                            {
                                ProjectControlMoveFileInfoPreview archive_element = new ProjectControlMoveFileInfoPreview(file_info)
                                {
                                    IsArchiveFile = true
                                };
                                Previews.Add(archive_element);
                                // Each archive file is appended and then moved to i + 1, so the
                                // files appear right after their archive in reverse order: files A
                                // and B of an archive at index 2 end up as archive, B, A.
                                Previews.Move(Previews.IndexOf(archive_element), i + 1);
                            }
                        }
                    }
                }
                catch (FaultException<KitDoesNotAllowThisActionException> e)
                {
                    Log.Instance.ForMethod().Error(e);
                    CanDownload = false;
                    // Falls back to the first configuration option; the setter persists it if it
                    // has a Guid.
                    SelectedConfigOption = ConfigOptionsCollection[0];
                    await dialog_element.ShowInformationAsync(DialogControlName.ChildWindow,
                                                 new DialogBaseData("Предупреждение",
                                                                    e.Message,
                                                                    "Ок", null));
                }
                catch (FaultException<AccessDeniedException> e)
                {
                    Log.Instance.ForMethod().Error(e);
                    CanDownload = false;
                    await dialog_element.ShowInformationAsync(DialogControlName.ChildWindow,
                                                 new DialogBaseData("Предупреждение",
                                                                    e.Message,
                                                                    "Ок", null));
                    SelectedConfigOption = ConfigOptionsCollection.First();
                }
                catch (FaultException<LimitExceededException> e)
                {
                    Log.Instance.ForMethod().Error(e);
                    CanDownload = false;
                    await dialog_element.ShowInformationAsync(DialogControlName.ChildWindow,
                                                 new DialogBaseData("Предупреждение",
                                                                    e.Message,
                                                                    "Ок", null));
                }
            });
            // Recomputes CanDownload from the current comment, selection and previews once the
            // dispatcher work has finished.
            CheckAccess();
            Log.Instance.ForMethod().Debug("End GetPreviewAsync: Return void");
        }

        /// <summary>
        /// Validates, recollects the selection, records the comment in history and then asks the
        /// server to sort and load. If the kit already has a loader, the user must first confirm
        /// that the target folder will be cleared.
        /// </summary>
        private async Task TryDownloadAsync()
        {
            Log.Instance.ForMethod().Debug("Begin TryDownloadAsync");
            CheckAccess();
            // A kit whose IdUserLoader is set has already been loaded, which leads to the
            // clear-before-load confirmation below.
            bool reload_flag = Model.KitsList.First(kit => kit.Id == Kit.Id).IdUserLoader.HasValue;
            IsCancelButtonEnabled = false;
            IsCheckboxesEnabled = false;
            SelectedEntriesList.Clear();
            GetSelectedItems(Items[0]);
            // Id.Value throws for any collected entry without an Id, so every checked node must
            // carry one.
            int[] selected_items_id_array = SelectedEntriesList.Select(info => info.BaseEntry.Id.Value).ToArray();

            // The comment is added to history before the load is attempted, so it is kept even if
            // the user declines or the server rejects the request. The duplicate check is an exact
            // string comparison.
            if (Model.table_settings.SettingsDictionary[Model.Project.Id].DownloadingCommentsList
                    .All(comm => comm != Comment))
            {
                Model.table_settings.SettingsDictionary[Model.Project.Id].DownloadingCommentsList
                    .Add(Comment);
                Model.local_settings.SaveState<ProjectControlTableSettingsV2>(Model.table_settings);
            }

            try
            {
                if (reload_flag)
                {
                    bool is_reloaded = await dialog_element.ShowConfirmationAsync(DialogControlName.ChildWindow,
                                                                 new DialogBaseData("Внимание",
                                                                                    "Папка не пуста и будет очищена перед загрузкой. Продолжить?",
                                                                                    "Ок", "Отмена"));
                    // If the user declines, the dialog stays open and only the Cancel button is
                    // re-enabled here.
                    if (is_reloaded)
                    {
                        await Model.kit_logic.SortAndLoadAsync(selected_items_id_array, Kit.Id, Comment, SelectedConfigOption?.Guid, CancellationToken.None);
                        Accept();
                    }

                    IsCancelButtonEnabled = true;
                }
                else
                {
                    await Model.kit_logic.SortAndLoadAsync(selected_items_id_array, Kit.Id, Comment, SelectedConfigOption?.Guid, CancellationToken.None);
                    Accept();
                }
            }
            catch (FaultException<KitDoesNotAllowThisActionException> e)
            {
                Log.Instance.ForMethod().Error(e);
                CanDownload = false;
                await dialog_element.ShowInformationAsync(DialogControlName.ChildWindow,
                                             new DialogBaseData("Предупреждение",
                                                                e.Message,
                                                                "Ок", null));
            }
            catch (FaultException<AccessDeniedException> e)
            {
                Log.Instance.ForMethod().Error(e);
                CanDownload = false;
                await dialog_element.ShowInformationAsync(DialogControlName.ChildWindow,
                                             new DialogBaseData("Предупреждение",
                                                                e.Message,
                                                                "Ок", null));
            }
            catch (FaultException<LimitExceededException> e)
            {
                Log.Instance.ForMethod().Error(e);
                CanDownload = false;
                await dialog_element.ShowInformationAsync(DialogControlName.ChildWindow,
                                             new DialogBaseData("Предупреждение",
                                                                e.Message,
                                                                "Ок", null));
            }
            catch (FaultException<IncorrectNameException> e)
            {
                Log.Instance.ForMethod().Error(e);
                CanDownload = false;
                await dialog_element.ShowInformationAsync(DialogControlName.ChildWindow,
                                             new DialogBaseData("Предупреждение",
                                                                e.Message,
                                                                "Ок", null));
                // After a name fault the timer is restarted, so a fresh preview is built about a
                // second later.
                timer?.Stop();
                timer?.Start();
            }

            // Runs after Accept as well as after a fault, restoring the controls' enabled state in
            // every path that reaches here.
            CheckAccess();
            IsCancelButtonEnabled = true;
            IsCheckboxesEnabled = true;
            Log.Instance.ForMethod().Debug("End TryDownloadAsync: Return void");
        }

        /// <summary>
        /// Performs a depth-first walk below the given node, excluding the node itself. Dummy nodes
        /// are skipped together with their subtrees, and checked nodes are collected in visiting
        /// order.
        /// </summary>
        private void GetSelectedItems(FileSystemObjectInfo item)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(GetSelectedItems)}: FileSystemObjectInfo item={item};");
            for (int i = 0; i < item.Children.Count; i++)
            {
                FileSystemObjectInfo object_info = item.Children[i];

                if (object_info.IsDummy)
                {
                    continue;
                }

                // Entries are matched by id, so a node already collected on a previous pass is not
                // added again; callers clear the list before each collecting pass.
                if (object_info.IsChecked &&
                    SelectedEntriesList.All(info =>
                        info.BaseEntry.Id != object_info.BaseEntry.Id))
                {
                    SelectedEntriesList.Add(object_info);
                }

                if (object_info.Children.Count > 0)
                {
                    GetSelectedItems(object_info);
                }
            }
            Log.Instance.ForMethod().Debug("End GetSelectedItems: Return void");
        }

        /// <summary>
        /// Only ever sets IsChecked to true and never clears it. It recurses into every non-dummy
        /// child that has children, matching nodes by BaseEntry.Id.
        /// </summary>
        private async Task SetSelectedItemsAsync(FileSystemObjectInfo item)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(SetSelectedItemsAsync)}: FileSystemObjectInfo item={item};");
            if (SelectedEntriesList.Count > 0)
            {
                foreach (FileSystemObjectInfo current_item in item.Children)
                {
                    if (current_item.IsDummy) continue;
                    FileSystemObjectInfo previously_selected_item =
                        SelectedEntriesList.FirstOrDefault(prev_item =>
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
            Log.Instance.ForMethod().Debug("End SetSelectedItemsAsync: Return void");
        }

        /// <summary>
        /// Walks every non-dummy node depth-first, awaiting one child at a time, and stops at dummy
        /// nodes.
        /// </summary>
        private async Task UpdateAllEntriesAsync(FileSystemObjectInfo item)
        {
            Log.Instance.ForMethod().Debug($"Begin {nameof(UpdateAllEntriesAsync)}: FileSystemObjectInfo item={item};");
            if (item.IsDummy)
            {
                Log.Instance.ForMethod().Debug("End UpdateAllEntriesAsync: Return void");
                return;
            }

            for (int index = 0; index < item.Children.Count; index++)
            {
                FileSystemObjectInfo object_info = item.Children[index];
                await UpdateAllEntriesAsync(object_info);
            }
        }

        /// <summary>
        /// Returns true unconditionally; whether a download may start is tracked separately in
        /// CanDownload.
        /// </summary>
        protected override bool CanAccept()
        {
            Log.Instance.ForMethod().Debug("Begin CanAccept");
            return true;
        }

        /// <summary>
        /// Detaches the timer and window handlers and drops the dialog service reference before
        /// SetResult(true) completes the dialog. It dereferences the timer, so it expects
        /// InitializeAsync to have created it.
        /// </summary>
        protected override void Accept()
        {
            Log.Instance.ForMethod().Debug("Begin Accept");
            timer.Elapsed -= Timer_Elapsed;
            if (Application.Current.MainWindow != null)
                Application.Current.MainWindow.SizeChanged -= MainWindow_SizeChanged;
            dialog_element = null;
            SetResult(true);
            Log.Instance.ForMethod().Debug("End Accept: Return void");
        }

        /// <summary>
        /// The timer null check is needed because InitializeAsync can call Cancel before the timer
        /// is created. The cleanup otherwise mirrors Accept, and the dialog ends with
        /// SetResult(false).
        /// </summary>
        protected override void Cancel()
        {
            Log.Instance.ForMethod().Debug("Begin Cancel");
            if (timer != null)
            {
                timer.Elapsed -= Timer_Elapsed;
            }

            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.SizeChanged -= MainWindow_SizeChanged;
            }

            dialog_element = null;
            SetResult(false);
            Log.Instance.ForMethod().Debug("End Cancel: Return void");
        }
    }
}
