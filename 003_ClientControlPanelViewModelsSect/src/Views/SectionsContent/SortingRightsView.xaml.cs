using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел прав на отмену сортировки.
    /// </summary>
    public partial class SortingRightsView : UserControl
    {
        public SortingRightsView()
        {
            InitializeComponent();
        }
    }
}
