using System.Windows.Controls;

namespace ClientSettings.Views.SectionContent
{
    /// <summary>
    /// Раздел настроек «Видимость пользователей в списках»; its view model is ViewModels.SectionContent.UserVisibilityViewModel.
    /// </summary>
    public partial class UserVisibilityView : UserControl
    {
        public UserVisibilityView()
        {
            InitializeComponent();
        }
    }
}
