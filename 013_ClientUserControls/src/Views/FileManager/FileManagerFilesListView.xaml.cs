/*
 * Code-behind for a WPF user control in the file manager group; its layout and bindings come from
 * the XAML, which the constructor loads.
 */
namespace ClientUserControls.Views.FileManager
{
    using System.Windows;
    using System.Windows.Controls;
    #region Using
    #endregion Using

    /// <summary>
    /// Логика взаимодействия для FileManagerFilesListView.xaml
    /// </summary>
    public partial class FileManagerFilesListView : UserControl
    {
        #region Constructors (1) 
        public FileManagerFilesListView()
        {
            // Without this call the XAML content is never created.
            InitializeComponent();
        }
        #endregion Constructors 
    }
}
