/*
 * Wraps a started routing service process together with its connection info, and ends the process
 * on disposal.
 */
using System.Diagnostics;
using BelviLix.AutoDesign.Common.Models;
using BelviLix.AutoDesign.GRPC.Services;

namespace BelviLix.AutoDesign.Launcher.Services
{
    /// <summary>
    /// The routing service process started by ServiceLauncher and where it listens.
    /// </summary>
    internal class RoutingServiceProcess : IRoutingServiceProcess
    {
        private readonly Process process;
        private bool disposed;

        public RoutingServiceProcess(Process process, RoutingServiceConnectionInfo connectionInfo)
        {
            this.process = process;
            ConnectionInfo = connectionInfo;
        }

        public RoutingServiceConnectionInfo ConnectionInfo { get; }

        /// <summary>
        /// Checks disposed first because reading HasExited on a disposed Process throws.
        /// </summary>
        public bool IsAlive => !disposed && !process.HasExited;

        public void Dispose()
        {
            // Repeated calls do nothing.
            if (disposed)
            {
                return;
            }

            disposed = true;
            if (!process.HasExited)
            {
                // Kills the whole process tree, so any children the service started end with it.
                process.Kill(true);
            }

            process.Dispose();
        }
    }
}
