using System;
using System.Threading.Tasks;
using CoreLogic;
using Extensions.AbstractClasses;
using Extensions.Interfaces.Logic;

namespace CoreLogicC.LogicLocal
{
	/// <summary>
	/// Периодическое событие. Фабрика запускает таймер при создании; повторный <see cref="StartAsync"/> возвращает тот же цикл.
	/// </summary>
	internal sealed class TimeEventLogic : BaseClassPeriodicEvent, ITimeEventLogic
	{
		private readonly object start_lock = new object();
		private Task running;

		public TimeEventLogic(TimeSpan delay) : base(delay) { }

		public event EventHandler OnTimeEvent;

		public override Task StartAsync()
		{
			lock (start_lock)
				return running ??= base.StartAsync();
		}

		protected override Task TickAsync()
		{
			LogicEvents.Raise(OnTimeEvent, this);
			return Task.CompletedTask;
		}
	}
}
