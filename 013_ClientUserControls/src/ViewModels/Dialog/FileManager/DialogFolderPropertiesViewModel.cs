using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions.Types;
using ClientLogic.PublicLogic;
using ClientUserControls.ViewModels.Dialog.FileManager.Items;
using CoreLogicC;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.FileType;
using Extensions.Interfaces.Logic.MainServer;

namespace ClientUserControls.ViewModels.Dialog.FileManager
{
    /// <summary>
    /// Properties of a folder of the file manager ("Object1") and the users and groups that hold
    /// rights on it. Where the current user may set rights, entries can be removed, inheritance
    /// can be switched on, and Accept stores the rights left.
    /// </summary>
    public sealed class DialogFolderPropertiesViewModel : PrismDialogBase
    {
        private readonly IFileRightsCheckLogic rights_logic = CoreLogicFactory.Instance.FileRightsCheckLogic;
        /// <summary>
        /// Replaced by ShowPermissions. Accept stores from this array, filtered by what the list
        /// still shows.
        /// </summary>
        private BasePermissionUnion[] permission_unions = new BasePermissionUnion[0];
        private CommonFileSystemEntryFileManager entry;
        private bool is_inheritance_enabled;
        private bool can_set_permissions;

        public CommonFileSystemEntryFileManager Entry
        {
            get => entry;
            private set => SetProperty(ref entry, value);
        }

        public ObservableCollection<PermissionUnionItem> Permissions { get; } = new ObservableCollection<PermissionUnionItem>();

        public bool IsInheritanceEnabled
        {
            get => is_inheritance_enabled;
            private set => SetProperty(ref is_inheritance_enabled, value);
        }

        public bool CanSetPermissions
        {
            get => can_set_permissions;
            private set => SetProperty(ref can_set_permissions, value);
        }

        public SyncCommand RemoveSelectedCommand { get; }

        public IAsyncCommand EnableInheritanceAsyncCommand { get; }

        public DialogFolderPropertiesViewModel()
        {
            // Removing changes only the list; nothing is stored until Accept.
            RemoveSelectedCommand = new SyncCommand(() =>
            {
                foreach (var item in Permissions.Where(p => p.IsSelected).ToArray())
                    Permissions.Remove(item);
            }, () => CanSetPermissions);
            EnableInheritanceAsyncCommand = new AsyncCommand(async _ =>
            {
                // A null result leaves inheritance off and the list unchanged.
                var unions = await ClientExceptionHandler.HandleMethodExceptions(
                    rights_logic.EnabledInheritanceAsync(Entry.Id.Value, CancellationToken.None));
                if (unions == null)
                    return;

                IsInheritanceEnabled = true;
                // The inherited entries replace both the list and the array Accept stores from, so
                // removals made before this are dropped.
                ShowPermissions(unions);
            }, _ => CanSetPermissions && !IsInheritanceEnabled);
            // Entries are matched by Id and by user or group type, so a user and a group sharing
            // an Id are told apart.
            AcceptAsyncCommand = new AsyncCommand(async _ =>
            {
                // Only the entries still listed are stored; removed ones lose their rights.
                var kept = permission_unions.Where(union => Permissions.Any(p => p.Id == union.Id && p.Type == TypeOf(union))).ToArray();
                await ClientExceptionHandler.HandleMethodExceptions(
                    rights_logic.SetPermissionByIdFileAsync(Entry.Id.Value, kept, CancellationToken.None));
                Accept();
            }, _ => CanSetPermissions);
            CancelAsyncCommand = new AsyncCommand(async _ => Cancel());
        }

        protected override void InitializeContent()
        {
            // A missing or null "Object1" ends set-up with an ArgumentNullException. Entry.Id must
            // also have a value, as it is read with .Value throughout.
            Entry = Parameters.GetValue<CommonFileSystemEntryFileManager>("Object1")
                    ?? throw new ArgumentNullException(nameof(Entry));
            Title = $"Свойства: {Entry.Name}";
            // Loading is not awaited. Until it sets CanSetPermissions, the checks of the commands
            // that need it return false.
            LoadAsync().ForgetSafely();
        }

        private async Task LoadAsync()
        {
            var id_file = Entry.Id.Value;
            CanSetPermissions = await rights_logic.CanSetFilePermissionsAsync(id_file, CancellationToken.None);
            IsInheritanceEnabled = await rights_logic.IsInheritanceEnabledAsync(id_file, CancellationToken.None);
            ShowPermissions(await rights_logic.GetPermissionByIdFileAsync(id_file, CancellationToken.None));
        }

        private void ShowPermissions(BasePermissionUnion[] unions)
        {
            permission_unions = unions;
            Permissions.Clear();
            foreach (var union in unions)
                Permissions.Add(new PermissionUnionItem(union.Id, union.Name, TypeOf(union)));
        }

        /// <summary>
        /// Any union that is not a group is treated as a user.
        /// </summary>
        private static SelectableType TypeOf(BasePermissionUnion union) =>
            union is CommonPermissionUnionGroup ? SelectableType.PermissionUnionGroup : SelectableType.PermissionUnionUser;
    }
}
