/*
 * Turns an invalid project path into a clickable breadcrumb so the user can choose which ancestor
 * folder to use. AddressViewModel splits the path into PathItemViewModel segments ordered from the
 * root, and each segment holds a back-reference to its AddressViewModel. Clicking a segment runs
 * SelectPath, which marks that segment and every segment before it. GetFullPath then returns the
 * path of the deepest marked segment.
 */
using ClientCommand;
using ClientExtensions.Contracts;
using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System;
using System.Collections.Generic;  
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace ClientUserControls.ViewModels.Dialog.Analytics.ProfilesSummaryTableTab.InvalidProjects
{
    public sealed class AddressViewModel : BindableBase, IChecked
    {
        private readonly int id_user;
        private readonly DateTime date;

        private bool has_hidden_address_items;
        private bool is_checked;

        public string FullPath
        {
            get;
        }

        public DateTime Date
        {
            get => date;
        }

        public bool HasHiddenAddressItems
        {
            get => has_hidden_address_items;
            set
            {
                if (has_hidden_address_items == value)
                    return;
                has_hidden_address_items = value;
                RaisePropertyChanged(nameof(HasHiddenAddressItems));
            }
        }

        public ObservableCollection<PathItemViewModel> Address { get; } = new ObservableCollection<PathItemViewModel>();

        public SyncCommand<bool> HasHiddenAddressItemsCommand { get; }

        bool IChecked.IsChecked
        {
            get => is_checked;
            set
            {
                if (is_checked == value)
                    return;
                is_checked = value;
                RaisePropertyChanged(nameof(IChecked.IsChecked));
            }
        }

        public AddressViewModel(string full_path, DateTime date, int id_user)
        {
            this.FullPath = full_path;
            // The date is stored converted to local time.
            this.date = date.ToLocalTime();
            this.id_user = id_user;

            // A path with no segments returns null, which leaves Address empty.
            var address_array = GetAddress(full_path);
            if (address_array != null)
            {
                Address.AddRange(address_array);
            }
            HasHiddenAddressItemsCommand = new SyncCommand<bool>(
                b =>
                {
                   // The command parameter is copied straight into HasHiddenAddressItems.
                   HasHiddenAddressItems = b;
                });
        }

        /// <summary>
        /// Walks up from the full path: it takes the last name, inserts it at the front with its
        /// full path, then moves to the parent directory. It does this once per segment except the
        /// first, and finally prepends the root. For example, C:\Projects\A\file.txt gives C:\,
        /// then Projects (C:\Projects), then A (C:\Projects\A), then file.txt.
        /// </summary>
        private PathItemViewModel[] GetAddress(string address)
        {
            // Empty entries are dropped, so doubled or trailing backslashes do not create blank
            // segments.
            var pathes = address.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (pathes.Length == 0)
                return null;

            var addresses = new List<PathItemViewModel>();
            for (int i = 0; i < pathes.Length - 1; ++i)
            {
                var name = Path.GetFileName(address);

                addresses.Insert(0, new PathItemViewModel(name, address, this));

                address = Path.GetDirectoryName(address);
            }
            // The root gets a trailing backslash so that C: becomes the path C:\. A single-segment
            // path yields only this item.
            addresses.Insert(0, new PathItemViewModel(pathes.First() + "\\", pathes.First() + "\\", this));

            return addresses.ToArray();
        }

        internal string GetFullPath()
        {
            // The deepest selected segment is used. Last throws when none is selected, so a
            // selection is expected first.
            return Address.Last(p => p.IsSelectedForPermission).FullPathToItem;
        }

        public override string ToString()
        {
            return $"id_user: {id_user} full_path: {FullPath}";
        }
    }

    public sealed class PathItemViewModel : BindableBase
    {
        private readonly string name;
        private readonly string full_path_to_item;
        private readonly DateTime date;
        private readonly AddressViewModel address_view_model;

        private bool is_selected_for_permission;

        public string Name
        {
            get => name;
        }

        public string FullPathToItem
        {
            get => full_path_to_item;
        }

        public bool IsSelectedForPermission
        {
            get => is_selected_for_permission;
            set
            {
                if (is_selected_for_permission == value)
                    return;
                is_selected_for_permission = value;
                RaisePropertyChanged(nameof(IsSelectedForPermission));
            }
        }

        public SyncCommand SelectValidPathCommand { get; }


        public PathItemViewModel(string name, string full_path_to_item, AddressViewModel address_view_model)
        {
            // Both name and path must contain non-whitespace text, or an ArgumentException is
            // thrown.
            if (string.IsNullOrWhiteSpace(full_path_to_item))
                throw new ArgumentException($"{nameof(PathItemViewModel)} {nameof(full_path_to_item)} cannot be null or whitespace.");

            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException($"{nameof(PathItemViewModel)} {nameof(name)} cannot be null or whitespace.");

            this.name = name;
            this.full_path_to_item = full_path_to_item;
            this.address_view_model = address_view_model;

            SelectValidPathCommand = new SyncCommand(SelectPath);
        }

        /// <summary>
        /// Selection always covers a run starting at the root. For example, in C:\ / Projects / A /
        /// file.txt, clicking A selects C:\, Projects and A. Clicking A again, while it is the
        /// deepest selected segment, clears everything.
        /// </summary>
        private void SelectPath()
        {
            // Reference comparison: true only when this exact segment is the deepest one currently
            // selected.
            if (address_view_model.Address.LastOrDefault(p => p.IsSelectedForPermission) == this)
            {
                foreach (var item in address_view_model.Address)
                {
                    item.IsSelectedForPermission = false;
                }

                return;
            }

            // Clears the old selection first, so a shorter new prefix does not leave deeper
            // segments still marked.
            foreach (var item in address_view_model.Address)
            {
                item.IsSelectedForPermission = false;
            }

            foreach (var item in address_view_model.Address)
            {
                if (item == this)
                {
                    item.IsSelectedForPermission = true;
                    break;
                }

                item.IsSelectedForPermission = true;
            }
        }

        public override string ToString()
        {
            return $"name: {Name} path: {FullPathToItem}"; 
        }
    }
}
