using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// Read and update operations for the profile summary table. Results are grouped by the user
    /// identifier used as the dictionary key.
    /// </summary>
    public interface IProfileSummaryTableLogic
    {
        /// <summary>
        /// Получить список профилей из сводной таблицы
        /// </summary>
        Task<CommonPrivateProfileInfo[]> GetPrivateProfilesAsync(CancellationToken local_cancel_token = default);
        /// <summary>Получить все проекты с заданиями где все разделы заполнены и проект не закрыт</summary>
        Task<Dictionary<int, InvalidProject[]>> GetInvalidProjectsAsync(CancellationToken local_cancel_token);
        /// <summary>Получить все проекты по идентификатору пользователя с заданиями где все разделы заполнены и проект не закрыт</summary>
        /// <param name="id_user">Идентификатор пользователя</param>
        Task<InvalidProject[]> GetInvalidProjectByIdAsync(int id_user, CancellationToken local_cancel_token);
        /// <summary>Получить действительные проекты</summary>
        /// <param name="id_user">Идентификатор пользователя</param>
        Task<InvalidProject[]> GetValidProjectByIdAsync(int id_user, CancellationToken local_cancel_token);
        /// <summary>Получить превышения медиан пользователей</summary>
        Task<Dictionary<int, ExceedingMedian[]>> GetExceedingMedianAsync(CancellationToken local_cancel_token);
        /// <summary>Получить падение производительности пользователей</summary>
        Task<Dictionary<int, DecreasedProductivityComplex>> GetDecreasedProductivityAsync(CancellationToken local_cancel_token);
        /// <summary>Получить производительность пользователей с течением времени</summary>
        Task<Dictionary<int, ProductivityOverTime>> GetProductivityOverTimeAsync(CancellationToken local_cancel_token);
        /// <summary>Получить рейтинг пользователей с историей</summary>
        /// <param name="date_scope">Область дат</param>
        Task<Dictionary<int, RatingHistory[]>> GetRatingHistoriesAsync(DateScope date_scope, CancellationToken local_cancel_token);
        /// <summary>Получить ближайшие заявления на премию</summary>
        Task<CommonStatement[]> GetNearestStatementsAsync(CancellationToken local_cancel_token);
        /// <summary>Установить валидный путь</summary>
        /// <param name="id_user">Идентификатор пользователя</param>
        /// <param name="file_path">Путь до файла</param>
        Task SetValidPathAsync(int id_user, string file_path, CancellationToken local_cancel_token);
        /// <summary>Снять валидный путь</summary>
        /// <param name="id_user">Идентификатор пользователя</param>
        /// <param name="file_path">Путь до файла</param>
        Task UnSetValidPathAsync(int id_user, string file_path, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить ранговую информацию.
        /// </summary>
        Task<CommonLeagueInfo[]> GetCommonLeagueInfosAsync(CancellationToken local_cancel_token = default);
        /// <summary>
        /// Returns one aggregate across all users, not per-user entries.
        /// </summary>
        Task<CommonPrivateProfileInfo.RSumScoreAllUsers> GetSumScoreAllUsersAsync(CancellationToken local_cancel_token = default);
    }
}
