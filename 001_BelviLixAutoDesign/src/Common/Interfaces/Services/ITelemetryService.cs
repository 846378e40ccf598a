/*
 * Sends one error event to the telemetry endpoint.
 */
using BelviLix.AutoDesign.Common.Models.Telemetry.Args;

namespace BelviLix.AutoDesign.Common.Interfaces.Services
{
    internal interface ITelemetryService
    {
        void SendErrorTelemetry(MADErrorTelemetryArgs args);
    }
}
