using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

// Logger and the caches write Log.txt and Cache/ beside the test assembly, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LormeDor.Program.ExcelParser.Tests
{
    /// <summary>
    /// Process is not run here: its work creates a ProgressWindowViewModel, whose WPF window type Mono cannot
    /// load, so the method fails before its own error handling.
    /// </summary>
    public class ExcelProcessorTests
    {
        [Fact]
        public async Task WithoutExcel_GetCurrentNamesLogsItsErrorAndReturnsNoNames()
        {
            var messages = new List<string>();
            Logger.Current.MessageReceived += messages.Add;
            try
            {
                var processor = new ExcelProcessor("report.xlsx");

                var names = await processor.GetCurrentNames();

                Assert.Empty(names);
                Assert.Contains(messages, m => m.Contains("Error: Что-то пошло не так при получении списка названий из файла."));
            }
            finally
            {
                Logger.Current.MessageReceived -= messages.Add;
            }
        }
    }
}
