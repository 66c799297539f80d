using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using ClientLogic;
using Extensions.Interfaces.Logic;

namespace Client3
{
	/// <summary>
	/// The menu of the tray icon: open the window, sign out, exit. Opens at the mouse pointer.
	/// </summary>
	public sealed class TaskbarNotificationAreaContextMenu
	{
		private readonly IShellNotifyIcon shell_notify_icon;
		private readonly ContextMenu menu;

		public TaskbarNotificationAreaContextMenu(IShellNotifyIcon shell_notify_icon)
		{
			this.shell_notify_icon = shell_notify_icon;
			menu = new ContextMenu { Placement = PlacementMode.MousePoint };
			AddItem("Открыть", () => LANROTOGeneral.Instace.MainWindowStateLogic.Show());
			AddItem("Выйти из учётной записи", () => LANROTOGeneral.Instace.ApplicationLogic.LogOff());
			AddItem("Выход", () => LANROTOGeneral.Instace.ApplicationLogic.Close());
			// The menu's window must be in the foreground, or it stays open after a click elsewhere.
			menu.Opened += (sender, e) =>
			{
				if (PresentationSource.FromVisual(menu) is HwndSource source)
					this.shell_notify_icon.ActivateMenu(source.Handle);
			};
		}

		public void Show() => Application.Current.Dispatcher.Invoke(() => menu.IsOpen = true);

		private void AddItem(string header, System.Action action)
		{
			var item = new MenuItem { Header = header };
			item.Click += (sender, e) => action();
			menu.Items.Add(item);
		}
	}
}
