/*
 * Code-behind for a dialog user control with no logic of its own beyond loading its XAML content
 * in the constructor.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.Dialog.Analytics.ProfilesSummaryTableTab
{
    /// <summary>
    ///     Interaction logic for DialogInvalidProjectsView.xaml
    /// </summary>
    public partial class DialogInvalidProjectsView : UserControl
    {
        #region -   Ctors   -

        public DialogInvalidProjectsView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
