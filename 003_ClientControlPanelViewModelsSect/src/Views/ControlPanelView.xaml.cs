using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ClientControlPanel.ViewModels;
using Prism.Regions;

namespace ClientControlPanel.Views
{
    /// <summary>
    /// Панель управления: список разделов слева и область раздела справа. Представление не
    /// хранится после ухода со страницы, так что при следующем открытии область разделов
    /// создаётся заново.
    /// </summary>
    [RegionMemberLifetime(KeepAlive = false)]
    public partial class ControlPanelView : UserControl
    {
        public ControlPanelView()
        {
            InitializeComponent();
        }

        private ControlPanelViewModel ViewModel => DataContext as ControlPanelViewModel;

        private void Sections_OnSelectionChanged(object sender, SelectionChangedEventArgs e) => ViewModel?.SelectedSectionChangedCommand.Execute(null);

        private void SectionSearch_OnTextChanged(object sender, TextChangedEventArgs e) => ViewModel?.SearchInSectionsCommand.Execute(null);

        private void Splitter_OnDragCompleted(object sender, DragCompletedEventArgs e) =>
            ViewModel?.SetLeftPanelWidthCommand.Execute(((Grid)Content).ColumnDefinitions[0].ActualWidth);
    }
}
