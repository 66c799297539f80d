using System;
using Extensions.GlobalVariables;

namespace CoreLogic
{
	/// <summary>
	/// События логики доходят до подписчиков через контекст UI, запомненный в <see cref="ThreadVar.SyncContext"/>;
	/// пока его нет (до запуска оболочки), событие вызывается в текущем потоке.
	/// </summary>
	public static class LogicEvents
	{
		internal static void Raise<T>(EventHandler<T> handler, object sender, T e)
		{
			if (handler == null) return;
			var context = ThreadVar.SyncContext;
			if (context == null) handler(sender, e);
			else context.Post(_ => handler(sender, e), null);
		}

		internal static void Raise<T>(Action<T> handler, T e)
		{
			if (handler == null) return;
			var context = ThreadVar.SyncContext;
			if (context == null) handler(e);
			else context.Post(_ => handler(e), null);
		}

		internal static void Raise(EventHandler handler, object sender)
		{
			if (handler == null) return;
			var context = ThreadVar.SyncContext;
			if (context == null) handler(sender, EventArgs.Empty);
			else context.Post(_ => handler(sender, EventArgs.Empty), null);
		}
	}
}
