/*
 * Serializable snapshot of one project's data. The constructor checks a few required arguments and
 * copies every value into readonly fields. Each property returns its field as stored, except the
 * Local variants, which convert a stored time to local time on every read. The KnownType attribute
 * lets the DataContract serializer accept CommonProjectByGipInfo instances where a CommonProject
 * is declared. The nested EqualityComparer treats two projects as equal only when their Id values
 * match, so sets and dictionaries built with it ignore every other field.
 */
using System;
using System.Runtime.Serialization;
using Extensions.CommonTypes.Analytics;

namespace Extensions.CommonTypes.ProjectType
{
    [Serializable]
    [KnownType(typeof(CommonProjectByGipInfo))]
    public class CommonProject
    {
        /// <summary>
        /// Sole identity of the project: ToString and EqualityComparer look at nothing else.
        /// </summary>
        readonly int id;
        readonly string short_name;
        readonly string name;
        readonly DateTime creation_date;
        readonly string info;
        readonly CommonProjectStatus common_project_status;
        /// <summary>
        /// Null when no status update time was supplied; StatusUpDateLocal keeps that null.
        /// </summary>
        readonly DateTime? status_up_date;
        readonly bool is_virtual;
        readonly string ch_pass;
        readonly bool ch_show_offline;
        readonly bool is_default;
        readonly bool is_deleted;
        /// <summary>
        /// Holds the caller's array reference, not a copy, and CreatorsIds hands back the same
        /// reference, so element changes made through either side are shared.
        /// </summary>
        readonly int[] creators_ids;
        readonly bool control_member;
        readonly EPendingType pending_type;
        readonly bool have_unread_history;
        readonly int id_mailbox;
        readonly string code;
        readonly int id_user_gip;
        readonly int man_hours;
        readonly int current_man_hours;
        readonly string order;
        readonly string suborder;

        /// <summary>
        /// Parameter order differs from field order: current_man_hours comes last, after order and
        /// suborder, so positional callers must match this signature. Only short_name, name,
        /// common_project_status and creators_ids are validated. info, ch_pass, code, order and
        /// suborder may be null.
        /// </summary>
        public CommonProject(int id, string short_name, string name, DateTime creation_date, string info,
            CommonProjectStatus common_project_status, DateTime? status_up_date, bool is_virtual, string ch_pass,
            bool ch_show_offline, bool is_default, bool is_deleted, int[] creators_ids, bool control_member,
            EPendingType pending_type, bool have_unread_history, int id_mailbox, string code, int id_user_gip,
            int man_hours, string order, string suborder, int current_man_hours)
        {
            // Whitespace-only input such as "  " is rejected here, as are null and "".
            if (string.IsNullOrWhiteSpace(short_name))
                throw new ArgumentException("Value cannot be null or whitespace.", "short_name");

            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Value cannot be null or whitespace.", "name");

            this.id = id;
            this.short_name = short_name;
            this.name = name;
            this.creation_date = creation_date;
            this.info = info;
            // The null check runs through ?? in the same assignment, so a null status throws
            // ArgumentNullException.
            this.common_project_status = common_project_status ?? throw new ArgumentNullException("common_project_status");
            this.status_up_date = status_up_date;
            this.is_virtual = is_virtual;
            this.ch_pass = ch_pass;
            this.ch_show_offline = ch_show_offline;
            this.is_default = is_default;
            this.is_deleted = is_deleted;
            this.control_member = control_member;
            this.pending_type = pending_type;
            this.have_unread_history = have_unread_history;
            this.id_mailbox = id_mailbox;
            this.code = code;
            this.id_user_gip = id_user_gip;
            this.man_hours = man_hours;
            this.order = order;
            this.suborder = suborder;
            this.current_man_hours = current_man_hours;
            // An empty array passes. Only null throws.
            this.creators_ids = creators_ids ?? throw new ArgumentNullException("creators_ids");
        }

        public override string ToString()
        {
            // For id 42 this yields "CommonProject id:42". No other field appears.
            return string.Format("{0} id:{1}", "CommonProject", id);
        }

        public int Id
        {
            get { return id; }
        }

        public string ShortName
        {
            get { return short_name; }
        }

        public string Name
        {
            get { return name; }
        }

        public DateTime CreationDate
        {
            get { return creation_date; }
        }

        /// <summary>
        /// DateTime.ToLocalTime treats a value of Unspecified kind as UTC, and a value already of
        /// Local kind comes back unchanged.
        /// </summary>
        public DateTime CreationDateLocal
        {
            get { return creation_date.ToLocalTime(); }
        }

        public string Info
        {
            get { return info; }
        }

        public CommonProjectStatus ProjectStatus
        {
            get { return common_project_status; }
        }

        public DateTime? StatusUpDate
        {
            get { return status_up_date; }
        }

        public DateTime? StatusUpDateLocal
        {
            // The null-conditional keeps a missing status time as null instead of converting it.
            get => status_up_date?.ToLocalTime();
        }

        public bool IsVirtual
        {
            get { return is_virtual; }
        }

        public string ChPass
        {
            get { return ch_pass; }
        }

        public bool ChShowOffline
        {
            get { return ch_show_offline; }
        }

        public bool IsDefault
        {
            get { return is_default; }
        }

        public bool IsDeleted
        {
            get { return is_deleted; }
        }

        public int[] CreatorsIds
        {
            get { return creators_ids; }
        }

        public bool ControlMember
        {
            get { return control_member; }
        }

        public EPendingType PendingType
        {
            get { return pending_type; }
        }

        public bool HaveUnreadHistory
        {
            get { return have_unread_history; }
        }

        public int IdMailbox
        {
            get { return id_mailbox; }
        }

        public string Code
        {
            get { return code; }
        }

        public int IdUserGIP
        {
            get { return id_user_gip; }
        }

        public int ManHours
        {
            get { return man_hours; }
        }

        public string Order
        {
            get { return order; }
        }

        public string Suborder
        {
            get { return suborder; }
        }

        public int CurrentManHours
        {
            get { return current_man_hours; }
        }

        /// <summary>
        /// Implicit values are None = 0, Users = 1 and Stages = 2, so a default EPendingType is
        /// None.
        /// </summary>
        public enum EPendingType
        {
            None,
            Users,
            Stages
        }

        public sealed class EqualityComparer : System.Collections.Generic.IEqualityComparer<CommonProject>
        {
            public bool Equals(CommonProject x, CommonProject y)
            {
                // Returns false if either argument is null, including when both are null.
                return y != null && x != null && x.Id == y.Id;
            }

            public int GetHashCode(CommonProject obj)
            {
                // Uses the Id itself as the hash, which matches Equals because equal Ids give
                // equal hashes. A null obj throws NullReferenceException here.
                return obj.Id;
            }
        }
    }
}
