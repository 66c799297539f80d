/*
 * Code-behind for a WPF dialog control; its content and bindings are declared in the XAML, and
 * this part only loads it.
 */
namespace ClientUserControls.Views.Dialog
{
    using System.Windows.Controls;
    #region Using
    #endregion Using

    /// <summary>
    /// Логика взаимодействия для DialogWebBrowserView.xaml
    /// </summary>
    public partial class DialogWebBrowserView : UserControl
    {
        #region Constructors (1) 
        public DialogWebBrowserView()
        {
            // Generated from the XAML; loads the markup and wires the named elements.
            InitializeComponent();
        }
        #endregion Constructors 
    }
}
