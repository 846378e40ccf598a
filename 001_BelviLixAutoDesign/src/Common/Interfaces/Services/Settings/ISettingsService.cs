namespace BelviLix.AutoDesign.Common.Interfaces.Services.Settings
{
    internal interface ISettingsService
    {
    }
}
