/*
 * Code-behind for a warning dialog view that makes itself focusable and takes keyboard focus when
 * its Loaded handler runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog.Analytics.ProfilesSummaryTableTab
{
    /// <summary>
    /// Логика взаимодействия для DialogDecreaseProductivityWarningView.xaml
    /// </summary>
    public partial class DialogDecreaseProductivityWarningView : UserControl
    {
        public DialogDecreaseProductivityWarningView()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // UserControl is not focusable by default, so Focus() on the next line would have no
            // effect without this.
            Focusable = true;
            Focus();
        }
    }
}
