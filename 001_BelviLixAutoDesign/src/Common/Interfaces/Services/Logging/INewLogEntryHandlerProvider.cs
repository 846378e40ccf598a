using BelviLix.AutoDesign.Common.Models.Events;

namespace BelviLix.AutoDesign.Common.Interfaces.Services.Logging
{
    /// <summary>
    /// Takes each new log entry from the logger and puts it where its log type says.
    /// </summary>
    internal interface INewLogEntryHandlerProvider
    {
        void HandleNewLogEntry(object sender, NewLogEntryArgs args);
    }
}
