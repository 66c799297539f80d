/*
 * Crash-feedback dialog view model whose result pairs a flag with the user's text. Message is a
 * ReactiveUI-notifying property for binding. Accept yields false plus the message, and Cancel
 * yields true plus an empty string.
 */
using System;
using ClientExtensions.Models;
using ClientUserControls.AbstractClasses;
using ReactiveUI;

namespace ClientUserControls.ViewModels.Dialog
{
    public sealed class DialogCrashFeedbackViewModel : DialogBaseAsync<Tuple<bool, string>>
    {
        #region Constructors
        public DialogCrashFeedbackViewModel(DialogBaseData dialog_base_data) : base(dialog_base_data)
        {
        } 
        #endregion

        #region Properties
        private string message;

        public string Message
        {
            get => message;
            set => this.RaiseAndSetIfChanged(ref message, value);
        }

        #endregion

        #region Public methods

        protected override bool CanAccept()
        {
            return true;
        }

        protected override void Accept()
        {
            // Null or whitespace-only text becomes string.Empty, so Item2 is never null: "  "
            // gives (false, "") and "it froze" gives (false, "it froze").
            SetResult(string.IsNullOrWhiteSpace(Message) ? new Tuple<bool, string>(false, string.Empty) : new Tuple<bool, string>(false, Message));
        }

        protected override void Cancel()
        {
            SetResult(new Tuple<bool, string>(true, string.Empty));
        }

        #endregion
    }
}
