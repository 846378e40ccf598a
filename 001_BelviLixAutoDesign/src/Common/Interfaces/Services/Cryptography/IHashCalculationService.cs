namespace BelviLix.AutoDesign.Common.Interfaces.Services.Cryptography
{
    internal interface IHashCalculationService
    {
        /// <summary>
        /// Base64 HMAC-SHA256 of the UTF-8 content.
        /// </summary>
        string CalculateHMACSHA256Hash(string content, byte[] key);
    }
}
