using System.Windows;
using Prism.Services.Dialogs;

namespace ClientDialogControl.DialogWindowTypes
{
    /// <summary>
    /// Separate window, sized to its content and centred on its owner, that PrismDialogLogic uses
    /// under the name "ExternalDialogWindowForConfirmationAndInfo" for the information,
    /// confirmation and text input dialogs.
    /// </summary>
    public partial class ExternalDialogWindowForConfirmationAndInfo : Window, IDialogWindow
    {
        public IDialogResult Result { get; set; }

        /// <summary>
        /// Owner is the active window, else the main window (unless that is this window).
        /// </summary>
        public ExternalDialogWindowForConfirmationAndInfo()
        {
            foreach (Window window in Application.Current.Windows)
            {
                if (window.IsActive)
                {
                    Owner = window;
                    break;
                }
            }

            if (Owner is null && Application.Current.MainWindow != this && Application.Current.MainWindow?.IsLoaded == true)
                Owner = Application.Current.MainWindow;

            InitializeComponent();
        }
    }
}
