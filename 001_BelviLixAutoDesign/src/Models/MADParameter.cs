using System.Collections.Generic;
using System.Runtime.Serialization;
using BelviLix.AutoDesign.Models.Interfaces;

namespace BelviLix.AutoDesign.Models
{
    /// <summary>
    /// A design request: its domain in MetaData and the design input as named values, e.g.
    /// {"MetaData":{"DesignDomain":"RadiatorHeating"},"Input":{"Radiators":"3"}}.
    /// </summary>
    [DataContract]
    public class MADParameter : IMADParameter
    {
        [DataMember]
        public MetaData MetaData { get; set; }

        [DataMember]
        public Dictionary<string, string> Input { get; set; }
    }
}
