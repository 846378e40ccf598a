using System;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Models;

namespace BelviLix.AutoDesign.GRPC.Services
{
    /// <summary>
    /// A running routing service; Dispose ends its process.
    /// </summary>
    public interface IRoutingServiceProcess : IAlive, IDisposable
    {
        RoutingServiceConnectionInfo ConnectionInfo { get; }
    }
}
