namespace BelviLix.AutoDesign.Common.Interfaces.Services.Cryptography
{
    internal interface IAsymmetricCryptographyService
    {
        /// <summary>
        /// Takes the RSA key as XML; the private key XML, when given, is used.
        /// </summary>
        void Initialize(string publicKeyXml, string privateKeyXml);

        string Encrypt(string text);
    }
}
