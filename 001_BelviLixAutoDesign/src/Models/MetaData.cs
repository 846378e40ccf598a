using System;
using System.Runtime.Serialization;
using BelviLix.AutoDesign.Models.Enums;

namespace BelviLix.AutoDesign.Models
{
    /// <summary>
    /// Describes a parameter or a result; the design domain goes into the JSON by name.
    /// </summary>
    [DataContract]
    public class MetaData
    {
        public DesignDomain DesignDomain { get; set; }

        [DataMember(Name = nameof(DesignDomain))]
        private string DesignDomainName
        {
            get => DesignDomain.ToString("G");
            set => DesignDomain = (DesignDomain) Enum.Parse(typeof(DesignDomain), value, true);
        }
    }
}
