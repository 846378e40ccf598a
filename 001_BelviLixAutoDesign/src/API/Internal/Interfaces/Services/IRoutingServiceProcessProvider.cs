/*
 * Gives callers the routing service process they connect to.
 */
using BelviLix.AutoDesign.GRPC.Services;

namespace BelviLix.AutoDesign.API.Internal.Interfaces.Services
{
    public interface IRoutingServiceProcessProvider
    {
        IRoutingServiceProcess GetRoutingServiceProcess();
    }
}
