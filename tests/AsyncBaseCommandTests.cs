/*
 * Checks that AsyncBaseCommand reports CanExecute false while the task from its execute delegate
 * is pending, and true again once that task completes.
 */
using LormeDor.Program.ExcelParser.Commands;
using System.Threading.Tasks;
using Xunit;

namespace LormeDor.Program.ExcelParser.Tests
{
    public class AsyncBaseCommandTests
    {
        [Fact]
        public async Task CannotExecuteWhileItsWorkRuns()
        {
            var work = new TaskCompletionSource<bool>();
            var command = new AsyncBaseCommand(_ => true, _ => work.Task);

            var running = command.ExecuteAsync(null);
            Assert.False(command.CanExecute(null));

            // Completing the source lets the running command finish.
            work.SetResult(true);
            await running;
            Assert.True(command.CanExecute(null));
        }
    }
}
