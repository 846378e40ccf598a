/*
 * Endpoint configuration contract that declares no members.
 */
namespace BelviLix.AutoDesign.Common.Interfaces.Services.Configuration
{
    internal interface IEndpointConfigurationService
    {
    }
}
