using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CoreLogic;
using Extensions.AbstractClasses;
using Extensions.Classes;
using Extensions.Interfaces.Logic;

namespace CoreLogicC.LogicLocal
{
	/// <summary>
	/// Значок в трее через <see cref="ManagedShellNotifyIcon"/>. Сообщения значка принимает скрытое окно,
	/// созданное в потоке, вызвавшем <see cref="CreateTrayIcon"/> (поток UI).
	/// </summary>
	internal sealed class ShellNotifyIcon : SafeMultiThreadDispose, IShellNotifyIcon
	{
		/// <summary> Сообщение обратного вызова, заданное в <see cref="ManagedShellNotifyIcon.AddIcon"/>. </summary>
		private const int CallbackMessage = 32768;
		/// <summary>
		/// Mouse messages delivered as the low word of lParam.
		/// </summary>
		private const int WmLButtonUp = 0x0202;
		private const int WmRButtonUp = 0x0205;

		private readonly MessageWindow window;
		private Guid icon_guid;
		private Icon default_icon;
		private string tip;
		private CancellationTokenSource animation;

		public ShellNotifyIcon()
		{
			// The window gets no handle until CreateTrayIcon, so no icon messages arrive before
			// it.
			window = new MessageWindow(this);
		}

		public event EventHandler LeftButtonClick;
		public event EventHandler RightButtonClick;

		public void CreateTrayIcon(Icon icon, string tip)
		{
			// The handle belongs to the calling thread, whose message loop must run for clicks to
			// arrive.
			window.CreateHandle(new CreateParams());
			default_icon = icon;
			this.tip = tip;
			// The returned guid identifies the icon for ModifyIcon, GetRectIcon and DeleteIcon;
			// until then it is Guid.Empty.
			icon_guid = ManagedShellNotifyIcon.AddIcon(window.Handle, icon, tip);
		}

		public void ModifyTrayIcon(Icon icon) => ManagedShellNotifyIcon.ModifyIcon(window.Handle, icon_guid, icon, tip);

		public Rectangle GetRectangleTrayIcon() => ManagedShellNotifyIcon.GetRectIcon(icon_guid);

		public async Task AnimateAsync(IEnumerable<Icon> icons, TimeSpan delay)
		{
			Icon[] frames = icons.ToArray();
			// An empty sequence returns without stopping a running animation.
			if (frames.Length == 0) return;
			var current = new CancellationTokenSource();
			// A new animation cancels the previous one, so only the newest loops. The old one ends
			// quietly through OperationCanceledException.
			Interlocked.Exchange(ref animation, current)?.Cancel();
			try
			{
				// Loops until cancelled by StopAnimate, Dispose or another AnimateAsync.
				while (true)
					foreach (Icon frame in frames)
					{
						ModifyTrayIcon(frame);
						await Task.Delay(delay, current.Token).ConfigureAwait(false);
					}
			}
			catch (OperationCanceledException)
			{
			}
		}

		/// <summary>
		/// Останавливает анимацию и возвращает значок, заданный при создании.
		/// </summary>
		public void StopAnimate()
		{
			Interlocked.Exchange(ref animation, null)?.Cancel();
			// The default icon is restored even when no animation was running.
			ModifyTrayIcon(default_icon);
		}

		public void ActivateMenu(IntPtr hwnd) => ManagedShellNotifyIcon.ActivateMenu(hwnd);

		protected override void SafeDispose()
		{
			Interlocked.Exchange(ref animation, null)?.Cancel();
			ManagedShellNotifyIcon.DeleteIcon(icon_guid);
			window.DestroyHandle();
		}

		private void OnIconMessage(int notify_event)
		{
			if (notify_event == WmLButtonUp) LogicEvents.Raise(LeftButtonClick, this);
			else if (notify_event == WmRButtonUp) LogicEvents.Raise(RightButtonClick, this);
		}

		private sealed class MessageWindow : NativeWindow
		{
			private readonly ShellNotifyIcon owner;

			public MessageWindow(ShellNotifyIcon owner) => this.owner = owner;

			protected override void WndProc(ref Message m)
			{
				// Версия 4 значка: младшее слово lParam - событие мыши.
				if (m.Msg == CallbackMessage)
					owner.OnIconMessage((int)(m.LParam.ToInt64() & 0xFFFF));
				// Every message, the callback included, still gets default handling.
				base.WndProc(ref m);
			}
		}
	}
}
