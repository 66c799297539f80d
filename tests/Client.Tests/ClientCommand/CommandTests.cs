using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ClientCommand;
using Xunit;

namespace Client.Tests.ClientCommand
{
    public class CommandTests
    {
        [Fact]
        public void SyncCommand_RunsActionAndFollowsCheck()
        {
            int runs = 0;
            bool allowed = false;
            var command = new SyncCommand(() => runs++, () => allowed);

            Assert.False(command.CanExecute(null));
            allowed = true;
            Assert.True(command.CanExecute(null));
            command.Execute(null);
            Assert.Equal(1, runs);
        }

        [Fact]
        public void SyncCommandOfT_PassesParameterAndDefaultForNull()
        {
            int received = -1;
            var command = new SyncCommand<int>(value => received = value, value => value > 0);

            Assert.False(command.CanExecute(0));
            Assert.True(command.CanExecute(5));
            command.Execute(5);
            Assert.Equal(5, received);
            // A null parameter reaches the action as default(int), which is 0.
            command.Execute(null);
            Assert.Equal(0, received);
        }

        [Fact]
        public async Task AsyncCommand_TaskRunsUntilExecutionEnds()
        {
            var gate = new TaskCompletionSource<bool>();
            object received = null;
            AsyncCommand command = null;
            // command starts as null so the lambda can capture it. CanExecute reads
            // command.Task.IsNotRunning, so it turns false while the action waits on gate.
            command = new AsyncCommand(async parameter => { received = parameter; await gate.Task; }, _ => command.Task.IsNotRunning);

            Assert.True(command.CanExecute(null));
            Task running = command.ExecuteAsync("p");
            // The action stores the parameter before its first await, so received is already set
            // when ExecuteAsync returns.
            Assert.Equal("p", received);
            Assert.False(command.CanExecute(null));
            gate.SetResult(true);
            await running;
            Assert.True(command.CanExecute(null));
            Assert.True(command.Task.IsSuccessfullyCompleted);
        }

        [Fact]
        public async Task AsyncCommandOfT_PassesTypedParameter()
        {
            string received = null;
            IAsyncCommand<string> command = new AsyncCommand<string>(async (text, token) => { received = text; await Task.Yield(); });

            ((ICommand)command).Execute("a");
            Assert.Equal("a", received);
            await command.ExecuteAsync("b");
            Assert.Equal("b", received);
        }

        [Fact]
        public async Task AsyncCommand_FaultReachesCallerAndEndsRun()
        {
            IAsyncCommand command = new AsyncCommand(async _ => { await Task.Yield(); throw new InvalidOperationException("x"); });

            // The fault must reach the awaiting caller, and afterwards the run counts as ended but
            // not successful.
            await Assert.ThrowsAsync<InvalidOperationException>(() => command.ExecuteAsync());
            Assert.True(command.Task.IsNotRunning);
            Assert.False(command.Task.IsSuccessfullyCompleted);
        }
    }
}
