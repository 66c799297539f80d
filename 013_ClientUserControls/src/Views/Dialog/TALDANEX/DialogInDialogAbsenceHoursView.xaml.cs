/*
 * Code-behind for the DialogInDialogAbsenceHoursView user control, holding nothing but a
 * constructor that loads its XAML content.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog.TALDANEX
{
    /// <summary>
    /// Interaction logic for DialogInDialogAbsenceHoursView.xaml
    /// </summary>
    public partial class DialogInDialogAbsenceHoursView : UserControl
    {
        public DialogInDialogAbsenceHoursView()
        {
            InitializeComponent();
        }
    }
}
