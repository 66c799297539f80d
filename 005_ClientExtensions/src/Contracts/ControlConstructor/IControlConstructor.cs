/*
 * Declares a factory that builds a push window from the main window state logic and the navigation
 * logic.
 */
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Logic.Navigation;
using ClientExtensions.Contracts.PushWindow;

namespace ClientExtensions.Contracts.ControlConstructor
{
    public interface IControlConstructor
    {
        IPushWindow CreatePushWindow(IMainWindowStateLogic main_window_state, INavigationLogic navigation);
    }
}
