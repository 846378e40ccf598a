using System;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Factories.Internal.Logging;
using BelviLix.AutoDesign.Common.Interfaces.Exceptions;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Models;
using BelviLix.AutoDesign.Common.Models.Events;

namespace BelviLix.AutoDesign.Common.Services
{
    /// <summary>
    /// Builds a log entry and hands it to the handler of the log type configured at the time of
    /// the call.
    /// </summary>
    internal class Logger : ILogger
    {
        public void Log(ErrorLevel level, string code, string message)
        {
            var entry = new LogEntry { Timestamp = DateTime.UtcNow, Level = level, Code = code, Message = message };
            NewLogEntryHandlerFactory.Create().HandleNewLogEntry(this, new NewLogEntryArgs(entry));
        }

        public void LogException(IMADException exception) => Log(exception.Level, exception.ErrorCode, exception.Message);

        public void LogException(ErrorLevel level, string code, string message, Exception innerException = null)
        {
            Log(level, code, innerException == null ? message : $"{message} ({innerException.GetType().Name}: {innerException.Message})");
        }
    }
}
