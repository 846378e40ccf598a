using BelviLix.AutoDesign.Common.Interfaces.Services.Settings;

namespace BelviLix.AutoDesign.Common.Services.Settings
{
    internal class SettingsService : ISettingsService
    {
    }
}
