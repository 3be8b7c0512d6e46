/*
 * Lazily created single logger that turns each message into a timestamped line, appends it to
 * Log.txt in the application's base directory and raises MessageReceived with the same line.
 * GetLogs reads the whole file back as lines, so earlier runs' messages are included.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LormeDor.Program.ExcelParser
{
    public class Logger
    {
        private static Logger _current;
        private string _logFilePath;
        private readonly string _fileName = "Log.txt";

        private Logger()
        {
            string baseAppDirectoryPath = AppDomain.CurrentDomain.BaseDirectory;

            _logFilePath = Path.Combine(baseAppDirectoryPath, _fileName);
        }

        public event Action<string> MessageReceived;

        /// <summary>
        /// The instance, and with it the log path, is created on first access.
        /// </summary>
        public static Logger Current => _current ?? (_current = new Logger());

        public void LogInfo(string message)
        {
            LogMessage(message, MessageTypes.Info);
        }

        public void LogError(string message)
        {
            LogMessage(message, MessageTypes.Error);
        }

        /// <summary>
        /// Returns an empty sequence while no message has been written yet.
        /// </summary>
        public IEnumerable<string> GetLogs()
        {
            if (File.Exists(_logFilePath))
            {
                return File.ReadAllLines(_logFilePath);
            }
            else
            {
                return Enumerable.Empty<string>();
            }
        }

        private void LogMessage(string message, MessageTypes messageType)
        {
            var dateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // Produces a line such as "<yyyy-MM-dd HH:mm:ss> Error: <message>", with the enum
            // member name as the type.
            var messageString = $"{dateTime} {messageType}: {message}";

            SaveMessageToLog(messageString);

            // Raised after the write, so handlers see a line already in the file; if the write
            // throws, no handler is notified.
            OnMessageReceived(messageString);
        }

        private void SaveMessageToLog(string message)
        {
            // Creates the file if missing and ends the line with a newline.
            File.AppendAllLines(_logFilePath, new[] { message });
        }

        private void OnMessageReceived(string message)
        {
            MessageReceived?.Invoke(message);
        }
    }
}
