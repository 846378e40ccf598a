/*
 * Builds a full error code from a level and a short code, such as E-MA-COMM-001 from Error and
 * 001.
 */
using BelviLix.AutoDesign.Common.Enums;

namespace BelviLix.AutoDesign.Common.Interfaces.Factories
{
    internal interface IMADErrorCodeFactory
    {
        string Create(ErrorLevel level, string errorCode);
    }
}
