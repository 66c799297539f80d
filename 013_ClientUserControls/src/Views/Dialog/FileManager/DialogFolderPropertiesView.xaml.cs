/*
 * Code-behind for the folder-properties dialog view; it contains nothing beyond
 * InitializeComponent.
 */
using System.Windows.Controls;
using ClientUserControls.Controls;

namespace ClientUserControls.Views.Dialog.FileManager
{
    /// <summary>
    /// Логика взаимодействия для DialogFolderPropertiesView.xaml
    /// </summary>
    public partial class DialogFolderPropertiesView : UserControl
    {
        public DialogFolderPropertiesView()
        {
            InitializeComponent();
        }
    }
}
