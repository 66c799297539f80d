/*
 * Code-behind for a WPF dialog control that loads its XAML and, once loaded, makes itself
 * focusable and takes keyboard focus.
 */
namespace ClientUserControls.Views.Dialog
{
    using System.Windows;
    using System.Windows.Controls;
    #region Using
    #endregion Using

    /// <summary>
    /// Логика взаимодействия для DialogProgramAboutView.xaml
    /// </summary>
    public partial class DialogProgramAboutView : UserControl
    {
        #region Constructors (1) 
        public DialogProgramAboutView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Runs after the control has loaded. Focus does nothing and returns false unless Focusable
        /// is true, so it must be set first.
        /// </summary>
        private void DialogProgramAboutView_OnLoaded(object sender, RoutedEventArgs e)
        {
            Focusable = true;
            Focus();
        }
        #endregion Constructors 
    }
}
