using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// Stateless pass-through: every call goes to CoreLogicFactory.Main with its arguments
    /// unchanged. It raises no events, so a caller must query again to see changes.
    /// </summary>
    public sealed class ProfileSummaryTableLogic : IProfileSummaryTableLogic
    {
        public Task<CommonPrivateProfileInfo[]> GetPrivateProfilesAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetPrivateProfilesAsync(local_cancel_token);

        public Task<Dictionary<int, InvalidProject[]>> GetInvalidProjectsAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetInvalidProjectsAsync(local_cancel_token);

        public Task<InvalidProject[]> GetInvalidProjectByIdAsync(int id_user, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetInvalidProjectByIdAsync(id_user, local_cancel_token);

        public Task<InvalidProject[]> GetValidProjectByIdAsync(int id_user, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetValidProjectByIdAsync(id_user, local_cancel_token);

        public Task<Dictionary<int, ExceedingMedian[]>> GetExceedingMedianAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetExceedingMedianAsync(local_cancel_token);

        public Task<Dictionary<int, DecreasedProductivityComplex>> GetDecreasedProductivityAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetDecreasedProductivityAsync(local_cancel_token);

        public Task<Dictionary<int, ProductivityOverTime>> GetProductivityOverTimeAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetProductivityOverTimeAsync(local_cancel_token);

        /// <summary>
        /// date_scope goes to the server unchanged. The scope filtering happens there.
        /// </summary>
        public Task<Dictionary<int, RatingHistory[]>> GetRatingHistoriesAsync(DateScope date_scope, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetRatingHistoriesAsync(date_scope, local_cancel_token);

        public Task<CommonStatement[]> GetNearestStatementsAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetNearestStatementsAsync(local_cancel_token);

        /// <summary>
        /// Marks file_path as valid for id_user. UnSetValidPathAsync below takes the same pair to
        /// clear the mark.
        /// </summary>
        public Task SetValidPathAsync(int id_user, string file_path, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SetValidPathAsync(id_user, file_path, local_cancel_token);

        public Task UnSetValidPathAsync(int id_user, string file_path, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.UnSetValidPathAsync(id_user, file_path, local_cancel_token);

        public Task<CommonLeagueInfo[]> GetCommonLeagueInfosAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetCommonLeagueInfosAsync(local_cancel_token);

        /// <summary>
        /// Totals across all users come back as one value, not one entry per user.
        /// </summary>
        public Task<CommonPrivateProfileInfo.RSumScoreAllUsers> GetSumScoreAllUsersAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetSumScoreAllUsersAsync(local_cancel_token);
    }
}
