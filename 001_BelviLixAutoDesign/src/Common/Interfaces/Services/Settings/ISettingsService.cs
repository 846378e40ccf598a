/*
 * Settings read by the launcher, chiefly the path of the routing service.
 */
namespace BelviLix.AutoDesign.Common.Interfaces.Services.Settings
{
    internal interface ISettingsService
    {
        string RoutingServicePath { get; }
    }
}
