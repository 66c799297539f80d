/*
 * Code-behind for the profiles view; its only logic loads the XAML in the constructor.
 */
using System.Windows.Controls;
namespace ClientUserControls.Views.Profiles
{
    /// <summary>
    /// Логика взаимодействия для ProfilesView.xaml
    /// </summary>
    public partial class ProfilesView : UserControl
    {
        #region [Ctor's]
        public ProfilesView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
