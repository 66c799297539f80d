/*
 * Times a block of work: Job starts a stopwatch, and Dispose stops it and logs "label : elapsed",
 * so wrap the work in a using statement.
 */
namespace Extensions.Helpers.Meter
{
	using System;
	using System.Diagnostics;

	using Extensions.Helpers.Meter.MeterLoggers;

	public class Meter : IDisposable
	{
		private readonly string label;
		private readonly Stopwatch sw;
		private IMeterLogger logger;

		public static Meter Job(string lable, IMeterLogger logger = null)
			=> new Meter(lable, logger);

		private Meter(string label, IMeterLogger logger)
		{
			this.label = label;
			this.sw = Stopwatch.StartNew();
			// A null logger falls back to console output.
			this.logger = logger ?? new ConsoleLogger();
		}

		public void Dispose()
		{
			this.sw.Stop();
			this.logger.Log($"{this.label} : {this.sw.Elapsed}");
		}
	}
}
