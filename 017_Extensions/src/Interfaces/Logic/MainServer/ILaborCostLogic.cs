using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LaborCostsType;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// Client contract for work-hour reporting. The server can ask this client to build reports,
    /// and the client can also request them itself.
    /// </summary>
    public interface ILaborCostLogic
    {
        /// <summary>
        /// Событие даёт указание, что сервер требует у данного клиента построить отчёт о трудозатратах за указанный период времени
        /// </summary>
        event EventHandler<CommonEventArgs<(DateTime[] dates, bool override_)>> OnLaborCostRequest;
        /// <summary>
        /// Событие, запрашивающее информацию о построении трудозатрат - когда будет построен отчёт, в качестве ответа на <see cref="OnLaborCostRequest"/>
        /// </summary>
        event EventHandler<CommonEventArgs<LaborCostsRequestInfo>> OnLaborCostRequestInfo;
        /// <summary>
        /// Отправка данных о трудозатратах пользователя в акт учёта времени за указанный день.
        /// </summary>
        /// <param name="date_time">Дата, в которой хранятся трудозатраты. В архивных проектах эти данные не обновляются.</param>
        /// <param name="id_project">Идентификатор проекта, к которому привязываются трудозатраты. Если не указан, то данные не затрагивают проекты</param>
        /// <param name="id_bill_reason">Причина переработки. Если не указан, то данные не затрагивают зарплаты.</param>
        /// <param name="local_cancel_token">Токен отмены выполнения операции.</param>
        Task SendLaborCostsAsync(DateTime date_time, int? id_project, int? id_bill_reason, CancellationToken local_cancel_token = default);

        #region requests

        /// <summary>
        /// Получить отчёт о трудозатратах конкретного пользователя.
        /// </summary>
        /// <param name="id_user">Идентификатор пользователя, о котором нужны данные</param>
        /// <param name="start_period_local">Начальная дата данных</param>
        /// <param name="end_period_local">Конечная дата данных</param>
        /// <param name="working_hours_only">Только рабочие часы.</param>
        /// <param name="local_cancel_token">Токен отмены операции</param>
        /// <returns>Структура, содержаща данные о трудозатратах дня/</returns>
        Task<LaborCostsUser[]> GetLaborCostsUserByDateAsync(int id_user, DateTime start_period_local, DateTime end_period_local, bool working_hours_only, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить данные по трудозатратам всех пользователей за определённый период. Данные по гардам и охранникам передаются на сервер, но не учитываются.
        /// </summary>
        /// <param name="start_period_local">Начальная дата данных</param>
        /// <param name="end_period_local">Конечная дата данных</param>
        /// <param name="working_hours_only">Только рабочие часы</param>
        /// <param name="local_cancel_token">Токен отмены операции</param>
        /// <returns>Массив, каждый элемент которого хранит информацию о трудозатратах каждого дня в периоде.</returns>
        Task<LaborCostsTotal[]> GetLaborCostsTotalByDateAsync(DateTime start_period_local, DateTime end_period_local, bool working_hours_only, CancellationToken local_cancel_token);
        /// <summary>
        /// Запрашивает построение отчётов о трудозатратах.<br></br> 
        /// При этом не проверяется существует ли уже таблица о построении трудозатрат на указанный день.<br></br> 
        /// Вместо этого, эта информация отдаётся в качестве ответного события
        /// </summary>
        /// <param name="local_cancel_token">Токен отмены операции</param>
        Task ManualRequestLaborCostsAsync(CancellationToken local_cancel_token);

        #endregion
    }
}
