namespace BelviLix.AutoDesign.Common.Interfaces.Services.Configuration
{
    internal interface ITelemetryConfigurationService
    {
        /// <summary>
        /// Where error events are posted; null or empty when telemetry is off.
        /// </summary>
        string TelemetryUrl { get; }
    }
}
