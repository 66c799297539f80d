/*
 * Declares a disposable system-tray icon contract: creating, changing and locating the icon, left
 * and right click events, and menu activation for a window handle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic
{
	/// <summary>
	///     Интерфейс взаимодействия с треем.
	/// </summary>
	public interface IShellNotifyIcon : IDisposable
	{
		event EventHandler LeftButtonClick;
		event EventHandler RightButtonClick;

		void CreateTrayIcon(Icon icon, string tip);
		void ModifyTrayIcon(Icon icon);
		Rectangle GetRectangleTrayIcon();

		/// <summary>
		/// Animation cycles through the given icons with the delay between frames.
		/// </summary>
		Task AnimateAsync(IEnumerable<Icon> icons, TimeSpan delay);
		void StopAnimate();

		void ActivateMenu(IntPtr hwnd);
	}
}
