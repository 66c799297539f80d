using System;
using System.IO;
using System.Threading.Tasks;
using CoreLogicC;
using CoreLogicC.LogicLocal;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LicenseType;
using Extensions.LocalSettings;
using Xunit;

namespace Client.Tests.CoreLogicC
{
	/// <summary>
	/// DBSettings keeps its file under ApplicationData, which Mono takes from XDG_CONFIG_HOME.
	/// </summary>
	[Collection("DBSettings")]
	public class SettingsLogicTests : IDisposable
	{
		/// <summary>
		/// A fresh directory for each test instance keeps the settings files of different tests
		/// apart.
		/// </summary>
		private readonly string root = Path.Combine(Path.GetTempPath(), "corelogic-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Saved so Dispose can restore the variable for later tests.
		/// </summary>
		private readonly string old_config_home = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

		public SettingsLogicTests() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root);

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old_config_home);
			// Deletes the directory recursively, since the settings file sits in subfolders.
			if (Directory.Exists(root)) Directory.Delete(root, true);
		}

		[Fact]
		public void File_cache_size_is_kept_in_the_settings_file()
		{
			// A new settings file starts at zero.
			Assert.Equal(0, new ClientSettingsLogic(() => new DBSettings(), () => null).GetFileCacheSize());
			new ClientSettingsLogic(() => new DBSettings(), () => null).SetFileCacheSize(2048);
			// Each call uses a new logic instance, so 2048 must come from the file.
			Assert.Equal(2048, new ClientSettingsLogic(() => new DBSettings(), () => null).GetFileCacheSize());
		}

		[Fact]
		public void Run_that_did_not_stop_asks_for_a_crash_ticket_once()
		{
			int asked = 0;
			// Counts how many times a crash ticket is asked for.
			EventHandler<CommonEventArgs<string, bool>> refuse = (sender, e) => { asked++; e.UserObject2 = true; };

			var first_run = new BugTrackerLogic(() => new DBSettings());
			first_run.OnCreateTickets += refuse;
			first_run.Start();
			// A first run has no earlier run, so nothing is asked.
			Assert.Equal(0, asked);

			var after_crash = new BugTrackerLogic(() => new DBSettings());
			after_crash.OnCreateTickets += refuse;
			after_crash.Start();
			// The previous Start had no Stop, so this run asks once.
			Assert.Equal(1, asked);
			after_crash.Stop();

			var after_stop = new BugTrackerLogic(() => new DBSettings());
			after_stop.OnCreateTickets += refuse;
			after_stop.Start();
			// The previous run stopped, so no new ask follows.
			Assert.Equal(1, asked);
		}
	}

	[Collection("CoreLogicFactory")]
	public class SystemLogicTests
	{
		[Fact]
		public void Server_functionality_switches_the_matching_flags()
		{
			var system_logic = CoreLogicFactory.Instance.SystemLogic;
			// Records 2 and 16 switch on GipTable and CloseRatingFromMainWindow. Flags without a
			// matching record stay false.
			system_logic.SetCurrentServer(new CommonServerInfo { Name = "S", FunctionalityRecords = new[] { new FunctionalityRecord(2, "Gip"), new FunctionalityRecord(16, "Rating") } });

			GlobalServerCanResult can = system_logic.GlobalServerCan();

			Assert.True(can.GipTable);
			Assert.True(can.CloseRatingFromMainWindow);
			Assert.False(can.Base);
			Assert.False(can.LeaguesInRanking);
			// Clearing the server turns every flag off again.
			system_logic.SetCurrentServer(null);
			Assert.False(system_logic.GlobalServerCan().GipTable);
		}

		[Fact]
		public async Task Time_event_runs_from_creation_and_start_joins_the_same_loop()
		{
			var fired = new TaskCompletionSource<bool>();
			var time_event = CoreLogicFactory.Instance.CreateTimeEvent(TimeSpan.FromMilliseconds(20));
			time_event.OnTimeEvent += (sender, e) => fired.TrySetResult(true);

			// A second StartAsync returns the task already running rather than starting another
			// loop.
			Assert.Same(time_event.StartAsync(), time_event.StartAsync());
			// Waits at most 5 seconds, so an event that never fires fails the test instead of
			// hanging it.
			Assert.Same(fired.Task, await Task.WhenAny(fired.Task, Task.Delay(TimeSpan.FromSeconds(5))));
			((IDisposable)time_event).Dispose();
		}
	}
}
