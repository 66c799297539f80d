/*
 * Keeps the list of file-manager task items shown to the user. Open, delete and copy/move requests
 * from the IO logic each create the matching task view model, which AddTask inserts at the top,
 * subscribes to, and reveals by opening and scrolling the list. A task's status change refreshes
 * the summary flags. It also moves a running task to the top, removes an ended task, and removes a
 * vanished task that has no results.
 */
using ClientCommand;
using ClientExtensions.Contracts.FileManager;
using ClientExtensions.Contracts.Logic.FileManager;
using ClientExtensions.Types;
using ClientLogic;
using ClientLogic.PublicLogic;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ClientUserControls.ViewModels.FileManager
{
    public sealed class FileManagerTasksViewModel : BindableBase
    {
        private readonly IFileManagerLogic file_manager_logic;

        /// <summary>
        /// Index 0 is always the newest or most recently running task.
        /// </summary>
        private ObservableCollection<IFileManagerTaskItem> tasks;
        public ObservableCollection<IFileManagerTaskItem> Tasks
        {
            get => tasks;
            private set => tasks = value;
        }

        private bool has_active_task;
        public bool HasActiveTask
        {
            get => has_active_task;
            private set => SetProperty(ref has_active_task, value);
        }

        private bool has_error;
        public bool HasError
        {
            get => has_error;
            private set => SetProperty(ref has_error, value);
        }

        private bool has_pause;
        public bool HasPause
        {
            get => has_pause;
            private set => SetProperty(ref has_pause, value);
        }

        private bool show_task_list;
        public bool ShowTaskList
        {
            get => show_task_list;
            set => SetProperty(ref show_task_list, value);
        }

        /// <summary>
        /// Its setter raises PropertyChanged on every assignment, even when the value does not
        /// change, unlike the SetProperty-based properties.
        /// </summary>
        private ScrollDirection show_tasks;
        public ScrollDirection ShowTasks
        {
            get => show_tasks;
            private set
            {
                show_tasks = value;
                RaisePropertyChanged(nameof(ShowTasks));
            }
        }

        public SyncCommand ClearTaskListCommand { get; }

        public FileManagerTasksViewModel()
        {
            // The Where query is copied with ToArray before removing, because removing from an
            // ObservableCollection while enumerating it throws. The command can run whenever the
            // list is not empty, even if nothing in it is complete.
            ClearTaskListCommand = new SyncCommand(() =>
            {
                foreach (IFileManagerTaskItem file_item in Tasks.Where(t => t.IsComplited).ToArray())
                {
                    file_item.OnStatusChanged -= Task_OnStatusChanged;
                    Tasks.Remove(file_item);
                }
            },
            () => Tasks.Count != 0);

            // Tasks is assigned after the command is built; this works because the command's
            // lambdas read Tasks only when invoked.
            Tasks = new ObservableCollection<IFileManagerTaskItem>();
            file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic;

            IFileManagerIOLogic file_manager_io_logic = LANROTOFileManager.Instace.FileManagerIOLogic;
            file_manager_io_logic.OnOpenRequest += FileManagerIOLogic_OnOpenRequest;
            file_manager_io_logic.OnDeleteRequest += FileManagerIOLogic_OnDeleteRequest;
            file_manager_io_logic.OnCopyMoveRequest += FileManagerIOLogic_OnCopyMoveRequest;
        }

        private void FileManagerIOLogic_OnOpenRequest(object sender, string e) => AddTask(new FileManagerTaskOpenViewModel(file_manager_logic, e));
        private void FileManagerIOLogic_OnDeleteRequest(object sender, string[] e) => AddTask(new FileManagerTaskDeleteViewModel(file_manager_logic, e));
        /// <summary>
        /// The tuple holds the source paths, the destination and the move flag, in that order.
        /// </summary>
        private void FileManagerIOLogic_OnCopyMoveRequest(object sender, (string[], string, bool) e) => AddTask(new FileManagerTaskCopyMoveViewModel(file_manager_logic, e.Item1, e.Item2, e.Item3));

        private void Task_OnStatusChanged(object sender, (Guid, FileManagerTaskStatus) e)
        {
            // The flags are refreshed before any reordering or removal, so an End or Vanish
            // removal below does not update them again.
            CheckStatus();

            switch (e.Item2)
            {
                case FileManagerTaskStatus.Run:
                    {
                        // GetTaskByGuid uses First, so the task must still be in the list; a
                        // running task is moved to the top and the list is brought into view.
                        int index = Tasks.IndexOf(GetTaskByGuid(e.Item1));
                        if (index != 0)
                            Tasks.Move(index, 0);
                        OpenTaskList();
                        GoToFirstTask();
                    }
                    break;

                case FileManagerTaskStatus.Pause:
                    break;

                case FileManagerTaskStatus.Error:
                    break;

                // An ended task is removed even if it has results.
                case FileManagerTaskStatus.End:
                    {
                        IFileManagerTaskItem task = GetTaskByGuid(e.Item1);
                        CloseTask(task);
                    }
                    break;

                // A vanished task stays listed while it has results, and leaves with its
                // subscription removed otherwise.
                case FileManagerTaskStatus.Vanish:
                    {
                        IFileManagerTaskItem task = GetTaskByGuid(e.Item1);
                        if (!task.HasResults)
                        {
                            task.OnStatusChanged -= Task_OnStatusChanged;
                            Tasks.Remove(task);
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        private void AddTask(IFileManagerTaskItem task)
        {
            OpenTaskList();
            GoToFirstTask();
            // The handler is attached before the task is inserted and its flags are checked.
            task.OnStatusChanged += Task_OnStatusChanged;
            Tasks.Insert(0, task);
            CheckStatus();

            // Past 20 items, one completed task is dropped, scanning from the oldest at the
            // bottom. Index 0, the new task, is never scanned. If no task is complete, the list
            // stays above 20.
            if (Tasks.Count > 20)
            {
                for (int i = Tasks.Count - 1; i > 0; i--)
                {
                    IFileManagerTaskItem t = Tasks.ElementAt(i);
                    if (t.IsComplited)
                    {
                        CloseTask(t);
                        break;
                    }
                }
            }
        }

        private void CloseTask(IFileManagerTaskItem task)
        {
            task.OnStatusChanged -= Task_OnStatusChanged;
            Tasks.Remove(task);
        }

        /// <summary>
        /// Each flag is true if any listed task matches: not completed, in error, or paused.
        /// </summary>
        private void CheckStatus()
        {
            HasActiveTask = Tasks.Any(t => !t.IsComplited);
            HasError = Tasks.Any(t => t.HasError);
            HasPause = Tasks.Any(t => t.IsPaused);
        }

        /// <summary>
        /// Assigning Backward and then Up raises two notifications ending on Up, so a listener
        /// reacting to Up gets it even when ShowTasks was already Up.
        /// </summary>
        private void GoToFirstTask()
        {
            ShowTasks = ScrollDirection.Backward;
            ShowTasks = ScrollDirection.Up;
        }

        private void OpenTaskList()
        {
            ShowTaskList = true;
        }

        /// <summary>
        /// First throws InvalidOperationException when no task has this Guid.
        /// </summary>
        private IFileManagerTaskItem GetTaskByGuid(Guid guid) => Tasks.First(i => i.Guid == guid);
    }
}
