using System.Windows.Controls;

namespace ClientSettings.Views.SectionContent
{
    /// <summary>
    /// Раздел настроек «Управление кэшем»; its view model is ViewModels.SectionContent.CacheViewModel.
    /// </summary>
    public partial class CacheView : UserControl
    {
        public CacheView()
        {
            InitializeComponent();
        }
    }
}
