namespace BelviLix.AutoDesign.API.Internal.Interfaces.Services
{
    /// <summary>
    /// Hands out the client that talks to the routing service.
    /// </summary>
    internal interface IIPCClientProvider
    {
        void Reset();
    }

    internal interface IIPCClientProvider<out T> : IIPCClientProvider
    {
        T GetClient();
    }
}
