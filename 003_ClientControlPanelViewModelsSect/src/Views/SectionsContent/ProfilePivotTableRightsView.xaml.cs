using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел прав просмотра сводной таблицы.
    /// </summary>
    public partial class ProfilePivotTableRightsView : UserControl
    {
        public ProfilePivotTableRightsView()
        {
            InitializeComponent();
        }
    }
}
