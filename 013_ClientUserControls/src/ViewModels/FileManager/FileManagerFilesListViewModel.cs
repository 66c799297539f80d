/*
 * Keeps the file list of one file manager panel in step with the server: it builds the rows for
 * the opened folder, sorts them, tracks the selection and refreshes rows in place. Update and
 * UpdateFileList rebuild the whole list when a folder is opened. StartUpdate re-reads the current
 * folder and hands its child Ids to UpdateFilesListOnRefreshEventAsync, which deletes, updates or
 * adds single rows. StartUpdate is triggered by mouse moves, selection changes, an aggregator
 * event, a return to the main page and the create, paste and drop commands. Two dispatcher timers
 * limit how often the mouse and selection triggers fire, and a semaphore runs refreshes one at a
 * time.
 */
using ClientCommand;
using ClientExtensions;
using ClientExtensions.Contracts;
using ClientExtensions.Contracts.FileManager;
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Logic.FileManager;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientExtensions.Types;
using ClientLogic;
using ClientUserControls.AbstractClasses;
using Extensions;
using Extensions.Classes;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ClientLogic.Events;
using Prism;
using Prism.Events;
using Prism.Ioc;

namespace ClientUserControls.ViewModels.FileManager;

public sealed class FileManagerFilesListViewModel : FileManagerBase
{
    /// <summary>
    /// Blocks mouse-move refreshes until it fires; its callback sets can_update_on_mouse_move back
    /// to true 10 seconds after the last start or restart.
    /// </summary>
    private ITimerActionInterrupter interrupter_on_mouse_move;
    /// <summary>
    /// Same role as the mouse-move interrupter, but for selection changes, with a 2 second window.
    /// </summary>
    private ITimerActionInterrupter interrupter_on_selection;
    private IFileManagerPanelLogic panel_logic;
    private readonly IFileManagerTab tab;
    private readonly FileManagerSearchViewModel search;
    /// <summary>
    /// Path of the folder shown before the current one; UpdateFileList uses it to reselect the
    /// folder just left, e.g. going up from \Docs\Reports to \Docs selects the \Docs\Reports row.
    /// </summary>
    private string previous_entry_path = "";
    /// <summary>
    /// Id given to the synthetic ".." row; the sort, selection and refresh code use it to recognise
    /// that row and leave it out.
    /// </summary>
    private const int NoSelectEntryId = -1;
    /// <summary>
    /// Set only by Update from the opened entry's Id; the refresh compares each entry's parent Id
    /// with it to spot entries moved to another folder.
    /// </summary>
    private int? current_folder_id;
    public int? CurrentFolderId
    {
        get => current_folder_id;
        private set => current_folder_id = value;
    }
    private CommonFileSystemEntryFileManager current_entry;
    public CommonFileSystemEntryFileManager CurrentEntry
    {
        get => current_entry;
        set => SetProperty(ref current_entry, value);
    }
    private bool in_active_panel;
    public bool InActivePanel
    {
        get => in_active_panel;
        private set => SetProperty(ref in_active_panel, value);
    }
    private string entry_path;
    public string EntryPath
    {
        get => entry_path;
        private set => SetProperty(ref entry_path, value);
    }
    private int items_count;
    public int ItemsCount
    {
        get => items_count;
        set => SetProperty(ref items_count, value);
    }
    public ObservableCollection<FileManagerFilesListItemViewModel> Items { get; set; }
    private readonly IFileManagerIOLogic file_manager_io_logic;

    private IFileManagerFilesListItemLogic selected_entry;
    public IFileManagerFilesListItemLogic SelectedEntry
    {
        get => selected_entry;
        set => SetProperty(ref selected_entry, value);
    }
    /// <summary>
    /// Plain list that raises no change notifications, so its size is mirrored into
    /// SelectedEntriesCount after every selection change.
    /// </summary>
    private List<IFileManagerFilesListItemLogic> selected_entries;
    public List<IFileManagerFilesListItemLogic> SelectedEntries
    {
        get => selected_entries;
        private set => selected_entries = value;
    }
    private int selected_entries_count;
    public int SelectedEntriesCount
    {
        get => selected_entries_count;
        private set => SetProperty(ref selected_entries_count, value);
    }
    private bool is_loading;
    public bool IsLoading
    {
        get => is_loading;
        set => SetProperty(ref is_loading, value);
    }
    private string list_state_message;
    public string ListStateMessage
    {
        get => list_state_message;
        set => SetProperty(ref list_state_message, value);
    }
    private bool is_step_from_client;
    public bool IsStepFromClient
    {
        get => is_step_from_client;
        set => SetProperty(ref is_step_from_client, value);
    }

    private bool can_update_on_mouse_move = true;
    private bool can_update_on_selection = true;
    public IAsyncCommand PastePathCommand { get; }
    public SyncCommand<SortingType> SortCommand { get; }
    public IAsyncCommand<FileManagerFilesListItemViewModel> ActivateEntryAsyncCommand { get; }
    public IAsyncCommand GoToParentEntryAsyncCommand { get; }
    public SyncCommand SetActivePanelCommand { get; }
    public SyncCommand MouseMoveCommand { get; }
    public SyncCommand<(FileManagerFilesListItemViewModel[] current_items, FileManagerFilesListItemViewModel[] old_items)> SelectionChangedCommand { get; }
    public IAsyncCommand<string[]> DropEntryAsyncCommand { get; }
    public IAsyncCommand CreateDirAsyncCommand { get; }
    public IAsyncCommand CreateFileAsyncCommand { get; }

    private readonly Prism.Events.IEventAggregator event_aggregator;

    /// <summary>
    /// SemaphoreSlim для последовательной обработки обновлений файлового списка.
    /// </summary>
    private SemaphoreSlim semaphore_slim = new SemaphoreSlim(1);

    public FileManagerFilesListViewModel(IFileManagerPanelLogic panel_logic, IFileManagerTab tab, FileManagerSearchViewModel search)
    {
        // Prism: resolve & subscribe, and store the reference
        event_aggregator = ContainerLocator.Current.Resolve<IEventAggregator>();
        // OnElementUpdate runs on each publish of this event and forces an immediate refresh.
        event_aggregator.GetEvent<CostilDljaObnovlenii>().Subscribe(OnElementUpdate);

        Items = new ObservableCollection<FileManagerFilesListItemViewModel>();

        file_manager_io_logic = LANROTOFileManager.Instace.FileManagerIOLogic;

        this.panel_logic = panel_logic ?? throw new ArgumentNullException(nameof(panel_logic));
        this.panel_logic.OnPanelActivationChanged += PanelLogic_OnPanelActivationChanged;
       
        interrupter_on_mouse_move = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(() => can_update_on_mouse_move = true, TimeSpan.FromSeconds(10));
        interrupter_on_selection = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(() => can_update_on_selection = true, TimeSpan.FromSeconds(2));
        this.tab = tab ?? throw new ArgumentNullException(nameof(tab));
        Application.Current.Deactivated += Current_Application_Deactivated;
        LANROTONavigation.Instace.NavigationLogic.OnChangeMainPage += NavigationLogic_OnChangeMainPage;
        this.search = search ?? throw new ArgumentNullException(nameof(search));
        this.search.OnStatusChanged += Search_OnStatusChanged;
        // ItemsCount leaves out the ".." row: inside a folder other than the root with 3 entries,
        // Items holds 4 rows and ItemsCount is 3, while search results and the root list have no
        // ".." row and are counted in full.
        Items.CollectionChanged += (_,_) => 
        {
            if (search.IsActive)
            {
                ItemsCount = Items.Count;
            }
            else
            {
                if (EntryPath == @"\")
                {
                    ItemsCount = Items.Count;
                }
                else
                {
                    ItemsCount = Items.Count - 1;
                }
            }
        };
        SelectedEntries = new List<IFileManagerFilesListItemLogic>();
        var item_sort = new FileItemSort();
        // Rebuilds Items from a snapshot: the rows are copied, the collection is cleared, and
        // directories and files are added back in the order chosen by sorting_type.
        SortCommand = new SyncCommand<SortingType>(execute: sorting_type => {
            // Создаём копию содержимого Items для сортировки
            var currentItems = new ObservableCollection<FileManagerFilesListItemViewModel>(Items);
            Items.Clear(); // Очищаем старую коллекцию

            // Сортируем папки и файлы
            var directories = currentItems.Where(model => model.CommonEntry.IsDirectory).Select(model => model);
            var files = currentItems.Where(model => !(model.CommonEntry).IsDirectory).Select(model => model);

            switch (sorting_type)
            {
                case SortingType.Name:
                    // FileItemSort decides which of the two delegates runs; ascending puts
                    // directories before files, descending puts files before directories.
                    item_sort.Sort(sorting_type,
                        ascending_sort_func: () =>
                        {
                            // The key is Name with every "." + FileType removed, e.g. Name
                            // "a.b.txt" with FileType "txt" gives "a.b"; NaturalStringComparer
                            // orders the keys.
                            Items.AddRange(directories.OrderBy(model => (model.CommonEntry).Name.Replace("." + model.FileType, ""), new NaturalStringComparer()));
                            return Items.AddRange(files.OrderBy(model => (model.CommonEntry).Name.Replace("." + model.FileType, ""), new NaturalStringComparer()));
                        },
                        descending_sort_func: () =>
                        {
                            Items.AddRange(files.OrderByDescending(model => (model.CommonEntry).Name.Replace("." + model.FileType, ""), new NaturalStringComparer()));
                            return Items.AddRange(directories.OrderByDescending(model => (model.CommonEntry).Name.Replace("." + model.FileType, ""), new NaturalStringComparer()));
                        });
                    break;

                case SortingType.Size:
                    item_sort.Sort(sorting_type,
                        ascending_sort_func: () =>
                        {
                            Items.AddRange(directories.OrderBy(model => (model.CommonEntry).FileSize));
                            return Items.AddRange(files.OrderBy(model => (model.CommonEntry).FileSize));
                        },
                        descending_sort_func: () =>
                        {
                            Items.AddRange(files.OrderByDescending(model => (model.CommonEntry).FileSize));
                            return Items.AddRange(directories.OrderByDescending(model => (model.CommonEntry).FileSize));
                        });
                    break;

                case SortingType.EditDateTime:
                    item_sort.Sort(sorting_type,
                        ascending_sort_func: () =>
                        {
                            Items.AddRange(directories.OrderBy(model => (model.CommonEntry).EditDateTimeLocal));
                            return Items.AddRange(files.OrderBy(model => (model.CommonEntry).EditDateTimeLocal));
                        },
                        descending_sort_func: () =>
                        {
                            Items.AddRange(files.OrderByDescending(model => (model.CommonEntry).EditDateTimeLocal));
                            return Items.AddRange(directories.OrderByDescending(model => (model.CommonEntry).EditDateTimeLocal));
                        });
                    break;

                case SortingType.Type:
                    item_sort.Sort(sorting_type,
                        ascending_sort_func: () =>
                        {
                            Items.AddRange(directories.OrderBy(model => model.FileType));
                            return Items.AddRange(files.OrderBy(model => model.FileType));
                        },
                        descending_sort_func: () =>
                        {
                            Items.AddRange(files.OrderByDescending(model => model.FileType));
                            return Items.AddRange(directories.OrderByDescending(model => model.FileType));
                        });
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(sorting_type), sorting_type, null);
            }

            // Перемещаем элемент с Id == -1 в начало
            var itemWithIdMinusOne = Items.SingleOrDefault(model => model.CommonEntry.Id.GetValueOrDefault() == NoSelectEntryId);
            if (itemWithIdMinusOne != null)
            {
                Items.Move(Items.IndexOf(itemWithIdMinusOne), 0);
            }
        });
        ActivateEntryAsyncCommand = new AsyncCommand<FileManagerFilesListItemViewModel>(async entry =>
        {
            if (entry == null)
            {
                return;
            }

            // A null parameter is ignored; otherwise the tab opens the row's entry.
            await tab.OpenEntryAsync(entry.CommonEntry);
        });
        GoToParentEntryAsyncCommand = new AsyncCommand(async _ =>
        {
            await tab.GoToParentAddressAsync();
        });
        SelectionChangedCommand = new SyncCommand<(FileManagerFilesListItemViewModel[] current_items, FileManagerFilesListItemViewModel[] old_items)>(entries =>
        {
            // The ".." row is filtered out of both lists, so it is never counted as selected.
            var wanted_selected_entries = entries.current_items.Where(e => e.CommonEntry.Id.GetValueOrDefault() != NoSelectEntryId);
            var wanted_unselected_entries = entries.old_items.Where(e => e.CommonEntry.Id.GetValueOrDefault() != NoSelectEntryId);
            SelectedEntries.AddRange(wanted_selected_entries);
            foreach (var entry in wanted_unselected_entries)
            {
                SelectedEntries.Remove(entry);
            }
            SelectedEntriesCount = SelectedEntries.Count;

            // Only the first selection change in a window triggers a refresh; the 2 second timer
            // re-enables the next one, and later changes only update the selection list.
            if (can_update_on_selection)
            {
                can_update_on_selection = false;
                StartUpdate();
                interrupter_on_selection.StartOrRestartTimer();
            }
        });
        SetActivePanelCommand = new SyncCommand(() =>
        {
            // Tells the shared client logic that this panel, by its name, is now the active one.
            LANROTOFileManager.Instace.FileManagerClientLogic.SetActivePanel(panel_logic.Name);
        });
        DropEntryAsyncCommand = new AsyncCommand<string[]>(async paths => 
        {
            // Destination is the drive label, a colon and the current folder path, e.g. label "Z"
            // and EntryPath "\Docs" give "Z:\Docs".
            var first_drive_letter = LANROTOGeneral.Instace.DriveLable;
            var DstName = $"{first_drive_letter}:{EntryPath}";
            await LANROTOFileManager.Instace.FileManagerIOLogic.CopyAsync(paths, DstName);
            StartUpdate();
        });
        PastePathCommand = new AsyncCommand(async _ =>
        {
            await file_manager_io_logic.PasteAsync();
            StartUpdate();
        },_ => Clipboard.ContainsText() || Clipboard.ContainsFileDropList());
        CreateDirAsyncCommand = new AsyncCommand(async _ =>
        {
            await file_manager_io_logic.CreateDirAsync();
            StartUpdate();
        });
        CreateFileAsyncCommand = new AsyncCommand(async _ =>
        {
            await file_manager_io_logic.CreateFileAsync();
            StartUpdate();
        });
        MouseMoveCommand = new SyncCommand(MouseMove);
    }
    /// <summary>
    /// Refreshes on the first mouse move, then ignores further moves until the 10 second timer
    /// fires and sets the flag again.
    /// </summary>
    private void MouseMove()
    {
        if (can_update_on_mouse_move)
        {
            can_update_on_mouse_move = false;
            StartUpdate();
            interrupter_on_mouse_move.StartOrRestartTimer();
        }
    }

    /// <summary>
    /// Restarting both timers before refreshing keeps the mouse and selection triggers blocked for
    /// a full window after an event-driven refresh.
    /// </summary>
    private void OnElementUpdate(bool _)
    {
        interrupter_on_mouse_move.StartOrRestartTimer();
        interrupter_on_selection.StartOrRestartTimer();
        StartUpdate();
    }

    /// <summary>
    /// When the application loses focus, both timers are stopped and both flags reset, so the first
    /// mouse move or selection after coming back refreshes at once.
    /// </summary>
    private void Current_Application_Deactivated(object sender, EventArgs e)
    {
        interrupter_on_mouse_move.StopTimer();
        interrupter_on_selection.StopTimer();
        can_update_on_mouse_move = true;
        can_update_on_selection = true;
    }

    private void NavigationLogic_OnChangeMainPage(object sender, CommonEventArgs<MainPageName> e)
    {
        // Returning to the main page refreshes at once; leaving it resets the timers and flags
        // just as losing application focus does.
        if (e.UserObject == MainPageName.MainPage)
        {
            StartUpdate();
        }
        else
        {
            interrupter_on_mouse_move.StopTimer();
            interrupter_on_selection.StopTimer();
            can_update_on_mouse_move = true;
            can_update_on_selection = true;
        }
    }

    private void PanelLogic_OnPanelActivationChanged(object sender, bool e) => InActivePanel = e;

    /// <summary>
    /// async void, so callers do not wait for it; while a search is active nothing is refreshed.
    /// </summary>
    private async void StartUpdate()
    {
        if (search.IsActive)
        {
            // This statement is for checking if the FileManagerFilesListViewModel is Active
        }
        else
        {

            if (CurrentEntry is not null && !string.IsNullOrWhiteSpace(CurrentEntry.FullPath))
            {

                // The server call is awaited on the calling context, and CurrentEntry is replaced
                // with the fresh copy before its children are read. A folder opened or a search
                // started meanwhile is left alone.
                string requested_path = CurrentEntry.FullPath;
                var fresh_entry = await tab.ServerLogic.GetFileSystemEntryAsync(requested_path, CancellationToken.None).ConfigureAwait(true);
                if (search.IsActive || CurrentEntry?.FullPath != requested_path)
                {
                    return;
                }
                CurrentEntry = fresh_entry;
                List<int> current_folder_entries = new List<int>();
                // A missing entry or child list ends the refresh without touching Items.
                if (CurrentEntry == null || CurrentEntry.CommonFileSystemEntriesFileManager == null)
                {
                    return;
                }
                // Children with no Id are left out, so the refresh neither adds nor updates them.
                foreach (var item in CurrentEntry.CommonFileSystemEntriesFileManager)
                {
                    if (item.Id.HasValue)
                    {
                        current_folder_entries.Add(item.Id.Value);
                    }
                }
                // Started without being awaited; the semaphore inside the called method queues any
                // refresh that overlaps it.
                GeneralClass.ForgetSafely(UpdateFilesListOnRefreshEventAsync(current_folder_entries.ToArray()));
            }
        }
    }

    private void Search_OnStatusChanged(object sender, (SearchStatus search_status, CommonFileSystemEntryFileManager[] results) e)
    {
        // Search drives the loading state and the message; Done reopens the tab's current path if
        // the search is still active; None, Idle and Stop change nothing.
        switch (e.search_status) 
        {
            case SearchStatus.None:
                break;
            case SearchStatus.Idle:
                break;
            case SearchStatus.Search:
                ListStateMessage = string.Empty;
                IsLoading = true;
                break;
            case SearchStatus.Done:
                IsLoading = false;
                if (search.IsActive)
                {
                    tab.OpenDirectoryAsync(tab.FullPath, false);
                }
                break;
            case SearchStatus.NothingFound:
                IsLoading = false;
                // The list is cleared either way; with no results a message is shown, otherwise
                // the result rows are shown with no ".." row.
                Items.Clear();
                if (e.results.Length == 0)
                {
                    ListStateMessage = "Элементы не найдены";
                }
                else
                {
                    var items = e.results.Select(result => new FileManagerFilesListItemViewModel(result, tab));
                    Items.AddRange(items);
                }
                break;
            case SearchStatus.Stop:
                break;
            default:
                // Any status outside the listed cases throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Обновляет список файлов по идентификаторам записей текущей папки.
    /// Использует SemaphoreSlim, чтобы обновления выполнялись последовательно.
    /// </summary>
    private async Task UpdateFilesListOnRefreshEventAsync(int[] entries_id)
    {
        await semaphore_slim.WaitAsync(); // Захватываем лок

        try
        {
        // Only positive Ids are collected, which leaves out the ".." row (Id -1) and rows with no
        // Id.
        var current_entries = Items
            .Where(model => model.CommonEntry?.Id.HasValue == true && model.CommonEntry.Id.Value > 0)
            .Select(model => model.CommonEntry.Id.Value)
            .ToList();

        // Rows missing from the server's list are removed first, e.g. rows with Ids {5, 7, 9} and
        // server Ids {5, 9, 12} lose row 7.
        var deleted_entries = current_entries.Except(entries_id).ToList();
        foreach (var deleted_entry_id in deleted_entries)
        {
            var deleted_entry = Items.FirstOrDefault(model => model.CommonEntry.Id.HasValue && model.CommonEntry.Id.Value == deleted_entry_id);
            if (deleted_entry != null)
            {
                Items.Remove(deleted_entry);
            }
        }
        foreach (var id in entries_id)
        {
            // Each Id is fetched by its own sequential server call, and Items is changed between
            // those awaits.
            var entry = await tab.ServerLogic.GetFileSystemEntryByIdAsync(id, CancellationToken.None);

            // An Id the server no longer resolves has its row removed.
            if (entry is null)
            {
                var entry_for_delete = Items.FirstOrDefault(e => e.CommonEntry.Id == id);

                if (entry_for_delete is not null)
                {
                    Items.Remove(entry_for_delete);
                }
                continue;
            }

            // An entry whose parent is no longer the opened folder has moved away, so its row is
            // removed; an entry with no parent Id passes this check.
            if(entry.IdParrent.HasValue && entry.IdParrent != CurrentFolderId)
            {
                var move_entry = Items.FirstOrDefault(e => e.CommonEntry.Id == entry.Id);

                if (move_entry is not null)
                {
                    Items.Remove(move_entry);
                }
                continue;
            }

            // Hidden and .tmp entries get no new row and no update; a row already in the list for
            // such an entry is left as it is.
            if (IsHiddenOrTemporary(entry))
            {
                 continue;
            }

            var entry_with_same_id = Items.FirstOrDefault(e => e.CommonEntry.Id == id);

            if (entry_with_same_id is null)
            {
                // With no row for this Id, a row with the same name is updated in place, covering
                // an entry that came back under a new Id; only a wholly new entry is added.
                var entry_with_same_name = Items.FirstOrDefault(e => e.CommonEntry.Name == entry.Name);

                if (entry_with_same_name is null)
                {
                    var new_item = new FileManagerFilesListItemViewModel(entry, tab);
                    // New rows are appended at the end, not placed by the current sort order.
                    Items.Add(new_item);
                    continue;
                }
                else
                {
                    var index_of = Items.IndexOf(entry_with_same_name);
                    var updated_item = new FileManagerFilesListItemViewModel(entry, tab);

                    UpdateItem(index_of, updated_item);
                }
            }
            else
            {
                var index_of = Items.IndexOf(entry_with_same_id);
                var updated_item = new FileManagerFilesListItemViewModel(entry, tab);

                UpdateItem(index_of, updated_item);
            }
        }
        }
        finally
        {
            semaphore_slim.Release(); // Освобождаем лок
        }
    }

    /// <summary>
    /// Builds the full list for a newly opened folder: hidden and .tmp entries are dropped, a ".."
    /// row is added when not at the root, then come directories and then files, and finally one row
    /// is selected.
    /// </summary>
    private void UpdateFileList(CommonFileSystemEntryFileManager[] entries, string full_path)
    {
        var updated_model = entries
            .Where(common_entry => !IsHiddenOrTemporary(common_entry))
            .Select(common_entry => new FileManagerFilesListItemViewModel(common_entry, tab))
            .ToArray();

        // Clear only
        if(Items.Count != 0)
        {
            Items.Clear();
        }

        // EntryPath must already hold the new folder path, since it decides both whether the ".."
        // row is needed and where it points.
        if (EntryPath != @"\")
        {
            // For \Docs\Reports this gives \Docs and for \Docs it gives \; a null result comes
            // from a null EntryPath or another root form and makes the method throw.
            string parent_folder_path = Path.GetDirectoryName(EntryPath);

            if (parent_folder_path == null)
            {
                throw new ArgumentException($"{nameof(parent_folder_path)} can not be null");
            }

            // The ".." row points at the parent folder and carries NoSelectEntryId as its Id.
            var item = new FileManagerFilesListItemViewModel(new CommonFileSystemEntryFileManager(new CommonFileSystemEntry(parent_folder_path,
                                                                                                                          true,
                                                                                                                          null,
                                                                                                                          ".."
                                                                                                                            , NoSelectEntryId
                                                                                                                            , true)), tab);
            Items.Add(item);
        }

        var directories = updated_model.Where(model => (model.CommonEntry).IsDirectory).Select(model => model);
        var files = updated_model.Where(model => !(model.CommonEntry).IsDirectory).Select(model => model);

        // Directories are ordered by their full name, while files are ordered by name without the
        // extension text.
        Items.AddRange(directories.OrderBy(model => (model.CommonEntry).Name, new NaturalStringComparer()));
        Items.AddRange(files.OrderBy(model => (model.CommonEntry).Name.Replace("." + model.FileType, ""), new NaturalStringComparer()));

        // The flag is cleared at once, so this selection rule applies to one load only.
        if (LANROTOFileManager.Instace.FileManagerClientLogic.ActivePanel.IsStepFromChat)
        {
            LANROTOFileManager.Instace.FileManagerClientLogic.ActivePanel.IsStepFromChat = false;

            // Every row whose path is contained in full_path is selected in turn, so the last
            // match in list order wins; the ".." row comes first, so any later match overrides it.
            foreach (var item in Items)
            {
                var path = item.CommonEntry.FullPath;
                if (full_path.Contains(path))
                {
                    SelectedEntry = item;
                }
            }
        }
        else
        {
            // When there is entries in listview
            if (Items.Count > 1 || !string.IsNullOrEmpty(previous_entry_path))
            {
                // if when there is saved path in listview (Path is changed by navigation buttons)
                if (Items.Any(model => model.CommonEntry.FullPath.Contains(previous_entry_path)))
                {
                    SelectedEntry = Items.First(model => model.CommonEntry.FullPath.Contains(previous_entry_path));
                }
                else
                {
                    SelectedEntry = Items.FirstOrDefault();
                }
            }
        }
    }

    /// <summary>
    /// Treats an entry as hidden when IOClass.IsHidden reports its attributes as hidden, or as
    /// temporary when its extension is exactly ".tmp"; the string comparison is case-sensitive, so
    /// ".TMP" is kept.
    /// </summary>
    private bool IsHiddenOrTemporary(CommonFileSystemEntryFileManager entry)
    {
        if (IOClass.IsHidden(entry.FileAttributes))
        {
            return true;
        }

        if (Path.GetExtension(entry.FullPath) == ".tmp")
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Passes the navigation state to the base class, shows loading while navigating, and tries to
    /// select full_path in the current list.
    /// </summary>
    public void SetNavigating(bool is_navigating, string full_path)
    {
        Navigating(is_navigating);
        IsLoading = is_navigating;
        TrySelectPath(full_path);
    }

    /// <summary>
    /// Tries to select file or folder in listview.
    /// Has no effect if there is only one item.
    /// </summary>
    private void TrySelectPath(string full_path)
    {
        if (Items != null && Items.Count > 1)
        {
            // Unlike UpdateFileList, which tests whether a path is contained, this needs an exact
            // FullPath match.
            var selectModel = Items.FirstOrDefault(model => model.CommonEntry.FullPath == full_path);

            if (selectModel != null)
            {
                SelectedEntry = selectModel;
            }
        }
    }

    /// <summary>
    /// Opens a folder: stops any active search, records the folder's Id and entry, saves the old
    /// path, then rebuilds the list.
    /// </summary>
    public void Update(CommonFileSystemEntryFileManager entry)
    {
        if (search.IsActive)
        {
            search.Stop(true);
        }

        CurrentFolderId = entry.Id;
        CurrentEntry = entry;

        // The first load leaves previous_entry_path as it is, since EntryPath is still empty then.
        if (!string.IsNullOrEmpty(EntryPath))
        {
            previous_entry_path = EntryPath;
        }

        // EntryPath must be set before UpdateFileList, which reads it for the ".." row and for the
        // parent path.
        EntryPath = CurrentEntry.FullPath;
        ListStateMessage = string.Empty;
        UpdateFileList(CurrentEntry.CommonFileSystemEntriesFileManager, CurrentEntry.FullPath);
    }

    /// <summary>
    /// Stops both timers so their callbacks no longer fire and detaches from the panel and
    /// navigation events before clearing the list.
    /// </summary>
    protected override void SafeDispose()
    {
        interrupter_on_mouse_move.StopTimer();
        interrupter_on_selection.StopTimer();

        panel_logic.OnPanelActivationChanged -= PanelLogic_OnPanelActivationChanged;
        panel_logic = null;

        LANROTONavigation.Instace.NavigationLogic.OnChangeMainPage -= NavigationLogic_OnChangeMainPage;

        Items.Clear();
    }

    /// <summary>
    /// Copies the fresh values into the existing row instead of replacing it, so the same instance
    /// stays in Items, SelectedEntry and any bindings to it stay valid, and no collection change is
    /// raised.
    /// </summary>
    private void UpdateItem(int index_of, FileManagerFilesListItemViewModel new_item)
    {
        Items[index_of].CanGoToProjectControl = new_item.CanGoToProjectControl;
        Items[index_of].CommonEntry = new_item.CommonEntry;
        Items[index_of].FileIcon = new_item.FileIcon;
        Items[index_of].FileType = new_item.FileType;
        Items[index_of].FileWriteReadIcon = new_item.FileWriteReadIcon;
        Items[index_of].HasFileWriteReadInfo = new_item.HasFileWriteReadInfo;
        Items[index_of].LinkToProjectControl = new_item.LinkToProjectControl;
        Items[index_of].Updating = new_item.Updating;
        Items[index_of].UpdatingMessage = new_item.UpdatingMessage;
    }
}
