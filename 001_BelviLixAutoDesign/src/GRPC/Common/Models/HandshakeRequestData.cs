/*
 * Handshake input: app id, key, API version, culture, title and a JSON payload; MADClient turns
 * nulls into empty strings.
 */
using System;

namespace BelviLix.AutoDesign.GRPC.Common.Models
{
    internal class HandshakeRequestData
    {
        public string App { get; set; }

        public string Key { get; set; }

        public Version APIVersion { get; set; }

        public string Culture { get; set; }

        public string Title { get; set; }

        public string PayloadJSON { get; set; }
    }
}
