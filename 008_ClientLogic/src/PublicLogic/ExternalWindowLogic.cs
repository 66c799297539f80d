using ClientExtensions.Contracts.ExternalWindow;
using ClientExtensions.Contracts.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ClientLogic.PublicLogic
{
    /// <summary>
    /// Creates detached windows (ClientUserControls.Controls.ExternalWindow, looked up by name as
    /// the navigation logic does with that assembly) showing TView with a TViewModel built from
    /// the given parameters, and forgets each window once it shuts down.
    /// </summary>
    internal sealed class ExternalWindowLogic : IExternalWindowLogic
    {
        /// <summary>
        /// Assembly-qualified, so Type.GetType finds the type in ClientUserControls without a
        /// compile-time reference.
        /// </summary>
        private const string ExternalWindowTypeName = "ClientUserControls.Controls.ExternalWindow, ClientUserControls";

        private readonly List<IExternalWindow> windows = new List<IExternalWindow>();

        public int WindowsCount => windows.Count;
        public int MaxExternalWindowsCount { get; }
        /// <summary>A window tied to an id is never opened twice: the open one is shown again.</summary>
        public bool CanCreateCopy => false;
        public bool CanCreateNewWindow => WindowsCount < MaxExternalWindowsCount;

        public ExternalWindowLogic(int max_external_windows_count)
        {
            // A limit of zero or less would make CanCreateNewWindow always false.
            if (max_external_windows_count <= 0) throw new ArgumentOutOfRangeException(nameof(max_external_windows_count));
            MaxExternalWindowsCount = max_external_windows_count;
        }

        public IExternalWindow CreateExternalWindow<TView, TViewModel>(params object[] view_model_constructor_params)
            where TViewModel : IExternalWindowViewModel
            => Create<TView, TViewModel>(null, view_model_constructor_params);

        public IExternalWindow CreateExternalWindowById<TView, TViewModel>(int id, params object[] view_model_constructor_params)
            where TViewModel : IExternalWindowViewModel
            => windows.FirstOrDefault(window => window.Id == id) ?? Create<TView, TViewModel>(id, view_model_constructor_params);

        private IExternalWindow Create<TView, TViewModel>(int? id, object[] view_model_constructor_params)
            where TViewModel : IExternalWindowViewModel
        {
            // Checked before anything is built, so a refusal leaves no half-made window.
            if (!CanCreateNewWindow) throw new InvalidOperationException($"No more than {MaxExternalWindowsCount} windows can be open.");

            // The true argument makes a missing type throw instead of returning null.
            Type window_type = Type.GetType(ExternalWindowTypeName, true);
            var window = (Window)Activator.CreateInstance(window_type);
            var external_window = (IExternalWindow)window;
            if (id.HasValue) window_type.GetMethod("SetId").Invoke(window, new object[] { id.Value });

            var view_model = (TViewModel)Activator.CreateInstance(typeof(TViewModel), view_model_constructor_params);
            window.Content = Activator.CreateInstance<TView>();
            window.DataContext = view_model;
            view_model.SetExternalWindow(external_window);

            windows.Add(external_window);
            // Shutdown removes the window from the list, which frees a slot for
            // CanCreateNewWindow.
            external_window.OnShutdown += ExternalWindow_OnShutdown;
            return external_window;
        }

        private void ExternalWindow_OnShutdown(object sender, Guid e)
        {
            IExternalWindow window = windows.FirstOrDefault(w => w.Guid == e);
            if (window is null) return;
            window.OnShutdown -= ExternalWindow_OnShutdown;
            windows.Remove(window);
        }

        public void Dispose()
        {
            // A copy is iterated, so the list may change while windows shut down.
            foreach (IExternalWindow window in windows.ToArray()) window.Shutdown();
            windows.Clear();
        }
    }
}
