/*
 * Writes each meter message to the console after a fixed prefix; a null message prints as empty.
 */
namespace Extensions.Helpers.Meter.MeterLoggers
{
	using System;

	public class ConsoleLogger : IMeterLogger
	{
		public void Log(string label) => Console.WriteLine("лог: " + (label ?? string.Empty));
	}
}
