/*
 * Code-behind for the DialogCreateKitInSpecifiedPlaceView user control, adding nothing beyond a
 * constructor that loads the paired XAML markup into the control.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog.ProjectControl
{
    /// <summary>
    /// Interaction logic for DialogCreateKitInSpecifiedPlaceView.xaml
    /// </summary>
    public partial class DialogCreateKitInSpecifiedPlaceView : UserControl
    {
        public DialogCreateKitInSpecifiedPlaceView()
        {
            InitializeComponent();
        }
    }
  
}
