using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел прав кадровика.
    /// </summary>
    public partial class PersonnelOfficerView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public PersonnelOfficerView()
        {
            InitializeComponent();
        }
    }
}
