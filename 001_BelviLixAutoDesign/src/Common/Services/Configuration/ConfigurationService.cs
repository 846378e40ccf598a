/*
 * Configuration service whose constructor takes telemetry and endpoint configuration services; it
 * exposes no members.
 */
using BelviLix.AutoDesign.Common.Interfaces.Services.Configuration;

namespace BelviLix.AutoDesign.Common.Services.Configuration
{
    internal class ConfigurationService : IConfigurationService
    {
        public ConfigurationService(ITelemetryConfigurationService telemetry, IEndpointConfigurationService endpoints)
        {
        }
    }
}
