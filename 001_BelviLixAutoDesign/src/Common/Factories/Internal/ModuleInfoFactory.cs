/*
 * Builds the module description for the common module from the executing assembly, the fixed
 * "COMM" abbreviation and the current app type.
 */
using System.Reflection;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Extensions;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Services;

namespace BelviLix.AutoDesign.Common.Factories.Internal
{
    internal static class ModuleInfoFactory
    {
        private const string CurrentModuleAbbreviation = "COMM";
        
        private static IDIContainer Container => DIContainer.Instance;

        /// <summary>
        /// Resolved once, at type initialization; the app type is still read on every Create call.
        /// </summary>
        private static IRuntimeService RuntimeService { get; } = Container.Resolve<IRuntimeService>();

        private static AppType CurrentAppType => RuntimeService.CurrentApp.Type;

        private static string CurrentAppAbbr => CurrentAppType.ToAbbreviation();

        internal static IModuleInfo Create()
        {
            // GetExecutingAssembly returns the assembly that contains this code, so name and
            // version describe this module and not its caller.
            return new Models.ModuleInfo(Assembly.GetExecutingAssembly(), CurrentModuleAbbreviation, CurrentAppType);
        }
    }
}
