using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел прав менеджера писем.
    /// </summary>
    public partial class SetLettersManagerView : UserControl
    {
        public SetLettersManagerView()
        {
            InitializeComponent();
        }
    }
}
