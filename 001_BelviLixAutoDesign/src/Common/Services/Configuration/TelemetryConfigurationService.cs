/*
 * Reads the telemetry collector's URL from an environment variable on every access, so the next
 * read sees a change to it; an unset variable gives null.
 */
using System;
using BelviLix.AutoDesign.Common.Interfaces.Services.Configuration;

namespace BelviLix.AutoDesign.Common.Services.Configuration
{
    internal class TelemetryConfigurationService : ITelemetryConfigurationService
    {
        /// <summary>
        /// Environment variable holding the telemetry collector's URL.
        /// </summary>
        internal const string TelemetryUrlVariable = "BELVILIX_TELEMETRY_URL";

        /// <inheritdoc />
        public string TelemetryUrl => Environment.GetEnvironmentVariable(TelemetryUrlVariable);
    }
}
