using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел изменения графика работы пользователя.
    /// </summary>
    public partial class UserScheduleView : UserControl
    {
        public UserScheduleView()
        {
            InitializeComponent();
        }
    }
}
