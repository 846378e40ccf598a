/*
 * Public host-and-port pair used to reach the routing service.
 */
using System;

namespace BelviLix.AutoDesign.Common.Models
{
    public class RoutingServiceConnectionInfo
    {
        public RoutingServiceConnectionInfo(string hostAddress, int port)
        {
            // Only the host is checked; the port is stored exactly as given.
            if (string.IsNullOrEmpty(hostAddress))
            {
                throw new ArgumentException(message: "Host address cannot be null/empty", paramName: nameof(hostAddress));
            }

            this.HostAddress = hostAddress;
            this.Port = port;
        }

        public string HostAddress { get; }

        public int Port { get; }

        /// <summary>
        /// Exposes the property names "HostAddress" and "Port" as strings through nameof, so
        /// renaming a property updates them too.
        /// </summary>
        public class SharedProperties
        {
            public static string HostAddress => nameof(RoutingServiceConnectionInfo.HostAddress);

            public static string Port => nameof(RoutingServiceConnectionInfo.Port);
        }
    }
}
