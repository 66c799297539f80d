using System;
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth;
using Xunit;

namespace Client.Tests.ClientUserControls
{
    public class AnalyticsProfileTests
    {
        [Fact]
        public void Time_for_fun_is_compared_with_last_month_and_written_in_russian()
        {
            // 90 minutes against 30 last month is a rise and reads "1 час, 30 минут".
            var more = new OrgTimeForFun(TimeSpan.FromMinutes(90), TimeSpan.FromMinutes(30), TimeSpan.Zero, TimeSpan.Zero, null, null);
            Assert.True(more.IsUpPosition);
            Assert.Equal("1 час, 30 минут", more.CurrentString);

            Assert.False(new OrgTimeForFun(TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(30), TimeSpan.Zero, TimeSpan.Zero, null, null).IsUpPosition);
            // Equal times give no direction.
            Assert.Null(new OrgTimeForFun(TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(5), TimeSpan.Zero, TimeSpan.Zero, null, null).IsUpPosition);
        }
    }
}
