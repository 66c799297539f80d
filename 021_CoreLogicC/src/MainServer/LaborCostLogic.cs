using System;
using System.Threading;
using System.Threading.Tasks;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LaborCostsType;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// Forwards the hub's labor-cost callbacks as its own events and passes every call on to
    /// CoreLogicFactory.Main unchanged.
    /// </summary>
    public sealed class LaborCostLogic : ILaborCostLogic
    {
        /// <summary>
        /// The override_ element carries the hub's CanCloseWindow flag; only the name changes on
        /// the way through.
        /// </summary>
        public event EventHandler<CommonEventArgs<(DateTime[] dates, bool override_)>> OnLaborCostRequest;
        public event EventHandler<CommonEventArgs<LaborCostsRequestInfo>> OnLaborCostRequestInfo;

        public LaborCostLogic(MainCallbackHub callbacks)
        {
            // Raised on the thread the hub raises on, which LogicEvents has already moved to
            // ThreadVar.SyncContext, so no further marshalling is done here.
            callbacks.LaborCostRequest += a => OnLaborCostRequest?.Invoke(this, new CommonEventArgs<(DateTime[] dates, bool override_)>((a.DateTimes, a.CanCloseWindow)));
            // The request info object is handed on as is, without copying.
            callbacks.LaborCostRequestInfo += a => OnLaborCostRequestInfo?.Invoke(this, new CommonEventArgs<LaborCostsRequestInfo>(a));
        }

        public Task SendLaborCostsAsync(DateTime date_time, int? id_project, int? id_bill_reason, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SendLaborCostsAsync(date_time, id_project, id_bill_reason, local_cancel_token);

        public Task<LaborCostsUser[]> GetLaborCostsUserByDateAsync(int id_user, DateTime start_period_local, DateTime end_period_local, bool working_hours_only,
            CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetLaborCostsUserByDateAsync(id_user, start_period_local, end_period_local, working_hours_only, local_cancel_token);

        public Task<LaborCostsTotal[]> GetLaborCostsTotalByDateAsync(DateTime start_period_local, DateTime end_period_local, bool working_hours_only,
            CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetLaborCostsTotalByDateAsync(start_period_local, end_period_local, working_hours_only, local_cancel_token);

        public Task ManualRequestLaborCostsAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.ManualRequestLaborCostsAsync(local_cancel_token);
    }
}
