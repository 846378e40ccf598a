using System.Runtime.Serialization;

namespace BelviLix.AutoDesign.GRPC.Common.Models
{
    /// <summary>
    /// The handshake's JSON payload: who calls, through which API version.
    /// </summary>
    [DataContract]
    internal class HandshakeRequestPayload
    {
        [DataMember]
        public DesignAppData DesignApp { get; set; }

        [DataMember]
        public MADAPIData MADAPI { get; set; }
    }
}
