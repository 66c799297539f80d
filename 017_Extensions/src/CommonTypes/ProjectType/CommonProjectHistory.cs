/*
 * Serializable, sealed entry in a project's history. It records when something happened, a
 * description, optional stage and letter ids, the CommonProjectEvents definition it refers to, and
 * whether it has been read. The constructor range-checks both ids before storing anything, rejects
 * a null description or event, and then fills readonly fields that the getters return unchanged.
 * DateLocal converts the stored date on each read.
 */
using System;
using Extensions.Enums.BackEnd;

namespace Extensions.CommonTypes.ProjectType
{
    [Serializable]
    public sealed class CommonProjectHistory
    {
        readonly int id;
        readonly int id_project;
        readonly DateTime date;
        readonly string description;
        /// <summary>
        /// Null means the entry is tied to no stage. These nullable ids get no range check.
        /// </summary>
        readonly int? id_project_stage;
        readonly int? id_letter;
        readonly CommonProjectEvents common_project_events;
        readonly bool is_read;

        public CommonProjectHistory(int id, int id_project, DateTime date, string description, int? id_project_stage,
            int? id_letter, CommonProjectEvents common_project_events, bool is_read)
        {
            // Both ids must be positive, so 0 or -5 throws ArgumentOutOfRangeException before any
            // field is assigned.
            if (id <= 0)
                throw new ArgumentOutOfRangeException("id");

            if (id_project <= 0)
                throw new ArgumentOutOfRangeException("id_project");

            this.id = id;
            this.id_project = id_project;
            this.date = date;
            // An empty description is allowed. Only null throws.
            this.description = description ?? throw new ArgumentNullException("description");
            this.id_project_stage = id_project_stage;
            this.id_letter = id_letter;
            this.is_read = is_read;
            this.common_project_events = common_project_events ?? throw new ArgumentNullException("common_project_events");
        }

        public int Id
        {
            get { return id; }
        }

        public int IdProject
        {
            get { return id_project; }
        }

        public DateTime Date
        {
            get { return date; }
        }

        /// <summary>
        /// A date of Unspecified kind is treated as UTC by ToLocalTime.
        /// </summary>
        public DateTime DateLocal
        {
            get { return date.ToLocalTime(); }
        }

        public string Description
        {
            get { return description; }
        }

        public int? IdProjectStage
        {
            get { return id_project_stage; }
        }

        public int? IdLetter
        {
            get { return id_letter; }
        }

        public CommonProjectEvents CommonProjectEvents
        {
            get { return common_project_events; }
        }

        public bool IsRead
        {
            get { return is_read; }
        }
    }
}
