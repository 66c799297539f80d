/*
 * Code-behind for a WPF user control in the file manager group; this part only loads the layout
 * and bindings declared in its XAML.
 */
namespace ClientUserControls.Views.FileManager
{
    using System.Windows;
    using System.Windows.Controls;
    #region Using
    #endregion Using

    /// <summary>
    /// Логика взаимодействия для FileManagerPanelView.xaml
    /// </summary>
    public partial class FileManagerPanelView : UserControl
    {
        #region Constructors (1) 
        public FileManagerPanelView()
        {
            // Builds the visual content from the XAML before the control is shown.
            InitializeComponent();
        }
        #endregion Constructors 
    }
}
