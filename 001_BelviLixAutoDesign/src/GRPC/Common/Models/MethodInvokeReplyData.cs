/*
 * Reply to a method call: the inherited method and JSON, plus a success flag and error texts.
 */
namespace BelviLix.AutoDesign.GRPC.Common.Models
{
    internal class MethodInvokeReplyData : MethodInvokeData
    {
        public bool Success { get; set; }

        public string ErrorCode { get; set; }

        public string FriendlyMessage { get; set; }

        public string DeveloperMessage { get; set; }
    }
}
