using System;
using System.Runtime.Serialization;
using Extensions.CommonTypes.ProjectMilestone;

namespace Extensions.AbstractClasses
{
    /// <summary>
    /// Derived types must be listed here to serialize through a base-typed member.
    /// </summary>
    [Serializable, KnownType(typeof(CommonAvailableProjectMilestone)), KnownType(typeof(CommonProjectMilestone))]
    public abstract class BaseProjectMilestone
    {
        /// <summary>
        /// With [Serializable], these private fields are what gets serialized, so renaming one
        /// changes the serialized data.
        /// </summary>
        private readonly Int32 id;
        private readonly String name;
        private readonly String description;

        public Int32 Id => id;
        public String Name => name;
        public String Description => description;

        /// <summary>
        /// Only derived types can call this; the values cannot change afterwards.
        /// </summary>
        protected BaseProjectMilestone(Int32 id, String name, String description)
        {
            this.id = id;
            this.name = name;
            this.description = description;
        }
    }
}
