using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ClientExtensions.Helpers
{
	/// <summary>
	/// One entry of a filter list: the shown Name, whether it is selected, whether it is shown
	/// (a search over the list hides entries), optional data such as an id, and optional entries
	/// nested under it. Changes are announced so bound check boxes follow them.
	/// </summary>
	public class Filter : INotifyPropertyChanged
	{
		private string name;
		private bool is_selected;
		private bool is_visible = true;
		private object additional_data;
		private ObservableCollection<Filter> collection_for_sub_filters;
		private Types.IconType icon_type;
		private bool changed;

		public event PropertyChangedEventHandler PropertyChanged;

		public string Name { get => name; set => Set(ref name, value); }
		public bool IsSelected { get => is_selected; set => Set(ref is_selected, value); }
		public bool IsVisible { get => is_visible; set => Set(ref is_visible, value); }
		public object AdditionalData { get => additional_data; set => Set(ref additional_data, value); }
		public ObservableCollection<Filter> CollectionForSubFilters { get => collection_for_sub_filters; set => Set(ref collection_for_sub_filters, value); }
		/// <summary>Icon shown beside a sorting entry (its direction arrow).</summary>
		public Types.IconType IconType { get => icon_type; set => Set(ref icon_type, value); }
		/// <summary>Direction flag of a sorting entry, flipped on each press.</summary>
		public bool Changed { get => changed; set => Set(ref changed, value); }

		public override string ToString() => Name;

		private void Set<T>(ref T field, T value, [CallerMemberName] string property_name = null)
		{
			if (Equals(field, value)) return;
			field = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
		}
	}
}
