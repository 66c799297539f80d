/*
 * View model that is given its IExternalWindow through a setter and is disposable.
 */
using System;

namespace ClientExtensions.Contracts.ExternalWindow;

public interface IExternalWindowViewModel : IDisposable
{
    void SetExternalWindow(IExternalWindow external_window);
}
