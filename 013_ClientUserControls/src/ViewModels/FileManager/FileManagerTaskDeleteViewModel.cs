/*
 * Represents one delete job as a task item. The constructor starts the deletion through the
 * file-manager logic, keeps the returned Guid and operation handle, and copies progress reports
 * into the base item. The shared error and end events are filtered by Guid. The end handler
 * unsubscribes from both.
 */
using ClientCommand;
using ClientExtensions.Contracts.Logic.FileManager;
using ClientExtensions.Types;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Ioc;
using System;
using System.IO;

namespace ClientUserControls.ViewModels.FileManager
{
    public sealed class FileManagerTaskDeleteViewModel : AbstractClasses.FileManagerTaskItemBase
    {
        private readonly IFileManagerLogic file_manager_logic;

        public FileManagerTaskDeleteViewModel(IFileManagerLogic file_manager_logic, string[] paths_to_delete) : base(file_manager_logic, "Удаление", IconType.BucketFull)
        {
            EnableAutoContinuation();
            this.file_manager_logic = file_manager_logic ?? throw new ArgumentNullException(nameof(file_manager_logic));
            this.file_manager_logic.OnThrowOperation += FileManagerLogic_OnThrowOperation;
            this.file_manager_logic.OnEndOfOperation += FileManagerLogic_OnEndOfOperation;

            // Delete progress carries no partial progress or speed, so only overall progress,
            // state, path and pause ability are updated. Progress<T> delivers reports on the
            // context that created it.
            Progress<(int OverallProgress, string State, string CurrentPath, bool CanPause)> progress = new Progress<(int OverallProgress, string State, string CurrentPath, bool CanPause)>();
            progress.ProgressChanged += (object sender, (int OverallProgress, string State, string CurrentPath, bool CanPause) e) =>
            {
                CanPause = e.CanPause;
                OverallProgress = e.OverallProgress;
                State = e.State;
                AddTaskCurrentPath(e.CurrentPath);
            };

            // The base class's break token lets the deletion be stopped; the returned Guid keys
            // every later event.
            Guid = file_manager_logic.Delete(paths_to_delete, progress: progress, breake_token: breake_token_source.Token);
            file_operation = CoreLogicFactory.Instance.FileManagerLogic.GetFileOperationById(Guid);
        }

        private void FileManagerLogic_OnThrowOperation(object sender, CommonEventArgs<(Exception, string, Guid)> e)
        {
            if (Guid != e.UserObject.Item3)
                return;

            // DirectoryNotFoundException and PathTooLongException both derive from IOException, so
            // they sit before the IOException case. Other IOExceptions, such as a locked or
            // read-only file, are registered for continuation. UnauthorizedAccessException is not
            // an IOException and is matched separately. Unlisted types leave the item unchanged.
            switch (e.UserObject.Item1)
            {
                case DirectoryNotFoundException _:
                    SetError("Указанный путь не найден.");
                    return;

                case PathTooLongException _:
                    SetError("Слишком длинный путь.");
                    return;

                case IOException _ioe:
                    AddExceptionForContinuation(_ioe.GetType());
                    SetError("Указанный файл используется или досупен только для чтения.");
                    return;

                case UnauthorizedAccessException _:
                    SetError("У Вас нет разрешения.");
                    return;
            }
        }

        /// <summary>
        /// Detaches both handlers once the shared logic reports this job's end.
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
