using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел управления кэшем.
    /// </summary>
    public partial class CacheView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public CacheView()
        {
            InitializeComponent();
        }
    }
}
