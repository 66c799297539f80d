/*
 * Immutable summary row that pairs a user, a project and a bill reason with an accumulated
 * labor-cost total.
 */
using System;
using Extensions.CommonTypes.ProjectType;
using Extensions.CommonTypes.GeneralType;

namespace Extensions.CommonTypes.LaborCostsType
{
    [Serializable]
    public sealed class LaborCostsTotal
    {
        private readonly CommonUser common_user;

        private readonly CommonProject common_project;

        private readonly Bill25Reason bill25_reason;

        /// <summary>
        /// The total is a double, so fractional amounts are kept. No argument is checked, so any
        /// reference may be null and the total may be negative.
        /// </summary>
        private readonly double total_labor_costs;

        public LaborCostsTotal(CommonUser common_user, CommonProject common_project, Bill25Reason bill25_reason, double total_labor_costs)
        {
            this.common_user = common_user;
            this.common_project = common_project;
            this.bill25_reason = bill25_reason;
            this.total_labor_costs = total_labor_costs;
        }

        public CommonUser CommonUser => common_user;

        public CommonProject CommonProject => common_project;

        public Bill25Reason Bill25Reason => bill25_reason;

        public double TotalLaborCosts => total_labor_costs;
    }
}
