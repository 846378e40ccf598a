namespace BelviLix.AutoDesign.Common.Interfaces.Services.Auth
{
    internal interface ISigningService
    {
        /// <summary>
        /// HMAC-SHA256 signature of the content, keyed by the Base64 secret.
        /// </summary>
        string Sign(string content, string secret);
    }
}
