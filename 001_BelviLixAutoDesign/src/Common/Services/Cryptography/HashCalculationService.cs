/*
 * Computes an HMAC-SHA256 of UTF-8 text with the given raw key bytes and returns it as Base64. The
 * 32-byte digest always encodes to 44 characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using BelviLix.AutoDesign.Common.Interfaces.Services.Cryptography;

namespace BelviLix.AutoDesign.Common.Services.Cryptography
{
    internal class HashCalculationService : IHashCalculationService
    {
        /// <inheritdoc />
        public string CalculateHMACSHA256Hash(string content, byte[] key) =>
            Convert.ToBase64String(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(content)));
    }
}
