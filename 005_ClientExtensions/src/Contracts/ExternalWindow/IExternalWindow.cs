/*
 * Contract for a separate top-level window: identity, placement and state, a shutdown permission
 * flag, and Open and Shutdown calls.
 */
using System;
using System.Windows;

namespace ClientExtensions.Contracts.ExternalWindow;

public interface IExternalWindow
{
    /// <summary>
    /// Guid is a value type and always set, while Id is nullable; both shutdown events pass the
    /// Guid.
    /// </summary>
    Guid Guid { get; }
    int? Id { get; }

    string Title { get; set; }
    double Width { get; set; }
    double Height { get; set; }
    double Left { get; set; }
    double Top { get; set; }
    WindowState WindowState { get; set; }
    WindowStartupLocation WindowStartupLocation { get; set; }

    bool CanShutdown { get; set; }
    bool IsVisible { get; }
    bool IsClosed { get; }

    event EventHandler<Guid> OnShutdown;
    event EventHandler<Guid> OnShutdownRequest;

    void Open();
    void Shutdown();
}
