/*
 * Builds the IModuleServices bundle from the runtime, application services, module info and
 * error-code factory. Those dependencies are resolved once, on the first Create, and reused
 * afterwards.
 */
using System;
using BelviLix.AutoDesign.API.Internal.Extensions;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services;
using BelviLix.AutoDesign.API.Internal.Services;
using BelviLix.AutoDesign.Common.Interfaces.Factories;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Services;

namespace BelviLix.AutoDesign.API.Internal.Factories
{
    internal static class ModuleServicesFactory
    {
        /// <summary>
        /// Set before the dependencies are resolved, so a resolve that throws is not retried. Later
        /// calls skip Initialize and rely on the null check in Create.
        /// </summary>
        private static bool isInitialized;

        private static IDIContainer Container => DIContainer.Instance;
        private static IRuntimeService RuntimeInstance { get; set; }
        private static IAppServices AppServicesInstance { get; set; }
        private static IMADErrorCodeFactory ErrorCodeFactoryInstance { get; set; }
        private static IModuleInfo ModuleInfo { get; set; }


        private static void Initialize()
        {
            isInitialized = true;
            RuntimeInstance = Container.Resolve<IRuntimeService>();
            ModuleInfo = Container.ResolveInternal<IModuleInfo>();
            AppServicesInstance = Container.Resolve<IAppServices>();

            ErrorCodeFactoryInstance = Container.ResolveInternal<IMADErrorCodeFactory>();
        }

        /// <summary>
        /// Provides new available service instance object (in each call).
        /// </summary>
        internal static IModuleServices Create()
        {
            if (!isInitialized)
            {
                isInitialized = true;
                Initialize();
            }

            // Only the runtime instance is checked for null; the other dependencies are passed on
            // as resolved.
            if (RuntimeInstance == null)
            {
                throw new ApplicationException("Runtime (IRuntimeService) hasn't been initialized.");
            }

            // Each call returns a new ModuleServices over the same shared dependencies, though
            // DIContainerExtensions keeps only the first one.
            return new ModuleServices(AppServicesInstance, ModuleInfo, ErrorCodeFactoryInstance);
        }
    }
}
