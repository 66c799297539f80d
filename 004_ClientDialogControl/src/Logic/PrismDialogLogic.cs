/*
 * Opens Prism dialogs as awaitable tasks and keeps a registry of the open ones so they can later
 * be found, brought forward, recentered or closed. Each Show method makes a new Guid, writes it
 * into the dialog parameters as DialogId, adds a PrismDialogLocator to DialogsList, and calls
 * IDialogService.Show with a callback that removes the locator and completes a
 * TaskCompletionSource the method awaits. Lookups go in two steps: the locator is found in
 * DialogsList by id or view name, then Application.Current.Windows is scanned for the window whose
 * DataContext is a PrismDialogBase with that DialogId. A cancellation token that can be cancelled
 * is tied to ForceCloseDialog for the id, which ends the dialog with ButtonResult.None; the bool?
 * wrappers report that result as null.
 */
using ClientDialogControl.Extentions;
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Types;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


namespace ClientDialogControl.Logic
{
    public class PrismDialogLogic : IPrismDialogLogic
    {
        public IDialogService DialogService { get; }
        /// <summary>
        /// Registry of dialogs opened through this class, one locator per Show call; entries are
        /// added before IDialogService.Show and removed in its close callback. Being observable,
        /// its changes can be watched by bound UI.
        /// </summary>
        public ObservableCollection<PrismDialogLocator> DialogsList { get; }
        /// <summary>
        /// Passed into the parameters of ShowDialog and ShowExternalDialog under the key
        /// LocalSettings; if it was never assigned, null is passed. The info, confirmation and
        /// input dialogs never receive it.
        /// </summary>
        public ILocalSettingsLogic LocalSettings { get; set; }

        /// <summary>
        /// LocalSettings is not set here, so it has to be assigned through its setter before
        /// dialogs that read it are shown.
        /// </summary>
        public PrismDialogLogic(IDialogService dialog_service)
        {
            DialogService = dialog_service;
            DialogsList = new ObservableCollection<PrismDialogLocator>();
        }

        /// <summary>
        /// The locator's external flag is true when the parameters contain the key ExternalWindow
        /// at all, whatever its value. Callers must therefore add their keys before this call for
        /// the flag to be correct.
        /// </summary>
        private void AddDialogToList(Guid guid, string dialog_view_name, IDialogParameters parameters) => 
            DialogsList.Add(new PrismDialogLocator(guid, dialog_view_name, parameters.ContainsKey("ExternalWindow")));

        /// <summary>
        /// An id with no locator does nothing, so a second removal for the same id has no effect.
        /// </summary>
        private void RemoveDialogFromList(Guid id)
        {
            PrismDialogLocator locator = DialogsList.FirstOrDefault(locator => locator.Id == id);
            if (locator != null) DialogsList.Remove(locator);
        }

        /// <summary>
        /// Used both for dialogs and for the main window. A minimized window first gets back the
        /// position and size kept in RestoreBounds and is set to Normal; a window in any other
        /// state only gets Show and Activate, so a maximized window stays maximized.
        /// </summary>
        private void RestoreWindow(Window window)
        {
            if (window.WindowState == WindowState.Minimized) //Проверка на свернутое положение
            {
                window.Left = window.RestoreBounds.Left;
                window.Top = window.RestoreBounds.Top;
                window.Height = window.RestoreBounds.Height;
                window.Width = window.RestoreBounds.Width;
                window.WindowState = WindowState.Normal;
                SystemCommands.RestoreWindow(window);
            }

            window.Show();
            window.Activate();
        }

        /// <summary>
        /// Puts the dialog's top-left corner on the main window's, then shifts it by half the
        /// difference in sizes. Example: main window Left 100, ActualWidth 1200, dialog ActualWidth
        /// 400 gives Left 100 + 600 - 200 = 500. A dialog not yet laid out has ActualWidth 0, so
        /// its corner lands on the main window's center.
        /// </summary>
        private void SetDialogInCenterOfMainWindow(Window window)
        {
            window.Left = Application.Current.MainWindow.Left;
            window.Top = Application.Current.MainWindow.Top;
            window.Left += (Application.Current.MainWindow.ActualWidth / 2) - (window.ActualWidth / 2);
            window.Top += (Application.Current.MainWindow.ActualHeight / 2) - (window.ActualHeight / 2);
            window.Show();
            window.Activate();
        }

        /// <summary>
        /// Restores the main window first, then centers it on the primary screen only. Example:
        /// screen 1920x1080 and a 1200x800 window give Left 960 - 600 = 360 and Top 540 - 400 =
        /// 140, even when the window was on another monitor.
        /// </summary>
        private void MoveMainWindowInCenter()
        {          
            RestoreWindow(Application.Current.MainWindow);

            var screenWidth = SystemParameters.PrimaryScreenWidth;
            var screenHeight = SystemParameters.PrimaryScreenHeight;
            var mainWindowWidth = Application.Current.MainWindow.ActualWidth;
            var mainWindowHeight = Application.Current.MainWindow.ActualHeight;
            
            Application.Current.MainWindow.Left = (screenWidth / 2) - (mainWindowWidth / 2);
            Application.Current.MainWindow.Top = (screenHeight / 2) - (mainWindowHeight / 2);
        }

        /// <summary>
        /// Centers every window whose DataContext is a PrismDialogBase over the freshly centered
        /// main window, whether or not it is tracked in DialogsList.
        /// </summary>
        public void ReturnDialogOnMainWindow()
        {
            MoveMainWindowInCenter();

            foreach (Window window in Application.Current.Windows)
            {
                if (window.DataContext is PrismDialogBase)
                {                    
                    SetDialogInCenterOfMainWindow(window);
                }
            }
        }

        /// <summary>
        /// Only the first window whose dialog's DialogName matches is moved; other dialogs with the
        /// same name stay where they are.
        /// </summary>
        public void ReturnDialogOnMainWindow(string dialog_name)
        {
            MoveMainWindowInCenter();

            foreach (Window window in Application.Current.Windows)
            {
                if (window.DataContext is PrismDialogBase dialog && dialog.DialogName == dialog_name)
                {                    
                    SetDialogInCenterOfMainWindow(window);
                    break;
                }
            }
        }

        /// <summary>
        /// Same as the name overload but matches DialogId, which each Show method makes unique per
        /// dialog; the registry is not consulted here either.
        /// </summary>
        public void ReturnDialogOnMainWindow(Guid id)
        {
            MoveMainWindowInCenter();

            foreach (Window window in Application.Current.Windows)
            {
                if (window.DataContext is PrismDialogBase dialog && dialog.DialogId == id)
                {                    
                    SetDialogInCenterOfMainWindow(window);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true only when the id is tracked in DialogsList and a window still carries it; a
        /// tracked id whose window is gone returns false. Windows owned by the dialog's window are
        /// restored and activated after it.
        /// </summary>
        public bool ActivateOpenedDialog(Guid id)
        {
            PrismDialogLocator locator = DialogsList.SingleOrDefault(locator => locator.Id == id);
            if (locator is not null)
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.DataContext is PrismDialogBase dialog && dialog.DialogId == id)
                    {
                        RestoreWindow(window);
                        if (window.OwnedWindows.Count > 0)
                            foreach (Window owned_window in window.OwnedWindows)                                    
                                RestoreWindow(owned_window);

                        return true;
                    }
                }
            }
            return false;
        }

        public bool ActivateOpenedDialog(string view_name)
        {
            // SingleOrDefault throws InvalidOperationException when two tracked dialogs share this
            // view name, for example two DialogInformationView dialogs open at once; with no match
            // the method returns false.
            PrismDialogLocator locator = DialogsList.SingleOrDefault(locator => locator.ViewName == view_name);
            if (locator is not null)
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.DataContext is PrismDialogBase dialog && dialog.DialogId == locator.Id)
                    {
                        RestoreWindow(window);
                        if (window.OwnedWindows.Count > 0)
                            foreach (Window owned_window in window.OwnedWindows)
                                RestoreWindow(owned_window);
                        
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the content of every window whose dialog id belongs to a locator with this view
        /// name, in Application.Current.Windows order. The as cast adds null for a matching window
        /// whose Content is not a UserControl. No match gives an empty list, never null.
        /// </summary>
        public List<UserControl> GetOpenedDialogs(string dialog_view_name)
        {
            List<PrismDialogLocator> locator_list = DialogsList.Where(locator => locator.ViewName == dialog_view_name).Select(locator => locator).ToList();

            List<UserControl> content_list = new List<UserControl>();

            if (locator_list.Any())
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.DataContext is PrismDialogBase context && locator_list.Any(locator => locator.Id.Equals(context.DialogId)))
                    {
                        content_list.Add(window.Content as UserControl);
                    }                    
                }
            }

            return content_list;
        }

        public UserControl GetOpenedDialog(string dialog_view_name)
        {
            // Only the first locator with this view name is used; if its window is gone, null is
            // returned even when another dialog with the same view name is still open.
            PrismDialogLocator locator = DialogsList.FirstOrDefault(locator => locator.ViewName == dialog_view_name);
            if (locator is not null)
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.DataContext is PrismDialogBase context && locator.Id == context.DialogId)
                    {
                        return window.Content as UserControl;
                    }
                }
            }
            return null;
        }

        public UserControl GetOpenedDialog(Guid id)
        {
            // Null when the id is not tracked or no window carries it.
            PrismDialogLocator locator = DialogsList.FirstOrDefault(locator => locator.Id == id);
            if (locator is not null)
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.DataContext is PrismDialogBase context && locator.Id == context.DialogId)
                    {
                        return window.Content as UserControl;
                    }
                }
            }
            return null;
        }      

        /// <summary>
        /// Returns the RegionManager held by the dialog's PrismDialogBase, not anything from the
        /// window itself; like GetOpenedDialog, it uses the first locator with the view name and
        /// returns null when nothing matches.
        /// </summary>
        public Prism.Regions.IRegionManager GetDialogRegionManager(string dialog_view_name)
        {
            PrismDialogLocator locator = DialogsList.FirstOrDefault(locator => locator.ViewName == dialog_view_name);
            if (locator is not null)
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.DataContext is PrismDialogBase context && locator.Id == context.DialogId)
                    {
                        return context.RegionManager;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Null when the id is untracked or has no window.
        /// </summary>
        public Prism.Regions.IRegionManager GetDialogRegionManager(Guid id)
        {
            PrismDialogLocator locator = DialogsList.FirstOrDefault(locator => locator.Id == id);
            if (locator is not null)
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.DataContext is PrismDialogBase context && locator.Id == context.DialogId)
                    {
                        return context.RegionManager;
                    }
                }
            }
            return null;
        }

        public void ForceCloseDialog(Guid guid)
        {
            // A token cancelled on another thread gets here off the UI thread; the windows and the
            // dialog list are only touched on the UI thread.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // Invoke is synchronous, so the cancelling thread waits until the UI thread has
                // finished closing the dialog and its owned dialogs.
                Application.Current.Dispatcher.Invoke(() => ForceCloseDialog(guid));
                return;
            }
            // An untracked id does nothing; this is also what happens when a token is cancelled
            // after its dialog has already closed and been removed.
            PrismDialogLocator locator = DialogsList.SingleOrDefault(locator => locator.Id == guid);
            if (locator != null)
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.DataContext is PrismDialogBase dialog && dialog.DialogId == guid)
                    {
                        // Owned dialogs are ended first through this same overload; each needs its
                        // own locator, or the recursion skips it. Owned windows whose DataContext
                        // is not a PrismDialogBase are left alone.
                        if (window.OwnedWindows.Count > 0) 
                            foreach (Window owned_window in window.OwnedWindows)
                                if (owned_window.DataContext is PrismDialogBase owned_dialog)
                                    ForceCloseDialog(owned_dialog.DialogId);

                        // If None comes back through the Show callback, the bool? wrappers return
                        // null and the IDialogResult methods pass it on.
                        dialog.End(ButtonResult.None);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// With close_all false, only the first tracked locator with this view name is closed. With
        /// close_all true, every open window whose DialogName equals view_name is closed,
        /// including windows that have no locator in DialogsList.
        /// </summary>
        public void ForceCloseDialog(string view_name, bool close_all)
        {
            // Neither branch checks the dispatcher, so this overload relies on being called on the
            // UI thread; the recursive Guid calls for owned windows marshal on their own.
            if (!close_all)
            {
                // FirstOrDefault picks only the earliest tracked locator, so other dialogs with
                // the same view name remain open.
                PrismDialogLocator locator = DialogsList.FirstOrDefault(locator => locator.ViewName == view_name);
                if (locator is not null)
                {
                    foreach (Window window in Application.Current.Windows)
                    {
                        if (window.DataContext is PrismDialogBase dialog && dialog.DialogId == locator.Id)
                        {
                            if (window.OwnedWindows.Count > 0)
                                foreach (Window owned_window in window.OwnedWindows)
                                    if (owned_window.DataContext is PrismDialogBase owned_dialog)
                                        ForceCloseDialog(owned_dialog.DialogId);

                            dialog.End(ButtonResult.None);
                            break;
                        }
                    }
                }
            }
            else
            {
                foreach (Window window in Application.Current.Windows)
                {
                    // DialogName comes from the view model, so this also reaches windows whose
                    // locator was already removed.
                    if (window.DataContext is PrismDialogBase dialog && dialog.DialogName == view_name)
                    {
                        if (window.OwnedWindows.Count > 0)
                            foreach (Window owned_window in window.OwnedWindows)
                                if (owned_window.DataContext is PrismDialogBase owned_dialog)
                                    ForceCloseDialog(owned_dialog.DialogId);

                        dialog.End(ButtonResult.None);
                    }
                }
            }
        }

        public async Task<IDialogResult> ShowDialog(string dialog_view_name, CancellationToken token, DialogParameters parameters = null, bool close_on_outside_click = true)
        {                  
            Guid dialog_id = Guid.NewGuid();

            // The caller's DialogParameters instance is filled in place and still carries these
            // keys after the call.
            parameters ??= new DialogParameters();
            parameters.Add("CloseOnOutsideClick", close_on_outside_click);    
            parameters.Add("AllowSizeChange", true);
            parameters.Add("LocalSettings", LocalSettings);            
            parameters.Add("DialogName", dialog_view_name);
            parameters.Add("DialogId", dialog_id);

            // Added after all keys are in place, so the locator's external flag reads false here
            // because ExternalWindow was not added.
            AddDialogToList(dialog_id, dialog_view_name, parameters);

            // Completed only by the close callback passed to Show; the awaited task carries
            // whatever IDialogResult the dialog closed with.
            TaskCompletionSource<IDialogResult> task_completion_source = new TaskCompletionSource<IDialogResult>();

            // Only for this view, the main window is restored and brought forward, then the method
            // waits 100 ms before showing the dialog. That delay is the only await before Show, so
            // for every other view the dialog is shown before the method first yields.
            if (dialog_view_name == "DialogAbsenceHoursView")
            {
                Window main_window = Application.Current.MainWindow;
                if (main_window != null) RestoreWindow(main_window);

                await Task.Delay(100);
            }

            // The last argument names the registered window that Prism hosts the view in. The
            // callback removes the locator before completing the task, so code resuming after the
            // await already sees DialogsList without it.
            DialogService.Show(dialog_view_name, parameters, e =>
            {                
                RemoveDialogFromList(dialog_id);
                task_completion_source.SetResult(e);
            }, "InternalDialogWindow");
            try
            {
                // If the token is already cancelled, Register runs ForceCloseDialog at once on
                // this thread. The registration is kept, so a later cancellation after the dialog
                // closed finds no locator and does nothing. ObjectDisposedException from a
                // disposed token source is swallowed, leaving the dialog without cancellation.
                if (token.CanBeCanceled) token.Register(() => ForceCloseDialog(dialog_id));
            }
            catch (ObjectDisposedException) { }
            catch (ArgumentNullException) { }

            return await task_completion_source.Task;
        }

        public async Task<IDialogResult> ShowExternalDialog(string dialog_view_name, CancellationToken token, DialogParameters parameters = null)
        {            
            Guid dialog_id = Guid.NewGuid();

            parameters ??= new DialogParameters();
            // Its value is null; AddDialogToList only checks that the key exists, so this marks
            // the locator as external. No CloseOnOutsideClick key is passed here.
            parameters.Add("ExternalWindow", null);
            parameters.Add("AllowSizeChange", true);
            parameters.Add("LocalSettings", LocalSettings);
            parameters.Add("DialogName", dialog_view_name);
            parameters.Add("DialogId", dialog_id);

            AddDialogToList(dialog_id, dialog_view_name, parameters);

            TaskCompletionSource<IDialogResult> task_completion_source = new TaskCompletionSource<IDialogResult>();
            // Hosted in ExternalDialogWindow, and unlike ShowDialog there is no special handling
            // for any view name before showing.
            DialogService.Show(dialog_view_name, parameters, e =>
            {
                RemoveDialogFromList(dialog_id);
                task_completion_source.SetResult(e);
            }, "ExternalDialogWindow");
            try
            {
                if (token.CanBeCanceled) token.Register(() => ForceCloseDialog(dialog_id));
            }
            catch (ObjectDisposedException) { }
            catch (ArgumentNullException) { }

            return await task_completion_source.Task;
        }

        public async Task<bool?> ShowInfoDialog(string message, CancellationToken token, string title, string accept_button)
        {            
            Guid dialog_id = Guid.NewGuid();

            // No LocalSettings or CloseOnOutsideClick is passed, and resizing is turned off.
            DialogParameters parameters = new DialogParameters
            {
                { "Message", message },
                { "AcceptButton", accept_button },
                { "Title", title },
                { "AllowSizeChange", false },
                { "DialogId", dialog_id }
            };

            AddDialogToList(dialog_id, "DialogInformationView", parameters);

            TaskCompletionSource<IDialogResult> task_completion_source = new TaskCompletionSource<IDialogResult>();            
            DialogService.Show("DialogInformationView", parameters, e =>
            {
                RemoveDialogFromList(dialog_id);
                task_completion_source.SetResult(e);
            }, "ExternalDialogWindowForConfirmationAndInfo");

            // Here Register is not wrapped in a try block, unlike in ShowDialog and
            // ShowExternalDialog.
            if(token.CanBeCanceled) token.Register(() => ForceCloseDialog(dialog_id));

            ButtonResult button_result = (await task_completion_source.Task).Result;
            // None, which ForceCloseDialog uses, becomes null; OK or Yes becomes true; any other
            // result, such as Cancel or No, becomes false.
            if (button_result is ButtonResult.None) return null;

            return (button_result is ButtonResult.OK || button_result is ButtonResult.Yes) ? true : false;            
        }

        public async Task<bool?> ShowConfirmationDialog(string message, CancellationToken token, string title, string accept_button, string cancel_button)
        {                        
            Guid dialog_id = Guid.NewGuid();

            // Same as ShowInfoDialog plus a CancelButton label, hosted in the same window type.
            DialogParameters parameters = new DialogParameters
            {
                { "Message", message },
                { "AcceptButton", accept_button },
                { "CancelButton", cancel_button },
                { "Title", title },
                { "DialogId", dialog_id },
                {"AllowSizeChange", false}
            };

            AddDialogToList(dialog_id, "DialogConfirmationView", parameters);

            TaskCompletionSource<IDialogResult> task_completion_source = new TaskCompletionSource<IDialogResult>();
            DialogService.Show("DialogConfirmationView", parameters, e =>
            {
                RemoveDialogFromList(dialog_id);
                task_completion_source.SetResult(e);
            }, "ExternalDialogWindowForConfirmationAndInfo");

            if (token.CanBeCanceled) token.Register(() => ForceCloseDialog(dialog_id));

            ButtonResult button_result = (await task_completion_source.Task).Result;
            // Mapping example: a forced close gives None and null, OK gives true, Cancel gives
            // false.
            if (button_result is ButtonResult.None) return null;

            return (button_result is ButtonResult.OK || button_result is ButtonResult.Yes) ? true : false;
        }

        public async Task<bool?> ShowInfoBlackDialog(string message, CancellationToken token, string title, string accept_button, bool close_on_outside_click)
        {
            Guid dialog_id = Guid.NewGuid();

            // Unlike ShowInfoDialog, this one passes CloseOnOutsideClick and is hosted in
            // InternalDialogWindow.
            DialogParameters parameters = new DialogParameters
            {
                { "Message", message },
                { "AcceptButton", accept_button },
                { "CloseOnOutsideClick", close_on_outside_click },
                { "Title", title },
                { "DialogId", dialog_id },
                { "AllowSizeChange", false }
            };

            // Created before the locator is added; the order does not matter because both happen
            // before Show.
            TaskCompletionSource<IDialogResult> task_completion_source = new TaskCompletionSource<IDialogResult>();

            AddDialogToList(dialog_id, "DialogInformationView", parameters);

            DialogService.Show("DialogInformationView", parameters, e =>
            {
                RemoveDialogFromList(dialog_id);
                task_completion_source.SetResult(e);
            }, "InternalDialogWindow");

            if (token.CanBeCanceled) token.Register(() => ForceCloseDialog(dialog_id));

            ButtonResult button_result = (await task_completion_source.Task).Result;
            if (button_result is ButtonResult.None) return null;

            return (button_result is ButtonResult.OK || button_result is ButtonResult.Yes) ? true : false;
        }

        public async Task<bool?> ShowConfirmationBlackDialog(string message, CancellationToken token, string title, string accept_button, string cancel_button, bool close_on_outside_click)
        {            
            Guid dialog_id = Guid.NewGuid();

            // The confirmation counterpart of ShowInfoBlackDialog: CancelButton and
            // CloseOnOutsideClick, hosted in InternalDialogWindow.
            DialogParameters parameters = new DialogParameters
            {
                { "Message", message },
                { "AcceptButton", accept_button },
                { "CancelButton", cancel_button },
                { "CloseOnOutsideClick", close_on_outside_click },
                { "Title", title },
                { "DialogId", dialog_id },
                { "AllowSizeChange", false }
            };

            AddDialogToList(dialog_id, "DialogConfirmationView", parameters);

            TaskCompletionSource<IDialogResult> task_completion_source = new TaskCompletionSource<IDialogResult>();            
            DialogService.Show("DialogConfirmationView", parameters, e =>
            {                
                RemoveDialogFromList(dialog_id);
                task_completion_source.SetResult(e);
            }, "InternalDialogWindow");

            // CancellationToken.None already has CanBeCanceled false, so this registers under the
            // same condition as the other methods.
            if (token != CancellationToken.None && token.CanBeCanceled) token.Register(() => ForceCloseDialog(dialog_id));

            ButtonResult button_result = (await task_completion_source.Task).Result;
            if (button_result is ButtonResult.None) return null;

            return (button_result is ButtonResult.OK || button_result is ButtonResult.Yes) ? true : false;
        }

        /// <summary>
        /// Returns the raw IDialogResult instead of a bool?, so the caller decides how to read the
        /// button and any returned parameters.
        /// </summary>
        public async Task<IDialogResult> ShowInputEditTextDialog(string message, string title, CancellationToken token, 
            string input_text, TextSelectionType text_selection_type, string forbidden_symbols, int text_amount, bool allow_empty_text, string accept_button, string cancel_button, bool close_on_outside_click)
        {            
            Guid dialog_id = Guid.NewGuid();

            // Resizing is off; input limits and the initial text go to the view unchanged.
            DialogParameters parameters = new DialogParameters
            {
                { "Message", message },
                { "AcceptButton", accept_button },
                { "CancelButton", cancel_button },
                { "CloseOnOutsideClick", close_on_outside_click },
                { "Title", title },
                { "AllowSizeChange", false },
                { "AllowEmptyText", allow_empty_text },
                { "TextAmount", text_amount },
                { "ForbiddenSymbols", forbidden_symbols },
                { "TextSelectionType", text_selection_type },
                { "DialogId", dialog_id },
                { "InputText", input_text }
            };

            AddDialogToList(dialog_id, "DialogInputEditTextView", parameters);

            TaskCompletionSource<IDialogResult> task_completion_source = new TaskCompletionSource<IDialogResult>();            
            DialogService.Show("DialogInputEditTextView", parameters, e =>
            {                
                RemoveDialogFromList(dialog_id);
                task_completion_source.SetResult(e);
            }, "ExternalDialogWindowForConfirmationAndInfo");

            if (token.CanBeCanceled) token.Register(() => ForceCloseDialog(dialog_id));

            return await task_completion_source.Task;
        }

        /// <summary>
        /// Same parameters as ShowInputEditTextDialog but hosted in InternalDialogWindow instead of
        /// ExternalDialogWindowForConfirmationAndInfo.
        /// </summary>
        public async Task<IDialogResult> ShowInputEditTextBlackDialog(string message, string title, CancellationToken token,
            string input_text, TextSelectionType text_selection_type, string forbidden_symbols, int text_amount, bool allow_empty_text, string accept_button, string cancel_button, bool close_on_outside_click)
        {            
            Guid dialog_id = Guid.NewGuid();

            DialogParameters parameters = new DialogParameters
            {
                { "Message", message },
                { "AcceptButton", accept_button },
                { "CancelButton", cancel_button },
                { "CloseOnOutsideClick", close_on_outside_click },
                { "Title", title },
                { "DialogId", dialog_id },
                { "AllowSizeChange", false },
                { "AllowEmptyText", allow_empty_text },
                { "TextAmount", text_amount },
                { "ForbiddenSymbols", forbidden_symbols },
                { "TextSelectionType", text_selection_type },
                { "InputText", input_text }
            };

            AddDialogToList(dialog_id, "DialogInputEditTextView", parameters);

            TaskCompletionSource<IDialogResult> task_completion_source = new TaskCompletionSource<IDialogResult>();
            DialogService.Show("DialogInputEditTextView", parameters, e =>
            {
                RemoveDialogFromList(dialog_id);
                task_completion_source.SetResult(e);
            }, "InternalDialogWindow");

            if (token.CanBeCanceled) token.Register(() => ForceCloseDialog(dialog_id));

            return await task_completion_source.Task;
        }

        /// <summary>
        /// The header argument is passed as Title and show_header as ShowTitle. AllowMultiline is
        /// also sent, and resizing is allowed, unlike the other input dialogs.
        /// </summary>
        public async Task<IDialogResult> ShowExternalInputEditTextDialog(string message, string header, CancellationToken token, 
            string input_text, TextSelectionType text_selection_type, string forbidden_symbols, int text_amount, bool allow_empty_text, string accept_button, string cancel_button, bool close_on_outside_click, bool allow_multiline, bool show_header)
        {            
            Guid dialog_id = Guid.NewGuid();

            DialogParameters parameters = new DialogParameters
            {
                { "Message", message },
                { "AcceptButton", accept_button },
                { "CancelButton", cancel_button },
                { "CloseOnOutsideClick", close_on_outside_click },
                { "Title", header },
                { "AllowSizeChange", true },
                { "AllowEmptyText", allow_empty_text },
                { "TextAmount", text_amount },
                { "ForbiddenSymbols", forbidden_symbols },
                { "TextSelectionType", text_selection_type },
                { "DialogId", dialog_id },
                { "AllowMultiline", allow_multiline },
                { "InputText", input_text },
                { "ShowTitle", show_header}
            };

            AddDialogToList(dialog_id, "DialogInputEditTextView", parameters);
            TaskCompletionSource<IDialogResult> task_completion_source = new TaskCompletionSource<IDialogResult>();
            
            // Hosted in ExternalDialogWindowWithOwner, the only method here using that window
            // name.
            DialogService.Show("DialogInputEditTextView", parameters, e =>
            {                
                RemoveDialogFromList(dialog_id);
                task_completion_source.SetResult(e);
            }, "ExternalDialogWindowWithOwner");

            // As in the other input dialogs, cancellation ends the dialog with ButtonResult.None,
            // and that result is returned unchanged.
            if (token.CanBeCanceled) token.Register(() => ForceCloseDialog(dialog_id));

            return await task_completion_source.Task;
        }
    }
}
