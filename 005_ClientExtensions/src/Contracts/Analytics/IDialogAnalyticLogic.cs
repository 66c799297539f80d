/*
 * Contract for warning and history dialogs about a user's analytics data; each method takes the
 * CommonUser and the data to show. Four return Task<bool>, while the invalid-projects warning
 * returns a plain Task with no result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;

namespace ClientExtensions.Contracts.Analytics;

public interface IDialogAnalyticLogic
{
    public Task<bool> ShowExceedMedianWarningDialogAsync(CommonUser user, ICollection<ExceedingMedian> exceeding_medians);
    public Task<bool> ShowDecreaseProductivityWarningDialogAsync(CommonUser user, DecreasedProductivityComplex decreased_productivity);
    public Task<bool> ShowProductivityOverTimeDialogAsync(CommonUser user, ProductivityOverTime productivity_data);
    public Task<bool> ShowRatingHistoriesDialogAsync(CommonUser common_user, RatingHistory[] rating_histories);
    public Task ShowInvalidProjectsWarningDialogAsync(CommonUser user, InvalidProject[] invalid_projects);
}
