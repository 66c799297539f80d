using System;
using System.Windows;
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Logic.Navigation;
using ClientExtensions.Contracts.PushWindow;
using ClientExtensions.Helpers;
using ClientExtensions.Models;
using ClientExtensions.Types;
using ClientUserControls.ViewModels;
using Extensions.Enums.FrontEnd;

namespace ClientUserControls.Controls
{
    /// <summary>
    /// The push pop-up at the bottom right of the screen: fades in, stays, fades out (PushWindowAnimation),
    /// then asks its owner to close it; a click opens the page or runs the action it tells about.
    /// </summary>
    public partial class PushWindow : Window, IPushWindow
    {
        private readonly IMainWindowStateLogic main_window_state;
        private readonly INavigationLogic navigation;
        private PushWindowAnimation animation;
        private PushWindowViewModel view_model;

        public event EventHandler OnCloseRequest;

        public PushWindow(IMainWindowStateLogic main_window_state, INavigationLogic navigation)
        {
            this.main_window_state = main_window_state;
            this.navigation = navigation;
            InitializeComponent();
        }

        public void ShowPush(MainPageName main_page_name, PushCommonMessage message)
        {
            var push_view_model = new PushWindowViewModel(main_page_name, message);
            push_view_model.OnRequestNavigation += (sender, e) =>
            {
                // The main window is shown before navigating, so the page opens in a visible
                // window. Then the push asks to be closed.
                main_window_state.Show();
                navigation.Open(e.UserObject, e.UserObject2);
                RequestClose();
            };
            Show(push_view_model);
        }

        public void ShowCustomPush(PushCommonMessage message, IconType icon_type, Action action)
        {
            var push_view_model = new PushWindowViewModel(message, icon_type, action);
            push_view_model.OnRequestCustomNavigation += (sender, e) =>
            {
                // The action may be null; the push still asks to be closed.
                e.UserObject?.Invoke();
                RequestClose();
            };
            Show(push_view_model);
        }

        public void ClosePush()
        {
            if (animation != null)
            {
                // Unhooked first, so the animation cannot ask for a close again while the window
                // is closing.
                animation.OnCompleted -= Animation_OnCompleted;
                animation.Stop();
                animation.Dispose();
                animation = null;
            }
            view_model?.Dispose();
            Close();
        }

        private void Show(PushWindowViewModel push_view_model)
        {
            view_model = push_view_model;
            // The window never closes itself here. It only raises OnCloseRequest, and its owner is
            // expected to call ClosePush.
            view_model.OnRequestClose += (sender, e) => RequestClose();
            DataContext = view_model;

            // ActualWidth and ActualHeight are only known once the window is shown and laid out,
            // so it is placed after Show. With a right edge of 1920 and a width of 360, Left is
            // 1552, 8 px from the corner.
            Show();
            Rect work_area = SystemParameters.WorkArea;
            Left = work_area.Right - ActualWidth - 8;
            Top = work_area.Bottom - ActualHeight - 8;

            animation = new PushWindowAnimation(this);
            animation.OnCompleted += Animation_OnCompleted;
            animation.Begin();
        }

        private void Animation_OnCompleted(object sender, EventArgs e) => RequestClose();

        private void RequestClose() => OnCloseRequest?.Invoke(this, EventArgs.Empty);
    }
}
