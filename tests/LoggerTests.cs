/*
 * Checks that Logger.Current sends each message, stamped with date, time and level, to
 * MessageReceived subscribers and also keeps it in the logs that GetLogs returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace LormeDor.Program.ExcelParser.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void WritesEachMessageToLogTxtAndToSubscribers()
        {
            var messages = new List<string>();
            Logger.Current.MessageReceived += messages.Add;
            try
            {
                Logger.Current.LogInfo("Файл открыт.");
                Logger.Current.LogError("Файл не найден.");
            }
            finally
            {
                Logger.Current.MessageReceived -= messages.Add;
            }

            // Expected form: "yyyy-MM-dd HH:mm:ss Level: text".
            Assert.Matches(new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d Info: Файл открыт\.$"), messages[0]);
            Assert.Matches(new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d Error: Файл не найден\.$"), messages[1]);
            var logs = Logger.Current.GetLogs().ToList();
            // The log is shared with other tests, so only its last two entries are compared.
            Assert.Equal(messages, logs.Skip(logs.Count - 2));
        }
    }
}
