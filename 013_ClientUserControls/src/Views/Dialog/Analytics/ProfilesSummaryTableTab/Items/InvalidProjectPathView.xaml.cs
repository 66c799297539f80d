/*
 * Code-behind for an item user control; the constructor only loads its XAML-defined content, and
 * the class adds no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog.Analytics.ProfilesSummaryTableTab.Items
{
    /// <summary>
    ///     Interaction logic for InvalidProjectPathView.xaml
    /// </summary>
    public partial class InvalidProjectPathView : UserControl
    {
        #region -   Ctors   -

        public InvalidProjectPathView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
