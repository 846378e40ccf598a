namespace BelviLix.AutoDesign.Common.Interfaces.Services
{
    /// <summary>
    /// The app-wide services; every module's services hand on these common ones.
    /// </summary>
    internal interface IAppServices : IModuleServicesCommon
    {
    }
}
