using System.Windows.Controls;

namespace Client3.Views
{
    /// <summary>
    /// Логика взаимодействия для PageFilesView.xaml
    /// </summary>
    public partial class PageFilesView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the layout declared in the XAML; without it the control stays
        /// empty.
        /// </summary>
        public PageFilesView()
        {
            this.InitializeComponent();
        }
    }
}
