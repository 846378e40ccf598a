/*
 * Lazily builds and caches the API module's internal services for ResolveInternal, keyed by the
 * simple name of the requested type. Each supported type can be asked for by its interface name or
 * its implementation name, and both map to one static instance that lives for the process.
 * Services that need others get them by calling ResolveInternal again. Asking for IAuthService
 * first therefore also creates the signing, hash, secret and cryptography services, and the client
 * provider in turn builds the auth service. Routers are the exception: each request gets a fresh
 * AutomaticDesignRouterRPC.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BelviLix.AutoDesign.API.Internal.Factories;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services;
using BelviLix.AutoDesign.API.Internal.Services;
using BelviLix.AutoDesign.API.Internal.Services.RPC;
using BelviLix.AutoDesign.Common.Interfaces.Factories;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Auth;
using BelviLix.AutoDesign.Common.Interfaces.Services.Cryptography;
using BelviLix.AutoDesign.Common.Models;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Common.Services.Auth;
using BelviLix.AutoDesign.Common.Services.Cryptography;
using BelviLix.AutoDesign.GRPC.Interfaces;


namespace BelviLix.AutoDesign.API.Internal.Extensions
{
    public static class DIContainerExtensions
    {
        /// <summary>
        /// Cache slots filled on first resolve and never cleared, so every later request for the
        /// same type returns the same object.
        /// </summary>
        private static IModuleInfo ModuleInfoInstance { get; set; }
        private static IModuleServices ModuleServicesInstance { get; set; }
        private static IAuthService AuthServiceInstance { get; set; }
        private static ISecretService SecretServiceInstance { get; set; }
        private static ISigningService SigningServiceInstance { get; set; }
        private static IHashCalculationService HashCalculationServiceInstance { get; set; }
        private static IAsymmetricCryptographyService CryptographyServiceInstance { get; set; }
        private static IMADErrorCodeFactory ErrorCodeFactoryInstance { get; set; }
        private static IRoutingServiceProcessProvider RoutingServiceProviderInstance { get; set; }
        private static MADResultFactory MADResultFactoryInstance { get; set; }
        private static RPCClientProvider RpcClientProviderInstance { get; set; }
        private static RoutingServiceSessionProvider SessionProviderInstance { get; set; }

        /// <summary>
        /// Matches on typeof(T).Name, not the full type name. A type from another namespace that
        /// shares one of these simple names hits the same case, and the cast of the cached object
        /// back to T then throws InvalidCastException if the object is not of that type. Unknown
        /// names fall through to the throw at the end.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Resolve registered object by interface cannot go anywhere else")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
            Justification = "Resolve registered object by interface cannot go anywhere else")]
        public static T ResolveInternal<T>(this IDIContainer container)
        {
            string name = typeof(T).Name;
            switch (name)
            {
                case nameof(IMADErrorCodeFactory):
                case "MADErrorCodeFactory":
                    if (ErrorCodeFactoryInstance == null)
                    {
                        // Obtained from FactoryResolver rather than constructed here, unlike most
                        // other cases.
                        ErrorCodeFactoryInstance = FactoryResolver.Resolve<IMADErrorCodeFactory>();
                    }

                    return (T) ErrorCodeFactoryInstance;
                case nameof(IModuleInfo):
                case nameof(ModuleInfo):
                    if (ModuleInfoInstance == null)
                    {
                        ModuleInfoInstance = ModuleInfoFactory.Create();
                    }

                    return (T) ModuleInfoInstance;

                case nameof(IModuleServices):
                case nameof(ModuleServices):
                    if (ModuleServicesInstance == null)
                    {
                        ModuleServicesInstance = ModuleServicesFactory.Create();
                    }

                    return (T) ModuleServicesInstance;

                case nameof(IAuthService):
                case nameof(RPCAuthService):
                    if (AuthServiceInstance == null)
                    {
                        // Resolves its three dependencies through DIContainer.Instance.
                        // SigningService (and with it HashCalculationService), SecretService and
                        // AsymmetricCryptographyService are created and cached here if no earlier
                        // call has done so.
                        AuthServiceInstance = new RPCAuthService(DIContainer.Instance.ResolveInternal<ISigningService>(), DIContainer.Instance.ResolveInternal<ISecretService>(), DIContainer.Instance.ResolveInternal<IAsymmetricCryptographyService>());
                    }

                    return (T) AuthServiceInstance;

                case nameof(ISecretService):
                case nameof(SecretService):
                    if (SecretServiceInstance == null)
                    {
                        SecretServiceInstance = new SecretService();
                    }

                    return (T) SecretServiceInstance;

                case nameof(ISigningService):
                case nameof(SigningService):
                    if (SigningServiceInstance == null)
                    {
                        // Needs the hash service, which is created first if no other call has done
                        // so.
                        SigningServiceInstance = new SigningService(DIContainer.Instance.ResolveInternal<IHashCalculationService>());
                    }

                    return (T) SigningServiceInstance;

                case nameof(IHashCalculationService):
                case nameof(HashCalculationService):
                    if (HashCalculationServiceInstance == null)
                    {
                        HashCalculationServiceInstance = new HashCalculationService();
                    }

                    return (T) HashCalculationServiceInstance;

                case nameof(IAsymmetricCryptographyService):
                case nameof(AsymmetricCryptographyService):
                    if (CryptographyServiceInstance == null)
                    {
                        CryptographyServiceInstance = new AsymmetricCryptographyService();
                    }

                    return (T) CryptographyServiceInstance;
                
                case nameof(IRouter):
                case nameof(AutomaticDesignRouterRPC):
                    // Not cached: every request gets a new router. The (object) step is needed
                    // because C# allows a direct cast to an unconstrained T only from object or an
                    // interface type, not from a class type.
                    return (T) (object) new AutomaticDesignRouterRPC();

                case nameof(IIPCClientProvider):
                case nameof(RPCClientProvider):
                    if (RpcClientProviderInstance == null)
                    {
                        // Builds the auth service chain first if needed.
                        RpcClientProviderInstance =
                            new RPCClientProvider(DIContainer.Instance
                                .ResolveInternal<IAuthService>());
                    }

                    return (T) (object) RpcClientProviderInstance;

                case nameof(IRoutingServiceProcessProvider):
                case nameof(RoutingServiceProcessProvider):
                    if (RoutingServiceProviderInstance == null)
                    {
                        RoutingServiceProviderInstance = new RoutingServiceProcessProvider();
                    }

                    return (T) RoutingServiceProviderInstance;
                
                // Reachable only by the concrete name, because no interface name is listed for
                // this provider. It gets its own RPCHandShakeService, which nothing else in this
                // container shares.
                case nameof(RoutingServiceSessionProvider):
                    if (SessionProviderInstance == null)
                    {
                        SessionProviderInstance = new RoutingServiceSessionProvider(new RPCHandShakeService());
                    }

                    return (T) (object) SessionProviderInstance;

                case nameof(MADResultFactory):
                    if (MADResultFactoryInstance == null)
                    {
                        // Resolves IModuleServices through the passed container rather than
                        // DIContainer.Instance, which runs ModuleServicesFactory on first use.
                        MADResultFactoryInstance =
                            new MADResultFactory(container
                                .ResolveInternal<IModuleServices>());
                    }

                    return (T) (object) MADResultFactoryInstance;
            }

            // Reached for any type name not listed above, including interfaces this switch does
            // not know; nothing is cached in that case.
            throw new ArgumentOutOfRangeException(nameof(T), $"Unable to resolve the type '{name}'.");
        }
    }
}
