/*
 * Dialog service whose constructor takes the runtime service and a dialog request handler
 * provider; it exposes no members.
 */
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Dialogs;

namespace BelviLix.AutoDesign.Common.Services.Dialogs
{
    internal class DialogService : IDialogService
    {
        public DialogService(IRuntimeService runtime, IDialogRequestHandlerProvider requestHandler)
        {
        }
    }
}
