/*
 * Dialog view models receive a TaskCompletionSource typed by their TDialogResult.
 */
using System.Threading.Tasks;

namespace ClientExtensions.Contracts.Dialog;
public interface IDialogBase<TDialogResult>
{
    void SetTaskCompletionSource(TaskCompletionSource<TDialogResult> task_completion_source);
}
