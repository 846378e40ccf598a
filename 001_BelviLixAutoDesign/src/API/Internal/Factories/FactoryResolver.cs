/*
 * Maps a requested generic type to a new factory instance, and builds the error-code factory from
 * the current app's abbreviation and the common module's abbreviation, both read through the DI
 * container.
 */
using System;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Extensions;
using BelviLix.AutoDesign.Common.Factories;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Common.Utils;
using BelviLix.AutoDesign.Common.Interfaces.Factories;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.API.Internal.Extensions;

namespace BelviLix.AutoDesign.API.Internal.Factories
{
    internal static class FactoryResolver
    {
        internal static T Resolve<T>()
        {
            // Matching uses the simple type name only, so the namespace is ignored, and either the
            // interface name or the class name yields the same kind of new instance.
            string name = typeof(T).Name;

            if (name == nameof(IMADErrorCodeFactory) || name == nameof(MADErrorCodeFactory))
            {
                return (T)(object)new MADErrorCodeFactory(CurrentAppAbbr, CurrentModuleAbbreviation);
            }
            // Any other type throws, and nothing is cached, so each successful call creates a
            // fresh factory.
            throw new ArgumentOutOfRangeException($"Generic type '{name}' could not be resolved to a factory.");
        }

        private static IDIContainer Container => DIContainer.Instance;
        /// <summary>
        /// RuntimeService and CommonModuleInfo are resolved once, at type initialization, while the
        /// abbreviation properties below re-read them on every access.
        /// </summary>
        private static IRuntimeService RuntimeService { get; } = Container.Resolve<IRuntimeService>();
        private static AppType CurrentAppType => RuntimeService.CurrentApp.Type;
        private static string CurrentAppAbbr => CurrentAppType.ToAbbreviation();
        private static IModuleInfo CommonModuleInfo { get; } = Container.ResolveInternal<IModuleInfo>();
        private static string CurrentModuleAbbreviation => CommonModuleInfo.ModuleAbbreviation;
    }
}
