using Extensions.CommonTypes.LetterType;
using Prism.Mvvm;

namespace ClientUserControls.Models.Letters
{
    /// <summary>
    /// A letter in the letters list; NewLetter marks one not read yet.
    /// </summary>
    public sealed class LetterListItem : BindableBase
    {
        private bool new_letter;

        public CommonLetter Letter { get; }

        public bool NewLetter
        {
            get => new_letter;
            private set => SetProperty(ref new_letter, value);
        }

        public LetterListItem(CommonLetter letter)
        {
            Letter = letter;
            new_letter = !letter.IsRead;
        }

        public void MarkAsRead()
        {
            Letter.IsRead = true;
            NewLetter = false;
        }
    }
}
