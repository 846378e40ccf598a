using System;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Interfaces.Models;

namespace BelviLix.AutoDesign.Common.Models
{
    /// <summary>
    /// Holds one log record as settable properties; nothing is defaulted, so Timestamp starts at
    /// DateTime.MinValue.
    /// </summary>
    internal class LogEntry : ILogEntry
    {
        /// <inheritdoc />
        public DateTime Timestamp { get; set; }

        /// <inheritdoc />
        public ErrorLevel Level { get; set; }

        /// <inheritdoc />
        public string Code { get; set; }

        /// <inheritdoc />
        public string Message { get; set; }
    }
}
