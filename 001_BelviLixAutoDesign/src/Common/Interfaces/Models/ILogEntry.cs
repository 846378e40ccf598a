/*
 * One log record: when it was made, its level, its code and its text.
 */
using System;
using BelviLix.AutoDesign.Common.Enums;

namespace BelviLix.AutoDesign.Common.Interfaces.Models
{
    internal interface ILogEntry
    {
        DateTime Timestamp { get; }

        ErrorLevel Level { get; }

        string Code { get; }

        string Message { get; }
    }
}
