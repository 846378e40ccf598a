/*
 * Flat records for telemetry, one per kind: error, event and feature. Each adds its fields to a
 * shared base of environment, user, session and version details. Nearly every value is a string,
 * with tick counts kept alongside some times as long values.
 */
using BelviLix.AutoDesign.Common.Enums;

namespace BelviLix.AutoDesign.Common.Models.Telemetry
{
    /// <summary>
    /// Keeps the stack trace only in its encrypted text form, and keeps level and shown-to-user as
    /// typed values.
    /// </summary>
    internal class ErrorTelemetryData : TelemetryDataBase
    {
        public string ErrorCode { get; set; }
        public ErrorLevel Level { get; set; }
        public string FriendlyMessage { get; set; }
        public string Message { get; set; }
        public bool WasShownToUser { get; set; }
        public string EncryptedStackTrace { get; set; }
    }

    /// <summary>
    /// Every field here is a string, including number, start time and duration.
    /// </summary>
    internal class EventTelemetryData : TelemetryDataBase
    {
        public string Key { get; set; }
        public string FeatureKey { get; set; }
        public string Number { get; set; }
        public string Mode { get; set; }
        public string Argument { get; set; }
        public string Code { get; set; }
        public string Value { get; set; }
        public string Result { get; set; }
        public string Message { get; set; }
        public string Encypted { get; set; }
        public string StartTime { get; set; }
        public string Duration { get; set; }
    }

    internal class FeatureTelemetryData : TelemetryDataBase
    {
        public string Key { get; set; }
        public string Mode { get; set; }
        public string Result { get; set; }
        public string ErrorCode { get; set; }
        public string Duration { get; set; }
        public string StartTime { get; set; }
        /// <summary>
        /// Holds the start time as ticks as well as text, so it can be compared numerically.
        /// </summary>
        public long StartTimeTicks { get; set; }
    }

    internal class TelemetryDataBase
    {
        public string Environment { get; set; }
        public string BelviLixUserIdHash { get; set; }
        public string Timestamp { get; set; }
        /// <summary>
        /// Tick form of Timestamp, kept as a long for numeric ordering.
        /// </summary>
        public long TimestampTicks { get; set; }
        public string Language { get; set; }
        public string MarketArea { get; set; }
        public string SessionGuid { get; set; }
        public string AppType { get; set; }
        public string DesignAppType { get; set; }
        public string PlatformType { get; set; }
        public string ModuleVersion { get; set; }
        public string AppVersion { get; set; }
        public string DesignAppVersion { get; set; }
        public string PlatformVersion { get; set; }
        public string OsVersion { get; set; }
    }
}
