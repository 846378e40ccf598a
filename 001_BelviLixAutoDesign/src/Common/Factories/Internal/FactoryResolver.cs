/*
 * Resolves factory types whose constructors need app-specific values and supplies those values to
 * the container as named overrides. Only the error-code factory is supported. The runtime service
 * and common module info are read once, when the class is first used, so the container must
 * already be able to resolve IRuntimeService by then.
 */
using System;
using System.Collections.Generic;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Extensions;
using BelviLix.AutoDesign.Common.Interfaces.Factories;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Services;

namespace BelviLix.AutoDesign.Common.Factories.Internal
{
    internal static class FactoryResolver
    {
        private static IDIContainer Container => DIContainer.Instance;

        /// <summary>
        /// Static initializers run once when the type is first touched, and the container is read
        /// at that point. A failure there surfaces as a TypeInitializationException on that first
        /// use and on every later one.
        /// </summary>
        private static IRuntimeService RuntimeService { get; } = Container.Resolve<IRuntimeService>();

        private static AppType CurrentAppType => RuntimeService.CurrentApp.Type;

        private static string CurrentAppAbbr => CurrentAppType.ToAbbreviation();

        private static string CurrentModuleAbbreviation => CommonModuleInfo.ModuleAbbreviation;

        /// <summary>
        /// ModuleInfoFactory.Create always uses the "COMM" abbreviation, so
        /// CurrentModuleAbbreviation is "COMM".
        /// </summary>
        private static IModuleInfo CommonModuleInfo { get; } = ModuleInfoFactory.Create();

        /// <summary>
        /// Creates factory for current app, using current configuration registered in <see cref="IDIContainer"/>.
        /// </summary>
        internal static T Resolve<T>()
        {
            // Matches on the simple type name only, so the interface and the concrete class reach
            // the same branch.
            string requestedType = typeof(T).Name;
            switch (requestedType)
            {
                case nameof(IMADErrorCodeFactory):
                case nameof(MADErrorCodeFactory):

                    // The keys match the MADErrorCodeFactory constructor parameter names. For an
                    // app whose abbreviation is "AD", the factory gets softwareAbbr "AD" and
                    // moduleAbbr "COMM".
                    var overrides = new List<KeyValuePair<string, object>>
                        {
                            new KeyValuePair<string, object>(key: "softwareAbbr", value: CurrentAppAbbr),
                            new KeyValuePair<string, object>(key: "moduleAbbr", value: CurrentModuleAbbreviation)
                        };

                    return Container.Resolve<T>(overrides);
                default:
                    throw new ArgumentOutOfRangeException($"Generic type '{requestedType}' could not be resolved to a factory.");
            }
        }
    }
}
