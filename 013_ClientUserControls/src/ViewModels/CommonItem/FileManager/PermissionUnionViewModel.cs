/*
 * Edits the allowed and denied rights of one permission entry for a user or group, and records
 * whether any of them has changed. PermissionUnionViewModel wraps a BasePermissionUnion and
 * decodes its Permission and NegativePermission flags into a nested RightsViewModel of eight
 * check-box booleans. It marks itself dirty on the first change that any of those boxes reports.
 * RightsViewModel keeps the allowed side and the denied side each consistent through cascading
 * setters, and GetEnablePermissions and GetNegatePermissions fold the boxes back into flag values.
 * Construction fills fields directly, so building the object raises no change notifications and
 * leaves IsDirty false.
 */
using System;
using ClientExtensions.Contracts;
using ClientExtensions.Types.Rights;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.FileType;
using Prism.Mvvm;

namespace ClientUserControls.ViewModels.CommonItem.FileManager
{
    public sealed class PermissionUnionViewModel : BindableBase, IDirty
    {
        #region private field
        private bool is_dirty = default(bool);
        private BasePermissionUnion base_permission_union;
        private RightsViewModel rights;
        private PermissionUnionType permission_type;
        private bool is_inherited;
        #endregion

        #region public property
        /// <summary>
        /// Starts false and in this code is only ever set to true, by the handler on Rights;
        /// nothing here clears it.
        /// </summary>
        public bool IsDirty
        {
            get => is_dirty;
            private set
            {
                if (is_dirty == value) return;
                is_dirty = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Kept as passed in; edits to Rights or IsInherited are not written back to it here.
        /// </summary>
        public BasePermissionUnion BasePermissionUnion
        {
            get => base_permission_union;
            private set => base_permission_union = value;
        }
        public RightsViewModel Rights
        {
            get => rights;
            private set
            {
                if (rights == value) return;
                rights = value;
                RaisePropertyChanged();
            }
        }
        public PermissionUnionType PermissionType
        {
            get => permission_type;
            private set
            {
                if (permission_type == value) return;
                permission_type = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// The only writable property of the outer class; it is not watched for IsDirty.
        /// </summary>
        public bool IsInherited
        {
            get => is_inherited;
            set
            {
                if (is_inherited == value) return;
                is_inherited = value;
                RaisePropertyChanged();
            }
        }
        #endregion
        /// <summary>
        /// Eight independent boxes, four for allowed rights and four for denied ones; the two sides
        /// never change each other's fields, so one right can be both allowed and denied here.
        /// </summary>
        public sealed class RightsViewModel : BindableBase
        {
            #region private field
            private bool enable_none = default(bool);
            private bool enable_read = default(bool);
            private bool enable_write = default(bool);
            private bool enable_set_rights = default(bool);
            private bool disable_none = default(bool);
            private bool disable_read = default(bool);
            private bool disable_write = default(bool);
            private bool disable_set_rights = default(bool);
            #endregion

            #region public property
            public bool EnableNone
            {
                get => enable_none;
                set
                {
                    if (enable_none == value) return;
                    enable_none = value;
                    RaisePropertyChanged();
                }
            }

            public bool EnableRead
            {
                get => enable_read;
                set
                {
                    if (enable_read == value) return;
                    enable_read = value;
                    // Clearing read also clears write and set-rights, since both need read.
                    // Example: with all three true, setting false runs EnableWrite = false, whose
                    // setter clears EnableSetRights; the next line then finds set-rights already
                    // false and returns. Change events fire for set-rights, then write, then read.
                    if (value is false)
                    {
                        EnableWrite = false;
                        EnableSetRights = false;
                    }
                    RaisePropertyChanged();
                }
            }

            public bool EnableWrite
            {
                get => enable_write;
                set
                {
                    if (enable_write == value) return;
                    enable_write = value;
                    // Granting write also grants read, and revoking write revokes set-rights.
                    // Setting EnableRead to true does not cascade back, so the chain stops there.
                    if (value) EnableRead = true;
                    else EnableSetRights = false;
                    RaisePropertyChanged();
                }
            }

            public bool EnableSetRights
            {
                get => enable_set_rights;
                set
                {
                    if (enable_set_rights == value) return;
                    enable_set_rights = value;
                    // Granting set-rights grants read and write as well. The equality checks stop
                    // recursion: EnableWrite = true calls EnableRead = true again, which returns
                    // at once because read is already true.
                    if (value is true)
                    {
                        EnableRead = true;
                        EnableWrite = true;
                    }

                    RaisePropertyChanged();
                }
            }

            public bool DisableNone
            {
                get => disable_none;
                set
                {
                    if (disable_none == value) return;
                    disable_none = value;
                    RaisePropertyChanged();
                }
            }

            public bool DisableRead
            {
                get => disable_read;
                set
                {
                    if (disable_read == value) return;
                    disable_read = value;
                    // On the deny side the chain runs the other way: denying read denies write and
                    // set-rights, and clearing a deny changes nothing else.
                    if (value is true)
                    {
                        DisableWrite = true;
                        DisableSetRights = true;
                    }
                    RaisePropertyChanged();
                }
            }

            public bool DisableWrite
            {
                get => disable_write;
                set
                {
                    if (disable_write == value) return;
                    disable_write = value;
                    // Denying write denies set-rights as well.
                    if (value) DisableSetRights = true;
                    RaisePropertyChanged();
                }
            }

            public bool DisableSetRights
            {
                get => disable_set_rights;
                set
                {
                    if (disable_set_rights == value) return;
                    disable_set_rights = value;
                    RaisePropertyChanged();
                }
            }

            #endregion

            #region ctor

            /// <summary>
            /// Fills the backing fields directly and bypasses the cascading setters, so the flags
            /// are taken exactly as given even if they break the rules the setters keep, and no
            /// events are raised. Any value from ExtractEnums other than the four listed makes the
            /// constructor throw ArgumentOutOfRangeException.
            /// </summary>
            public RightsViewModel(BasePermissionUnion.EPermission enable_permissions, BasePermissionUnion.EPermission disable_permissions)
            {
                var enable = enable_permissions.ExtractEnums(false);
                foreach (var e in enable)
                {
                    switch (e)
                    {
                        case BasePermissionUnion.EPermission.None:
                            enable_none = true;
                            break;
                        case BasePermissionUnion.EPermission.ReadFile:
                            enable_read = true;
                            break;
                        case BasePermissionUnion.EPermission.WriteFile:
                            enable_write = true;
                            break;
                        case BasePermissionUnion.EPermission.SettingFilePermissions:
                            enable_set_rights = true;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                var disable = disable_permissions.ExtractEnums(false);
                foreach (var e in disable)
                {
                    switch (e)
                    {
                        case BasePermissionUnion.EPermission.None:
                            disable_none = true;
                            break;
                        case BasePermissionUnion.EPermission.ReadFile:
                            disable_read = true;
                            break;
                        case BasePermissionUnion.EPermission.WriteFile:
                            disable_write = true;
                            break;
                        case BasePermissionUnion.EPermission.SettingFilePermissions:
                            disable_set_rights = true;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            #endregion

            #region public function
            /// <summary>
            /// Starts from None and passes the read, write and set-rights boxes, each with its
            /// flag, to SetFlag; EnableNone takes no part in the result.
            /// </summary>
            public BasePermissionUnion.EPermission GetEnablePermissions()
            {
                var result = BasePermissionUnion.EPermission.None;
                BasePermissionUnion.SetFlag(ref result, BasePermissionUnion.EPermission.ReadFile, EnableRead);
                BasePermissionUnion.SetFlag(ref result, BasePermissionUnion.EPermission.WriteFile, EnableWrite);
                BasePermissionUnion.SetFlag(ref result, BasePermissionUnion.EPermission.SettingFilePermissions, EnableSetRights);

                return result;
            }

            /// <summary>
            /// Folds the deny boxes the same way; DisableNone is likewise left out.
            /// </summary>
            public BasePermissionUnion.EPermission GetNegatePermissions()
            {
                var result = BasePermissionUnion.EPermission.None;
                BasePermissionUnion.SetFlag(ref result, BasePermissionUnion.EPermission.ReadFile, DisableRead);
                BasePermissionUnion.SetFlag(ref result, BasePermissionUnion.EPermission.WriteFile, DisableWrite);
                BasePermissionUnion.SetFlag(ref result, BasePermissionUnion.EPermission.SettingFilePermissions, DisableSetRights);

                return result;
            }
            #endregion

            #region overrides

            /// <summary>
            /// Lists all eight boxes as name and value pairs, with the allowed side before the
            /// semicolon and the denied side after it.
            /// </summary>
            public override string ToString()
            {
                return $"ENone: {EnableNone}, ERead: {EnableRead}, EWrite: {EnableWrite}, ESetRights: {EnableSetRights}; DNone: {DisableNone}, DRead: {DisableRead}, DWrite: {DisableWrite}, DSetRights: {DisableSetRights}";
            }

            #endregion
        }

        #region ctor
        public PermissionUnionViewModel(BasePermissionUnion base_permission_union)
        {
            this.base_permission_union = base_permission_union;
            this.rights = new RightsViewModel(base_permission_union.Permission, base_permission_union.NegativePermission);

            // Only the user and group subclasses are recognised; any other type leaves
            // PermissionType at its default value.
            switch (base_permission_union)
            {
                case CommonPermissionUnionUser _:
                    permission_type = PermissionUnionType.User;
                    break;
                case CommonPermissionUnionGroup _:
                    permission_type = PermissionUnionType.Group;
                    break;
            }

            // Every change event from Rights marks this entry dirty. A single edit can raise
            // several events through the cascades, but IsDirty raises its own change only the
            // first time. The handler is attached only to the Rights instance created above.
            this.Rights.PropertyChanged += (s, e) =>
            {
                IsDirty = true;
            };

            is_inherited = base_permission_union.IsInherited;
        }
        #endregion

        #region overrides

        /// <summary>
        /// Gives the same text as RightsViewModel.ToString, with the entry's Name in front.
        /// </summary>
        public override string ToString()
        {
            return $"name: {BasePermissionUnion.Name} ENone: {Rights.EnableNone}, ERead: {Rights.EnableRead}, EWrite: {Rights.EnableWrite}, ESetRights: {Rights.EnableSetRights}; DNone: {Rights.DisableNone}, DRead: {Rights.DisableRead}, DWrite: {Rights.DisableWrite}, DSetRights: {Rights.DisableSetRights}";
        }

        #endregion
    }


}
