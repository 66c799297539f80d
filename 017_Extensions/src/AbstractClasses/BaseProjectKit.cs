/*
 * Holds the ids that place one kit entry within a project and stage, together with its position
 * number. The ids are fixed at construction, while IndexNumber has a setter, so entries can be
 * renumbered in place. KnownType lets data-contract serialization accept the two derived kit types
 * where BaseProjectKit is declared.
 */
using System;
using System.Runtime.Serialization;
using Extensions.CommonTypes.ProjectKit;

namespace Extensions.AbstractClasses
{
    [Serializable]
    [KnownType(typeof(CommonKitSeparator))]
    [KnownType(typeof(CommonProjectKit))]
    public class BaseProjectKit
    {
        protected readonly int id;
        protected readonly int id_project;
        protected readonly int id_stage;
        /// <summary>
        /// This is the only writable field and it backs the IndexNumber setter; ushort limits
        /// positions to 0–65535.
        /// </summary>
        protected ushort index_number;

        public BaseProjectKit(int id, int id_project, int id_stage, ushort index_number)
        {
            this.id = id;
            this.id_project = id_project;
            this.id_stage = id_stage;
            this.index_number = index_number;
        }

        // ReSharper disable once UnusedMember.Global
        public int Id
        {
            get => id;
        }

        // ReSharper disable once UnusedMember.Global
        public int IdProject
        {
            get => id_project;
        }

        // ReSharper disable once UnusedMember.Global
        public int IdStage
        {
            get => id_stage;
        }

        // ReSharper disable once UnusedMember.Global
        public ushort IndexNumber
        {
            get => index_number;
            set => index_number = value;
        }
    }
}
