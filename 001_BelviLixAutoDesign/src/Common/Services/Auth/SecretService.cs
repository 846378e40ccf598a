/*
 * Keeps client secrets in memory, keyed by app key, and returns a secret only when the caller's
 * app id also matches.
 */
using System;
using System.Collections.Generic;
using BelviLix.AutoDesign.Common.Interfaces.Services.Auth;
using BelviLix.AutoDesign.Common.Models.Auth;

namespace BelviLix.AutoDesign.Common.Services.Auth
{
    /// <summary>
    /// Manages access to client secrets. For now, the app key secret are saved in memory.
    /// </summary>
    internal class SecretService : ISecretService
    {
        /// <summary>
        /// Created once per service instance and never cleared; nothing here locks it.
        /// </summary>
        private Dictionary<string, ClientSecret> Secrets { get; } = new Dictionary<string, ClientSecret>();

        /// <inheritdoc />
        public ClientSecret GetSecret(string appId, string appKey)
        {
            // A matching app key with a different app id returns null, the same as an unknown key;
            // a null appKey makes the Dictionary lookup throw.
            if (Secrets.ContainsKey(appKey))
            {
                ClientSecret clientSecret = Secrets[appKey];
                if (clientSecret.AppId == appId)
                {
                    return clientSecret;
                }
            }
            
            return null;
        }

        /// <inheritdoc />
        public void AddSecret(ClientSecret secret)
        {
            // Duplicate app keys are rejected, so the first secret added for a key stays in place.
            if (Secrets.ContainsKey(secret.AppKey))
            {
                throw new ArgumentException("Key already exists");
            }

            Secrets[secret.AppKey] = secret;
        }
    }
}
