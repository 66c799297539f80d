/*
 * Immutable grouping of one user's individual labor-cost entries under a project and a bill
 * reason, with no validation of any argument.
 */
using System;
using Extensions.CommonTypes.ProjectType;
using Extensions.CommonTypes.GeneralType;

namespace Extensions.CommonTypes.LaborCostsType
{
    [Serializable]
    public sealed class LaborCostsUser
    {
        private readonly CommonProject common_project;

        private readonly Bill25Reason bill25_reason;

        private readonly CommonUser common_user;

        private readonly CommonLaborCosts[] common_labor_costs;

        public LaborCostsUser(CommonUser common_user, CommonProject common_project, Bill25Reason bill25_reason, CommonLaborCosts[] common_labor_costs)
        {
            this.common_project = common_project;
            // The array is stored and returned by reference, so a change to any of its slots by
            // one holder is seen by every other holder.
            this.common_labor_costs = common_labor_costs;
            this.bill25_reason = bill25_reason;
            this.common_user = common_user;
        }

        public CommonUser CommonUser => common_user;

        public CommonProject CommonProject => common_project;

        public Bill25Reason Bill25Reason => bill25_reason;

        public CommonLaborCosts[] CommonLaborCosts => common_labor_costs;
    }
}
