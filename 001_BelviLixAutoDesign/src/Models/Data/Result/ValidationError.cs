/*
 * Data-contract validation error type that declares no members.
 */
using System.Runtime.Serialization;
using BelviLix.AutoDesign.Models.Interfaces.Data.Result;

namespace BelviLix.AutoDesign.Models.Data.Result
{
    [DataContract]
    public class ValidationError : IValidationError
    {
    }
}
