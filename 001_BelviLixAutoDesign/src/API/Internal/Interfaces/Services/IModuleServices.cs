using BelviLix.AutoDesign.Common.Interfaces.Factories;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;

namespace BelviLix.AutoDesign.API.Internal.Interfaces.Services
{
    /// <summary>
    /// The API module's services: the common ones, its error-code factory and its module info.
    /// </summary>
    internal interface IModuleServices : IModuleServicesCommon
    {
        IMADErrorCodeFactory ErrorCodeFactory { get; }

        IModuleInfo ModuleInfo { get; }
    }
}
