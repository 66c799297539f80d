using System.Windows;
using System.Windows.Controls;

namespace Client3.Views
{
    /// <summary>
    /// Логика взаимодействия для PageRegistrationView.xaml
    /// </summary>
    public partial class PageRegistrationView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the layout declared in the XAML; without it the control stays
        /// empty.
        /// </summary>
        public PageRegistrationView()
        {
            this.InitializeComponent();
        }
    }
}
