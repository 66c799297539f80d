/*
 * Builds push windows for the IControlConstructor contract. Each call returns a new
 * ClientUserControls PushWindow wired to the given main-window state and navigation logic.
 */
using System.Windows;
using ClientExtensions.Contracts.ControlConstructor;
using ClientExtensions.Contracts.PushWindow;
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Logic.Navigation;
using ClientUserControls.Controls;
using ClientUserControls.ViewModels;

namespace Client3
{
	public class ControlConstructor : IControlConstructor
	{
		#region Implementation of IControlConstructor

		public IPushWindow CreatePushWindow(IMainWindowStateLogic main_window_state, 
			INavigationLogic navigation)
		{
            return new ClientUserControls.Controls.PushWindow(main_window_state, navigation);
		}

		#endregion
	}
}
