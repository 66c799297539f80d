/*
 * Code-behind for a WPF user control whose content comes only from its XAML markup.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Application;
using UserControl = System.Windows.Controls.UserControl;

namespace ClientUserControls.Views.TopRightPanel
{
    /// <summary>
    /// Interaction logic for NetworkQualityView.xaml
    /// </summary>
    public partial class NetworkQualityView : System.Windows.Controls.UserControl
    {
        public NetworkQualityView()
        {
            // Builds the elements declared in the XAML, so named elements exist after
            // construction.
            InitializeComponent();
        }
    }
}
