/*
 * Represents one open job as a task item. The constructor subscribes to the shared logic's error
 * and end events, starts the open with a progress reporter, and keeps the Guid and operation
 * handle. Unlike copy, move and delete, it does not enable auto-continuation or pass a break
 * token.
 */
using ClientCommand;
using ClientExtensions.Contracts.Logic.FileManager;
using ClientExtensions.Types;
using ClientLogic.PublicLogic;
using CoreLogicC;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Ioc;
using System;

namespace ClientUserControls.ViewModels.FileManager
{
    public sealed class FileManagerTaskOpenViewModel : AbstractClasses.FileManagerTaskItemBase
    {
        private readonly IFileManagerLogic file_manager_logic;

        public FileManagerTaskOpenViewModel(IFileManagerLogic file_manager_logic, string path_to_open) 
            : base(file_manager_logic, "Открытие", IconType.Folder)
        {
            this.file_manager_logic = file_manager_logic ?? throw new ArgumentNullException(nameof(file_manager_logic));
            this.file_manager_logic.OnThrowOperation += FileManagerLogic_OnThrowOperation;
            this.file_manager_logic.OnEndOfOperation += FileManagerLogic_OnEndOfOperation;


            // Progress<T> delivers each report on the context that created it, updating pause
            // ability, overall progress, state and current path.
            Progress<(int OverallProgress, string State, string CurrentPath, bool CanPause)> progress = new Progress<(int OverallProgress, string State, string CurrentPath, bool CanPause)>();
            progress.ProgressChanged += (object sender, (int OverallProgress, string State, string CurrentPath, bool CanPause) e) =>
            {
                CanPause = e.CanPause;
                OverallProgress = e.OverallProgress;
                State = e.State;
                AddTaskCurrentPath(e.CurrentPath);
            };
          
            // The returned Guid is the key that both handlers compare against.
            Guid = this.file_manager_logic.Open(path_to_open, progress: progress);
            file_operation = CoreLogicFactory.Instance.FileManagerLogic.GetFileOperationById(Guid);
        }

        /// <summary>
        /// Removes both subscriptions when this job ends, so the shared logic no longer references
        /// the item.
        /// </summary>
        private void FileManagerLogic_OnEndOfOperation(object sender, CommonEventArgs<Guid> e)
        {
            if (Guid != e.UserObject)
                return;

            file_manager_logic.OnThrowOperation -= FileManagerLogic_OnThrowOperation;
            file_manager_logic.OnEndOfOperation -= FileManagerLogic_OnEndOfOperation;
        }

        /// <summary>
        /// Ignores other jobs' errors. For this job it also returns without changing the item, so
        /// its state stays as the last progress report left it.
        /// </summary>
        private void FileManagerLogic_OnThrowOperation(object sender, CommonEventArgs<(Exception, string, Guid)> e)
        {
            if (Guid != e.UserObject.Item3)
                return;
        }
    }
}
