// Replacement for the maker's telemetry client: the servers, each URL a setting that points at this machine.
using System;

namespace MagiTelemetry.Lib.Classes
{
    public enum Server
    {
        Requested_Prod
    }

    public static class ServerExtensions
    {
        /// <summary>
        /// Requested_Prod is the URL in MAGITELEMETRY_PROD_URL; null when it is unset.
        /// </summary>
        public static string Url(this Server server)
        {
            return Environment.GetEnvironmentVariable("MAGITELEMETRY_PROD_URL");
        }
    }
}
