/*
 * Code-behind for the file manager search view, which only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Views.FileManager
{
    public partial class FileManagerSearchView : UserControl
    {
        public FileManagerSearchView()
        {
            InitializeComponent();
        }
    }
}
