/*
 * Immutable labor-cost entry for one user at a UTC moment, tied to a project, to a bill reason, or
 * to neither.
 */
using System;
using Extensions.Enums.BackEnd;

namespace Extensions.CommonTypes.LaborCostsType
{
    [Serializable]
    public sealed class CommonLaborCosts
    {
        private readonly int id;

        private readonly int id_user;

        private readonly DateTime date_time_utc;

        private readonly int? id_project;

        private readonly int? id_bill_reason;

        private readonly FillingType filling_type;

        public CommonLaborCosts(int id, int id_user, DateTime date_time_utc, int? id_project, int? id_bill_reason, FillingType filling_type)
        {
            this.id = id;
            this.id_user = id_user;
            this.date_time_utc = date_time_utc;
            this.id_project = id_project;
            this.id_bill_reason = id_bill_reason;
            this.filling_type = filling_type;

            // Invariant: at most one of project and bill reason is set. Both present throws, while
            // both null is accepted.
            if (id_bill_reason is not null && id_project is not null)
                throw new ArgumentNullException("id_bill_reason и id_project не могут быть одновременно не равны null");
        }

        public int Id => id;

        public int IdUser => id_user;

        public DateTime DateTimeUTC => date_time_utc;

        /// <summary>
        /// Converted on every read: a value whose Kind is Local comes back unchanged, and one whose
        /// Kind is Unspecified is treated as UTC.
        /// </summary>
        public DateTime DateTimeLocal => date_time_utc.ToLocalTime();

        public int? IdProject => id_project;

        public int? IdBillReason => id_bill_reason;

        public FillingType FillingType => filling_type;
    }
}
