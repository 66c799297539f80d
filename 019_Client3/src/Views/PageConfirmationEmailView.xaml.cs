/*
 * Code-behind for the email confirmation page; it only loads the content defined in XAML.
 */
using System.Windows.Controls;

namespace Client3.Views
{
    /// <summary>
    /// Логика взаимодействия для PageConfirmationEmailView.xaml
    /// </summary>
    public partial class PageConfirmationEmailView : UserControl
    {
        public PageConfirmationEmailView()
        {
            this.InitializeComponent();
        }
    }
}
