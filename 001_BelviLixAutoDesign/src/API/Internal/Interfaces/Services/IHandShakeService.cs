/*
 * Sends handshake request data and asynchronously yields a reply of the implementer's type T.
 */
using System.Threading.Tasks;
using BelviLix.AutoDesign.GRPC.Common.Models;

namespace BelviLix.AutoDesign.API.Internal.Interfaces.Services
{
    internal interface IHandShakeService<T>
    {
        Task<T> ShakeHands(HandshakeRequestData requestData);
    }
}
