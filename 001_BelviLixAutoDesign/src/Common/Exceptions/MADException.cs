using System;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Interfaces.Exceptions;

namespace BelviLix.AutoDesign.Common.Exceptions
{
    /// <summary>
    /// An error with a module error code, a text for the user and one for the developer; the
    /// developer message is the exception's Message.
    /// </summary>
    internal class MADException : Exception, IMADException
    {
        public MADException(string errorCode, string friendlyMessage, string developerMessage, ErrorLevel level, Exception innerException = null)
            : base(developerMessage, innerException)
        {
            ErrorCode       = errorCode;
            FriendlyMessage = friendlyMessage;
            Level           = level;
        }

        public DateTime   Timestamp        { get; } = DateTime.UtcNow;
        public ErrorLevel Level            { get; }
        public string     ErrorCode        { get; }
        public string     FriendlyMessage  { get; }
        public string     DeveloperMessage => Message;
    }
}
