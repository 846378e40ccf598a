namespace BelviLix.AutoDesign.API.Internal.Enum
{
    /// <summary>
    /// This API's error codes; the name goes into the code string, e.g. E-MA-API-PARAMETER_MISSING.
    /// </summary>
    internal enum ErrorCode
    {
        GENERIC_INFO,
        UNSPECIFIED_WARNING,
        UNSPECIFIED_ERROR,
        UNSPECIFIED_FATAL_ERROR,
        UNHANDLED_FATAL_ERROR,
        TYPE_LOAD_FAILED,
        FATAL_ERROR_IN_API_LOGIC,
        OPERATION_FAILED,
        PARAMETER_MISSING,
        PARAMETER_INVALID,
        PARAMETER_DESERIALIZATION_FAILED,
        RESULT_SERIALIZATION_FAILED,
        SERVICE_LAUNCH_FAILED,
        CLIENT_SERVER_HANDSHAKE_FAILED
    }
}
