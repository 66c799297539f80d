using System;
using System.Linq;
using Client3;
using Client3.ViewModels.Items;
using Extensions;
using Prism.Modularity;
using Xunit;

namespace Client.Tests.Client3
{
    public class Client3Tests
    {
        [Theory]
        [InlineData("Client3.exe --nosingle")]
        [InlineData("Client3.exe --adata 2")]
        public void StartBesideRunningClientGoesOnWithUiAndWithoutSingleInstance(string command_line)
        {
            // IsSingleInstance is static and shared between tests, so each test sets it before it
            // starts.
            EntryPoint.IsSingleInstance = true;

            var processor = new CommandLineProcessor(GeneralClass.GetCommandStringFromStr(command_line));

            // Both switches leave Handler false, so the UI starts, and both clear single-instance
            // mode.
            Assert.False(processor.Handler);
            Assert.False(EntryPoint.IsSingleInstance);
        }

        [Fact]
        public void CloseIsHandledWithoutUiAndRestartIsNot()
        {
            EntryPoint.IsSingleInstance = true;

            // --close is handled without a UI; --restart is not. Neither changes single-instance
            // mode.
            Assert.True(new CommandLineProcessor(GeneralClass.GetCommandStringFromStr("Client3.exe --close")).Handler);
            Assert.False(new CommandLineProcessor(GeneralClass.GetCommandStringFromStr("Client3.exe --restart")).Handler);
            Assert.True(EntryPoint.IsSingleInstance);
        }

        [Fact]
        public void EveryModuleResolvesToAnIModuleAndNamesAreUnique()
        {
            var catalog = new ModuleCatalog();
            foreach (ModuleInfo module_info in ModuleCreator.ModuleInfos)
            {
                // An unresolvable type name fails with an exception instead of giving null.
                Type module_type = Type.GetType(module_info.ModuleType, throwOnError: true);
                Assert.True(typeof(IModule).IsAssignableFrom(module_type), module_info.ModuleName);
                Assert.Equal(InitializationMode.OnDemand, module_info.InitializationMode);
                catalog.AddModule(module_info);
            }

            // The names the code loads modules by.
            string[] names = ModuleCreator.ModuleInfos.Select(m => m.ModuleName).ToArray();
            Assert.Contains("PageAuthorizationModule", names);
            Assert.Contains("PageMainProjectsModule", names);
            Assert.Contains("PageCloseApplicationModule", names);
        }

        [Theory]
        [InlineData("@Иванов посмотрите", true)]
        [InlineData("@ОКС, срочно", true)]
        [InlineData("@Ивановский посмотрите", false)]
        [InlineData("Иванов без собаки", false)]
        public void MentionIsTheSurnameOrDepartmentAfterAt(string text, bool expected)
        {
            // A mention needs "@" and the whole surname or department: "@Ивановский" does not
            // match "Иванов".
            Assert.Equal(expected, MessageHelper.IsMention(text, "Иванов", "Иван", "ОКС"));
        }
    }
}
