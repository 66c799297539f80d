using System.Windows.Controls;

namespace Client3.Views
{
    /// <summary>
    /// Логика взаимодействия для PageMainView.xaml
    /// </summary>
    public partial class PageMainView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the layout declared in the XAML; without it the control stays
        /// empty.
        /// </summary>
        public PageMainView()
        {
            this.InitializeComponent();
        }
    }
}
