using System;
using System.Threading.Tasks;
using ClientSettings.ViewModels.SectionContent;
using Xunit;

namespace Client.Tests.Settings
{
    public class CacheSettingsTests
    {
        /// <summary>Sets the size and waits for its check, which runs off the calling thread.</summary>
        private static async Task<bool> HasErrorsAfter(CacheViewModel cache, string size)
        {
            var checked_ = new TaskCompletionSource<bool>();
            cache.ErrorsChanged += (s, e) => checked_.TrySetResult(true);
            cache.FileCacheSize = size;
            await Task.WhenAny(checked_.Task, Task.Delay(TimeSpan.FromSeconds(5)));
            return cache.HasErrors;
        }

        [Theory]
        [InlineData("1024", false)]
        [InlineData("51201", true)]
        [InlineData("2 ГБ", true)]
        public async Task Cache_size_is_whole_megabytes_from_1024_to_51200(string size, bool has_errors)
        {
            var cache = new CacheViewModel();
            Assert.Equal(has_errors, await HasErrorsAfter(cache, size));
            // The size can be set only while it passes.
            Assert.Equal(!has_errors, cache.SetFileCacheCommand.CanExecute(null));
        }
    }
}
