using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел вывода данных по файлам.
    /// </summary>
    public partial class WorkingWithFilesView : UserControl
    {
        public WorkingWithFilesView()
        {
            InitializeComponent();
        }
    }
}
