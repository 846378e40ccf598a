/*
 * Lazily creates one gRPC client per provider instance. The client connects to the routing-service
 * process returned by the process provider and carries the auth service for request signing. Reset
 * drops the cached client, so the next GetClient builds a new one against a freshly obtained
 * process.
 */
using BelviLix.AutoDesign.API.Internal.Extensions;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services.RPC;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Auth;
using BelviLix.AutoDesign.Common.Services.Auth;
using BelviLix.AutoDesign.GRPC;

namespace BelviLix.AutoDesign.API.Internal.Services.RPC
{
    internal class RPCClientProvider : IIPCClientProvider<GRPC.MADClient>
    {
        private readonly IAuthService _authService;
        private readonly IRoutingServiceProcessProvider _routingServiceProvider = DIContainer.Instance.ResolveInternal<IRoutingServiceProcessProvider>();        
        private GRPC.MADClient client;

        public RPCClientProvider(IAuthService authService)
        {
            _authService = authService;
        }

        public GRPC.MADClient GetClient()
        {
            if (client == null)
            {
                // This call can relaunch the routing process or throw; if it throws, the cached
                // client stays null and the next call tries again.
                var rsp = _routingServiceProvider.GetRoutingServiceProcess();
                client = new GRPC.MADClient(rsp.ConnectionInfo, _authService);
            }

            return client;
        }

        public void Reset()
        {
            // The previous client is only released, not disposed, and any session that already
            // holds it keeps using it.
            client = null;
        }
    }
}
