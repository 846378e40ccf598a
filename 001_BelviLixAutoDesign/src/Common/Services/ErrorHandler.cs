/*
 * Reports a module exception in two steps: it logs the exception first, then sends error telemetry
 * built from the exception's fields plus the current UI culture.
 */
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Dialogs;
using System.Globalization;
using BelviLix.AutoDesign.Common.Exceptions;
using BelviLix.AutoDesign.Common.Models.Telemetry.Args;
using BelviLix.AutoDesign.Common.Interfaces.Exceptions;

namespace BelviLix.AutoDesign.Common.Services
{
    internal class ErrorHandler : IErrorHandler
    {
        public ErrorHandler(ILogger logger, ITelemetryService telemetryService, IDialogService dialogs)
        {
            Logger    = logger;
            Telemetry = telemetryService;
            Dialogs   = dialogs;
        }

        private ILogger                Logger    { get; }
        private ITelemetryService      Telemetry { get; }
        private IDialogService         Dialogs   { get; }


        /// <summary>
        /// The cast to IMADException selects the interface overload; without it, the call would
        /// bind to this same overload and recurse.
        /// </summary>
        public void HandleException(MADException madEx) => HandleException(madEx as IMADException);
        public void HandleException(IMADException madEx)
        {
            Logger.LogException(madEx);
            // Language is read when the error is handled, not when the exception was created; for
            // example, it is "de-DE" while the UI culture is German.
            var telemetryArgs = new MADErrorTelemetryArgs
            {
                Timestamp        = madEx.Timestamp,
                Language         = CultureInfo.CurrentUICulture.Name,
                Level            = madEx.Level,
                ErrorCode        = madEx.ErrorCode,
                FriendlyMessage  = madEx.FriendlyMessage,
                Message          = madEx.Message,
                WasShownToUser   = true,
                Exception        = madEx as System.Exception,
                ForceSend        = false,
            };

            Telemetry.SendErrorTelemetry(telemetryArgs);
        }
    }
}
