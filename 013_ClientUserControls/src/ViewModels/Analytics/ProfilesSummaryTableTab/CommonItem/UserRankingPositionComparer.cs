/*
 * Orders summary table rows by current ranking position, in the direction set on SortDirection.
 * Zero sorts after every nonzero position in both directions, and two zeros compare equal.
 */
using System;
using System.Collections;
using System.ComponentModel;
using ClientExtensions.Contracts;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem
{
	public class UserRankingPositionComparer : ICustomSorter, IComparer
	{
		public int Compare(object x, object y)
		{
			int result;
			if (x is SummaryTableRow summary_table_row && y is SummaryTableRow summary_table_row2)
			{
				int position_x = summary_table_row.RankingPosition.Current;
				int position_y = summary_table_row2.RankingPosition.Current;
				if (this.SortDirection == ListSortDirection.Ascending)
				{
					if (position_x == 0)
					{
						result = (position_y == 0) ? 0 : 1;
					}
					else if (position_y == 0)
					{
						result = -1;
					}
					else
					{
						// Ascending: 2 against 5 gives -1, so rank 2 comes first.
						result = position_x.CompareTo(position_y);
					}
				}
				else if (position_y == 0)
				{
					result = (position_x == 0) ? 0 : -1;
				}
				else if (position_x == 0)
				{
					result = 1;
				}
				else
				{
					result = position_y.CompareTo(position_x);
				}
			}
			else
			{
				// Any argument that is not a SummaryTableRow throws, so the sorted collection must
				// hold only rows.
				throw new InvalidCastException("parameter must be SummaryTableProfile");
			}
			return result;
		}


		public ListSortDirection SortDirection { get; set; }
	}
}
