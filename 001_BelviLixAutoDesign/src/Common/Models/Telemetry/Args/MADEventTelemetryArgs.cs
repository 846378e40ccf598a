/*
 * Telemetry payload that names an event by its key.
 */
namespace BelviLix.AutoDesign.Common.Models.Telemetry.Args
{
    internal class MADEventTelemetryArgs : MADTelemetryArgsBase
    {
        public string Key { get; set; }
    }
}
