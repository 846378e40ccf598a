/*
 * Loads one RSA key from XML and encrypts UTF-8 text with OAEP SHA-256, returning Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using BelviLix.AutoDesign.Common.Interfaces.Services.Cryptography;

namespace BelviLix.AutoDesign.Common.Services.Cryptography
{
    /// <summary>
    /// RSA (OAEP SHA-256) encryption of UTF-8 text, giving Base64.
    /// </summary>
    internal class AsymmetricCryptographyService : IAsymmetricCryptographyService
    {
        /// <summary>
        /// Null until Initialize runs, so Encrypt must be called after it.
        /// </summary>
        private RSA rsa;

        /// <inheritdoc />
        public void Initialize(string publicKeyXml, string privateKeyXml)
        {
            rsa = RSA.Create();
            // The private key's XML also holds the public part, so it is preferred. With OAEP
            // SHA-256, a 2048-bit key accepts at most 190 bytes of text (256 minus 66).
            rsa.FromXmlString(privateKeyXml ?? publicKeyXml);
        }

        /// <inheritdoc />
        public string Encrypt(string text) =>
            Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(text), RSAEncryptionPadding.OaepSHA256));
    }
}
