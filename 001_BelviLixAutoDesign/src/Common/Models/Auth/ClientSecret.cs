using System.Security;
using BelviLix.AutoDesign.Common.Extensions;

namespace BelviLix.AutoDesign.Common.Models.Auth
{
    /// <summary>
    /// Client secret model. This key is used in signing algorithm (HMAC-SHA256).
    /// </summary>
    internal class ClientSecret
    {
        public ClientSecret()
        {
        }

        /// <summary>
        /// e.g. AD-AC-TRC-MCD-AAROT
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// ID of the app key.
        /// </summary>
        public string AppKey { get; set; }

        /// <summary>
        /// The secret is held in a SecureString, and the property reads and writes it as a plain
        /// string through the extensions.
        /// </summary>
        private SecureString secret = new SecureString();

        public string Secret
        {
            get => secret.GetValue();
            set => secret.SetValue(value);
        }
    }
}
