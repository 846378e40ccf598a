/*
 * Picks the generic error code used for each error level when a caller has no specific code, such
 * as UNSPECIFIED_ERROR for ErrorLevel.Error.
 */
using System;
using BelviLix.AutoDesign.API.Internal.Enum;
using BelviLix.AutoDesign.Common.Enums;

namespace BelviLix.AutoDesign.API.Internal.Extensions
{
    internal static class EnumExtensions
    {
        internal static ErrorCode GetDefaultErrorCode(this ErrorLevel level)
        {
            switch (level)
            {
                case ErrorLevel.Fatal:
                    return ErrorCode.UNSPECIFIED_FATAL_ERROR;
                case ErrorLevel.Error:
                    return ErrorCode.UNSPECIFIED_ERROR;
                case ErrorLevel.Warning:
                    return ErrorCode.UNSPECIFIED_WARNING;
                case ErrorLevel.Info:
                    return ErrorCode.GENERIC_INFO;

                // Values outside the four handled levels throw ArgumentOutOfRangeException rather
                // than returning a default code.
                default:
                    throw new ArgumentOutOfRangeException(nameof(level), level, null);
            }
        }
    }
}
