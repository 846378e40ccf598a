/*
 * Creates the IModuleInfo for this API module from the executing assembly, the fixed abbreviation
 * "API" and the application type reported by the runtime service.
 */
using System.Reflection;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Extensions;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Models;
using BelviLix.AutoDesign.Common.Services;

namespace BelviLix.AutoDesign.API.Internal.Factories
{
    internal static class ModuleInfoFactory
    {
        private const string CurrentModuleAbbreviation = "API";


        private static IDIContainer Container => DIContainer.Instance;

        /// <summary>
        /// Provides current application type
        /// </summary>
        private static AppType CurrentAppType => RuntimeService.CurrentApp.Type;

        /// <summary>
        /// Provides current application abbreviation
        /// </summary>
        private static string CurrentAppAbbr => CurrentAppType.ToAbbreviation();

        internal static IModuleInfo Create() =>
            new ModuleInfo(Assembly.GetExecutingAssembly(), CurrentModuleAbbreviation, CurrentAppType);

        /// <summary>
        /// Resolved from DIContainer when the class is first touched, so IRuntimeService must be
        /// registered before any module info is created.
        /// </summary>
        private static IRuntimeService RuntimeService { get; } = Container.Resolve<IRuntimeService>();
    }
}
