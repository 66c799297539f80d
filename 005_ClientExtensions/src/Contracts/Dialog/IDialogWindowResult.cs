/*
 * Event asking for the dialog to close, with a bool argument.
 */
using System;
namespace ClientExtensions.Contracts.Dialog;

public interface IDialogWindowResult
{
    event EventHandler<bool> OnRequestClose;
}
