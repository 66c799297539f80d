/*
 * Permission group entry for the VFS, built on BasePermissionUnion and adding an optional
 * description. Two constants hold fixed group names.
 */
using System;
using Extensions.AbstractClasses;

namespace Extensions.CommonTypes.FileType
{
    /// <summary>
    /// Группа прав на VFS
    /// </summary>
    [Serializable]
    public class CommonPermissionUnionGroup : BasePermissionUnion
    {
        private readonly string description;

        public const string DesignersInTheProject = "Проектировщики в проекте";
        public const string ProjectManagers = "Руководители проекта";

        /// <summary>
        /// Stores the description, then calls GeneralClass.ForServerExecute with ".ctor".
        /// </summary>
        public CommonPermissionUnionGroup(int id, string name, EPermission permission, EPermission negative_permission, bool is_inherited_b, string description) : base(id, name, permission, negative_permission, is_inherited_b)
        {
            this.description = description;

            GeneralClass.ForServerExecute(".ctor");
        }

        /// <summary>
        /// Uses id 0 and no inheritance and leaves the description null. It does not call
        /// ForServerExecute.
        /// </summary>
        public CommonPermissionUnionGroup(string name, EPermission permission, EPermission negative_permission) : base(0, name, permission, negative_permission, false)
        {
        }

        /// <summary>
        /// Описание
        /// </summary>
        public string Description
        {
            get { return this.description; }
        }
    }
}
