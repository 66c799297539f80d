/*
 * Base for dialog logic classes: the constructor rejects a null IDialogConstructor, so derived
 * classes can use dialog_constructor without checking it.
 */
using System;
using ClientExtensions.Contracts.ControlConstructor;

namespace ClientExtensions.AbstractClasses;
public abstract class DialogLogicBase
{
    protected readonly IDialogConstructor dialog_constructor;

    protected DialogLogicBase(IDialogConstructor dialog_constructor)
        => this.dialog_constructor = dialog_constructor ?? throw new ArgumentNullException(nameof(dialog_constructor));
}
