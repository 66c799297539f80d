/*
 * Code-behind for a WPF dialog control; this part of the class only loads the layout and bindings
 * declared in its XAML.
 */
namespace ClientUserControls.Views.Dialog.TALDANEX
{
    using System.Windows;
    using System.Windows.Controls;
    #region Using
    #endregion Using

    /// <summary>
    /// Логика взаимодействия для DialogAbsenceHoursView.xaml
    /// </summary>
    public partial class DialogAbsenceHoursView : UserControl
    {
        #region Constructors (1) 
        public DialogAbsenceHoursView()
        {
            // Loads the XAML content; named elements are available only after this call.
            InitializeComponent();
        }
        #endregion Constructors 
    }
}
