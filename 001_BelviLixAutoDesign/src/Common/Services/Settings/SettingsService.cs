using System;
using BelviLix.AutoDesign.Common.Interfaces.Services.Settings;

namespace BelviLix.AutoDesign.Common.Services.Settings
{
    internal class SettingsService : ISettingsService
    {
        /// <summary>
        /// Environment variable holding the routing service executable's full path.
        /// </summary>
        internal const string RoutingServicePathVariable = "BELVILIX_ROUTING_SERVICE_PATH";

        public string RoutingServicePath => Environment.GetEnvironmentVariable(RoutingServicePathVariable);
    }
}
