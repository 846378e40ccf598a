using System;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.GRPC.Common.Models;

namespace BelviLix.AutoDesign.API.Internal.Interfaces
{
    /// <summary>
    /// An open session with the routing service and the client it calls through.
    /// </summary>
    internal interface IRoutingServiceSession<out T> : IAlive, IDisposable
    {
        MethodInvokeRequestData MethodInvokeDataTemplate { get; }

        T ServiceClient { get; }
    }
}
