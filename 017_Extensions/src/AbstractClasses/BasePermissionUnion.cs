using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using Extensions.CommonTypes.FileType;

namespace Extensions.AbstractClasses
{
    /// <summary>
    /// KnownType lists the derived types allowed in DataContract serialization; a new subtype must
    /// be added here.
    /// </summary>
    [Serializable, KnownType(typeof(CommonPermissionUnionUser)), KnownType(typeof(CommonPermissionUnionGroup))]
    public abstract class BasePermissionUnion
    {
        /// <summary>
        /// Bit flags in a byte; combine with OR, for example ReadFile | WriteFile = 3.
        /// </summary>
        [Serializable, Flags]
        public enum EPermission : byte
        {
            [UsedImplicitly] None = 0,
            [UsedImplicitly] ReadFile = 1,
            [UsedImplicitly] WriteFile = 2,
            [UsedImplicitly] SettingFilePermissions = 4
        }

        #region FIELDS

        private protected readonly Int32 id;
        private protected readonly String name;

        private protected readonly EPermission permission;

        // ReSharper disable once InconsistentNaming
        private protected readonly EPermission negative_permission;

        // ReSharper disable once InconsistentNaming
        private protected readonly Boolean is_inherited_b;

        #endregion

        #region PROPERTIES

        public virtual Int32 Id
        {
            get => id;
        }

        public virtual String Name
        {
            get => name;
        }

        public virtual EPermission Permission
        {
            get => permission;
        }

        public virtual EPermission NegativePermission
        {
            get => negative_permission;
        }

        public virtual Boolean IsInherited
        {
            get => is_inherited_b;
        }

        #endregion

        #region CONSTRUCTORS

        protected BasePermissionUnion(Int32 id, String name, EPermission permission, EPermission negative_permission, Boolean is_inherited_b)
        {
            this.id = id;
            this.name = name;
            this.permission = permission;
            this.negative_permission = negative_permission;
            this.is_inherited_b = is_inherited_b;
        }

        #endregion

        #region STATIC METHODS

        /// <summary>
        /// Sets or clears only the given bits; for example flags 7 with WriteFile cleared gives 5.
        /// </summary>
        public static void SetFlag(ref EPermission flags, EPermission flag, Boolean value)
        {
            if (value)
                flags |= flag;
            else flags = (EPermission)((Byte)flags & ~(Byte)flag);
        }

        #endregion
    }
}
