/*
 * Read-only view of an error raised in this code: its time, severity, code, and separate texts for
 * users and developers. In the tests, Message equals DeveloperMessage.
 */
using System;
using BelviLix.AutoDesign.Common.Enums;

namespace BelviLix.AutoDesign.Common.Interfaces.Exceptions
{
    internal interface IMADException
    {
        DateTime Timestamp { get; }

        ErrorLevel Level { get; }

        string ErrorCode { get; }

        string FriendlyMessage { get; }

        string DeveloperMessage { get; }

        string Message { get; }
    }
}
