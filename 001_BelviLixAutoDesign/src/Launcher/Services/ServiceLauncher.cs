/*
 * Starts the routing service executable from the configured path. It then polls a shared memory
 * store, keyed by the new process id, until the service writes its host address and port there. It
 * returns a process wrapper with that connection info. If the service exits first or does not
 * publish within 30 seconds, it ends the process and throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.Json;
using System.Threading;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Interfaces.Services.Settings;
using BelviLix.AutoDesign.Common.Models;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Common.Utils;
using BelviLix.AutoDesign.GRPC.Services;

namespace BelviLix.AutoDesign.Launcher.Services
{
    /// <summary>
    /// Starts the local routing service and waits until it publishes its address in the data share
    /// of its process.
    /// </summary>
    internal static class ServiceLauncher
    {
        private static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(30);

        public static IRoutingServiceProcess LaunchLocalRoutingService()
        {
            var serviceInfo = new LocalRoutingServiceInfo(RoutingServicePath);
            var process = Process.Start(new ProcessStartInfo(serviceInfo.FullExePath)
            {
                WorkingDirectory = serviceInfo.FullFolderPath,
                UseShellExecute = false
            });

            // The share name comes from the child's process id, so each launch reads only its own
            // service's data.
            var shareId = DataShareId.CreateFromProcessId(process.Id, DataShareContext.RoutingService);
            var storage = new MemoryMappedFileStorage();
            storage.InitStorage(shareId.Id, true);
            var watch = Stopwatch.StartNew();
            // Polls every 100 ms; if the process exits, the loop ends early instead of waiting out
            // the timeout.
            while (!process.HasExited && watch.Elapsed < StartTimeout)
            {
                var shared = ReadShare(storage, shareId);
                // Both values must be present; a share holding only the host is treated as not
                // ready yet.
                if (shared != null
                    && shared.TryGetValue(RoutingServiceConnectionInfo.SharedProperties.HostAddress, out var host)
                    && shared.TryGetValue(RoutingServiceConnectionInfo.SharedProperties.Port, out var port))
                {
                    // int.Parse throws FormatException if the published port is not a number.
                    return new RoutingServiceProcess(process, new RoutingServiceConnectionInfo(host, int.Parse(port)));
                }

                Thread.Sleep(100);
            }

            // Kills the still-running service before throwing, so a failed launch leaves no
            // process behind.
            new RoutingServiceProcess(process, null).Dispose();
            throw new InvalidOperationException($"The routing service '{serviceInfo.FullExePath}' did not publish its address.");
        }

        /// <summary>
        /// Null while the service is in the middle of writing the share.
        /// </summary>
        private static Dictionary<string, string> ReadShare(MemoryMappedFileStorage storage, DataShareId shareId)
        {
            try
            {
                // Only JsonException is caught here; other storage exceptions end the launch.
                return JsonSerializer.Deserialize<Dictionary<string, string>>(storage.ReadDataAsJSON(shareId.Id));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Read from settings on every launch, so a changed setting applies to the next start.
        /// </summary>
        private static string RoutingServicePath => DIContainer.Instance.Resolve<ISettingsService>().RoutingServicePath;
    }
}
