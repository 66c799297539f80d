/*
 * Code-behind for a WPF user control in the file manager group; this part only loads the layout
 * declared in its XAML.
 */
namespace ClientUserControls.Views.FileManager
{
    using System.Windows;
    using System.Windows.Controls;
    #region Using
    #endregion Using

    /// <summary>
    /// Логика взаимодействия для FileManagerAddressBarView.xaml
    /// </summary>
    public partial class FileManagerAddressBarView : UserControl
    {
        #region Constructors (1) 
        public FileManagerAddressBarView()
        {
            // Generated from the XAML; creates the content and connects any named elements.
            InitializeComponent();
        }
        #endregion Constructors 
    }
}
