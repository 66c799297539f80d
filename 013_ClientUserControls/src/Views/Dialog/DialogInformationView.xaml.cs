/*
 * Code-behind for an information dialog view; the constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog
{
    /// <summary>
    /// Interaction logic for DialogInformationView.xaml
    /// </summary>
    public partial class DialogInformationView : UserControl
    {
        public DialogInformationView()
        {
            InitializeComponent();
        }
    }
}
