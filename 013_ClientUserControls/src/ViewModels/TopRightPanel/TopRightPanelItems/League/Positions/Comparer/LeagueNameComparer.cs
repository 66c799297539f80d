/*
 * Orders LeagueInfo items by the league type of their position for a sortable list, with the
 * direction taken from SortDirection. Entries whose type is None go last in both directions, and
 * two None entries compare equal; other types are ordered by the enum's CompareTo, reversed when
 * descending. Either argument not being a LeagueInfo, null included, throws InvalidCastException.
 */
using ClientExtensions.Contracts;
using Extensions.CommonTypes.Analytics;
using System;
using System.Collections;
using System.ComponentModel;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions.Comparer
{
    public class LeagueNameComparer : ICustomSorter, IComparer
    {
        private ListSortDirection sort_direction;

        public int Compare(object x, object y)
        {
            if (x is LeagueInfo position_x && y is LeagueInfo position_y)
            {
                if (position_x.LeaguePosition.LeagueType == CommonLeagueInfo.ELeagueType.None
                    && position_y.LeaguePosition.LeagueType == CommonLeagueInfo.ELeagueType.None)
                    return 0;
                if (SortDirection == ListSortDirection.Ascending)
                {
                    // When both entries are None, they are treated as equal above, so the ordering
                    // between them is consistent.
                    if (position_x.LeaguePosition.LeagueType == CommonLeagueInfo.ELeagueType.None)
                        return 1;
                    else if (position_y.LeaguePosition.LeagueType == CommonLeagueInfo.ELeagueType.None)
                        return -1;
                    return position_x.LeaguePosition.LeagueType.CompareTo(position_y.LeaguePosition.LeagueType);
                }
                else//descending
                {
                    // The swapped checks keep None last when descending: y None gives -1 so x
                    // stays ahead, and x None gives 1.
                    if (position_y.LeaguePosition.LeagueType == CommonLeagueInfo.ELeagueType.None)
                        return -1;
                    else if (position_x.LeaguePosition.LeagueType == CommonLeagueInfo.ELeagueType.None)
                        return 1;
                    // The arguments are swapped rather than the result negated, which reverses the
                    // order for types other than None.
                    return position_y.LeaguePosition.LeagueType.CompareTo(position_x.LeaguePosition.LeagueType);
                }
            }
            else
            {
                throw new InvalidCastException("parameter must be LeagueInfo");
            }
        }

        public ListSortDirection SortDirection { get => sort_direction; set => sort_direction = value; }
    }
}
