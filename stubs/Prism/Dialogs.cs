// Stands in for Prism (Prism.Wpf): the dialog service, which shows a registered view in a registered window.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Services.Dialogs
{
    public enum ButtonResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Yes = 6
    }

    public interface IDialogParameters
    {
        IEnumerable<string> Keys { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    public class DialogParameters : ParametersBase, IDialogParameters
    {
    }

    public interface IDialogResult
    {
        ButtonResult Result { get; }

        IDialogParameters Parameters { get; }
    }

    public class DialogResult : IDialogResult
    {
        public DialogResult() { }

        public DialogResult(ButtonResult result) => Result = result;

        public DialogResult(ButtonResult result, IDialogParameters parameters)
        {
            Result = result;
            Parameters = parameters;
        }

        public ButtonResult Result { get; } = ButtonResult.None;

        public IDialogParameters Parameters { get; } = new DialogParameters();
    }

    /// <summary>The view model of a dialog view.</summary>
    public interface IDialogAware
    {
        event Action<IDialogResult> RequestClose;

        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);
    }

    /// <summary>The window that hosts a dialog; a Window fulfils all but Result.</summary>
    public interface IDialogWindow
    {
        object Content { get; set; }

        object DataContext { get; set; }

        IDialogResult Result { get; set; }

        event RoutedEventHandler Loaded;

        event CancelEventHandler Closing;

        event EventHandler Closed;

        void Show();

        void Close();
    }

    public interface IDialogService
    {
        void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName);
    }

    public class DialogService : IDialogService
    {
        private readonly IContainerProvider container_provider;

        public DialogService(IContainerProvider container_provider)
        {
            this.container_provider = container_provider;
        }

        /// <summary>
        /// Shows the view registered under name, without blocking, in the window registered under
        /// windowName. The view model gets OnDialogOpened once the window holds the view and it as
        /// DataContext, before the window shows; its RequestClose closes the window
        /// (once loaded) unless CanCloseDialog refuses; on close it gets OnDialogClosed and the
        /// callback gets the result (ButtonResult.None when none was given).
        /// </summary>
        public void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName)
        {
            var window = (IDialogWindow)container_provider.Resolve(typeof(IDialogWindow), windowName);
            if (!(container_provider.Resolve(typeof(object), name) is FrameworkElement content))
                throw new InvalidOperationException($"The dialog {name} must be a FrameworkElement.");
            ViewModelLocator.Autowire(content);
            if (!(content.DataContext is IDialogAware dialog_aware))
                throw new InvalidOperationException($"The view model of dialog {name} must implement IDialogAware.");

            window.Content = content;
            window.DataContext = dialog_aware;
            dialog_aware.OnDialogOpened(parameters ?? new DialogParameters());

            Action<IDialogResult> request_close = result =>
            {
                window.Result = result;
                window.Close();
            };
            RoutedEventHandler loaded = null;
            loaded = (s, e) =>
            {
                window.Loaded -= loaded;
                dialog_aware.RequestClose += request_close;
            };
            CancelEventHandler closing = (s, e) =>
            {
                if (!dialog_aware.CanCloseDialog()) e.Cancel = true;
            };
            EventHandler closed = null;
            closed = (s, e) =>
            {
                window.Closed -= closed;
                window.Closing -= closing;
                dialog_aware.RequestClose -= request_close;
                dialog_aware.OnDialogClosed();
                callback?.Invoke(window.Result ?? new DialogResult());
                window.DataContext = null;
                window.Content = null;
            };
            window.Loaded += loaded;
            window.Closing += closing;
            window.Closed += closed;

            window.Show();
        }
    }
}
