using System.Windows.Controls;

namespace ClientProjectControl.Dialogs.Views
{
    public partial class DialogKitPatternsView : UserControl
    {
        /// <summary>
        /// This view has no code-behind logic beyond loading its XAML.
        /// </summary>
        public DialogKitPatternsView()
        {
            InitializeComponent();
        }
    }
}
