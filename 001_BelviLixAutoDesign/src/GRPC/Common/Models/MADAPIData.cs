using System;
using System.Runtime.Serialization;

namespace BelviLix.AutoDesign.GRPC.Common.Models
{
    [DataContract]
    internal class MADAPIData
    {
        public Version Version { get; set; }

        /// <summary>
        /// The version goes into the JSON as text, e.g. "1.0.0.0".
        /// </summary>
        [DataMember(Name = nameof(Version))]
        private string VersionStr
        {
            get => Version?.ToString();
            set => Version = value != null ? Version.Parse(value) : null;
        }
    }
}
