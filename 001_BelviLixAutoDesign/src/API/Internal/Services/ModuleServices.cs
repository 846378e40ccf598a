/*
 * Reuses Common's module services unchanged and adds the API's IModuleServices interface, so API
 * code resolves one object that satisfies both contracts.
 */
using BelviLix.AutoDesign.API.Internal.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Factories;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;

namespace BelviLix.AutoDesign.API.Internal.Services
{
    /// <summary>
    /// Common's module services, seen through the API's interface.
    /// </summary>
    internal class ModuleServices : Common.Services.Internal.ModuleServices, IModuleServices
    {
        /// <summary>
        /// Every argument goes straight to the base constructor.
        /// </summary>
        public ModuleServices(IAppServices appServices, IModuleInfo moduleInfo, IMADErrorCodeFactory errorCodeFactory)
            : base(appServices, moduleInfo, errorCodeFactory)
        {
        }
    }
}
