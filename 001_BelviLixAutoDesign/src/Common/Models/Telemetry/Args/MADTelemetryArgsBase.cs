/*
 * Common base for telemetry event arguments, holding their time and language.
 */
using System;

namespace BelviLix.AutoDesign.Common.Models.Telemetry.Args
{
    internal abstract class MADTelemetryArgsBase : EventArgs
    {
        /// <summary>
        /// Defaults to the UTC time at which the instance was created.
        /// </summary>
        public DateTime Timestamp { get; set; } = DateTime.UtcNow;

        public string Language { get; set; }

        /// <summary>
        /// Private, so only this base class can read or set it.
        /// </summary>
        private bool IsHandled { get; set; }
    }
}
