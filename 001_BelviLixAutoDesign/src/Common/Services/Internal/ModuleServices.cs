/*
 * Bundles one module's own info and error-code factory with the app-wide logger, resources, error
 * handler and exception factory. Module code then needs only this one object.
 */
using BelviLix.AutoDesign.Common.Interfaces.Factories;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Internal;

namespace BelviLix.AutoDesign.Common.Services.Internal
{
    /// <summary>
    /// Common's module services: the shared app services, with this module's info and error-code
    /// factory.
    /// </summary>
    internal class ModuleServices : IModuleServices
    {
        public ModuleServices(IAppServices appServices, IModuleInfo moduleInfo, IMADErrorCodeFactory errorCodeFactory)
        {
            AppServices      = appServices;
            ModuleInfo       = moduleInfo;
            ErrorCodeFactory = errorCodeFactory;
        }

        /// <summary>
        /// The four shared services are read through this property on every access. They therefore
        /// follow whatever the app services return at that moment, not a copy taken at
        /// construction.
        /// </summary>
        private IAppServices AppServices { get; }

        public IModuleInfo          ModuleInfo       { get; }
        public IMADErrorCodeFactory ErrorCodeFactory { get; }

        public ILogger              Logger           => AppServices.Logger;
        public IResourceService     Resources        => AppServices.Resources;
        public IErrorHandler        ErrorHandler     => AppServices.ErrorHandler;
        public IMADExceptionFactory ExceptionFactory => AppServices.ExceptionFactory;
    }
}
