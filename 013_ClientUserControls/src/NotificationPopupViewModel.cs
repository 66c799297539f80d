using Prism.Mvvm;

namespace ClientUserControls
{
    /// <summary>
    /// The message of a page's pop-up notice: SetNotification puts the text, the NotificationControl
    /// bound two-way to Message shows it and clears it again when it hides.
    /// </summary>
    public sealed class NotificationPopupViewModel : BindableBase
    {
        private string message;

        public string Message
        {
            get => message;
            set => SetProperty(ref message, value);
        }

        public void SetNotification(string text) => Message = text;
    }
}
