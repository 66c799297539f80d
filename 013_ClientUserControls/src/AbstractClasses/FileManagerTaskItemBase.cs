/*
 * Keeps the bindable state of one file-manager task for a view and turns user commands into calls
 * on that task's file operation. It listens to a shared file manager logic for throw and end
 * events and acts only on those whose guid matches this item. Each event and command goes through
 * ChangeStatus, which sets the pause, error and completion flags and then reports the status on
 * OnStatusChanged. Derived classes supply the file operation, the guid, the exception types that
 * may be auto-continued and the result paths. A choice made with AutoContinuation ticked is stored
 * per exception type and replayed on the next throw of that type.
 */
using ClientExtensions.Contracts.FileManager;
using ClientExtensions.Types;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using ClientCommand;

namespace ClientUserControls.AbstractClasses
{
    public abstract class FileManagerTaskItemBase : BindableBase, IFileManagerTaskItem
    {
        /// <summary>
        /// Shared source of throw and end events for many tasks; the handlers filter them by Guid
        /// and detach when this task ends.
        /// </summary>
        private readonly IFileManagerLogic file_manager_logic;
        /// <summary>
        /// This constructor does not set it, yet the pause, resume, retry, skip, rename, replace
        /// and waiting-break commands dereference it, so a derived class has to assign it before
        /// any of those run.
        /// </summary>
        protected IFileOperation file_operation;
        /// <summary>
        /// BreakCommand cancels it only while the operation is running, that is neither in error
        /// nor paused; a waiting operation is stopped through Resume(Break) instead.
        /// </summary>
        protected readonly CancellationTokenSource breake_token_source;
        /// <summary>
        /// Type of the latest exception raised for this task; the Skip, Rename, Replace and Break
        /// commands use it as the key when they record an auto-continuation choice.
        /// </summary>
        private Type current_exception_type;
        /// <summary>
        /// Maps an exception type to the action to replay; Save marks a type registered by a
        /// derived class that has no stored choice yet, so its error is still shown to the user.
        /// </summary>
        private readonly Dictionary<Type, ResumptionProcess> autocontinuation_exceptions;

        private Guid guid;
        /// <summary>
        /// Must equal the guid carried by the logic's events, or both handlers ignore them.
        /// </summary>
        public Guid Guid
        {
            get => guid;
            protected set
            {
                if (guid == value) return;

                guid = value;
                RaisePropertyChanged(nameof(Guid));
            }
        }

        private IconType icon;
        public IconType Icon
        {
            get => icon;
            private set
            {
                if (icon == value) return;

                icon = value;
                RaisePropertyChanged(nameof(Icon));
            }
        }

        private string title;
        public string Title
        {
            get => title;
            private set
            {
                if (title == value) return;

                title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        private int overall_progress;
        public int OverallProgress
        {
            get => overall_progress;
            protected set
            {
                if (overall_progress == value) return;

                overall_progress = value;
                RaisePropertyChanged(nameof(OverallProgress));
            }
        }

        private bool has_partial_progress;
        public bool HasPartialProgress
        {
            get => has_partial_progress;
            protected set
            {
                if (has_partial_progress == value) return;

                has_partial_progress = value;
                RaisePropertyChanged(nameof(HasPartialProgress));
            }
        }

        private int partial_progress;
        public int PartialProgress
        {
            get => partial_progress;
            protected set
            {
                if (partial_progress == value) return;

                partial_progress = value;
                RaisePropertyChanged(nameof(PartialProgress));
            }
        }

        private long speed_rate;
        public long SpeedRate
        {
            get => speed_rate;
            protected set
            {
                if (speed_rate == value) return;

                speed_rate = value;
                RaisePropertyChanged(nameof(SpeedRate));
            }
        }

        private string state;
        public string State
        {
            get => state;
            protected set
            {
                if (state == value) return;

                state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        private bool auto_continuation;
        /// <summary>
        /// The view sets it to ask that the next Skip, Rename, Replace or Break choice be
        /// remembered; every throw resets it to false, so it covers one decision.
        /// </summary>
        public bool AutoContinuation
        {
            get => auto_continuation;
            set
            {
                if (auto_continuation == value) return;

                auto_continuation = value;
                RaisePropertyChanged(nameof(AutoContinuation));
            }  
        }

        private bool can_auto_continuation;
        /// <summary>
        /// Becomes true only through EnableAutoContinuation.
        /// </summary>
        public bool CanAutoContinuation
        {
            get => can_auto_continuation;
            private set
            {
                if (can_auto_continuation == value) return;
            
                can_auto_continuation = value;
                RaisePropertyChanged(nameof(CanAutoContinuation));
            }
        }

        private bool can_replace;
        /// <summary>
        /// Turned on together with CanRename by EnableReplaceRename, and each is turned off again
        /// by its own command.
        /// </summary>
        public bool CanReplace
        {
            get => can_replace;
            private set
            {
                if (can_replace == value) return;

                can_replace = value;
                RaisePropertyChanged(nameof(CanReplace));
            }
        }

        private bool can_rename;
        public bool CanRename
        {
            get => can_rename;
            private set
            {
                if (can_rename == value) return;

                can_rename = value;
                RaisePropertyChanged(nameof(CanRename));
            }
        }

        private bool can_pause;
        public bool CanPause
        {
            get => can_pause;
            protected set
            {
                if (can_pause == value) return;

                can_pause = value;
                RaisePropertyChanged(nameof(CanPause));
            }
        }

        private bool is_paused;
        public bool IsPaused
        {
            get => is_paused;
            private set
            {
                if (is_paused == value) return;

                is_paused = value;
                RaisePropertyChanged(nameof(IsPaused));
            }
        }

        private bool is_complited;
        public bool IsComplited
        {
            get => is_complited;
            private set
            {
                if (is_complited == value) return;

                is_complited = value;
                RaisePropertyChanged(nameof(IsComplited));
            }
        }

        private bool is_breaked;
        /// <summary>
        /// Set by BreakCommand and read when the operation ends to choose the title suffix.
        /// </summary>
        public bool IsBreaked
        {
            get => is_breaked;
            private set
            {
                if (is_breaked == value) return;

                is_breaked = value;
                RaisePropertyChanged(nameof(IsBreaked));
            }
        }

        private bool has_error;
        public bool HasError
        {
            get => has_error;
            private set
            {
                if (has_error == value) return;

                has_error = value;
                RaisePropertyChanged(nameof(HasError));
            }
        }

        private string error_message;
        public string ErrorMessage
        {
            get => error_message;
            private set
            {
                if (error_message == value) return;

                error_message = value;
                RaisePropertyChanged(nameof(ErrorMessage));
            }
        }

        private string error_path;
        public string ErrorPath
        {
            get => error_path;
            private set
            {
                if (error_path == value) return;

                error_path = value;
                RaisePropertyChanged(nameof(ErrorPath));
            }
        }

        private bool all_results_visible_is_visible;
        /// <summary>
        /// Toggled only by ShowHideResultsCommand, which also flips the chevron icon.
        /// </summary>
        public bool AllResultsVisible
        {
            get => all_results_visible_is_visible;
            private set
            {
                if (all_results_visible_is_visible == value) return;

                all_results_visible_is_visible = value;
                RaisePropertyChanged(nameof(AllResultsVisible));
            }
        }

        private ObservableCollection<string> task_results;
        /// <summary>
        /// Filled through AddTaskCurrentPath; Skip and Break remove the current ErrorPath from it.
        /// </summary>
        public ObservableCollection<string> TaskResults
        {
            get => task_results;
            private set => task_results = value;
        }

        /// <summary>
        /// Its change is raised whenever TaskResults changes, so the "Результаты" button shows once
        /// a path is added.
        /// </summary>
        public bool HasResults
        {
            get => TaskResults.Count > 0;
        }

        private IconType task_results_button_icon;
        public IconType TaskResultsButtonIcon
        {
            get => task_results_button_icon;
            private set
            {
                if (task_results_button_icon == value) return;

                task_results_button_icon = value;
                RaisePropertyChanged(nameof(TaskResultsButtonIcon));
            }
        }

        /// <summary>
        /// Raised at the end of every ChangeStatus call with this task's guid, after the flags for
        /// that status are set.
        /// </summary>
        public event EventHandler<(Guid TaskGuid, FileManagerTaskStatus FileStatus)> OnStatusChanged;

        public SyncCommand PauseCommand { get; }
        public SyncCommand ResumeCommand { get; }
        public SyncCommand TryAgainCommand { get; }
        public SyncCommand RenameCommand { get; }
        public SyncCommand SkipCommand { get; }
        public SyncCommand ReplaceCommand { get; }
        public SyncCommand BreakCommand { get; }
        public SyncCommand CloseCommand { get; }
        public SyncCommand ShowHideResultsCommand { get; }

        protected FileManagerTaskItemBase(IFileManagerLogic file_manager_logic, string title, IconType icon)
        {
            TaskResultsButtonIcon = IconType.ChevronDown;
            TaskResults = new ObservableCollection<string>();
            TaskResults.CollectionChanged += (_, _) => RaisePropertyChanged(nameof(HasResults));

            autocontinuation_exceptions = new Dictionary<Type, ResumptionProcess>();
            
            Title = title ?? throw new ArgumentNullException(nameof(title));
            Icon = icon;
            
            // Placeholder shown until a derived class calls SetError.
            ErrorMessage = "Empty error message";
            
            PauseCommand = new SyncCommand(() =>
            {
                ChangeStatus(FileManagerTaskStatus.Paused);
                file_operation.Pause();
            });

            ResumeCommand = new SyncCommand(() =>
            {
                ChangeStatus(FileManagerTaskStatus.Active);
                // AfterFile resumes a paused operation, while TryAgain below resumes an operation
                // stopped by an error with FromCatchBlock.
                file_operation.Resume(ResumptionProcess.AfterFile);
            });

            TryAgainCommand = new SyncCommand(() =>
            {
                ChangeStatus(FileManagerTaskStatus.Active);
                file_operation.Resume(ResumptionProcess.FromCatchBlock);
            });

            SkipCommand = new SyncCommand(() =>
            { 
                // With the box ticked the choice is stored under the current exception type, so
                // the next throw of that type runs this command without showing the error; Rename,
                // Replace and Break follow the same pattern.
                if (AutoContinuation)
                    autocontinuation_exceptions[current_exception_type] = 
                        ResumptionProcess.Skip;
                
                ChangeStatus(FileManagerTaskStatus.Active);
                // Takes the path the error reported out of the result list, so a skipped item does
                // not stay among the results.
                TaskResults.Remove(ErrorPath);
                
                file_operation.Resume(ResumptionProcess.Skip);
            });

            RenameCommand = new SyncCommand(() =>
            {
                if (AutoContinuation)
                    autocontinuation_exceptions[current_exception_type] = 
                        ResumptionProcess.Rename;
                
                // Disabled once used; EnableReplaceRename has to run again before the next rename
                // or replace is offered.
                CanRename = false;
                ChangeStatus(FileManagerTaskStatus.Active);
                
                file_operation.Resume(ResumptionProcess.Rename);
            });

            ReplaceCommand = new SyncCommand(() =>
            {
                if (AutoContinuation)
                    autocontinuation_exceptions[current_exception_type] = 
                        ResumptionProcess.Replace;
                
                CanReplace = false;
                ChangeStatus(FileManagerTaskStatus.Active);
                
                file_operation.Resume(ResumptionProcess.Replace);
            });

            BreakCommand = new SyncCommand(() =>
            {
                if (AutoContinuation)
                    autocontinuation_exceptions[current_exception_type] = 
                        ResumptionProcess.Break;
                
                TaskResults.Remove(ErrorPath);
                
                IsBreaked = true;
                // An operation in error or paused is waiting for a resume call, so it is ended
                // through Resume(Break); a running one is stopped by cancelling the token instead.
                if (HasError || IsPaused)
                    file_operation.Resume(ResumptionProcess.Break);
                else breake_token_source.Cancel();
            });

            CloseCommand = new SyncCommand(() =>
            {
                // Closing is accepted only after the end event has marked the task complete;
                // before that the command does nothing.
                if (IsComplited) ChangeStatus(FileManagerTaskStatus.Closed);
            });

            ShowHideResultsCommand = new SyncCommand(() =>
            {
                AllResultsVisible = !AllResultsVisible;
                TaskResultsButtonIcon = AllResultsVisible ? IconType.ChevronUp : IconType.ChevronDown;
            });

            breake_token_source = new CancellationTokenSource();
            
            this.file_manager_logic = file_manager_logic;
            // Both handlers stay attached until this task's end event arrives, and until then the
            // logic instance holds a reference to this item.
            this.file_manager_logic.OnThrowOperation += FileManagerLogic_OnThrowOperation;
            this.file_manager_logic.OnEndOfOperation += FileManagerLogic_OnEndOfOperation;
        }

        private void FileManagerLogic_OnThrowOperation(object sender,
            CommonEventArgs<(Exception exception, string path, Guid guid)> e)
        {
            // The logic raises this event for every task, so events carrying another guid are
            // ignored.
            if (Guid != e.UserObject.guid) return;

            // Cleared first so that a command replayed below sees it false and does not overwrite
            // the stored choice.
            AutoContinuation = false;
            current_exception_type = e.UserObject.exception.GetType();
            if (autocontinuation_exceptions.ContainsKey(current_exception_type))
            {
                autocontinuation_exceptions.TryGetValue(
                    current_exception_type, out ResumptionProcess process);
                // Save means the type is registered but no choice is stored, so control falls
                // through to the normal error display. Example: a type added by
                // AddExceptionForContinuation first shows the error; once the user ticks
                // AutoContinuation and presses Skip, the entry becomes Skip, and the next throw of
                // that type calls SkipCommand directly.
                if (process != ResumptionProcess.Save)
                {
                    switch (process)
                    {
                        // HasError is set first so that BreakCommand takes the Resume(Break) path
                        // for the waiting operation rather than cancelling the token.
                        case ResumptionProcess.Break: HasError = true; BreakCommand.Execute(this); break;
                        case ResumptionProcess.Skip: SkipCommand.Execute(this); break;
                        case ResumptionProcess.Replace: ReplaceCommand.Execute(this); break;
                        case ResumptionProcess.Rename: RenameCommand.Execute(this); break;
                    }

                    return;
                }
            }
            
            // Reached only when no stored choice applies; this path is shown with the error and
            // later removed by Skip or Break.
            ErrorPath = e.UserObject.path;
            
            ChangeStatus(FileManagerTaskStatus.Error);
        }

        private void FileManagerLogic_OnEndOfOperation(object sender, CommonEventArgs<Guid> e)
        {
            if (Guid != e.UserObject) return;

            // Unsubscribing here stops all reaction to the shared logic, so no later event can
            // change a finished task.
            file_manager_logic.OnThrowOperation -= FileManagerLogic_OnThrowOperation;
            file_manager_logic.OnEndOfOperation -= FileManagerLogic_OnEndOfOperation;

            // The title gets a cancelled suffix if Break was used, and a completed suffix
            // otherwise.
            if (IsBreaked)
                Title += " отменено";
            else
                Title += " завершено";

            // EndOperation clears error and pause and sets IsComplited, which CloseCommand
            // requires.
            ChangeStatus(FileManagerTaskStatus.EndOperation);
        }

        private void ChangeStatus(FileManagerTaskStatus status)
        {
            // Closed changes no flag and only raises the event; any value outside these five cases
            // throws.
            switch (status)
            {
                case FileManagerTaskStatus.Active:
                    HasError = false;
                    IsPaused = false;
                    break;
                case FileManagerTaskStatus.Paused:
                    IsPaused = true;
                    break;
                case FileManagerTaskStatus.Error:
                    HasError = true;
                    break;
                case FileManagerTaskStatus.EndOperation:
                    HasError = false;
                    IsPaused = false;
                    IsComplited = true;
                    break;
                case FileManagerTaskStatus.Closed:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
            
            OnStatusChanged?.Invoke(this, (guid, status));
        }

        protected void AddTaskCurrentPath(string path)
        {
            // Null, empty and already listed paths are ignored, and the duplicate check scans the
            // whole list, so adding "a" twice leaves one entry.
            if (string.IsNullOrEmpty(path) || TaskResults.Any(p => p == path)) return;
            TaskResults.Add(path);
        }

        protected void AddExceptionForContinuation(Type exception_type)
        {
            // Registers a type with Save so that its errors can be auto-continued once a choice is
            // made; an existing entry, including a stored choice, is kept.
            if (!autocontinuation_exceptions.ContainsKey(exception_type))
                autocontinuation_exceptions.Add(exception_type, ResumptionProcess.Save);
        }

        protected void EnableReplaceRename()
        {
            // Has to be called before each replace or rename, since each of those commands turns
            // its own flag off.
            CanReplace = true;
            CanRename = true;
        }

        protected void SetError(string error_meessage)
        {
            ErrorMessage = error_meessage;
        }

        /// <summary>
        /// Nothing in this class sets CanAutoContinuation back to false.
        /// </summary>
        protected void EnableAutoContinuation() => CanAutoContinuation = true;
    }
}
