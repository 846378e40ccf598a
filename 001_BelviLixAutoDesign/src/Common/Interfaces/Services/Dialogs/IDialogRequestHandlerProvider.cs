/*
 * Dialog request handler provider contract that declares no members.
 */
namespace BelviLix.AutoDesign.Common.Interfaces.Services.Dialogs
{
    internal interface IDialogRequestHandlerProvider
    {
    }
}
