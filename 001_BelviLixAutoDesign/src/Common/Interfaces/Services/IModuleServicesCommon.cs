/*
 * Declares the four services (logging, texts, error handling and exception creation) that the
 * app-wide and each module's services expose.
 */
using BelviLix.AutoDesign.Common.Interfaces.Factories;

namespace BelviLix.AutoDesign.Common.Interfaces.Services
{
    /// <summary>
    /// The services every module's IModuleServices carries.
    /// </summary>
    internal interface IModuleServicesCommon
    {
        ILogger Logger { get; }

        IResourceService Resources { get; }

        IErrorHandler ErrorHandler { get; }

        IMADExceptionFactory ExceptionFactory { get; }
    }
}
