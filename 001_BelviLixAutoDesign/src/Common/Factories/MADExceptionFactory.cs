/*
 * Wraps construction of MADException behind the factory interface so callers do not use the
 * constructor directly.
 */
using System;
using System.Runtime.CompilerServices;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Exceptions;
using BelviLix.AutoDesign.Common.Interfaces.Factories;

namespace BelviLix.AutoDesign.Common.Factories
{
    internal class MADExceptionFactory : IMADExceptionFactory
    {
        /// <inheritdoc />
        public MADException Create(
            ErrorLevel level,
            string errorCode, 
            string friendlyMessage,
            string developerMessage,
            Exception innerException = null)
        {
            // The level moves from first place here to fourth place in the MADException
            // constructor; all other arguments keep their order.
            return new MADException(errorCode, friendlyMessage, developerMessage, level, innerException);
        }
    }
}
