using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел управления развлечениями.
    /// </summary>
    public partial class TimeForFunView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and has no handlers.
        /// </summary>
        public TimeForFunView()
        {
            InitializeComponent();
        }
    }
}
