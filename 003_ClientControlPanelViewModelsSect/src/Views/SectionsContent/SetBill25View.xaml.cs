using System.Windows.Controls;

namespace ClientControlPanel.Views.SectionsContent
{
    /// <summary>
    /// Раздел оснований и Счёта 25.
    /// </summary>
    public partial class SetBill25View : UserControl
    {
        public SetBill25View()
        {
            InitializeComponent();
        }
    }
}
