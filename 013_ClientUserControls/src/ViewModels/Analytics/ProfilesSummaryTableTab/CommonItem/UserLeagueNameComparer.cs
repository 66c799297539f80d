using System;
using System.Collections;
using System.ComponentModel;
using ClientExtensions.Contracts;
using Extensions.CommonTypes.Analytics;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem
{
	/// <summary>
	/// Sorts summary rows by league type while keeping None rows last in either direction.
	/// </summary>
	public class UserLeagueNameComparer : ICustomSorter, IComparer
	{
		public int Compare(object x, object y)
		{
			int result;
			if (x is SummaryTableRow summary_table_row && y is SummaryTableRow summary_table_row2)
			{
				CommonLeagueInfo.ELeagueType league_type_x = summary_table_row.LeagueInfo.LeaguePosition.LeagueType;
				CommonLeagueInfo.ELeagueType league_type_y = summary_table_row2.LeagueInfo.LeaguePosition.LeagueType;
				// The None checks come before the type comparison so unranked rows sink to
				// the end instead of sorting by their enum value.
				if (this.SortDirection == ListSortDirection.Ascending)
				{
					if (league_type_x == CommonLeagueInfo.ELeagueType.None)
					{
						result = league_type_y == CommonLeagueInfo.ELeagueType.None ? 0 : 1;
					}
					else if (league_type_y == CommonLeagueInfo.ELeagueType.None)
					{
						result = -1;
					}
					else
					{
						result = league_type_x.CompareTo(league_type_y);
					}
				}
				else if (league_type_y == CommonLeagueInfo.ELeagueType.None)
				{
					result = league_type_x == CommonLeagueInfo.ELeagueType.None ? 0 : -1;
				}
				else if (league_type_x == CommonLeagueInfo.ELeagueType.None)
				{
					result = 1;
				}
				else
				{
					result = league_type_y.CompareTo(league_type_x);
				}
			}
			else
			{
				// Both arguments must be SummaryTableRow; any other type, including null, throws.
				throw new InvalidCastException("parameter must be LeagueInfo");
			}
			return result;
		}


		public ListSortDirection SortDirection { get; set; }
	}
}
