/*
 * Code-behind for the accept-application dialog view; it contains nothing beyond
 * InitializeComponent.
 */
using System.Windows.Controls;


namespace ClientUserControls.Views.Dialog.Applications
{
    /// <summary>
    /// Логика взаимодействия для DialogAcceptApplicationView.xaml
    /// </summary>
    public partial class DialogAcceptApplicationView : UserControl
    {
        public DialogAcceptApplicationView()
        {
            InitializeComponent();

        }
    }
}
