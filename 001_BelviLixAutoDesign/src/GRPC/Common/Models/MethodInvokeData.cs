namespace BelviLix.AutoDesign.GRPC.Common.Models
{
    /// <summary>
    /// What a method call and its reply share: the method's name and the JSON it carries.
    /// </summary>
    internal abstract class MethodInvokeData
    {
        public string Method { get; set; }

        public string JSON { get; set; }
    }
}
