/*
 * Declares the contract for opening, finding, activating and closing Prism dialogs, either hosted
 * over the main window or shown in a separate window. Dialogs are addressed by a Guid or by a view
 * name. Every Show method takes a CancellationToken and returns a Task that completes with the
 * dialog's result.
 */
using ClientDialogControl.Extentions;
using ClientExtensions.Types;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace ClientDialogControl
{
    /// <summary>
    /// Интерфейс открытия и закрытия диалоговых окон.
    /// </summary>
    public interface IPrismDialogLogic
    {
        /// <summary>
        /// As an ObservableCollection, it raises change notifications when PrismDialogLocator
        /// entries are added or removed, so bindings can follow the open dialogs.
        /// </summary>
        ObservableCollection<PrismDialogLocator> DialogsList { get; }
        void ForceCloseDialog(Guid guid);
        /// <summary>
        /// A view name may match several open dialogs, which is why GetOpenedDialogs returns a
        /// list. close_all defaults to false.
        /// </summary>
        void ForceCloseDialog(String view_name, bool close_all = false);
		void ReturnDialogOnMainWindow();
		void ReturnDialogOnMainWindow(String dialog_view_name);
		void ReturnDialogOnMainWindow(Guid dialog_id);
		bool ActivateOpenedDialog(Guid id);
        bool ActivateOpenedDialog(String view_name);
        List<UserControl> GetOpenedDialogs(String dialog_view_name);
		UserControl GetOpenedDialog(Guid id);
		UserControl GetOpenedDialog(String dialog_view_name);
		IRegionManager GetDialogRegionManager(String dialog_view_name);
		IRegionManager GetDialogRegionManager(Guid id);

        /// <summary>
        /// close_on_outside_click defaults to true here, whereas the input-edit variants default it
        /// to false.
        /// </summary>
        Task<IDialogResult> ShowDialog(String dialog_view_name, CancellationToken token = default, DialogParameters parameters = null, bool close_on_outside_click = true);
        Task<IDialogResult> ShowExternalDialog(String dialog_view_name, CancellationToken token = default, DialogParameters parameters = null);

        /// <summary>
        /// The simple info and confirmation dialogs return bool? rather than IDialogResult. Among
        /// them, only ShowConfirmationDialog requires a token argument.
        /// </summary>
        Task<bool?> ShowInfoDialog(string message, CancellationToken token = default, string title = "Внимание", string accept_button = "Ок");
        Task<bool?> ShowConfirmationDialog(string message, CancellationToken token, string title = "Внимание", string accept_button = "Ок", string cancel_button = "Отмена");
        Task<bool?> ShowInfoBlackDialog(string message, CancellationToken token = default, string title = "Внимание", string accept_button = "Ок", bool close_on_outside_click = true);
        Task<bool?> ShowConfirmationBlackDialog(string message, CancellationToken token = default, string title = "Внимание", string accept_button = "Ок", string cancel_button = "Отмена", bool close_on_outside_click = true);

        /// <summary>
        /// The input-edit methods share the defaults text_amount 8000, allow_empty_text false, an
        /// empty forbidden_symbols and TextSelectionType.None. They return the full IDialogResult
        /// instead of bool?.
        /// </summary>
        Task<IDialogResult> ShowInputEditTextDialog(string message, string title, CancellationToken token, string input_text = "", TextSelectionType text_selection_type = TextSelectionType.None,
            string forbidden_symbols = "", int text_amount = 8000, bool allow_empty_text = false, string accept_button = "Ок", string cancel_button = "Отмена", bool close_on_outside_click = false);
        Task<IDialogResult> ShowInputEditTextBlackDialog(string message, string title, CancellationToken token, string input_text = "", TextSelectionType text_selection_type = TextSelectionType.None,
            string forbidden_symbols = "", int text_amount = 8000, bool allow_empty_text = false, string accept_button = "Ок", string cancel_button = "Отмена", bool close_on_outside_click = false);
        /// <summary>
        /// The external variant adds allow_multiline (default false) and show_header (default
        /// true), and names its second parameter header rather than title.
        /// </summary>
        Task<IDialogResult> ShowExternalInputEditTextDialog(string message, string header, CancellationToken token, string input_text = "", TextSelectionType text_selection_type = TextSelectionType.None,
            string forbidden_symbols = "", int text_amount = 8000, bool allow_empty_text = false, string accept_button = "Ок", string cancel_button = "Отмена",
            bool close_on_outside_click = false, bool allow_multiline = false, bool show_header = true);
	}
}
