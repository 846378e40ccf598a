using System.Threading.Tasks;
using BelviLix.AutoDesign.GRPC.Common.Models;

namespace BelviLix.AutoDesign.GRPC.Interfaces
{
    /// <summary>
    /// A connection to the routing service; a call that fails on the wire gives an unsuccessful reply.
    /// </summary>
    internal interface IClient
    {
        Task<HandshakeReplyData> Handshake(HandshakeRequestData requestData);

        Task<MethodInvokeReplyData> MethodInvoke(MethodInvokeRequestData requestData);
    }
}
