/*
 * Serializable error part of a result: a code plus user and developer texts, all written as data
 * members.
 */
using System.Runtime.Serialization;

namespace BelviLix.AutoDesign.Models.Data.Result
{
    [DataContract]
    public class Error
    {
        [DataMember]
        public string ErrorCode { get; set; }

        [DataMember]
        public string FriendlyMessage { get; set; }

        [DataMember]
        public string DeveloperMessage { get; set; }
    }
}
