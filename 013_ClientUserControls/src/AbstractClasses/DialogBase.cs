using ClientCommand;
using ClientExtensions.Contracts.Dialog;
using ClientExtensions.Models;
using ReactiveUI;
using System.Threading.Tasks;

namespace ClientUserControls.AbstractClasses
{
    /// <summary>
    /// What a DialogControl needs of any dialog it shows, whatever its result type.
    /// </summary>
    public abstract class DialogBase : ReactiveObject
    {
        /// <summary>
        /// A click outside the dialog closes it.
        /// </summary>
        public bool CloseOnClick { get; }

        protected DialogBase(DialogBaseData dialog_base_data)
        {
            CloseOnClick = dialog_base_data?.CloseOnClick ?? false;
        }
    }

    /// <summary>
    /// View model of a dialog shown in a DialogControl: it holds the texts of DialogBaseData, runs
    /// Accept and Cancel from its buttons, and its SetResult ends the task the opener awaits.
    /// </summary>
    public abstract class DialogBase<TResult> : DialogBase, IDialogBase<TResult>
    {
        private TaskCompletionSource<TResult> task_completion_source;

        public string Message { get; }
        public string AcceptButtonName { get; }
        public string CancelButtonName { get; }

        /// <summary>
        /// Free data of the dialog; technical dialogs keep a bool here.
        /// </summary>
        public object Tag { get; set; }

        public abstract bool ShowBottomButtonPanel { get; }

        public SyncCommand AcceptCommand { get; }
        public SyncCommand CancelCommand { get; }

        protected DialogBase(DialogBaseData dialog_base_data) : base(dialog_base_data)
        {
            Message = dialog_base_data?.Message;
            AcceptButtonName = dialog_base_data?.AcceptButtonName;
            CancelButtonName = dialog_base_data?.CancelButtonName;

            AcceptCommand = new SyncCommand(Accept, CanAccept);
            CancelCommand = new SyncCommand(Cancel);
        }

        protected abstract bool CanAccept();

        protected abstract void Accept();

        protected abstract void Cancel();

        public void SetTaskCompletionSource(TaskCompletionSource<TResult> task_completion_source)
        {
            this.task_completion_source = task_completion_source;
        }

        /// <summary>
        /// Closes the dialog with the result; a second call after the dialog has closed is ignored.
        /// </summary>
        protected void SetResult(TResult result)
        {
            task_completion_source?.TrySetResult(result);
        }
    }
}
