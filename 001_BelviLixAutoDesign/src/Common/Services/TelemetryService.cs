/*
 * Builds an error telemetry record from the call's arguments, the runtime's application info and
 * the OS version. It serializes the record to JSON and posts it synchronously to the configured
 * URL. The URL is read anew on each call, so switching it off between calls stops sending; the
 * tests show this by clearing an environment variable.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Configuration;
using BelviLix.AutoDesign.Common.Models.Telemetry;
using BelviLix.AutoDesign.Common.Models.Telemetry.Args;

namespace BelviLix.AutoDesign.Common.Services
{
    /// <summary>
    /// Posts each error event as JSON to the configured telemetry URL; sends nothing when no URL
    /// is set.
    /// </summary>
    internal class TelemetryService : ITelemetryService
    {
        /// <summary>
        /// One client is shared by all instances and calls, which reuses connections instead of
        /// opening a socket per event.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient();
        /// <summary>
        /// Enums are written by name, so Level is sent as Error rather than as a number.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };

        public TelemetryService(ITelemetryConfigurationService configuration)
        {
            Configuration = configuration;
        }

        private ITelemetryConfigurationService Configuration { get; }

        public void SendErrorTelemetry(MADErrorTelemetryArgs args)
        {
            string url = Configuration.TelemetryUrl;
            // A null or empty URL means telemetry is off: nothing is built or sent.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            // Resolved per call, so the record shows the runtime as it is when the error is sent.
            var runtime = DIContainer.Instance.Resolve<IRuntimeService>();
            // Missing app info leaves that app's type and version fields null. The timestamp is
            // sent both as round-trip text and as ticks.
            var data = new ErrorTelemetryData
            {
                ErrorCode        = args.ErrorCode,
                Level            = args.Level,
                FriendlyMessage  = args.FriendlyMessage,
                Message          = args.Message,
                WasShownToUser   = args.WasShownToUser,
                Timestamp        = args.Timestamp.ToString("O", CultureInfo.InvariantCulture),
                TimestampTicks   = args.Timestamp.Ticks,
                Language         = args.Language,
                AppType          = runtime.CurrentApp?.Type.ToString(),
                AppVersion       = runtime.CurrentApp?.Version?.ToString(),
                DesignAppType    = runtime.DesignApp?.Type.ToString(),
                DesignAppVersion = runtime.DesignApp?.Version?.ToString(),
                PlatformType     = runtime.PlatformApp?.Type.ToString(),
                PlatformVersion  = runtime.PlatformApp?.Version?.ToString(),
                ModuleVersion    = typeof(TelemetryService).Assembly.GetName().Version?.ToString(),
                OsVersion        = Environment.OSVersion.VersionString,
            };

            var content = new StringContent(JsonSerializer.Serialize(data, JsonOptions), Encoding.UTF8, "application/json");
            // Send blocks until the response arrives; a non-success status throws
            // HttpRequestException to the caller.
            Http.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = content }).EnsureSuccessStatusCode();
        }
    }
}
