using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел изменения графика работы отдела.
    /// </summary>
    public partial class DepartmentScheduleView : UserControl
    {
        public DepartmentScheduleView()
        {
            InitializeComponent();
        }
    }
}
