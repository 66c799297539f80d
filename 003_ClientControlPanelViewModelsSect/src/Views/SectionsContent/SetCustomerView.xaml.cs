using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел прав заказчика.
    /// </summary>
    public partial class SetCustomerView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public SetCustomerView()
        {
            InitializeComponent();
        }
    }
}
