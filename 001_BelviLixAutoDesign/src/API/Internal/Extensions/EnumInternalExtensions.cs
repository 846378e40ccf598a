/*
 * Same level-to-default-code mapping as EnumExtensions, kept in a separately named class.
 */
using System;
using BelviLix.AutoDesign.API.Internal.Enum;
using BelviLix.AutoDesign.Common.Enums;

namespace BelviLix.AutoDesign.API.Internal.Extensions
{
    internal static class EnumInternalExtensions
    {
        /// <summary>
        /// Both classes sit in one namespace, so calling this as level.GetDefaultErrorCode() is
        /// ambiguous to the compiler; callers name the class and call it statically instead.
        /// </summary>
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

                default:
                    throw new ArgumentOutOfRangeException(nameof(level), level, null);
            }
        }
    }
}
