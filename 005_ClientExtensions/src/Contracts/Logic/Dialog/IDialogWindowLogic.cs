/*
 * Shows a confirmation dialog window synchronously and returns a bool.
 */
using ClientExtensions.Models;
namespace ClientExtensions.Contracts.Logic.Dialog;

public interface IDialogWindowLogic
{
    bool ShowConfirmationDialogWindow(DialogBaseData dialog_base_data);
}
