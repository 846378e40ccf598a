namespace BelviLix.AutoDesign.Common.Interfaces.Services.Internal
{
    /// <summary>
    /// Common's own module services.
    /// </summary>
    internal interface IModuleServices : IModuleServicesCommon
    {
    }
}
