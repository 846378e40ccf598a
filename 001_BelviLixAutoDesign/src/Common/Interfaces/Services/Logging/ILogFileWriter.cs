/*
 * A log file writer is a provider of new-log-entry handlers and adds nothing else.
 */
namespace BelviLix.AutoDesign.Common.Interfaces.Services.Logging
{
    internal interface ILogFileWriter : INewLogEntryHandlerProvider
    {
    }
}
