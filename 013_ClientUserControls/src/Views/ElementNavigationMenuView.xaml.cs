using System.Windows.Controls;
using ClientUserControls.ViewModels;

namespace ClientUserControls.Views
{
    /// <summary>
    /// The main menu that PageMainViewModel puts into MainMenuRegion.
    /// </summary>
    public partial class ElementNavigationMenuView : UserControl
    {
        public ElementNavigationMenuView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A chosen item opens its page (or activates its own window) through the view model.
        /// </summary>
        private void MenuListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0 && DataContext is ElementNavigationMenuViewModel view_model)
                view_model.SelectedMenuChangedCommand.Execute(null);
        }
    }
}
