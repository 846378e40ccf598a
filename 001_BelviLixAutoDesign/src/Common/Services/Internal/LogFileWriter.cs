using System;
using System.Globalization;
using System.IO;
using BelviLix.AutoDesign.Common.Interfaces.Services.Logging;
using BelviLix.AutoDesign.Common.Models.Events;

namespace BelviLix.AutoDesign.Common.Services.Internal
{
    /// <summary>
    /// Appends one line per log entry to a text file: UTC time, level, code and message.
    /// </summary>
    internal class LogFileWriter : ILogFileWriter
    {
        public LogFileWriter(string file)
        {
            LogFile = file;
        }

        private string LogFile { get; }

        public void HandleNewLogEntry(object sender, NewLogEntryArgs args)
        {
            var entry = args.LogEntry;
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2} {3}",
                                        entry.Timestamp, entry.Level, entry.Code, entry.Message?.Replace(Environment.NewLine, " "));
            File.AppendAllText(LogFile, line + Environment.NewLine);
        }
    }
}
