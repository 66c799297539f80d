/*
 * Gives a league-standing entry a numeric rank and a display text, and orders entries by rank so
 * that a sorted collection lists ranked entries first. CompareTo reads only Position. SetField and
 * OnPropertyChanged supply the INotifyPropertyChanged plumbing, keyed by the calling property's
 * name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Extensions.CommonTypes.Analytics;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions
{
	public partial class CurrentLeaguePosition : IComparable, INotifyPropertyChanged
	{
		private int position;
		public int Position
		{
			get => position;
			private set
			{
				if (position == value)
					return;

				position = value;

				SetField(ref position, value);
			}
		}

		private string display_position;
		public string DisplayPosition
		{
			get => display_position;
			private set
			{
				if (display_position == value)
					return;

				display_position = value;

				SetField(ref display_position, value);
			}
		}

		#region IComparable override

		/// <summary>
		/// Returns 1 for null, so null sorts first, and throws for any other type. For example,
		/// positions 3, 0 and 1 sort to 1, 3, 0, and two zero positions compare equal.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null)
				return 1;

			CurrentLeaguePosition other = obj as CurrentLeaguePosition;

			if (other == null)
				throw new ArgumentException("Object is not a CurrentLeaguePosition");

			// ensure that all non typical positions are at the end of the sorted object
			//  in the observable collection
			if (Position == 0 && other.Position != 0)
				return 1;
			else if (Position != 0 && other.Position == 0)
				return -1;

			return Position.CompareTo(other.Position);
		}

		#endregion


		#region INotifyPropertyChanged override

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string property_name = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
		}

		/// <summary>
		/// Returns false and raises nothing when the value equals the field under the default
		/// comparer. Otherwise it stores the value and notifies under the caller's property name.
		/// </summary>
		protected bool SetField<T>(ref T field, T value, [CallerMemberName] string property_name = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value)) return false;
			field = value;
			OnPropertyChanged(property_name);
			return true;
		}

		#endregion

		public override string ToString()
		{
			return $"{nameof(Position)}: {Position}, {nameof(DisplayPosition)}: {DisplayPosition}";
		}
	}
}
