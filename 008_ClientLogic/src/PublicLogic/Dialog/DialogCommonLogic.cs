using ClientDialogControl;
using ClientExtensions.Contracts.Dialog;
using ClientExtensions.Contracts.Logic.Dialog;
using ClientExtensions.Models;
using ClientExtensions.Types;
using CoreLogicC;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Services.Dialogs;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ClientLogic.PublicLogic.Dialog
{
    /// <summary>
    /// The common dialogs shown through the Prism dialog logic. DialogControlName.ChildWindow
    /// asks for a separate window; every other name shows the dialog over the active window.
    /// DialogBaseData.CloseOnClick lets a click outside the overlay close it.
    /// </summary>
    internal sealed class DialogCommonLogic : IDialogCommonLogic
    {
        /// <summary>
        /// Read again on each use, not cached.
        /// </summary>
        private static IPrismDialogLogic PrismDialogLogic => LANROTODialog.Instace.PrismDialogLogic;

        /// <summary>
        /// TViewModel is built from (dialog_base_data, data) and completes the returned task; the
        /// window closes once it has. Closing the window first gives default(TResult).
        /// </summary>
        public async Task<TResult> ShowUniversalDialogAsync<TView, TViewModel, TData, TResult>(DialogControlName dialog_control_name, DialogBaseData dialog_base_data, TData data)
            where TView : UserControl
            where TViewModel : class, IDialogBase<TResult>
        {
            var task_completion_source = new TaskCompletionSource<TResult>();
            // TViewModel needs a public constructor taking (DialogBaseData, TData) in that order,
            // else Activator throws MissingMethodException.
            var view_model = (TViewModel)Activator.CreateInstance(typeof(TViewModel), dialog_base_data, data);
            // Handed over before the window opens, so the view model can complete the task from
            // its first command.
            view_model.SetTaskCompletionSource(task_completion_source);

            var window = new Window
            {
                Content = Activator.CreateInstance<TView>(),
                DataContext = view_model,
                Title = dialog_base_data?.Title,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            // WPF refuses an owner window that has never been shown, so an owner is set only when
            // the main window is visible.
            if (Application.Current.MainWindow is Window owner && owner.IsVisible) window.Owner = owner;
            // TrySetResult, because the view model may already have completed the task; only a
            // close before that yields default.
            window.Closed += (sender, e) => task_completion_source.TrySetResult(default);
            // Show, not ShowDialog: the dialog is not modal and the caller waits on the task
            // instead.
            window.Show();

            TResult result = await task_completion_source.Task;
            // After the Closed event the window is no longer visible, so it is closed only when
            // the view model finished first.
            if (window.IsVisible) window.Close();
            return result;
        }

        public async Task<bool> ShowConfirmationAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data)
        {
            bool? result = dialog_control_name == DialogControlName.ChildWindow
                ? await PrismDialogLogic.ShowConfirmationDialog(dialog_base_data.Message, CancellationToken.None, dialog_base_data.Title, dialog_base_data.AcceptButtonName, dialog_base_data.CancelButtonName)
                : await PrismDialogLogic.ShowConfirmationBlackDialog(dialog_base_data.Message, CancellationToken.None, dialog_base_data.Title, dialog_base_data.AcceptButtonName, dialog_base_data.CancelButtonName, dialog_base_data.CloseOnClick);
            // A dismissed dialog gives null, which counts as refusal.
            return result == true;
        }

        public async Task<bool> ShowInformationAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data)
        {
            bool? result = dialog_control_name == DialogControlName.ChildWindow
                ? await PrismDialogLogic.ShowInfoDialog(dialog_base_data.Message, CancellationToken.None, dialog_base_data.Title, dialog_base_data.AcceptButtonName)
                : await PrismDialogLogic.ShowInfoBlackDialog(dialog_base_data.Message, CancellationToken.None, dialog_base_data.Title, dialog_base_data.AcceptButtonName, dialog_base_data.CloseOnClick);
            return result == true;
        }

        public Task<(string Result, bool IsSuccessed)> ShowInpuTextAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data, string forbidden_symbols, int text_amount = 8000,
            bool allow_empty_comment = default)
            => ShowEditTextAsync(dialog_control_name, dialog_base_data, string.Empty, TextSelectionType.None, forbidden_symbols, text_amount, allow_empty_comment);

        /// <summary>
        /// IsSuccessed is true only when the user accepted; Result is the text in either case.
        /// </summary>
        public async Task<(string Result, bool IsSuccessed)> ShowEditTextAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data, string Text, TextSelectionType text_selection_type,
            string forbidden_symbols, int text_amount = 8000,
            bool allow_empty_comment = default)
        {
            IDialogResult result = dialog_control_name == DialogControlName.ChildWindow
                ? await PrismDialogLogic.ShowInputEditTextDialog(dialog_base_data.Message, dialog_base_data.Title, CancellationToken.None, Text ?? string.Empty, text_selection_type,
                    forbidden_symbols, text_amount, allow_empty_comment, dialog_base_data.AcceptButtonName, dialog_base_data.CancelButtonName, dialog_base_data.CloseOnClick)
                : await PrismDialogLogic.ShowInputEditTextBlackDialog(dialog_base_data.Message, dialog_base_data.Title, CancellationToken.None, Text ?? string.Empty, text_selection_type,
                    forbidden_symbols, text_amount, allow_empty_comment, dialog_base_data.AcceptButtonName, dialog_base_data.CancelButtonName, dialog_base_data.CloseOnClick);
            // The dialog returns its text under "String1" and the accept flag under "Boolean1".
            return (result.Parameters.GetValue<string>("String1"), result.Parameters.GetValue<bool>("Boolean1"));
        }

        /// <summary>
        /// Opens the file (drive label and path, as the file manager sends it) and completes true
        /// when the operation ends, false when it fails.
        /// </summary>
        public async Task<bool> ShowOpenFileProcessAsync(string full_path)
        {
            var task_completion_source = new TaskCompletionSource<bool>();
            // Both handlers match events against this id, so events of other operations are
            // ignored.
            Guid operation_id = Guid.Empty;
            // The handlers are removed in finally before the logic object is disposed.
            using (IFileManagerLogic file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic)
            {
                EventHandler<CommonEventArgs<Guid>> on_end = (sender, e) => { if (e.UserObject == operation_id) task_completion_source.TrySetResult(true); };
                EventHandler<CommonEventArgs<(Exception exc, string path, Guid id_operation)>> on_throw = (sender, e) => { if (e.UserObject.id_operation == operation_id) task_completion_source.TrySetResult(false); };
                file_manager_logic.OnEndOfOperation += on_end;
                file_manager_logic.OnThrowOperation += on_throw;
                try
                {
                    // The drive label and path are joined with a colon: label X and path "/a.txt"
                    // give "X:/a.txt".
                    operation_id = file_manager_logic.Open($"{LANROTOGeneral.Instace.DriveLable}:{full_path}", new Progress<(int, string, string, bool)>(), CancellationToken.None);
                    return await task_completion_source.Task;
                }
                finally
                {
                    // Unsubscribing here keeps the handlers from outliving the call, even when
                    // Open throws.
                    file_manager_logic.OnEndOfOperation -= on_end;
                    file_manager_logic.OnThrowOperation -= on_throw;
                }
            }
        }

        /// <summary>
        /// Shows the page in the "DialogWebBrowserView" dialog; true when the user accepted.
        /// </summary>
        public async Task<bool> ShowWebBrowserAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data, string url)
        {
            // The address goes in as "String1"; the accept flag comes back as "Boolean1".
            IDialogResult result = await PrismDialogLogic.ShowExternalDialog("DialogWebBrowserView", CancellationToken.None, new DialogParameters { { "String1", url } });
            return result.Parameters.GetValue<bool>("Boolean1");
        }
    }
}
