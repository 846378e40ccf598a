/*
 * Receives a raised exception; in the tests this logs it and may post telemetry.
 */
using BelviLix.AutoDesign.Common.Interfaces.Exceptions;

namespace BelviLix.AutoDesign.Common.Interfaces.Services
{
    internal interface IErrorHandler
    {
        void HandleException(IMADException madEx);
    }
}
