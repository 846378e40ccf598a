/*
 * A dialog request handler provider that adds no members of its own.
 */
namespace BelviLix.AutoDesign.Common.Interfaces.Services.Dialogs
{
    internal interface IFormsDialogProvider : IDialogRequestHandlerProvider
    {
    }
}
