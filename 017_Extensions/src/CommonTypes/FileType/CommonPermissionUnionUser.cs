/*
 * Permission entry for one VFS user, built on BasePermissionUnion and carrying the matching
 * CommonUser.
 */
using System;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.GeneralType;

namespace Extensions.CommonTypes.FileType
{
    /// <summary>
    /// Пользователь на VFS
    /// </summary>
    [Serializable]
    public class CommonPermissionUnionUser : BasePermissionUnion
    {
        private readonly CommonUser common_user;

        /// <summary>
        /// Stores the user, which may be null, then calls GeneralClass.ForServerExecute with
        /// ".ctor".
        /// </summary>
        public CommonPermissionUnionUser(int id, string name, EPermission permission, EPermission negative_permission, bool is_inherited_b, CommonUser common_user) : base(id, name, permission, negative_permission, is_inherited_b)
        {
            this.common_user = common_user;

            GeneralClass.ForServerExecute(".ctor");
        }

        /// <summary>
        /// Keeps the given id but fixes inheritance to false. CommonUser stays null and
        /// ForServerExecute is not called.
        /// </summary>
        public CommonPermissionUnionUser(int id, string name, EPermission permission, EPermission negative_permission) : base(id, name, permission, negative_permission, false)
        {
        }

        /// <summary>
        /// Общий класс пользователя
        /// </summary>
        public CommonUser CommonUser
        {
            get { return this.common_user; }
        }
    }
}
