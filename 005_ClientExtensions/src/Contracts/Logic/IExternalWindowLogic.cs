/*
 * Creates and counts external windows up to a maximum, with flags for whether a new window or a
 * copy may be made; disposable.
 */
using System;
using ClientExtensions.Contracts.ExternalWindow;
namespace ClientExtensions.Contracts.Logic;

public interface IExternalWindowLogic : IDisposable
{
    int WindowsCount { get; }
    int MaxExternalWindowsCount { get; }
    bool CanCreateCopy { get; }
    bool CanCreateNewWindow { get; }

    /// <summary>
    /// The view model type must implement IExternalWindowViewModel.
    /// </summary>
    IExternalWindow CreateExternalWindow<TView, TViewModel>(params object[] view_model_constructor_params)
        where TViewModel : IExternalWindowViewModel;

    IExternalWindow CreateExternalWindowById<TView, TViewModel>(int id, params object[] view_model_constructor_params)
        where TViewModel : IExternalWindowViewModel;
}
