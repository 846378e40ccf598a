/*
 * Assembles the per-module service bundle from app services, module info and an error-code
 * factory, each created once when this class is first used.
 */
using BelviLix.AutoDesign.Common.Interfaces.Factories;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Internal;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Common.Services.Internal;

namespace BelviLix.AutoDesign.Common.Factories.Internal
{
    internal static class ModuleServicesFactory
    {
        private static IDIContainer Container => DIContainer.Instance;

        /// <summary>
        /// The static initializers run once, so every Create call shares the same three instances.
        /// </summary>
        private static IAppServices AppServices { get; } = Container.Resolve<IAppServices>();

        /// <summary>
        /// Goes through FactoryResolver, so the error codes it produces carry the current app
        /// abbreviation and "COMM".
        /// </summary>
        private static IMADErrorCodeFactory ErrorCodeFactory { get; } = FactoryResolver.Resolve<IMADErrorCodeFactory>();

        private static IModuleInfo ModuleInfo { get; } = ModuleInfoFactory.Create();

        internal static IModuleServices Create()
        {
            return new ModuleServices(AppServices, ModuleInfo, ErrorCodeFactory);
        }
    }
}
