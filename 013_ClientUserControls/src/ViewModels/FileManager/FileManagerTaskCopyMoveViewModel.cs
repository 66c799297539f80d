/*
 * Represents one copy or move job as a task item. The constructor starts the job through the
 * file-manager logic, stores the returned Guid and operation handle, and copies each progress
 * report into the base item's properties. The error and end events come from logic shared by every
 * job, so each handler first ignores events for other Guids. The end handler then removes both
 * subscriptions.
 */
using ClientCommand;
using ClientExtensions.Contracts.Logic.FileManager;
using ClientExtensions.Types;
using ClientLogic.PublicLogic;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using System;
using System.IO;
using System.Security;

namespace ClientUserControls.ViewModels.FileManager
{
    public sealed class FileManagerTaskCopyMoveViewModel : AbstractClasses.FileManagerTaskItemBase
    {
        private readonly IFileManagerLogic file_manager_logic;

        /// <summary>
        /// The move flag chooses the title, the icon and whether Move or Copy is called.
        /// </summary>
        public FileManagerTaskCopyMoveViewModel(IFileManagerLogic file_manager_logic, string[] source_paths, string destination_path, bool move)
           : base(file_manager_logic, move ? "Перемещение" : "Копирование", move ? IconType.Run : IconType.Copy)
        {
            EnableAutoContinuation();
            this.file_manager_logic = file_manager_logic ?? throw new ArgumentNullException(nameof(file_manager_logic));
            // The handlers are attached before Copy or Move starts the job, so they are in place
            // for events raised once it runs.
            this.file_manager_logic.OnThrowOperation += FileManagerLogic_OnThrowOperation;
            this.file_manager_logic.OnEndOfOperation += FileManagerLogic_OnEndOfOperation;

            // Progress<T> runs ProgressChanged on the synchronization context captured when it was
            // created, so when the item is built on the UI thread, these property updates happen
            // there.
            Progress<(int OverallProgress, int PartialProgress, long SpeedMbS, string State, string CurrentPath, bool CanPause)> progress = new Progress<(int OverallProgress, int PartialProgress, long SpeedMbS, string State, string CurrentPath, bool CanPause)>();
            progress.ProgressChanged += (object sender, (int OverallProgress, int PartialProgress, long SpeedMbS, string State, string CurrentPath, bool CanPause) e) =>
            {
                CanPause = e.CanPause;
                OverallProgress = e.OverallProgress;
                PartialProgress = e.PartialProgress;
                State = e.State;
                SpeedRate = e.SpeedMbS;
                AddTaskCurrentPath(e.CurrentPath);
            };

            // The returned Guid identifies this job in later events. The base class's break token
            // is passed so the job can be stopped from the item.
            Guid = move ?
               file_manager_logic.Move(source_paths, destination_path, progress: progress, breake_token: breake_token_source.Token) :
               file_manager_logic.Copy(source_paths, destination_path, progress: progress, breake_token: breake_token_source.Token);

            // The operation handle is looked up by Guid on the factory's logic, not on the
            // instance passed in.
            file_operation = CoreLogicFactory.Instance.FileManagerLogic.GetFileOperationById(Guid);
        }

        private void FileManagerLogic_OnThrowOperation(object sender, CommonEventArgs<(Exception, string, Guid)> e)
        {
            if (Guid != e.UserObject.Item3)
                return;

            // PathTooLongException derives from IOException, so it must be matched before the
            // IOException case. Other IOExceptions, such as a name clash at the destination, are
            // registered for continuation and enable replace or rename. Any exception type not
            // listed leaves the item unchanged.
            switch (e.UserObject.Item1)
            {              
                case SecurityException _:
                    SetError("У Вас нет разрешения");
                    return;
                case PathTooLongException _:
                    SetError("Слишком длинный путь");
                    return;
                case UnauthorizedAccessException _:
                    SetError("У Вас нет разрешения");
                    return;
                case IOException _:
                    AddExceptionForContinuation(e.UserObject.Item1.GetType());
                    EnableReplaceRename();
                    SetError(e.UserObject.Item1.Message);
                    return;
            }
        }

        /// <summary>
        /// Runs once for this job's Guid and detaches both handlers, so the shared logic stops
        /// holding this item.
        /// </summary>
        private void FileManagerLogic_OnEndOfOperation(object sender, CommonEventArgs<Guid> e)
        {
            if (Guid != e.UserObject)
                return;

            file_manager_logic.OnThrowOperation -= FileManagerLogic_OnThrowOperation;
            file_manager_logic.OnEndOfOperation -= FileManagerLogic_OnEndOfOperation;
        }
    }
}
