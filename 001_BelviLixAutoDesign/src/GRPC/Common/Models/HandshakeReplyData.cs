/*
 * Result of a handshake: a success flag, token, session GUID and the service's version, which is
 * null when it can't be parsed.
 */
using System;

namespace BelviLix.AutoDesign.GRPC.Common.Models
{
    internal class HandshakeReplyData
    {
        public bool Success { get; set; }

        public string Token { get; set; }

        public string SessionGUID { get; set; }

        public Version ServiceVersion { get; set; }
    }
}
