/*
 * Orders summary table rows by current league position, in the direction a caller sets on
 * SortDirection before sorting. A position of zero marks an unranked row. Any argument that is not
 * a SummaryTableRow throws InvalidCastException.
 */
using System;
using System.Collections;
using System.ComponentModel;
using ClientExtensions.Contracts;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem
{
	public class UserLeaguePositionComparer : ICustomSorter, IComparer
	{
		public int Compare(object x, object y)
		{
			int result;
			if (x is SummaryTableRow summary_table_row && y is SummaryTableRow summary_table_row2)
			{
				int position_x = summary_table_row.LeagueInfo.LeaguePosition.CurrentPosition.Position;
				int position_y = summary_table_row2.LeagueInfo.LeaguePosition.CurrentPosition.Position;
				// Position 0 sorts after every ranked row in both directions, and two unranked
				// rows compare equal.
				if (this.SortDirection == ListSortDirection.Ascending)
				{
					if (position_x == 0)
					{
						result = position_y == 0 ? 0 : 1;
					}
					else if (position_y == 0)
					{
						result = -1;
					}
					else
					{
						result = position_x.CompareTo(position_y);
					}
				}
				else if (position_y == 0)
				{
					result = position_x == 0 ? 0 : -1;
				}
				else if (position_x == 0)
				{
					result = 1;
				}
				else
				{
					// Descending compares y to x instead of negating the ascending result, so
					// ranked rows reverse while zero rows stay last; for example, 3 against 7
					// gives 1, so 7 sorts first.
					result = position_y.CompareTo(position_x);
				}
			}
			else
			{
				throw new InvalidCastException("parameter must be SummaryTableRow");
			}
			return result;
		}


		public ListSortDirection SortDirection { get; set; }
	}
}
