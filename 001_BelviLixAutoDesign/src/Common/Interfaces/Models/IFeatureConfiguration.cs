/*
 * Marker interface for feature configuration that declares no members.
 */
namespace BelviLix.AutoDesign.Common.Interfaces.Models
{
    internal interface IFeatureConfiguration
    {
    }
}
