/*
 * Per int key, holds a concurrent map of warning-state sets whose two flags the methods switch
 * together.
 */
namespace Extensions.LocalSettingsModels
{
	using System.Collections.Concurrent;
	using System.Collections.Generic;

	using Enums.FrontEnd.Analytic;

	public class ProfilesSummarySettings
	{
		public int Id { get; set; }

		/// <summary>
		/// WarningState doesn't override Equals, so each set compares states by reference and two
		/// states with the same warning can coexist.
		/// </summary>
		public ConcurrentDictionary<int, HashSet<WarningState>> UsersAndWarningStates { get; set; }

		public class WarningState
		{
			public AnalyticWarningType Warning { get; set; }

			// получены в ходе последней проверки
			public bool IsNew { get; set; }
			public bool IsRead { get; set; }

			public void SetNewWarning()
			{
				this.IsNew = true;
				this.IsRead = false;
			}

			public void SetReadWarning()
			{
				this.IsNew = false;
				this.IsRead = true;
			}
		}
	}
}
