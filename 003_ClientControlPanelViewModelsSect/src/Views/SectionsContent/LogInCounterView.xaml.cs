using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел сброса счётчика неудачных попыток входа.
    /// </summary>
    public partial class LogInCounterView : UserControl
    {
        public LogInCounterView()
        {
            InitializeComponent();
        }
    }
}
