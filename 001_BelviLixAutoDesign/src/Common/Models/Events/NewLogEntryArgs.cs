/*
 * Event payload that passes one log entry, set at construction, to subscribers.
 */
using System;
using BelviLix.AutoDesign.Common.Interfaces.Models;

namespace BelviLix.AutoDesign.Common.Models.Events
{
    internal class NewLogEntryArgs  : EventArgs
    {
        public NewLogEntryArgs(ILogEntry entry)
        {
            this.LogEntry = entry;
        }

        public ILogEntry LogEntry { get; }
    }
}
