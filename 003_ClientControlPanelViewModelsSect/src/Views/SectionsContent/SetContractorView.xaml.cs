using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел прав подрядчика.
    /// </summary>
    public partial class SetContractorView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public SetContractorView()
        {
            InitializeComponent();
        }
    }
}
