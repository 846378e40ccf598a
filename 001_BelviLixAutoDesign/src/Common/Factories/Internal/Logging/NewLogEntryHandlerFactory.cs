/*
 * Chooses the handler that receives new log entries, using the log type given as an argument or
 * the static default. None yields DoNothingService and TxtFile yields the registered log file
 * writer. The encrypted, JSON and telemetry types throw NotImplementedException, and any other
 * value throws ArgumentOutOfRangeException.
 */
using System;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Logging;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Common.Services.Internal;

namespace BelviLix.AutoDesign.Common.Factories.Internal.Logging
{
    internal static class NewLogEntryHandlerFactory
    {
        /// <summary>
        /// Process-wide default for the parameterless Create; until assigned it holds
        /// default(LogType).
        /// </summary>
        public static LogType DefaultLogType { get; set; }
        public static string LogFile { get; set; }

        private static IDIContainer Container => DIContainer.Instance;

        public static INewLogEntryHandlerProvider Create()
        {
            return Create(DefaultLogType);
        }

        public static INewLogEntryHandlerProvider Create(LogType type)
        {
            switch (type)
            {
                case LogType.None:
                    return Container.Resolve<DoNothingService>();
                case LogType.TxtFile:
                    // The writer is resolved with no overrides, unlike LogFileWriterFactory, which
                    // passes an explicit file path.
                    return Container.Resolve<ILogFileWriter>();
                case LogType.EncryptedTxtFile:
                case LogType.JsonFile:
                case LogType.EncryptedJsonFile:
                case LogType.Telemetry:
                    throw new NotImplementedException(
                        $"{nameof(NewLogEntryHandlerFactory)}.{nameof(Create)}() is missing implementation for '{type.ToString("G")}'.");
                default:
                    // The exception carries both the parameter name and the offending value.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
