/*
 * Overloads that build a MADException from a level and an ErrorCode, each filling in one more
 * piece and passing it on to the next. The chain looks up the developer note, then the resource
 * text for both messages. It then formats the error code with the module's ErrorCodeFactory and
 * finally calls the factory itself.
 */
using System;
using BelviLix.AutoDesign.API.Internal.Enum;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Exceptions;
using BelviLix.AutoDesign.Common.Extensions;
using BelviLix.AutoDesign.Common.Interfaces.Factories;
using BelviLix.AutoDesign.Common.Services;


namespace BelviLix.AutoDesign.API.Internal.Extensions
{
    internal static class MADExceptionFactoryInternalExtensions
    {
        /// <summary>
        /// Resolved once, when the class is first used, and shared by every overload.
        /// </summary>
        private static IModuleServices ModuleServices { get; } =
            DIContainer.Instance.ResolveInternal<IModuleServices>();

        internal static MADException Create(this IMADExceptionFactory factory, ErrorLevel level, ErrorCode code)
        {
            // The cast to Exception picks the next overload. A bare null would match both the
            // Exception parameter and the string parameter, and the call would not compile.
            return Create(factory, level, code, (Exception) null);
        }

        internal static MADException Create(this IMADExceptionFactory factory, ErrorLevel level
            , ErrorCode code, Exception innerException)
        {
            string developerMessage = ModuleServices.Resources.GetDeveloperMessage(code);
            // A resource string that IsDefaultTextResource flags is dropped to null, so only a
            // real note gets appended.
            if (!string.IsNullOrEmpty(developerMessage)
                && developerMessage.IsDefaultTextResource())
            {
                developerMessage = null;
            }

            return Create(factory, level, code, developerMessage, innerException);
        }

        internal static MADException Create(this IMADExceptionFactory factory, ErrorLevel level
            , ErrorCode code, string customDeveloperMessage, Exception innerException = null)
        {
            string friendlyMessage = ModuleServices.Resources.GetTextResource(code, false);
            string message = ModuleServices.Resources.GetTextResource(code, false);
            // Custom text is appended after a space: "Value invalid" and "Width is 0" give "Value
            // invalid Width is 0". A null or empty custom text leaves the resource text alone.
            string developerMessage = string.IsNullOrEmpty(customDeveloperMessage)
                ? message
                : message + " " + customDeveloperMessage;

            return Create(factory, level, code, friendlyMessage, developerMessage,
                innerException);
        }

        internal static MADException Create(this IMADExceptionFactory factory, ErrorLevel level,
            ErrorCode code, string friendlyMessage, string developerMessage, Exception innerException = null)
        {
            string errorCode = ModuleServices.ErrorCodeFactory.Create(level, code);
            return factory.Create(level, errorCode, friendlyMessage, developerMessage, innerException);
        }
    }
}
