/*
 * A parameter that carries MetaData.
 */
namespace BelviLix.AutoDesign.Models.Interfaces
{
    public interface IMADParameter
    {
        MetaData MetaData { get; }
    }
}
