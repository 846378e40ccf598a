/*
 * Stores client secrets and looks one up by app id and key. In the tests an unknown pair yields
 * null and a reused key is refused.
 */
using BelviLix.AutoDesign.Common.Models.Auth;

namespace BelviLix.AutoDesign.Common.Interfaces.Services.Auth
{
    internal interface ISecretService
    {
        ClientSecret GetSecret(string appId, string appKey);

        void AddSecret(ClientSecret secret);
    }
}
