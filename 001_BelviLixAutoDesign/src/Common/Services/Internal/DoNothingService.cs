using BelviLix.AutoDesign.Common.Interfaces.Services.Dialogs;
using BelviLix.AutoDesign.Common.Interfaces.Services.Logging;
using BelviLix.AutoDesign.Common.Models.Events;

namespace BelviLix.AutoDesign.Common.Services.Internal
{
    /// <summary>
    /// The handler for LogType.None and DialogTechType.None: drops what it gets.
    /// </summary>
    internal class DoNothingService : INewLogEntryHandlerProvider, IDialogRequestHandlerProvider
    {
        public void HandleNewLogEntry(object sender, NewLogEntryArgs args)
        {
        }
    }
}
