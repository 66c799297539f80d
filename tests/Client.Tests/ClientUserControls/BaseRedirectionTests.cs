using ClientExtensions;
using ClientExtensions.Contracts.Settings;
using Prism.Ioc;
using Xunit;

namespace Client.Tests.ClientUserControls
{
    public class BaseRedirectionTests
    {
        [Fact]
        public void Property_of_one_name_is_shared_by_every_holder()
        {
            // Two resolves must return the same manager. Otherwise a property set through one
            // holder would not be seen through another.
            var manager = CompositionContainerContainer.Instance.Resolve<IRedirectionPropertyManager<bool>>();
            var again = CompositionContainerContainer.Instance.Resolve<IRedirectionPropertyManager<bool>>();

            manager.GetProperty("IsCodeMessageEditor").Value = true;

            Assert.Same(manager, again);
            Assert.True(again.GetProperty("IsCodeMessageEditor").Value);
            // A name that was never set reads as false.
            Assert.False(again.GetProperty("Other").Value);
        }
    }
}
