/*
 * Code-behind for the shell window. It stores the window's DPI in shared client state, once on
 * load and again on every DpiChanged. It also resets the window to 1920 by 1080 on a triple middle
 * click.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Client3.Views
{
    /// <summary>
    /// Логика взаимодействия для ApplicationView.xaml
    /// </summary>
    public partial class ApplicationView : Window
    {
        public ApplicationView()
        {
            this.InitializeComponent();
            this.Loaded += (sender, e) => ClientLogic.LANROTOGeneral.Instace.DpiScale = VisualTreeHelper.GetDpi(this);
            this.DpiChanged += (sender, e) => ClientLogic.LANROTOGeneral.Instace.DpiScale = e.NewDpi;
        }

        private void OnPreviewMouseClickMiddleButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Acts only on the third quick middle-button press; ClickCount counts consecutive
            // clicks within the system double-click interval.
            if (e.ChangedButton == MouseButton.Middle && e.ClickCount == 3) 
            {
                if (Application.Current.MainWindow is var element && element != null)
                {
                    // A maximized or minimized window is first set to Normal, because Width and
                    // Height take visible effect only in the Normal state.
                    if (element.WindowState != WindowState.Normal)
                        element.WindowState = WindowState.Normal; 

                    element.Width = 1920;
                    element.Height = 1080;
                }
            }
        }
    }
}
