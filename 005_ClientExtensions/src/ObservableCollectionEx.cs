using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace ClientExtensions
{
	/// <summary>
	/// ObservableCollection that takes many items at once and announces them with one Reset,
	/// so a bound list is rebuilt once instead of once per item.
	/// </summary>
	public class ObservableCollectionEx<T> : ObservableCollection<T>
	{
		public ObservableCollectionEx()
		{
		}

		public ObservableCollectionEx(IEnumerable<T> items) : base(items)
		{
		}

		public void AddRange(IEnumerable<T> items)
		{
			CheckReentrancy();
			foreach (var item in items)
				Items.Add(item);
			OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
			OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}
	}
}
