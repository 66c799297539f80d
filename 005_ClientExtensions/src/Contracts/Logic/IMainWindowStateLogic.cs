/*
 * Tracks whether the main window is visible and shows or hides it once Initialize has received the
 * WPF Window.
 */
using System.Windows;

namespace ClientExtensions.Contracts.Logic
{
	public interface IMainWindowStateLogic
	{
		bool IsVisible { get; }

		void Initialize(Window window);

		void Hide();

		void Show();

		void ShowOnUIThread();

		void ShowWinAPIExperimental();
	}
}
