/*
 * Builds the authentication and authorization services by pulling their dependencies out of the
 * shared DI container and passing them to the concrete constructors. Both builders resolve the
 * same five dependencies: secret, signing, nonce, brute-force protection and asymmetric
 * cryptography. The authorization builder also resolves an authentication service and a claims
 * service. Both read the container and module services at call time, so every registration they
 * ask for must exist before either method is called.
 */
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Auth;
using BelviLix.AutoDesign.Common.Interfaces.Services.Cryptography;
using BelviLix.AutoDesign.Common.Interfaces.Services.Internal;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Common.Services.Auth;

namespace BelviLix.AutoDesign.Common.Factories.Internal
{
    /// <summary>
    /// Based on the DetectedRole, it provides auth services instance (client, backend). Detect role before.
    /// </summary>
    internal static class AuthFactory
    {
        /// <summary>
        /// Reads DIContainer.Instance on every access, so a container replaced later is used by the
        /// next call.
        /// </summary>
        private static IDIContainer Container => DIContainer.Instance;

        private static IModuleServices ModuleServices
        {
            get
            {
                // The null-conditional makes this yield null, instead of throwing, when no
                // container instance exists.
                return Container?.Resolve<IModuleServices>();
            }
        }

        /// <summary>
        /// Creates <see cref="AuthenticationService"/> instances. Should always be resolved together with <see cref="AuthorizationService"/>.
        /// </summary>
        public static IAuthenticationService CreateAuthenticationService()
        {
            ISecretService secretService = Container.Resolve<ISecretService>();
            ISigningService signingService = Container.Resolve<ISigningService>();
            INonceService nonceService = Container.Resolve<INonceService>();
            IBruteForceProtectionService bruteForceProtectionService = Container.Resolve<IBruteForceProtectionService>();
            IAsymmetricCryptographyService cryptographyService = Container.Resolve<IAsymmetricCryptographyService>();

            // The argument order must match the AuthenticationService constructor, since all five
            // services are passed by position.
            return new AuthenticationService(ModuleServices, secretService, signingService, nonceService, bruteForceProtectionService, cryptographyService);
        }

        /// <summary>
        /// Creates <see cref="AuthorizationService"/> instances. Should always be resolved together with <see cref="AuthenticationService"/>.
        /// </summary>
        public static IAuthorizationService CreateAuthorizationService()
        {
            ISecretService secretService = Container.Resolve<ISecretService>();
            ISigningService signingService = Container.Resolve<ISigningService>();
            INonceService nonceService = Container.Resolve<INonceService>();
            IBruteForceProtectionService bruteForceProtectionService = Container.Resolve<IBruteForceProtectionService>();
            IAsymmetricCryptographyService cryptographyService = Container.Resolve<IAsymmetricCryptographyService>();
            // Resolves the authentication service through the container rather than calling
            // CreateAuthenticationService, so whatever is registered for IAuthenticationService is
            // what the authorization service receives.
            IAuthenticationService authenticationService = Container.Resolve<IAuthenticationService>();
            IClaimsService claimsService = Container.Resolve<IClaimsService>();

            return new AuthorizationService(ModuleServices, secretService, signingService, nonceService, bruteForceProtectionService, cryptographyService, authenticationService, claimsService);
        }
    }
}
