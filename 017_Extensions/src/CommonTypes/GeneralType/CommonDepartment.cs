/*
 * Immutable, serializable description of a department: identity, display data, two flags and a
 * daily working window given as start and end times. The constructor copies each argument into a
 * readonly field without checking it, and each property returns its field unchanged, so null
 * strings or an end time earlier than the start time pass through as given.
 */
using System;

namespace Extensions.CommonTypes.GeneralType
{
    [Serializable]
    public sealed class CommonDepartment
    {
        private readonly int id;

        private readonly string name;

        private readonly string description;

        /// <summary>
        /// Color is kept as an opaque string, and its format is not checked.
        /// </summary>
        private readonly string color;

        private readonly bool enter_admin;

        private readonly bool is_not_developers;

        private readonly TimeSpan start_work;

        private readonly TimeSpan end_work;

        public CommonDepartment(
            int id,
            string name,
            string description,
            string color,
            bool enter_admin,
            bool is_not_developers,
            TimeSpan start_work,
            TimeSpan end_work)
        {
            this.id = id;
            this.name = name;
            this.description = description;
            this.color = color;
            this.enter_admin = enter_admin;
            this.is_not_developers = is_not_developers;
            this.start_work = start_work;
            this.end_work = end_work;
        }

        public int Id => id;

        public string Name => name;

        public string Description => description;

        public string Color => color;

        public bool EnterAdmin => enter_admin;

        public bool IsNotDevelopers => is_not_developers;

        public TimeSpan StartWork => start_work;

        public TimeSpan EndWork => end_work;
    }
}
