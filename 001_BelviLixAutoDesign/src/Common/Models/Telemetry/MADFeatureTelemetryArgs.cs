/*
 * Feature telemetry arguments that add nothing to the base.
 */
using BelviLix.AutoDesign.Common.Models.Telemetry.Args;

namespace BelviLix.AutoDesign.Common.Models.Telemetry
{
    internal class MADFeatureTelemetryArgs : MADTelemetryArgsBase
    {
    }
}
