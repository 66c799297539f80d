/*
 * Code-behind for a WPF user control in the file manager group; its visuals and bindings come from
 * XAML loaded by the constructor.
 */
namespace ClientUserControls.Views.FileManager
{
    using System.Windows;
    using System.Windows.Controls;
    #region Using
    #endregion Using

    /// <summary>
    /// Логика взаимодействия для FileManagerTasksView.xaml
    /// </summary>
    public partial class FileManagerTasksView : UserControl
    {
        #region Constructors (1) 
        public FileManagerTasksView()
        {
            // Generated from the XAML; builds the content and hooks up the named elements.
            InitializeComponent();
        }
        #endregion Constructors 
    }
}
