using System;
using System.Web;
using BelviLix.AutoDesign.API.Internal.Enum;
using BelviLix.AutoDesign.Common.Exceptions;

namespace BelviLix.AutoDesign.API.Internal.Extensions
{
    /// <summary>
    /// Builds result JSON by hand, so it does not depend on the serializer or resource lookups. The
    /// message goes in escaped as a JSON string.
    /// </summary>
    internal static class ExceptionExtensions
    {
        /// <summary>
        /// Serializes itself as a JSON string
        /// </summary>
        /// <returns>JSON string of the MADResult</returns>
        internal static string ToJsonSerializedMADResult(this TypeLoadException ex) =>
            "{ \"Solutions\": { }, \"Error\": { \"ErrorCode\": \"E-MA-API-TYPE_LOAD_FAILED\", \"FriendlyMessage\": \"" + HttpUtility.JavaScriptStringEncode(ex.Message) + "\", \"DeveloperMessage\": \"" + HttpUtility.JavaScriptStringEncode(ex.Message) + "\" }, \"ValidationErrors\":  { },\"MetaData\": { \"DesignDomain\": \"RadiatorHeating\" }}";

        /// <summary>
        /// Serializes itself as a JSON string
        /// </summary>
        /// <returns>JSON string of the MADResult</returns>
        internal static string ToJsonSerializedMADResult(this Exception ex) =>
            "{ \"Solutions\": { }, \"Error\": { \"ErrorCode\": \"E-MA-API-UNHANDLED_FATAL_ERROR\", \"FriendlyMessage\": \"" + HttpUtility.JavaScriptStringEncode(ex.Message) + "\", \"DeveloperMessage\": \"" + HttpUtility.JavaScriptStringEncode(ex.Message) + "\" }, \"ValidationErrors\":  { } ,\"MetaData\": { \"DesignDomain\": \"RadiatorHeating\" }}";
    }
}
