/*
 * Selectable list entry standing for either a user or a project (told apart by Type), identified
 * by Id and FullName. Each property raises change notification only when its value really changes.
 */
using ClientExtensions.Contracts.Users;
using ClientExtensions.Types;
using Prism.Mvvm;

namespace ClientUserControls.ViewModels.Dialog.FileManager.Items
{
	public sealed class PermissionUnionItem : BindableBase, IUserOrProjectWithSelection
	{
		private int id;
		private string full_name;
		private bool is_selected;
		private SelectableType type;

		public int Id
		{
			get => id;
			private set
            {
				// Assigning the current value returns early, so bindings see no notification for a
				// repeated value.
				if (id == value)
					return;

				id = value;
				RaisePropertyChanged(nameof(Id));
            }

		}
		public string FullName
		{
			get => full_name;
			private set
			{
				if (full_name == value)
					return;

				full_name = value;
				RaisePropertyChanged(nameof(FullName));
			}
		}
		/// <summary>
		/// Public setter so a bound control can toggle selection.
		/// </summary>
		public bool IsSelected
        {
			get => is_selected;
			set
            {
				if (is_selected == value)
					return;

				is_selected = value;
				RaisePropertyChanged(nameof(IsSelected));
            }
        }

		public SelectableType Type
		{
			get => type;
			set
			{
				if (type == value)
					return;

				type = value;
				RaisePropertyChanged(nameof(Type));
			}
		}

		public PermissionUnionItem(int id, string full_name, SelectableType selectable_type)
        {
			// Assigned through the setters, so the usual change notifications fire during
			// construction.
			Id = id;
			FullName = full_name;
			Type = selectable_type;
        }

		/// <summary>
		/// Produces text such as "id: 7 FullName: … Type: …", built from the current property
		/// values.
		/// </summary>
		public override string ToString() => $"id: {Id} FullName: {FullName} Type: {Type}";
	}
}
