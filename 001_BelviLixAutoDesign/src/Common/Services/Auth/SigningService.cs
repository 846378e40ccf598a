using System;
using BelviLix.AutoDesign.Common.Interfaces.Services.Auth;
using BelviLix.AutoDesign.Common.Interfaces.Services.Cryptography;
using BelviLix.AutoDesign.Common.Services.Cryptography;

namespace BelviLix.AutoDesign.Common.Services.Auth
{
    /// <summary>
    /// Produces digital signature. Uses HMAC-SHA256 algorithm.
    /// </summary>
    internal class SigningService : ISigningService
    {
        public SigningService(IHashCalculationService hashProvider)
        {
            HashProvider = hashProvider;
        }

        private IHashCalculationService HashProvider { get; }

        /// <inheritdoc />
        public string Sign(string content, string secret)
        {
            // Null, empty and whitespace secrets are rejected before decoding. A secret that is
            // not valid Base64 makes FromBase64String throw FormatException.
            if (string.IsNullOrWhiteSpace(secret))
            {
                throw new ArgumentNullException(nameof(secret));
            }

            // The secret is stored as Base64 text, and the decoded raw bytes are the HMAC key.
            var key = Convert.FromBase64String(secret);
            return HashProvider.CalculateHMACSHA256Hash(content, key);
        }

        /// <summary>
        /// Create 256 bit (32 byte) secret key. This key needs to be persisted and then used in <see cref="Sign"/> method.
        /// </summary>
        /// <remarks>
        /// Never throws exception, because of size is chosen carefully.
        /// </remarks>
        public static byte[] CreateKey()
        {
            // Returns raw bytes. Base64-encode them before storing, because Sign decodes its
            // secret from Base64.
            return SymmetricCryptographyService.GetRandomBytes(32);
        }
    }
}
