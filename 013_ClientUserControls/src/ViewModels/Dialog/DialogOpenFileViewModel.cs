/*
 * Dialog view model that opens a file through the factory's file manager logic and shows progress
 * or an error until the operation ends. The constructor subscribes to the end and error events,
 * starts the open and keeps the returned Guid; both handlers ignore events carrying other Guids.
 * After an error, Accept resumes with TryAgain and Cancel resumes with Break. Without an error,
 * Cancel cancels the token instead. In this class the result is set only in the end handler, and
 * it is false if Cancel ran first.
 */
using System;
using System.Linq;
using ClientExtensions.Models;
using ClientLogic;
using ClientUserControls.AbstractClasses;
using CoreLogicC;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;
using ReactiveUI;

namespace ClientUserControls.ViewModels.Dialog
{
    public sealed class DialogOpenFileViewModel : DialogBaseAsync<bool>
    {
        #region Fields

        private readonly IFileManagerLogic file_manager_logic;
        private readonly IFileOperation file_operation;
        /// <summary>
        /// Identifies this dialog's operation among all operations reported through the logic's
        /// events.
        /// </summary>
        private readonly Guid guid;

        /// <summary>
        /// Starts true and is cleared by Cancel; its value when the end event arrives becomes the
        /// dialog result.
        /// </summary>
        private bool is_opened;

        #endregion

        #region Private properties
        public string FileName { get; private set; } 
        #endregion

        #region Public properties
        private bool is_opening;

        public bool IsOpening
        {
            get => is_opening;
            set => this.RaiseAndSetIfChanged(ref is_opening, value);
        }

        private bool has_error;

        public bool HasError
        {
            get => has_error;
            set => this.RaiseAndSetIfChanged(ref has_error, value);
        }

        private string error_message;

        public string ErrorMessage
        {
            get => error_message;
            set => this.RaiseAndSetIfChanged(ref error_message, value);
        }
        #endregion

        readonly System.Threading.CancellationTokenSource cancellation_token_source =
            new System.Threading.CancellationTokenSource();

        #region Constructors
        public DialogOpenFileViewModel(DialogBaseData dialog_base_data,
            string full_path) : base(dialog_base_data)
        {
            is_opened = true;

            // Keeps the text after the last backslash, so "docs\a.txt" gives "a.txt"; a path
            // without a backslash is kept whole.
            FileName = full_path.Split('\\').Last();

            var disc_name = LANROTOGeneral.Instace.DriveLable;

            IsOpening = true;

            Progress<(int percent, string path, string new_name, bool is_current_file)> progress_report =
                new Progress<(int percent, string path, string new_name, bool is_current_file)>();

            progress_report.ProgressChanged += (sender, e) =>
            {
            };
            
            file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic;

            //Метод может запуститься, если создать отправку определенного файла
            //который уже находится в работе. То есть таких файлов может быть несколько - этим
            //файлам присваивается индивидуальный идентификатор и только он может
            //отлавливать их исключительно, ибо мы не можем
            //работать с различными гуидами, посему мы отлавливаем
            //ТОЛЬКО ТО ЧТО ОТПРАВИЛИ И ОТКРЫВАЕМ

            file_manager_logic.OnEndOfOperation += FileManagerLogic_OnEndOfOperation;

            // Both handlers are attached before Open is called, so they are in place once the
            // operation starts.
            file_manager_logic.OnThrowOperation += FileManagerLogic_OnThrowOperation;

            // The source path is the drive label, a colon and the given path: label "D" and
            // "\docs\a.txt" give "D:\docs\a.txt".
            guid = file_manager_logic.Open(string.Format("{0}:{1}", disc_name, full_path),
                progress_report,
                cancellation_token_source.Token);

            //Собираем обьект из GUID с отправкой файла, то что нам нужно от менеджера
            file_operation = file_manager_logic.GetFileOperationById(guid);
        }
        #endregion

        #region Event handlers

        private void FileManagerLogic_OnThrowOperation(object sender, CommonEventArgs<(Exception exception, string message, Guid guid)> e)
        {
            // Subscriptions stay in place after an error, so the end event of a resumed operation
            // still reaches FileManagerLogic_OnEndOfOperation.
            if (e.UserObject.guid == guid)
            {
                IsOpening = false;

                HasError = true;

                ErrorMessage = e.UserObject.exception.Message;
            }
        }

        private void FileManagerLogic_OnEndOfOperation(object sender, CommonEventArgs<Guid> e)
        {
            //При условии того, что все ОК и гуиды совпадают, иначе файл не отправить
            //мы запустили - об этом говорит общий гуид, закрываем евентом наш гуид

            if (e.UserObject == guid)
            {
                HasError = false;

                IsOpening = false;

                // Detaches both handlers and disposes the logic before SetResult, so this view
                // model stops listening once its own operation has ended.
                file_manager_logic.OnEndOfOperation -= FileManagerLogic_OnEndOfOperation;

                file_manager_logic.OnThrowOperation -= FileManagerLogic_OnThrowOperation;

                file_manager_logic.Dispose();

                SetResult(is_opened);
            }
        }

        #endregion

        #region Public and private methods

        protected override bool CanAccept()
        {
            return true;
        }

        protected override void Accept()
        {
            HasError = false;

            IsOpening = true;

            // Clears the error state and shows progress again before asking the paused operation
            // to retry.
            file_operation.Resume(ResumptionProcess.TryAgain);
        }

        protected override void Cancel()
        {
            is_opened = false;


            // With an error shown, the operation is resumed with Break; otherwise the token passed
            // to Open is cancelled. is_opened is already false in both branches, so a later end
            // event yields false.
            if (HasError)
            {
                file_operation.Resume(ResumptionProcess.Break);

                return;
            }
            
            cancellation_token_source.Cancel();
        }
        #endregion
    }
}
