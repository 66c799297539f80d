/*
 * Text-input dialog view model that validates the entered text before returning it. Accept first
 * checks for empty text, then for forbidden characters. If a check fails, it only sets
 * ErrorMessage, so no result is produced and the dialog stays open. On success it returns the text
 * with true, while Cancel returns null with false. The constructor stores the options, with a
 * default TextAmount of 8000 and empty text disallowed.
 */
using System.Linq;
using ClientExtensions.Models;
using ClientExtensions.Types;
using ClientUserControls.AbstractClasses;
using ReactiveUI;

namespace ClientUserControls.ViewModels.Dialog
{
    /// <summary>
    /// Параметры текста по умолчанию
    /// <see cref="AllowEmptyText"/> false
    /// <see cref="TextAmount"/> 8000
    /// </summary>
    public sealed class DialogInputEditTextViewModel : DialogBaseAsync<(string, bool)>
    {
        #region Fields
        /// <summary>
        /// Each character of this string is forbidden on its own; null or empty turns the character
        /// check off.
        /// </summary>
        private readonly string forbidden_symbols;
        private string input_text;
        
        private TextSelectionType selection_type;

        private string error_message;

        private bool allow_empty_text;

        private int text_amount; 

        #endregion

        #region Properties
        public string InputText
        {
            get => input_text;
            set => this.RaiseAndSetIfChanged(ref input_text, value);
        }

        /// <summary>
        /// Разрешить пустой текст и его принятие
        /// </summary>
        public bool AllowEmptyText
        {
            get => allow_empty_text;
            set => this.RaiseAndSetIfChanged(ref allow_empty_text, value);
        }

        public int TextAmount
        {
            get => text_amount;
            set => this.RaiseAndSetIfChanged(ref text_amount, value);
        }

        /// <summary>
        /// Вид выделяемого текста
        /// </summary>
        public TextSelectionType SelectionType
        {
            get => selection_type;
            set => this.RaiseAndSetIfChanged(ref selection_type, value);
        }
        public string ErrorMessage
        {
            get => error_message;
            set => this.RaiseAndSetIfChanged(ref error_message, value);
        } 
        #endregion

        #region Constructors
        public DialogInputEditTextViewModel(DialogBaseData dialog_base_data,
            string text,
            TextSelectionType text_selection_type,
            string forbidden_symbols,
            int text_amount = 8000,
            bool allow_empty_text = false) : base(dialog_base_data)
        {
            
            this.forbidden_symbols = forbidden_symbols;

            AllowEmptyText = allow_empty_text;

            SelectionType = text_selection_type;

            InputText = text;

            TextAmount = text_amount;
        } 
        #endregion

        #region Public and private methods

        protected override bool CanAccept()
        {
            return true;
        }

        protected override void Accept()
        {
            // Null, empty or whitespace-only input is rejected unless AllowEmptyText is set, and
            // this check runs before the character check.
            if (string.IsNullOrWhiteSpace(InputText) && !AllowEmptyText)
            {
                ErrorMessage = "Заполните поле";

                return;
            }

            // Any over a string walks its characters. With forbidden_symbols "/\" the input "a/b"
            // fails on '/', and the message lists every forbidden character.
            if (!string.IsNullOrEmpty(forbidden_symbols) && forbidden_symbols.Any(s => InputText.Contains(s)))
            {
                ErrorMessage = "Удалите запрещенные символы " + forbidden_symbols;

                return;
            }

            //InputText может быть пустым, чтобы не запрещать пользователю отмену операции
            SetResult((InputText, true));
        }

        protected override void Cancel()
        {
            // Callers tell a cancel apart by the false flag, not by the text, because accepted
            // text may itself be empty when AllowEmptyText is true.
            SetResult((null, false));
        } 
        #endregion
    }
}
