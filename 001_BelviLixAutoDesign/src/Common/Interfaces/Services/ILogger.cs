/*
 * Writes log records made of a level, a code and a text. A record comes either from an existing
 * exception or from separate parts with an optional inner exception.
 */
using System;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Interfaces.Exceptions;

namespace BelviLix.AutoDesign.Common.Interfaces.Services
{
    internal interface ILogger
    {
        void Log(ErrorLevel level, string code, string message);

        void LogException(IMADException exception);

        void LogException(ErrorLevel level, string code, string message, Exception innerException = null);
    }
}
