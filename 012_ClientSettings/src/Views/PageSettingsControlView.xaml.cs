using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ClientSettings.ViewModels;

namespace ClientSettings.Views
{
    /// <summary>
    /// Страница настроек: the list of sections and the region where the chosen section shows.
    /// </summary>
    public partial class PageSettingsControlView : UserControl
    {
        public PageSettingsControlView()
        {
            InitializeComponent();
        }

        private void Sections_SelectionChanged(object sender, SelectionChangedEventArgs e)
            => (DataContext as PageSettingsControlViewModel)?.SelectedSectionChangedCommand.Execute(null);

        private void Splitter_DragCompleted(object sender, DragCompletedEventArgs e)
            => (DataContext as PageSettingsControlViewModel)?.SetLeftPanelWidthCommand.Execute(LeftColumn.ActualWidth);
    }
}
