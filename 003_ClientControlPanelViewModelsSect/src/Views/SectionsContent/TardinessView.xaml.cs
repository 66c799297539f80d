using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел управления опозданиями.
    /// </summary>
    public partial class TardinessView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public TardinessView()
        {
            InitializeComponent();
        }
    }
}
