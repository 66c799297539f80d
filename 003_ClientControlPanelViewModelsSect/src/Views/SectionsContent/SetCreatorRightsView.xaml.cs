using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел прав на создание проектов.
    /// </summary>
    public partial class SetCreatorRightsView : UserControl
    {
        public SetCreatorRightsView()
        {
            InitializeComponent();
        }
    }
}
