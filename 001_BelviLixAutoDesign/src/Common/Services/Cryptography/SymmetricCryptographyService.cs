using System.Security.Cryptography;

namespace BelviLix.AutoDesign.Common.Services.Cryptography
{
    internal static class SymmetricCryptographyService
    {
        /// <summary>
        /// Cryptographically strong random bytes, e.g. for keys.
        /// </summary>
        public static byte[] GetRandomBytes(int count) => RandomNumberGenerator.GetBytes(count);
    }
}
