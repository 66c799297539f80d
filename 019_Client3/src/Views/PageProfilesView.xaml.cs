using System.Windows.Controls;

namespace Client3.Views
{
    /// <summary>
    /// Логика взаимодействия для PageProfilesView.xaml
    /// </summary>
    public partial class PageProfilesView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the layout declared in the XAML; without it the control stays
        /// empty.
        /// </summary>
        public PageProfilesView()
        {
            this.InitializeComponent();
        }
    }
}
