using System.Windows.Controls;

namespace ClientSettings.Views.SectionContent
{
    /// <summary>
    /// Раздел настроек «Разделы проектов»; its view model is ViewModels.SectionContent.SettingsProjectControlViewModel.
    /// </summary>
    public partial class SettingsProjectControlView : UserControl
    {
        public SettingsProjectControlView()
        {
            InitializeComponent();
        }
    }
}
