/*
 * Carries one statement as an immutable snapshot: who filed it, its status and type, the period it
 * covers, the manager, the users who must decide on it with their resolutions, free text and
 * optional references. The period ends are stored as given and exposed twice: raw through the
 * UTC-suffixed properties and converted to local time through the plain ones. DateRanges and
 * DateRangesUTC treat each stored range the same way.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Extensions.Enums.BackEnd;

namespace Extensions.CommonTypes.Analytics {
    [Serializable]
    public class CommonStatement {
        [Serializable]
        public sealed class AcceptingUser {
            [Serializable]
            public enum EResolution {
                [Description("Решение не принято")]
                None,
                [Description("Согласовано")]
                Accept,
                [Description("Отклонено")]
                Reject
            }

            private readonly int id_user;
            private readonly EResolution resolution;

            public AcceptingUser(int id_user, EResolution resolution) {
                this.id_user = id_user;
                this.resolution = resolution;
            }

            public int IdUser {
                get => id_user;
            }

            public EResolution Resolution {
                get => resolution;
            }
        }

        private readonly int id;
        private readonly int id_user;
        private readonly StatementStatus statement_status;
        private readonly StatementType statement_type;
        private readonly DateTime start_period;
        private readonly DateTime end_period;
        private readonly string manager_name;
        private readonly AcceptingUser [] accepting_users;
        private readonly string user_text;
        private readonly int? id_beginner_user;
        private readonly EngineerCategory? engineer_category;
        private readonly int? id_project;
        private readonly DateRange[] date_ranges;
        private readonly int? id_bill25_reason;

        /// <summary>
        /// The parameter order differs from the field order: id_bill25_reason comes before
        /// date_ranges, so positional callers must follow this list. No argument is checked, so
        /// nulls and an end before the start are stored as they are.
        /// </summary>
        public CommonStatement(
             int id,
             int id_user,
             StatementStatus statement_status,
             StatementType statement_type,
             DateTime start_period,
             DateTime end_period,
             string manager_name,
             AcceptingUser [] accepting_users,
             string user_text,
             int? id_beginner_user,
             EngineerCategory? engineer_category,
             int? id_project,
             int? id_bill25_reason,
             DateRange[] date_ranges) {
            this.id = id;
            this.id_user = id_user;
            this.statement_status = statement_status;
            this.statement_type = statement_type;
            this.start_period = start_period;
            this.end_period = end_period;
            this.manager_name = manager_name;
            this.accepting_users = accepting_users;
            this.user_text = user_text;
            this.id_beginner_user = id_beginner_user;
            this.engineer_category = engineer_category;
            this.id_project = id_project;
            this.id_bill25_reason = id_bill25_reason;
            this.date_ranges = date_ranges;
        }

        public int Id {
            get => id;
        }

        public int IdUser {
            get => id_user;
        }

        public StatementStatus StatementStatus {
            get => statement_status;
        }

        public StatementType StatementType {
            get => statement_type;
        }

        public DateTime StartPeriodUTC {
            get => start_period;
        }
        public DateTime EndPeriodUTC {
            get => end_period;
        }
        /// <summary>
        /// ToLocalTime treats a stored value of Unspecified kind as UTC and leaves a Local one
        /// unchanged. For example, 10:00 UTC read on a machine at UTC+3 gives 13:00.
        /// </summary>
        public DateTime StartPeriod {
            get => start_period.ToLocalTime();
        }
        public DateTime EndPeriod {
            get => end_period.ToLocalTime();
        }

        public string ManagerName {
            get => manager_name;
        }

        public AcceptingUser [] AcceptingUsers {
            get => accepting_users;
        }

        public string UserText {
            get => user_text;
        }

        public int? IdBeginnerUser {
            get => id_beginner_user;
        }

        public EngineerCategory? EngineerCategory {
            get => engineer_category;
        }

        public int? IdProject {
            get => id_project;
        }

        public int? IdBill25Reason {
            get => id_bill25_reason;
        }

        /// <summary>
        /// A null array stays null. Otherwise each read builds a new array of new DateRange objects
        /// with both ends converted to local time, so editing the result never changes the stored
        /// ranges.
        /// </summary>
        public DateRange[] DateRanges {
            get => date_ranges?.Select(range => new DateRange(range.StartPeriod.ToLocalTime(), range.EndPeriod.ToLocalTime())).ToArray();
        }

        /// <summary>
        /// Returns the stored array itself, so element changes made through it persist.
        /// </summary>
        public DateRange[] DateRangesUTC {
            get => date_ranges;
        }
    }
}
