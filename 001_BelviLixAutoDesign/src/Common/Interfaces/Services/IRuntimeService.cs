/*
 * Holds the current, design and platform application info that Initialize sets from
 * ConfigurationArgs. Telemetry reads these entries and copes when any of them is null.
 */
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Models;

namespace BelviLix.AutoDesign.Common.Interfaces.Services
{
    internal interface IRuntimeService
    {
        IApplicationInfo CurrentApp { get; }

        IApplicationInfo DesignApp { get; }

        IApplicationInfo PlatformApp { get; }

        void Initialize(ConfigurationArgs args);
    }
}
