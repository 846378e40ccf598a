/*
 * Serializable result of a request: solutions by key, an error, validation errors and metadata.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelviLix.AutoDesign.Models.Data.Result;
using BelviLix.AutoDesign.Models.Interfaces;

namespace BelviLix.AutoDesign.Models
{
    [DataContract]
    public class MADResult : IMADResult
    {
        /// <summary>
        /// Leaves both collections null, so code that reads them must allow for null.
        /// </summary>
        public MADResult()
        {
        }

        /// <summary>
        /// With initialize set, the result starts with empty Solutions and ValidationErrors.
        /// </summary>
        public MADResult(bool initialize)
        {
            if (initialize)
            {
                Solutions = new Dictionary<string, string>();
                ValidationErrors = new List<ValidationError>();
            }
        }

        /// <summary>
        /// Keys map to solution strings; through SerializationUtils this is written as a plain JSON
        /// object.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Solutions { get; set; }

        [DataMember]
        public Error Error { get; set; }

        [DataMember]
        public List<ValidationError> ValidationErrors { get; set; }

        [DataMember]
        public MetaData MetaData { get; set; }
    }
}
