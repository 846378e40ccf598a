namespace BelviLix.AutoDesign.Models.Interfaces
{
    /// <summary>
    /// A routing result or an error result; it is handed on as JSON.
    /// </summary>
    public interface IMADResult
    {
    }
}
