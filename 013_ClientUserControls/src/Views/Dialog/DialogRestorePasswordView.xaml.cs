/*
 * Code-behind for a WPF dialog control; this part of the class only loads the layout declared in
 * its XAML.
 */
namespace ClientUserControls.Views.Dialog
{
    using System.Windows.Controls;
    #region Using
    #endregion Using

    /// <summary>
    /// Логика взаимодействия для DialogRestorePasswordView.xaml
    /// </summary>
    public partial class DialogRestorePasswordView : UserControl
    {
        #region Constructors (1) 
        public DialogRestorePasswordView()
        {
            // Builds the content from the XAML, so it must run before any named element is used.
            InitializeComponent();
        }
        #endregion Constructors 
    }
}
