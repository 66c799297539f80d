/*
 * Code-behind for a WPF user control in the file manager group; its content is declared in XAML
 * and loaded by the constructor.
 */
namespace ClientUserControls.Views.FileManager
{
    using System.Windows;
    using System.Windows.Controls;
    #region Using
    #endregion Using

    /// <summary>
    /// Логика взаимодействия для FileManagerTabView.xaml
    /// </summary>
    public partial class FileManagerTabView : UserControl
    {
        #region Constructors (1) 
        public FileManagerTabView()
        {
            // Generated from the XAML; must run before any named element is used.
            InitializeComponent();
        }
        #endregion Constructors 
    }
}
