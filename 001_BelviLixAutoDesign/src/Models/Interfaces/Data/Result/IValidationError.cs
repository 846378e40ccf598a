/*
 * Marker interface for validation errors that declares no members.
 */
namespace BelviLix.AutoDesign.Models.Interfaces.Data.Result
{
    public interface IValidationError
    {
    }
}
