/*
 * Builds a confirmation dialog window synchronously and returns a bool.
 */
using ClientExtensions.Models;

namespace ClientExtensions.Contracts.ControlConstractor;

public interface IDialogWindowConstructor
{
    bool CreateConfirmationDialogWondow(DialogBaseData dialog_base_data);
}
