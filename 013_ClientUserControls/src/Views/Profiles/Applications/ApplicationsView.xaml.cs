/*
 * Makes the statements column match the width of the statements-to-sign column when the template
 * is applied, but only if the statements column's width is zero.
 */
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Views.Profiles.Applications
{
    /// <summary>
    /// Логика взаимодействия для ApplicationsView.xaml
    /// </summary>
    public partial class ApplicationsView : UserControl
    {
        #region [Ctor's]
        public ApplicationsView()
        {
            InitializeComponent();
        }
        #endregion
        public override void OnApplyTemplate()
        {
            // Немного мутируем
            if (MyStatementsColumn.Width.Value == 0.0)
            {
                // Only Value is checked, so a zero width of any unit type is replaced with a copy
                // of the other column's GridLength before the base call runs.
                MyStatementsColumn.Width = StatementsToSignColumn.Width;
            }
            base.OnApplyTemplate();
        }
    }
}
