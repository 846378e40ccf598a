/*
 * Adapts ErrorCode values to the string-based IMADErrorCodeFactory.Create. Format "G" passes the
 * enum member's name, or its number if the value has no name.
 */
using BelviLix.AutoDesign.API.Internal.Enum;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Interfaces.Factories;

namespace BelviLix.AutoDesign.API.Internal.Extensions
{
    internal static class MADErrorCodeFactoryInternalExtensions
    {
        internal static string Create(this IMADErrorCodeFactory factory, ErrorLevel level, ErrorCode errorCode) => factory.Create(level, errorCode.ToString("G"));
    }
}
