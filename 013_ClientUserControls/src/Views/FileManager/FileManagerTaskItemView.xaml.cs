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
    /// Логика взаимодействия для FileManagerTaskItemView.xaml
    /// </summary>
    public partial class FileManagerTaskItemView : UserControl
    {
        #region Constructors (1) 
        public FileManagerTaskItemView()
        {
            // Creates the XAML content; without it the control stays empty.
            InitializeComponent();
        }
        #endregion Constructors 
    }
}
