using System.Runtime.Serialization;

namespace BelviLix.AutoDesign.GRPC.Common.Models
{
    /// <summary>
    /// The calling design application as the routing service knows it.
    /// </summary>
    [DataContract]
    internal class DesignAppData
    {
        [DataMember]
        public string AppId { get; set; }

        [DataMember]
        public string PublicKey { get; set; }

        [DataMember]
        public string Culture { get; set; }

        [DataMember]
        public string Title { get; set; }
    }
}
