/*
 * Logging helpers that turn an error level, and optionally an ErrorCode, into the module's
 * formatted error-code string before handing the message to the logger.
 */
using System;
using BelviLix.AutoDesign.API.Internal.Enum;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Services;

namespace BelviLix.AutoDesign.API.Internal.Extensions
{
    internal static class LoggerInternalExtensions
    {
        /// <summary>
        /// Resolved once, when the class is first used; if that resolve throws, every later call
        /// fails with TypeInitializationException.
        /// </summary>
        private static IModuleServices ModuleServices { get; } = DIContainer.Instance.ResolveInternal<IModuleServices>();

        internal static void LogMessage(this ILogger logger, string message,
            ErrorLevel level = ErrorLevel.Info)
        {
            // A plain message carries its level's default code; for example, ErrorLevel.Warning
            // logs with UNSPECIFIED_WARNING.
            logger.Log(level, ModuleServices.ErrorCodeFactory.Create(level, EnumInternalExtensions.GetDefaultErrorCode(level)), message);
        }

        internal static void LogException(this ILogger logger, ErrorLevel level, ErrorCode code,
            string message, Exception innerException = null)
        {
            logger.LogException(level, ModuleServices.ErrorCodeFactory.Create(level, code), message, innerException);
        }
    }
}
