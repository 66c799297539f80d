/*
 * Code-behind for an analytics user control; its constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace ClientUserControls.Views.Analytics
{
    /// <summary>
    ///     Interaction logic for AnalyticsView.xaml
    /// </summary>
    public partial class AnalyticsView : UserControl
    {
        #region -   Ctors   -

        public AnalyticsView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
