using System.Collections.Generic;
using Extensions.CommonTypes.GeneralType;

namespace ClientAnalyticsWorkReport.CommonItems
{
    /// <summary>
    /// One employee's block in the Excel work report: the employee and the report rows grouped
    /// under them.
    /// </summary>
    public class WorkReportUser
    {
        public CommonUser User { get; set; }

        public List<WorkReport> Reports { get; } = new List<WorkReport>();
    }
}
