/*
 * A project stage with ordering, dates, completion and deletion flags. The full constructor sets
 * every field as given. The short constructor trims dates to midnight, requires a stage name, and
 * leaves project, parent, flags, directory and default date at their defaults. Equality, hashing
 * and CompareTo all use the same five fields (id, order number, start date, end date and stage
 * name), so two stages that differ only in project or flags compare equal. IdComparer gives a
 * looser match on id alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Extensions.CommonTypes.ProjectType {
    [Serializable]
    [KnownType(typeof(Analytics.CommonProjectStageByMonthInfo))]
    public class CommonProjectStage : IComparable<CommonProjectStage>, IEquatable<CommonProjectStage> {
        private readonly int? id, id_parent;
        private readonly int id_project;
        private readonly byte order_number;
        private readonly DateTime? start_date, end_date;
        private readonly bool is_completed, is_delete;
        private readonly int id_dir;
        private readonly string stage_name;
        private readonly DateTime? default_date;

        public CommonProjectStage(int? id, string stage_name, int id_project,
                                  int? id_parent, byte order_number, DateTime? start_date, DateTime? end_date,
                                  bool is_completed, bool is_delete, int id_dir, DateTime? default_date) {
            this.id = id;
            this.id_project = id_project;
            this.id_parent = id_parent;
            this.order_number = order_number;
            this.start_date = start_date;
            this.end_date = end_date;
            this.is_completed = is_completed;
            this.is_delete = is_delete;
            this.id_dir = id_dir;
            this.default_date = default_date;

            this.stage_name = stage_name;
        }

        public CommonProjectStage(int? id, byte order_number, DateTime start_date, DateTime? end_date, string stage_name) {
            this.id = id;
            this.order_number = order_number;
            // .Date removes the time part but keeps the DateTime kind; for example, 14:30 on a day
            // becomes 00:00 of the same day.
            this.start_date = start_date.Date;
            this.end_date = end_date?.Date;

            this.stage_name = stage_name ?? throw new ArgumentNullException(nameof(stage_name));
        }

        public override string ToString() => $"{nameof(id)}: {id}, {nameof(id_project)}: {id_project}, {nameof(start_date)}: {start_date}, {nameof(end_date)}: {end_date}, {nameof(stage_name)}: {stage_name}";

        public int? Id => id;
        public int IdProject => id_project;
        public int? IdParent => id_parent;
        public byte OrderNumber => order_number;
        public DateTime? StartDate => start_date;
        public DateTime? EndDate => end_date;
        public bool IsCompleted => is_completed;
        public bool IsDelete => is_delete;
        public int IdDir => id_dir;
        public string StageName => stage_name;
        public DateTime? DefaultDate => default_date;

        /// <summary>
        /// For sets or lookups keyed on id alone. Two stages with a null id count as equal.
        /// </summary>
        public static IEqualityComparer<CommonProjectStage> IdComparer { get; } = new IdEqualityComparer();

        private sealed class IdEqualityComparer : IEqualityComparer<CommonProjectStage> {
            public bool Equals(CommonProjectStage x, CommonProjectStage y) {
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                // Requires the exact same runtime type, so a subclass instance never matches a
                // base instance here, although Equals(object) allows it through is.
                if (x.GetType() != y.GetType()) return false;
                return x.id == y.id;
            }

            /// <summary>
            /// A null id hashes to 0, and a null obj throws NullReferenceException.
            /// </summary>
            public int GetHashCode(CommonProjectStage obj) => obj.id.GetHashCode();
        }

        /// <inheritdoc />
        public bool Equals(CommonProjectStage other) {
            if (ReferenceEquals(other, null))
                return false;
            if (ReferenceEquals(this, other))
                return true;

            // Nullable.Equals treats two nulls as equal, and stage_name is compared ordinally and
            // case-sensitively.
            return Nullable.Equals(id, other.id) && order_number == other.order_number &&
                   Nullable.Equals(start_date, other.start_date) && Nullable.Equals(end_date, other.end_date) &&
                   string.Equals(stage_name, other.stage_name);
        }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj is CommonProjectStage other && Equals(other);
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            unchecked {
                // unchecked lets the multiplications by 397 wrap on overflow instead of throwing;
                // null fields hash to 0.
                var hashCode = id.GetHashCode();
                hashCode = (hashCode * 397) ^ order_number.GetHashCode();
                hashCode = (hashCode * 397) ^ start_date.GetHashCode();
                hashCode = (hashCode * 397) ^ end_date.GetHashCode();
                hashCode = (hashCode * 397) ^ (stage_name != null ? stage_name.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <summary>
        /// The static object.Equals handles null on either side before calling the override, so
        /// null == null is true and a null never equals a stage.
        /// </summary>
        public static bool operator ==(CommonProjectStage left, CommonProjectStage right) => Equals(left, right);

        public static bool operator !=(CommonProjectStage left, CommonProjectStage right) => !Equals(left, right);

        public int CompareTo(CommonProjectStage other) {
            if (ReferenceEquals(this, other)) return 0;
            if (ReferenceEquals(null, other)) return 1;
            // Nullable.Compare puts null ids before any value. Ties fall through to order number,
            // then dates, then name.
            var idComparison = Nullable.Compare(id, other.id);
            if (idComparison != 0) return idComparison;
            var order_numberComparison = order_number.CompareTo(other.order_number);
            if (order_numberComparison != 0) return order_numberComparison;
            var start_dateComparison = Nullable.Compare(start_date, other.start_date);
            if (start_dateComparison != 0) return start_dateComparison;
            var end_dateComparison = Nullable.Compare(end_date, other.end_date);
            if (end_dateComparison != 0) return end_dateComparison;
            // The comparison is ordinal, so "B" sorts before "a", and null names sort first.
            return string.Compare(stage_name, other.stage_name, StringComparison.Ordinal);
        }
    }
}
