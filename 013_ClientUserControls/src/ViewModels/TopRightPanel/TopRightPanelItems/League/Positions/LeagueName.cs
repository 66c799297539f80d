/*
 * Pairs a league type with its display name and orders these pairs by a fixed rank table. The
 * constructor sets the type once and fills Name from BaseLeaguePosition. CompareTo ranks two
 * instances through the static order table. The SetField and OnPropertyChanged pair raises
 * PropertyChanged by property name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Extensions.CommonTypes.Analytics;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions
{
	// this class is used to relate a league tyep (and order correction) object
	// to the display name of the league
	public class LeagueName : IComparable, INotifyPropertyChanged
	{
		/// <summary>
		/// These are the sort ranks: None (0) comes before Bronze, Silver and Gold (1 to 3), so an
		/// ascending sort puts Gold last.
		/// </summary>
		private static Dictionary<CommonLeagueInfo.ELeagueType, int> order = new Dictionary<CommonLeagueInfo.ELeagueType, int>()
		{
			{ CommonLeagueInfo.ELeagueType.Bronze, 1},
			{ CommonLeagueInfo.ELeagueType.Silver, 2},
			{ CommonLeagueInfo.ELeagueType.Gold, 3},
			{ CommonLeagueInfo.ELeagueType.None, 0}
		};

		public CommonLeagueInfo.ELeagueType LeagueType { get; }

		private string name;
		public string Name
		{
			get => name;
			private set
			{
				if (name == value)
					return;

				name = value;

				SetField(ref name, value);
			}
		}

		public LeagueName(CommonLeagueInfo.ELeagueType league_type)
		{
			LeagueType = league_type; // used for comparison

			Name = BaseLeaguePosition.GetLeagueName(league_type); // get accurate name from the base class
		}
		

		#region IComparable override

		public int CompareTo(object obj)
		{
			if (obj == null)
				return 1;

			LeagueName other = obj as LeagueName;

			if (other == null)
				throw new ArgumentException("Object is not a LeagueName");

			// A league type absent from the table makes the dictionary indexer throw
			// KeyNotFoundException. For example, Gold against Silver compares 3 with 2 and returns
			// a positive value.
			int this_order = order[LeagueType];
			int other_order = order[other.LeagueType];

			return this_order.CompareTo(other_order);
		}

		#endregion


		#region INotifyPropertyChanged override

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string property_name = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
		}

		private bool SetField<T>(ref T field, T value, [CallerMemberName] string property_name = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
				return false;

			field = value;

			OnPropertyChanged(property_name);

			return true;
		}
		#endregion

	}

}
