/*
 * Common dialogs, each returning a task with the user's result; every method has a Create*
 * counterpart in IDialogConstructor with the same parameter types.
 */
using System.Threading.Tasks;
using System.Windows.Controls;
using ClientExtensions.Contracts.Dialog;
using ClientExtensions.Models;
using ClientExtensions.Types;

namespace ClientExtensions.Contracts.Logic.Dialog;

public interface IDialogCommonLogic
{
    /// <exception cref="System.Exception"/>
    Task<TResult> ShowUniversalDialogAsync<TView, TViewModel, TData, TResult>(DialogControlName dialog_control_name, DialogBaseData dialog_base_data, TData data)
        where TView : UserControl
        where TViewModel : class, IDialogBase<TResult>;
    /// <summary>
    /// Confirmation and information take the same control name and DialogBaseData; only the dialog
    /// kind differs.
    /// </summary>
    Task<bool> ShowConfirmationAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data);

    Task<bool> ShowInformationAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data);

    /// <summary>
    /// The text dialogs default text_amount to 8000 and allow_empty_comment to false, and return
    /// the text together with an IsSuccessed flag.
    /// </summary>
    Task<(string Result, bool IsSuccessed)> ShowInpuTextAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data, string forbidden_symbols, int text_amount = 8000,
        bool allow_empty_comment = default);
    /// <summary>
    /// The edit variant starts from an existing Text and takes a selection mode.
    /// </summary>
    Task<(string Result, bool IsSuccessed)> ShowEditTextAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data, string Text, TextSelectionType text_selection_type,
        string forbidden_symbols, int text_amount = 8000,
        bool allow_empty_comment = default);

    Task<bool> ShowOpenFileProcessAsync(string full_path);
    Task<bool> ShowWebBrowserAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data, string url);
}
