/*
 * Asynchronously gives a routing service session whose payload type is T.
 */
using System.Threading.Tasks;

namespace BelviLix.AutoDesign.API.Internal.Interfaces.Services.RPC
{
    internal interface IRoutingServiceSessionProvider<T>
    {
        Task<IRoutingServiceSession<T>> GetSession();
    }
}
