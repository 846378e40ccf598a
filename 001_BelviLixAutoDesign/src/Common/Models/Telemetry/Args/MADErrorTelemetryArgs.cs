/*
 * Telemetry payload for one error: its code, severity, messages, the exception and two delivery
 * flags.
 */
using BelviLix.AutoDesign.Common.Enums;
using System;

namespace BelviLix.AutoDesign.Common.Models.Telemetry.Args
{
    internal class MADErrorTelemetryArgs : MADTelemetryArgsBase
    {
        public string ErrorCode { get; set; }
        public ErrorLevel Level { get; set; }
        public string FriendlyMessage { get; set; }
        public string Message { get; set; }
        public bool WasShownToUser { get; set; }
        public Exception Exception { get; set; }
        public bool ForceSend { get; set; }
    }
}
